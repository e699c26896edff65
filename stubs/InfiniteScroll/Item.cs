// Stand-in for the uGUI InfiniteScroll asset's sample item: it shows the index it was given.
using UnityEngine;

public class Item : MonoBehaviour
{
	[SerializeField]
	private TextMesh uiText;

	public void UpdateItem(int count)
	{
		uiText.text = count.ToString();
	}
}

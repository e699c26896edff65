// Stand-in for the uGUI InfiniteScroll asset: what a list's controller does when the copies are
// laid out and when a copy is given an index.
using UnityEngine;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();

	void OnUpdateItem(int itemCount, GameObject obj);
}

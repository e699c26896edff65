// Stand-in for Unity's UI module (UnityEngine.EventSystems): the base of UI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

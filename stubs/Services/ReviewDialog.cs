// Stand-in for the store's review prompt: it only logs that the prompt would open.
using UnityEngine;

public static class ReviewDialog
{
	public static void Show() { Debug.Log("ReviewDialog: would ask for a store review"); }
}

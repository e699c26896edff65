// Stand-in for sharing the result to LINE or Twitter: there is no network here, so it only logs
// what it would share.
using UnityEngine;

public static class PostShare
{
	public static void ToLINE() { Debug.Log("PostShare: would share the result to LINE"); }

	public static void ToTwitter() { Debug.Log("PostShare: would share the result to Twitter"); }
}

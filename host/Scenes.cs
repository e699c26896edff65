using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes whose scripts are in src/: each builder creates the scene's root scripts and
	/// gives only what blank placeholders cannot and a job needs.
	/// </summary>
	public static partial class Scenes
	{
		public static void Register()
		{
		}
	}
}

using UnityEngine;

namespace Host
{
	public static partial class Placed
	{
		/// <summary>The camera on a root that MoveCamera moves; the time text inside the wait dialog.</summary>
		public static void MiniGameManager(MiniGameManager manager)
		{
			Globals.SetField(manager, "mainCamera", Globals.Child<Camera>(Globals.Child<Transform>(manager, "cameraRoot"), "camera"));
			Transform dialog = Globals.Child<Transform>(manager, "timeCheckDialog");
			Globals.SetField(manager, "timeCheckDialog", dialog.gameObject);
			Globals.SetField(manager, "timeText", Globals.Child<TMPro.TextMeshPro>(dialog, "timeText"));
		}
	}
}

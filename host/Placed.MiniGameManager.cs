using UnityEngine;

namespace Host
{
	public static partial class Placed
	{
		/// <summary>The camera on a root that MoveCamera moves; the time text inside the wait dialog.</summary>
		public static void MiniGameManager(MiniGameManager manager)
		{
			Globals.SetField(manager, "mainCamera", Child<Camera>(Child<Transform>(manager, "cameraRoot", Vector3.zero), "camera", Vector3.zero));
			Transform dialog = Child<Transform>(manager, "timeCheckDialog", Vector3.zero);
			Globals.SetField(manager, "timeCheckDialog", dialog.gameObject);
			Globals.SetField(manager, "timeText", Child<TMPro.TextMeshPro>(dialog, "timeText", Vector3.zero));
		}
	}
}

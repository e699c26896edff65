using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The tutorial: the match's court and managers with tutorial characters, the
		/// lesson manager with its hint animation, and Scene_Tutorial that starts them.</summary>
		public static void TUTORIAL()
		{
			BuildMatch<TutorialCharacter, Scene_Tutorial>("TutorialCharacter");
			// The drills need the action button: taps count only inside the touch area, the screen.
			ControllerManager controller = Object.FindObjectOfType<ControllerManager>();
			BoxCollider touchArea = Child(controller.transform, "touchArea", Vector3.zero).gameObject.AddComponent<BoxCollider>();
			touchArea.size = new Vector3(Screen.width, Screen.height, 1f);
			touchArea.isTrigger = true;
			Globals.SetField(controller, "touchArea", touchArea.gameObject);
			TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
			TutorialAnimation animation = Add<TutorialAnimation>(tutorial);
			Globals.SetField(animation, "arrowAnchor", new Transform[3]);
			Globals.SetField(animation, "fingerAnchor", new Transform[2]);
			Globals.SetField(animation, "gaugeTexts", new GameObject[6]);
			Globals.SetField(animation, "changeColorList", new Color[2]);
			Globals.SetField(tutorial, "animation", animation);
		}
	}
}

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
			TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
			tutorial.transform.position = Globals.UiPlane;
			TutorialAnimation animation = Add<TutorialAnimation>(tutorial);
			Globals.SetField(animation, "arrowAnchor", new Transform[3]);
			Globals.SetField(animation, "fingerAnchor", new Transform[2]);
			Globals.SetField(animation, "gaugeTexts", new GameObject[6]);
			Globals.SetField(animation, "changeColorList", new Color[2]);
			Globals.SetField(tutorial, "animation", animation);
		}
	}
}

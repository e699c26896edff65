using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The tutorial: the match's court and managers with tutorial characters, the
		/// lesson manager with its hint animation, and Scene_Tutorial that starts them.</summary>
		public static void TUTORIAL()
		{
			BuildMatch<TutorialCharacter>("TutorialCharacter");
			// Scene_Tutorial takes the place of the match's scene class, with the managers under it.
			Scene_MainGame match = Object.FindObjectOfType<Scene_MainGame>();
			Scene_Tutorial scene = new GameObject("Tutorial").AddComponent<Scene_Tutorial>();
			scene.transform.position = Globals.UiPlane;
			foreach (Transform child in match.transform)
			{
				child.SetParent(scene.transform, false);
			}
			match.gameObject.SetActive(false);
			TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
			tutorial.transform.position = Globals.UiPlane;
			TutorialAnimation animation = Globals.Child<TutorialAnimation>(tutorial);
			Globals.SetField(animation, "arrowAnchor", new Transform[3]);
			Globals.SetField(animation, "fingerAnchor", new Transform[2]);
			Globals.SetField(animation, "gaugeTexts", new GameObject[6]);
			Globals.SetField(animation, "changeColorList", new Color[2]);
			Globals.SetField(tutorial, "animation", animation);
		}
	}
}

using TMPro;
using UnityEngine;

namespace Host
{
	public static partial class Globals
	{
		/// <summary>
		/// The dialog (a hidden window with its text, back and two buttons, 320 px apart below the
		/// text, so that `touch 800 440` and `touch 1120 440` press them), the navigator, touches,
		/// ads and the online server.
		/// </summary>
		static partial void CreateServices()
		{
			GameObject dmObject = Keep(new GameObject("DM"));
			dmObject.transform.position = UiPlane;
			GameObject dialog = NewChild(dmObject, "dialog");
			dialog.SetActive(false);
			GameObject backFade = NewChild(dmObject, "backFade");
			backFade.SetActive(false);
			tk2dButtonController[] buttons = new tk2dButtonController[2];
			TextMeshPro[] buttonTexts = new TextMeshPro[2];
			for (int i = 0; i < buttons.Length; i++)
			{
				GameObject button = NewChild(dialog, "button" + i);
				button.transform.localPosition = new Vector3(0f, -100f, 0f);
				buttons[i] = button.AddComponent<tk2dButtonController>();
				buttonTexts[i] = NewChild(button, "text").AddComponent<TextMeshPro>();
			}
			DM dm = dmObject.AddComponent<DM>();
			SetField(dm, "dialog", dialog);
			SetField(dm, "backFade", backFade);
			SetField(dm, "dialogText", NewChild(dialog, "text").AddComponent<TextMeshPro>());
			SetField(dm, "back", NewChild(dialog, "back").AddComponent<tk2dSlicedController>());
			SetField(dm, "buttons", buttons);
			SetField(dm, "buttonTexts", buttonTexts);

			Keep(new GameObject("CharacterManager")).AddComponent<CharacterManager>().transform.position = UiPlane;
			Keep(new GameObject("TouchManager")).AddComponent<TouchManager>();
			Keep(new GameObject("AdManager")).AddComponent<AdManager>();
			Keep(new GameObject("NiftyNetwork")).AddComponent<NiftyNetwork>();
		}

		internal static GameObject NewChild(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}
	}
}

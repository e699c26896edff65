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
		private static void CreateServices()
		{
			GameObject dmObject = Keep(new GameObject("DM"));
			dmObject.transform.position = UiPlane;
			GameObject dialog = Child<Transform>(dmObject.transform, "dialog").gameObject;
			dialog.SetActive(false);
			GameObject backFade = Child<Transform>(dmObject.transform, "backFade").gameObject;
			backFade.SetActive(false);
			tk2dButtonController[] buttons = new tk2dButtonController[2];
			TextMeshPro[] buttonTexts = new TextMeshPro[2];
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i] = Child<tk2dButtonController>(dialog.transform, "button" + i, new Vector3(0f, -100f, 0f));
				buttonTexts[i] = Child<TextMeshPro>(buttons[i], "text");
			}
			DM dm = dmObject.AddComponent<DM>();
			SetField(dm, "dialog", dialog);
			SetField(dm, "backFade", backFade);
			SetField(dm, "dialogText", Child<TextMeshPro>(dialog.transform, "text"));
			SetField(dm, "back", Child<tk2dSlicedController>(dialog.transform, "back"));
			SetField(dm, "buttons", buttons);
			SetField(dm, "buttonTexts", buttonTexts);

			Keep(new GameObject("CharacterManager")).AddComponent<CharacterManager>().transform.position = UiPlane;
			Keep(new GameObject("TouchManager")).AddComponent<TouchManager>();
			Keep(new GameObject("AdManager")).AddComponent<AdManager>();
			Keep(new GameObject("NiftyNetwork")).AddComponent<NiftyNetwork>();
		}
	}
}

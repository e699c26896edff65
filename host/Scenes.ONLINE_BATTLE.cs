/*
 * Builds the online mode: a Scene_Online root with four panels, a battle dialog and three simple
 * dialogs. Panel hides each panel and points it back at the scene. Dialog hides each dialog's
 * "dialog" window, hands it to SetDialog and stores the text child under the given field name. The
 * help dialog also shares the profile panel.
 */
using TMPro;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The online mode: the scene script with its four panels (hidden until the first screen is
		/// picked), the battle dialog (hidden) and the dialogs (each window hidden, its text inside).
		/// </summary>
		public static void ONLINE_BATTLE()
		{
			Scene_Online scene = new GameObject("Scene_Online").AddComponent<Scene_Online>();
			OnlineProfile profile = Panel<OnlineProfile>(scene);
			Globals.SetField(scene, "onlineProfile", profile);
			Globals.SetField(scene, "onlineMain", Panel<OnlineMain>(scene));
			Globals.SetField(scene, "onlineSelect", Panel<OnlineSelect>(scene));
			Globals.SetField(scene, "onlineRanking", Panel<OnlineRanking>(scene));
			// The battle dialog is created hidden and assigned directly.
			scene.battleDialog = Globals.Child<OnlineBattleDialog>(scene, "battleDialog");
			scene.battleDialog.gameObject.SetActive(false);
			scene.accessFailedDialog = Dialog<OnlineAccessFailedDialog>(scene, "message");
			scene.serverDialog = Dialog<OnlineServerDialog>(scene, "message");
			scene.helpDialog = Dialog<OnlineHelpDialog>(scene, "helpText");
			// The help dialog holds the same OnlineProfile instance the scene stores.
			Globals.SetField(scene.helpDialog, "onlineProfile", profile);
		}

		private static T Panel<T>(Scene_Online scene) where T : OnlinePanelBase
		{
			T panel = Globals.Child<T>(scene);
			panel.gameObject.SetActive(false);
			Globals.SetField(panel, "sceneOnline", scene);
			return panel;
		}

		private static T Dialog<T>(Scene_Online scene, string textField) where T : SimpleDialogBase
		{
			T dialog = Globals.Child<T>(scene);
			// The window is a child named "dialog", and its text child is named after the field
			// that receives it.
			GameObject window = Globals.Child<Transform>(dialog, "dialog").gameObject;
			window.SetActive(false);
			dialog.SetDialog(window);
			Globals.SetField(dialog, textField, Globals.Child<TextMeshPro>(window.transform, textField));
			return dialog;
		}
	}
}

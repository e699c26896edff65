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
			GameObject root = new GameObject("Scene_Online");
			Scene_Online scene = root.AddComponent<Scene_Online>();
			OnlineProfile profile = Panel<OnlineProfile>(scene);
			Globals.SetField(scene, "onlineProfile", profile);
			Globals.SetField(scene, "onlineMain", Panel<OnlineMain>(scene));
			Globals.SetField(scene, "onlineSelect", Panel<OnlineSelect>(scene));
			Globals.SetField(scene, "onlineRanking", Panel<OnlineRanking>(scene));
			GameObject battle = Globals.NewChild(root, "battleDialog");
			battle.SetActive(false);
			scene.battleDialog = battle.AddComponent<OnlineBattleDialog>();
			scene.accessFailedDialog = Dialog<OnlineAccessFailedDialog>(root, "message");
			scene.serverDialog = Dialog<OnlineServerDialog>(root, "message");
			scene.helpDialog = Dialog<OnlineHelpDialog>(root, "helpText");
			Globals.SetField(scene.helpDialog, "onlineProfile", profile);
		}

		private static T Panel<T>(Scene_Online scene) where T : OnlinePanelBase
		{
			GameObject go = Globals.NewChild(scene.gameObject, typeof(T).Name);
			go.SetActive(false);
			T panel = go.AddComponent<T>();
			Globals.SetField(panel, "sceneOnline", scene);
			return panel;
		}

		private static T Dialog<T>(GameObject root, string textField) where T : SimpleDialogBase
		{
			T dialog = Globals.NewChild(root, typeof(T).Name).AddComponent<T>();
			GameObject window = Globals.NewChild(dialog.gameObject, "dialog");
			window.SetActive(false);
			dialog.SetDialog(window);
			Globals.SetField(dialog, textField, Globals.NewChild(window, textField).AddComponent<TextMeshPro>());
			return dialog;
		}
	}
}

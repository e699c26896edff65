/*
 * Tutorial scene state: Resume stores TUTORIAL as the selected mode before the managers are
 * initialised, so any of them reading the stored mode sees TUTORIAL, then initialises the
 * controller, field, ball, characters, game, UI and tutorial managers in that order and hands
 * StateMain to SetState. StateMain updates input first, then the characters, ball, game, field and
 * UI.
 */
using UnityEngine;

/// <summary>
/// チュートリアル(試合のマネージャーをチュートリアル用に初期化し、毎フレーム更新する)
/// </summary>
public class Scene_Tutorial : StateBaseClass
{
	/// <summary>
	/// 復帰処理
	/// </summary>
	public override void Resume()
	{
		base.Resume();

		GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TUTORIAL);

		SingletonCustom<ControllerManager>.Instance.Init();
		SingletonCustom<FieldManager>.Instance.TutorialInit();
		SingletonCustom<BallManager>.Instance.Init();
		// The ball manager gets its general Init first and then its tutorial setup.
		SingletonCustom<BallManager>.Instance.TutorialInit();
		SingletonCustom<MainCharacterManager>.Instance.TutorialInit();
		SingletonCustom<MainGameManager>.Instance.TutorialInit();
		SingletonCustom<GameUiManager>.Instance.TutorialInit();
		SingletonCustom<TutorialManager>.Instance.Init();
		SetState(null, StateMain);
	}

	/// <summary>
	/// チュートリアル中
	/// </summary>
	private void StateMain()
	{
		SingletonCustom<ControllerManager>.Instance.UpdateMethod();
		SingletonCustom<MainCharacterManager>.Instance.TutorialUpdate();
		SingletonCustom<BallManager>.Instance.TutorialUpdate();
		SingletonCustom<MainGameManager>.Instance.TutorialUpdateMethod();
		SingletonCustom<FieldManager>.Instance.TutorialUpdate();
		SingletonCustom<GameUiManager>.Instance.TutorialUpdate();
	}
}

/*
 * Shows an option dialog with four on/off toggles for control assist, BGM, sound effects and
 * voice. Awake binds each button to ClickToggleButton with its ButtonType. OpenDialog lays out the
 * tutorial button for the title scene, reloads the four flags from save data and the audio manager
 * into local fields, sets the pad textures, and opens through the base class. Each toggle flips
 * its field, updates the texture and writes the new value back, so the fields match the stored
 * settings between opens. Close, OK, toggle and tutorial clicks are ignored while IsBtnActive is
 * false.
 */
using UnityEngine;

public class OptionDialog : SimpleDialogBase {
  /// <summary>
  /// Selects which setting ClickToggleButton flips; Awake binds each value to one button.
  /// </summary>
  public enum ButtonType {
        charaControl,
        bgm,
        se,
        voice,
  }
   
  [Header("オプション項目を設定するボタン")]
  [SerializeField]
  private tk2dButtonController ctrlAssistButton;

  [SerializeField]
  private tk2dButtonController bgmButton;

  [SerializeField]
  private tk2dButtonController seButton;

  [SerializeField]
  private tk2dButtonController voiceButton;

  [SerializeField]
  private GameObject tutorial;

  [SerializeField]
  private tk2dSlicedController back;

  [SerializeField]
  private GameObject underBtn;

  // バックアップ用
  private AudioManager.BGM_INDEX prevBgm;

  // ボタンテクスチャ
  const string PAD_ON = "pad_on";
  const string PAD_OFF = "pad_off";

  // パラメータ
  private bool ctrlAssist;
  private bool bgmPlay;
  private bool sePlay;
  private bool voicePlay;

  void Awake() {
      ctrlAssistButton.AddClickEvent(() =>
      {
        ClickToggleButton(ButtonType.charaControl);
      });
      bgmButton.AddClickEvent(() =>
      {
        ClickToggleButton(ButtonType.bgm);
      });
      seButton.AddClickEvent(() =>
      {
        ClickToggleButton(ButtonType.se);
      });
      voiceButton.AddClickEvent(() =>
      {
        ClickToggleButton(ButtonType.voice);
      });
  }

  /// <summary>
  /// 各パラメータを読み込みホームを再現
  /// </summary>
  void LoadParams() {
    // The flags are read fresh on every open, so changes made outside the dialog since the last
    // open are shown.
    ctrlAssist = GameSaveData.GetCharaControlAssist();
    bgmPlay = SingletonCustom<AudioManager>.Instance.IsBgmFlg();
    sePlay = SingletonCustom<AudioManager>.Instance.IsSeFlg();
    voicePlay = SingletonCustom<AudioManager>.Instance.IsVoiceFlg();

    ChangeButtonSprite(ctrlAssistButton, ctrlAssist);
    ChangeButtonSprite(bgmButton, bgmPlay);
    ChangeButtonSprite(seButton, sePlay);
    ChangeButtonSprite(voiceButton, voicePlay);


  }

  /// <summary>
  /// フラグを参照するボタンのテクスチャを変更
  /// </summary>
  void ChangeButtonSprite(tk2dButtonController button, bool flg) {    
    // A true flag shows the pad_on texture, and false shows pad_off.
    button.TextureName = flg ? PAD_ON : PAD_OFF;
  }

  /// <summary>
  /// ダイアログを開く
  /// </summary>
  public void OpenDialog() {
    // On the title scene the tutorial button is shown and the panel is enlarged; elsewhere it is
    // hidden. The layout is set before LoadParams and Open run.
    if(SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.TITLE)) {
      AddTutorialButton();
    } else {
      RemoveTutorialButton();
    }

    LoadParams();
    Open();
  }

  /// <summary>
  /// ダイアログを閉じる
  /// </summary>
  public void ClickCloseBtn() {
      if(IsBtnActive() == false) {
          return;
      }

      Close();

    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
  }



  /// <summary>
  /// オンオフボタンを押したら呼ぶ関数
  /// </summary>
  public void ClickToggleButton(ButtonType soundType) {
      if(IsBtnActive() == false) {
          return;
      }

    // Every branch flips the field first, then sets the texture from the new value, then stores
    // it, so the field, the texture and the stored flag stay in step.
    switch (soundType) {
      case ButtonType.charaControl:        
        ctrlAssist = !ctrlAssist;
        ChangeButtonSprite(ctrlAssistButton, ctrlAssist);
        GameSaveData.SetCharaControlAssist(ctrlAssist);

        break;
      case ButtonType.bgm:
        bgmPlay = !bgmPlay;
        ChangeButtonSprite(bgmButton, bgmPlay);
        SingletonCustom<AudioManager>.Instance.SetBgmFlg(bgmPlay);
        // Turning BGM on calls RestartPlay after the flag is stored; turning it off calls BgmStop
        // with BGM_INDEX.MAX_NUM.
        if (bgmPlay)
        {
          SingletonCustom<AudioManager>.Instance.RestartPlay();
        }
        else
        {
          SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);

        }

        break;
      case ButtonType.se:
        sePlay = !sePlay;
        ChangeButtonSprite(seButton, sePlay);

        SingletonCustom<AudioManager>.Instance.SetSeFlg(sePlay);

        // Only switching SE off stops effects; switching it on starts nothing.
        if (!sePlay)
        {
          SingletonCustom<AudioManager>.Instance.SeStop(AudioManager.SE_INDEX.MAX_NUM);
        }

        break;
      case ButtonType.voice:
        voicePlay = !voicePlay;
        ChangeButtonSprite(voiceButton, voicePlay);

        SingletonCustom<AudioManager>.Instance.SetVoiceFlg(voicePlay);

        // Switching voice off stops both the boy and the girl voice sets.
        if (!voicePlay)
        {
          SingletonCustom<AudioManager>.Instance.VoiceStop(AudioManager.VOICE_BOY_INDEX.MAX_NUM);
          SingletonCustom<AudioManager>.Instance.VoiceStop(AudioManager.VOICE_GIRL_INDEX.MAX_NUM);
        }

        break;
      default:
        break;
    }

    // The click sound plays after the change for every button type.
    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
  }
    /// <summary>
    /// チュートリアルに移動
    /// </summary>
    public void ClickTutorial()
    {
        if(IsBtnActive() == false) {
            Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());
            return;
        }

        // The dialog is destroyed directly here rather than through Close. OptionButton's
        // reference then tests false in Unity, so a new dialog is built on the next open.
        Destroy(gameObject);

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TUTORIAL, LoadingManager.FADE_TYPE.OUT);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

  /// <summary>
  /// Ok押したら呼ぶ関数
  /// </summary>
  public void ClickDesideBtn() {
      if(IsBtnActive() == false) {
          return;
      }

      Close();

    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
  }

  /// <summary>
  /// Without the tutorial button, the back panel is 900 high at y 450 and the lower buttons sit at
  /// y 100. AddTutorialButton uses 1085 at y 560, with the buttons at y 0.
  /// </summary>
  private void RemoveTutorialButton() {
    back.DimensionsY = 900f;
    back.transform.SetLocalPositionY(450f);
    underBtn.transform.SetLocalPositionY(100f);
    tutorial.gameObject.SetActive(false);
  }

  private void AddTutorialButton() {
    back.DimensionsY = 1085f;
    back.transform.SetLocalPositionY(560f);
    underBtn.transform.SetLocalPositionY(0f);
    tutorial.gameObject.SetActive(true);
  }
}

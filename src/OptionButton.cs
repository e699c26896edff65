/*
 * Opens the option dialog from a button and runs a hint popup that pulses, fades and is then
 * removed. OpenDialog builds the dialog under dialogAnchor if none exists and hooks its close
 * completion to Close, which destroys it, so each later open builds a fresh one. The popup is
 * animated once from Awake and destroyed when its fade ends or when this object is disabled.
 */
using UnityEngine;

public class OptionButton : MonoBehaviour
{
  [SerializeField]
  [Header("ダイアログのプレハブ")]
  private OptionDialog prefab;

  [SerializeField]
  Transform dialogAnchor;

  [SerializeField]
  [Header("Auto操作を示すポップ")]
  private GameObject pop_auto;

  private OptionDialog dialog;

  const float POP_FADE_TIME = 2f;
  const float POP_FADE_DELAY = 13f;

  /// <summary>
  /// ダイアログを開く
  /// </summary>
  public void OpenDialog()
  {
      if(SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
          return;
      }

    // Unity treats destroyed objects as false here, so a dialog that was destroyed elsewhere is
    // rebuilt.
    if (!dialog)
    {
      dialog = Instantiate(prefab, dialogAnchor);
    }

    dialog.OpenDialog();
    dialog.OnCloseComplete = () =>
    {
      Close();
    };
    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
  }

  /// <summary>
  /// ダイアログを削除
  /// </summary>
  public void Close()
  {
    if (dialog.gameObject)
    {
      iTween.Stop(dialog.gameObject, true);
      DestroyObject(dialog.gameObject);

      dialog = null;
    }
  }

  void Awake()
  {
    PopAnimation();
  }


  void PopAnimation()
  {
    if (pop_auto)
    {
      // After 13 s the popup fades to zero alpha over 2 s, then iTween calls DestroyPop by name on
      // this object, so renaming that method breaks the call.
      iTween.ColorTo(pop_auto.gameObject, iTween.Hash(
          iTween.PARAM_LIST.COLOR, new Color(255, 255, 255, 0),
          iTween.PARAM_LIST.DELAY, POP_FADE_DELAY,
          iTween.PARAM_LIST.TIME, POP_FADE_TIME,
       iTween.PARAM_LIST.CALL_END_METHOD, "DestroyPop",
       iTween.PARAM_LIST.CALL_END_METHOD_TARGET, this.gameObject
      ));
      // ポップの拡縮
      iTween.ScaleTo(pop_auto.gameObject, iTween.Hash(
       iTween.PARAM_LIST.IS_LOCAL, true,
       iTween.PARAM_LIST.X, 1.1f,
       iTween.PARAM_LIST.Y, 1.1f,
       iTween.PARAM_LIST.TIME, 1f,
       iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInOutSine,
       iTween.PARAM_LIST.LOOP_TYPE, iTween.LoopType.pingPong
      ));
    }
  }

  /// <summary>
  /// Awake runs only once, so a popup removed here does not return when the object is enabled
  /// again.
  /// </summary>
  void OnDisable()
  {
    DestroyPop();
  }

  void DestroyPop()
  {
    if (pop_auto)
    {
      iTween.Stop(pop_auto.gameObject);
      DestroyObject(pop_auto.gameObject);
    }
  }
}

/*
 * Shows a dialog built from key and value pairs, with as many visible buttons as texts given, up
 * to the number wired in the scene. OpenDialog resets every setting to its default before reading
 * the pairs, so nothing carries over between dialogs. Before Open, OnCloseComplete is preset to
 * the last button's callback. A click replaces it with the clicked button's callback, which then
 * runs only after Close completes.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// ダイアログマネージャー(文章とボタンを出し、押されたボタンのレイヤーを閉じてからそのコールバックを呼ぶ)
/// </summary>
public class DM : SimpleDialogBase
{
	/// <summary>
	/// OpenDialogに渡すキー(次の引数が値)
	/// </summary>
	public enum PARAM_LIST
	{
		DIALOG_TEXT,		// string
		SHOW_BACK_FADE,		// bool
		DIALOG_SIZE_H,		// float
		DIALOG_SIZE_W,		// float
		BUTTON_TEXT,		// string[]
		CALL_BACK,			// Action[] か Action
	}

	// ボタン文字の指定が無い時のボタン
	private const string DEFAULT_BUTTON_TEXT = "OK";
	// サイズの指定が無い時の大きさ
	private static readonly Vector2 DEFAULT_SIZE = new Vector2(630.0f, 380.0f);
	// ボタンの間隔
	private const float BUTTON_SPACE = 320.0f;

	#region SerializeField

	[SerializeField, Header("文章")]
	private TextMeshPro dialogText;
	[SerializeField, Header("背景フェード")]
	private GameObject backFade;
	[SerializeField, Header("ダイアログの背景")]
	private tk2dSlicedController back;
	[SerializeField, Header("ボタン")]
	private tk2dButtonController[] buttons;
	[SerializeField, Header("ボタン文字")]
	private TextMeshPro[] buttonTexts;

	#endregion

	// ボタンごとのコールバック
	private Action[] callBacks = new Action[0];

	private void Awake()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			// Copied into a local so each lambda captures its own index instead of the loop
			// variable shared by every iteration.
			int no = i;
			buttons[i].AddClickEvent(() => ClickButton(no));
		}
	}

	/// <summary>
	/// ボタン文字のリスト
	/// </summary>
	public static string[] List(params string[] _list)
	{
		return _list;
	}

	/// <summary>
	/// コールバックのリスト
	/// </summary>
	public static Action[] List(params Action[] _list)
	{
		return _list;
	}

	/// <summary>
	/// ダイアログを開く(PARAM_LISTのキーと値を交互に渡す)
	/// </summary>
	public void OpenDialog(params object[] _params)
	{
		string text = "";
		bool isBackFade = false;
		Vector2 size = DEFAULT_SIZE;
		string[] buttonText = { DEFAULT_BUTTON_TEXT };
		callBacks = new Action[0];
		// Expects an even count, with each key at i and its value at i + 1.
		for (int i = 0; i < _params.Length; i += 2)
		{
			object value = _params[i + 1];
			switch ((PARAM_LIST)_params[i])
			{
				case PARAM_LIST.DIALOG_TEXT:	text = (string)value;			break;
				case PARAM_LIST.SHOW_BACK_FADE:	isBackFade = (bool)value;		break;
				case PARAM_LIST.DIALOG_SIZE_H:	size.y = (float)value;			break;
				case PARAM_LIST.DIALOG_SIZE_W:	size.x = (float)value;			break;
				case PARAM_LIST.BUTTON_TEXT:	buttonText = (string[])value;	break;
				// Accepts either an Action[] or a single Action, which is wrapped in a one-element
				// array.
				case PARAM_LIST.CALL_BACK:		callBacks = value as Action[] ?? new Action[] { (Action)value };	break;
			}
		}

		dialogText.text = text;
		backFade.SetActive(isBackFade);
		back.Dimensions = size;
		// ボタンは中央揃えで並べる
		int buttonNum = buttonText.Length;
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(i < buttonNum);
			if (i < buttonNum)
			{
				buttonTexts[i].text = buttonText[i];
				// Centres the row on zero: three buttons sit at -320, 0 and 320, and two sit at
				// -160 and 160.
				buttons[i].transform.SetLocalPositionX((i - (buttonNum - 1) * 0.5f) * BUTTON_SPACE);
			}
		}
		// 戻るキーは最後のボタンと同じ
		SetCloseCallBack(buttonNum - 1);
		Open();
	}

	/// <summary>
	/// ボタンが押された(ダイアログのレイヤーを閉じてからコールバックを呼ぶ)
	/// </summary>
	public void ClickButton(int _no)
	{
		if (!IsBtnActive())
		{
			return;
		}
		SetCloseCallBack(_no);
		Close();
	}

	/// <summary>
	/// 閉じ終わった時に呼ぶボタンのコールバック
	/// </summary>
	private void SetCloseCallBack(int _no)
	{
		// A button with no matching callback just closes the dialog.
		Action callBack = _no < callBacks.Length ? callBacks[_no] : null;
		OnCloseComplete = () =>
		{
			// The back fade is cleared only once closing completes, and before the callback runs.
			backFade.SetActive(false);
			callBack?.Invoke();
		};
	}
}

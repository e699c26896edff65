/*
 * Drives a single guide character sprite, an optional effect and a speech text through two
 * countdowns that Update advances. One countdown hides the character and effect when it reaches
 * zero; the other reveals the text after a delay. Show cancels any pending hide, so a new Show
 * wins over an earlier delayed Hide.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// チュートリアルとミニゲームの案内キャラ(表情を変えて表示し、セリフを吹き出しに出す)
/// </summary>
public class CharacterManager : SingletonCustom<CharacterManager>
{
	/// <summary>
	/// 表情
	/// </summary>
	public enum FaceType
	{
		NORMAL,
		SP_0,
		SP_1,
		SP_2,
		SP_3,
	}

	#region SerializeField

	[SerializeField, Header("キャラ")]
	private tk2dSpriteController chara;
	[SerializeField, Header("キャラのエフェクト")]
	private GameObject effect;
	[SerializeField, Header("セリフ")]
	private TextMeshPro wordText;

	#endregion

	// 消えるまでの時間
	private float hideTime;
	// セリフを出すまでの時間
	private float wordDelay;

	private void Awake()
	{
		HideChara();
		HideWord();
	}

	private void Update()
	{
		// Only a positive countdown is running, so HideChara fires once, on the frame the value
		// crosses zero.
		if (hideTime > 0.0f)
		{
			hideTime -= Time.deltaTime;
			if (hideTime <= 0.0f)
			{
				HideChara();
			}
		}
		if (wordDelay > 0.0f)
		{
			wordDelay -= Time.deltaTime;
			// The text stays hidden while the delay is positive. It appears on the frame the delay
			// reaches zero, after which the countdown stops.
			wordText.gameObject.SetActive(wordDelay <= 0.0f);
		}
	}

	/// <summary>
	/// 表示(キャラ番号、位置、表情、大きさ、エフェクトを出すか、フェード時間(描画だけの演出))
	/// </summary>
	public void Show(int _charaNo, Vector3 _pos, FaceType _faceType, float _scale, bool _isEffect = false, float _fadeTime = 0.0f)
	{
		hideTime = 0.0f;
		// For example, character 2 with SP_1 selects the texture "navi_2_sp_1".
		chara.TextureName = "navi_" + _charaNo + "_" + _faceType.ToString().ToLower();
		chara.transform.position = _pos;
		chara.transform.SetLocalScale(_scale, _scale, 1.0f);
		chara.gameObject.SetActive(true);
		if (_isEffect)
		{
			effect.transform.position = _pos;
			effect.SetActive(true);
		}
	}

	/// <summary>
	/// 非表示(待ち時間とフェード時間の後に消える、それまでエフェクトを残すか)
	/// </summary>
	public void Hide(float _delay = 0.0f, bool _isEffect = false, float _fadeTime = 0.0f)
	{
		// The effect can only stay on if it was already active and _isEffect is true.
		effect.SetActive(effect.activeSelf && _isEffect);
		// Fade time just lengthens the wait; a total of zero or less hides the character at once.
		hideTime = _delay + _fadeTime;
		if (hideTime <= 0.0f)
		{
			HideChara();
		}
	}

	private void HideChara()
	{
		chara.gameObject.SetActive(false);
		effect.SetActive(false);
	}

	/// <summary>
	/// エフェクトを消す
	/// </summary>
	public void HideEffect()
	{
		effect.SetActive(false);
	}

	/// <summary>
	/// セリフを表示(待ち時間の後に出る)
	/// </summary>
	public void ShowWord(string _word, float _delay = 0.0f)
	{
		wordText.text = _word;
		wordDelay = _delay;
		wordText.gameObject.SetActive(_delay <= 0.0f);
	}

	/// <summary>
	/// セリフを消す
	/// </summary>
	public void HideWord()
	{
		wordDelay = 0.0f;
		wordText.gameObject.SetActive(false);
	}
}

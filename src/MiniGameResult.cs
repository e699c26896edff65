/*
 * Shows the end-of-game result. It adds the score to the saved point total, shows the new total,
 * and picks the character's face, line and voice by score band. Scores of 400 or more also play
 * confetti, cracker particles and cracker sounds.
 */
using System;
using UnityEngine;
using TMPro;

/// <summary>
/// ミニゲームのリザルト
/// </summary>
public class MiniGameResult : MonoBehaviour
{

    /// <summary>
    /// Base voice indices; PlayVoice adds the chosen line's index to one of these.
    /// </summary>
    private enum VoiceType
    {
        VOICE_GOOD = 52,
        VOICE_BAD = 60,
    }

    #region SerializeField
    [SerializeField, Header("リザルトオブジェクト")]
    private GameObject resultObj = null;

    [SerializeField, Header("スコアテキスト")]
    private TextMeshPro scoreText = null;

    [SerializeField, Header("キャラアンカー")]
    private Transform charaAnchor = null;

    [SerializeField, Header("所持ポイントテキスト")]
    private TextMeshPro pointText = null;

    [SerializeField, Header("Scene_MiniGame")]
    private Scene_MiniGame scene_MiniGame = null;

    [SerializeField, Header("紙吹雪エフェクト")]
    private ParticleSystem confettiEffect = null;

    [SerializeField, Header("クラッカーエフェクト")]
    private ParticleSystem crackerEffect = null;
    #endregion

    #region private Field
    /// <summary>
    /// Lines for good scores; higher bands draw from lower indices.
    /// </summary>
    private string[] wordList_0 = new string[]
        {
           "パーフェクト！",
           "絶好調！",
           "余裕だな！",
           "狙いどおり！",
           "やったぜ！",
           "こんなもんかな",
           "よし！",
           "ラッキー！"
        };
    /// <summary>
    /// Lines for low scores.
    /// </summary>
    private string[] wordList_1 = new string[]
        {
        "ドンマイ！",
        "意外と" + Environment.NewLine + "難しいな…",
        "次は外さない！",
        "力みすぎた…",
        "こういう日" + Environment.NewLine + "もあるさ"
        };
    private int VOICE_GOOD_OFFSET = (int)VoiceType.VOICE_GOOD;
    private int VOICE_BAD_OFFSET = (int)VoiceType.VOICE_BAD;
    #endregion

    /// <summary>
    /// OnEnable calls this as well, so the result panel is hidden each time the object is enabled.
    /// </summary>
    void Start()
    {
        HideResult();
    }

    private void OnEnable()
    {
        Start();
    }

    private void OnDisable()
    {
        SingletonCustom<CharacterManager>.Instance.HideWord();
    }

    /// <summary>
    /// リザルト表示
    /// </summary>
    public void ShowResult(int getTotalPoint)
    {
        scoreText.text = "<color=#FFE648>" + getTotalPoint + "<size=750>P</color> 獲得!";
        // Adds the points to the saved total before pointText reads it, so the total shown already
        // includes this result.
        GameSaveData.AddHavePoint(getTotalPoint, true);

        pointText.text = GameSaveData.GetHavePoint() + " P";

        var face = CharacterManager.FaceType.NORMAL;
        int wordNo = 0;
        // Random.Range with ints excludes its upper bound, so below 100 picks a low-score line
        // from index 1 to 4.
        if(getTotalPoint < 100)
        {
            face = CharacterManager.FaceType.SP_3;
            // The voice is VOICE_BAD plus the same index, e.g. 60 + 2 = 62.
            wordNo = UnityEngine.Random.Range(1, wordList_1.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_1[wordNo], 0f);
            PlayVoice(wordNo, VoiceType.VOICE_BAD);
        }
        else if (getTotalPoint < 200)
        {
            face = CharacterManager.FaceType.SP_2;
            wordNo = UnityEngine.Random.Range(0, wordList_1.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_1[wordNo], 0f);
            PlayVoice(wordNo, VoiceType.VOICE_BAD);
        }
        else if(getTotalPoint < 300)
        {
            face = CharacterManager.FaceType.NORMAL;
            SingletonCustom<CharacterManager>.Instance.ShowWord("まぁまぁだな", 0f);
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.NORMAL_0);
        }
        else if (getTotalPoint < 400)
        {
            face = CharacterManager.FaceType.SP_0;
            // From 300 to 499 the line index is 3 to 7; e.g. 3 gives voice 52 + 3 = 55.
            wordNo = UnityEngine.Random.Range(3, wordList_0.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[wordNo], 0f);
            PlayVoice(wordNo, VoiceType.VOICE_GOOD);
        }
        else if (getTotalPoint < 500)
        {
            face = CharacterManager.FaceType.SP_1;
            wordNo = UnityEngine.Random.Range(3, wordList_0.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[wordNo], 0f);
            PlayVoice(wordNo, VoiceType.VOICE_GOOD);
            PlayWinEffect();
        }
        else if (getTotalPoint < 700)
        {
            face = CharacterManager.FaceType.SP_1;
            // From 500 to 699 the line index is 1 or 2.
            wordNo = UnityEngine.Random.Range(1, 3);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[wordNo], 0f);
            PlayVoice(wordNo, VoiceType.VOICE_GOOD);
            PlayWinEffect();
        }
        else
        {
            face = CharacterManager.FaceType.SP_1;
            // From 700 up the line index is 0 or 1.
            wordNo = UnityEngine.Random.Range(0, 2);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[wordNo], 0f);
            PlayVoice(wordNo, VoiceType.VOICE_GOOD);
            PlayWinEffect();
        }

        SingletonCustom<CharacterManager>.Instance.Show(1, charaAnchor.position, face, 1.1f);

        resultObj.SetActive(true);
    }

    /// <summary>
    /// Casts the summed integer to VOICE_BOY_INDEX, so each line index must match a voice entry at
    /// the same offset.
    /// </summary>
    private void PlayVoice(int wordNo, VoiceType type)
    {
        SingletonCustom<AudioManager>.Instance.VoicePlay((AudioManager.VOICE_BOY_INDEX)((int)type + wordNo));
    }
    public void PlayWinEffect()
    {
        confettiEffect.Play();
        crackerEffect.Play();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CRACKER);
        // Plays the cracker sound a second time with different arguments.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CRACKER,false,0f,1f,1f,0.425f);
    }
    public void StopWinEffect()
    {
        confettiEffect.Stop();
        crackerEffect.Stop();
    }

    public void HideResult()
    {
        resultObj.SetActive(false);
    }

    /// <summary>
    /// タイトルに戻るボタンクリック
    /// </summary>
    public void ClickTitleButton()
    {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
}

/*
 * Plays background music, two sets of voice lines and sound effects. Each is chosen by an enum
 * index whose value is also its slot in a clip array and in an AudioSource array. Awake reads
 * three on/off flags from PlayerPrefs, sizes every array and loads the named clips from Resources;
 * _Load then retries the missing ones asynchronously and raises IsLoadResource. A play call starts
 * a coroutine that waits, checks its flag, creates that index's AudioSource on first use and
 * starts it. Fade-ins and fade-outs run through iTween tweens, which call back into SetXFade and
 * CompleteFadeX; those use the selectXNo fields to decide which source the tween drives. Update
 * fires entries queued in mTagPlayLists once their wait time runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A single persistent object that owns every AudioSource it creates as a child, so the sources
/// survive scene loads with it.
/// </summary>
public class AudioManager : SingletonCustom<AudioManager>
{
    /// <summary>
    /// PlayerPrefs keys for the three on/off flags. Each stores 1 for on and 0 for off.
    /// </summary>
    public const string PREF_BGM_FLG = "PREF_BGM_FLG";
    public const string PREF_VOICE_FLG = "PREF_VOICE_FLG";
    public const string PREF_SE_FLG = "PREF_SE_FLG";

    /// <summary>
    /// Category flags copied from PlayerPrefs. Play coroutines read them when they start, so a
    /// change affects later plays but does not stop sound that is already playing.
    /// </summary>
    private int mBgmFlg;
    private int mVoiceFlg;
    private int mSeFlg;

    /// <summary>
    /// One AudioSource per enum value, created on first play and then reused. Because each index
    /// has a single source, replaying an index restarts it rather than layering a second copy.
    /// </summary>
    private AudioSource[] mBgmObjs;
    private AudioSource[] mVoiceGirlObjs;
    private AudioSource[] mVoiceBoyObjs;
    private AudioSource[] mSeObjs;

    /// <summary>
    /// Running play coroutines per index. Only the two voice arrays are written by the shown code;
    /// VoiceStop uses them to cancel a delayed play that has not started yet.
    /// </summary>
    private Coroutine[] mBgmCoroutine;
    private Coroutine[] mVoiceGirlCoroutine;
    private Coroutine[] mVoiceBoyCoroutine;
    private Coroutine[] mSeCoroutine;

    /// <summary>
    /// NONE marks an empty slot in mTagPlayLists, and Update skips slots of that type.
    /// </summary>
    public enum AUDIO_TYPE
    {
        SE,
        BGM,
        VOICE_GIRL,
        VOICE_BOY,
        NONE,
        MAX,
    }

    /// <summary>
    /// The value of each entry indexes mBgmObjs and mBgmResources, so arrayBgmName must list its
    /// files in this order.
    /// </summary>
    public enum BGM_INDEX
    {
        MAIN_GAME,   //メインゲーム用BGM
        MENU,        //メニュー用BGM
        BOSS,        //強いやつだせだせ用
        ONLINE_BATTLE, //対戦用
        GACHA,      //ガチャ用
        ONLINE_FIND_RIVAL,//オンラインランクマッチでの対戦相手検索用
        TOURNAMENT, //大会用
        SCHOOL_CHIME,   //学校チャイム
        TEAM_EDIT,      //編成BGM
        MINIGAME,       //ミニゲーム用
        /// <summary>
        /// Sizes the BGM arrays. It also means "every BGM" when passed to BgmStop and when stored
        /// in selectBgmNo.
        /// </summary>
        MAX_NUM,         //最大
   
    }

    /// <summary>
    /// Values index mSeObjs and mSeResources, so arraySeName has to follow this order; MAX_NUM is
    /// both the count and the "all" value for SeStop.
    /// </summary>
    public enum SE_INDEX
    {
        BUTTON_COMMON, //汎用ボタンタップ
        SE_TURN_OVER, //ひっくり返るとき        
        ONLINE_WIN, //勝利
        POINT_GET, //ポイント
        ONLINE_VS,//対戦開始
        ONLINE_EFFECT1,//対戦中のエフェクト汎用1        
        ONLINE_EFFECT2,//対戦中のエフェクト汎用2        
        ONLINE_TARGET1,//対戦中の吹きだし用1        
        ONLINE_TARGET2,//対戦中の吹きだし用2        
        SE_OBJ_CONTACT_HEAVY,//オブジェクト当たっとき        
        SWITCH,//スイッチ切り替えON
        GACHA_GET_0, // ガチャ結果演出時に選択したときのSE　N・R
        GACHA_GET_1, // ガチャ結果演出時に選択したときのSE　SR・LR
        GACHA_CAPSULE_OPEN,//ガチャ演出　カプセル開
        GACHA_RESULT, //ガチャ演出　結果表示
        GACHA_RARE_AURA,//ガチャ演出　レア度オーラ出現時
        GACHA_CUTIN,    //ガチャ演出　カットイン
        TOURNAMENT_OPEN,    //大会のオープン演出
        EXPLOSION,          // 爆発_RE
        WIN,                // 試合結果_勝ち
        LOSE,               // 試合結果_負け
        DRAW,               // 試合結果_引き分け
        MULTI_RESULT,       // 試合結果_対戦
        TOURNAMENT_VICTORY, // 上位入賞SE
        GET_SCORE,          // 得点SE
        SLIDE_IN,           // スライドイン
        FIREWORKS_SHOOT_UP, // 花火打ち上げ
        FIREWORKS_EXPLO,    // 花火炸裂_RE
        CRACKER,            // クラッカー再生
        WHISTLE_LONG,       // 笛_長音
        WHISTLE_SHORT,      // 笛_短音
        RUN,                // 走る時
        KICK,               // キックの時
        SLIDING,            // スライディングの時
        CHEER_JOY,          // 見物客歓声喜び
        CHEER_EXPECT,       // 見物客期待
        CHEER_DEPRESS,      // 見物客落ち込み　絶望
        CHEER_PAFUPAFU,     // 見物客落ち込み　喜びうちわ
        CHARA_BREAK,        // 衝突音
        TRAIN,              // 電車到着
        SEA_WAVE,           // 波音
        RAIN,               // 雨音
        STAND_SERVE,        // サーブ開始
        THROW,              // ボールがなげられる音
        FRAME_HIT,          // 枠に当たったとき
        COURT_HIT,          // コートに当たったとき
        CHARA_HIT,          // キャラにあたったとき
        NET,                // あみにあたったとき
        PANEL_HIT,          // 的に当たったとき
        BALL_SUPER_SHOT,    // スーパーシュート発動
        BALL_GAUGE_MAX,     // スーパー
        BALL_GAUGE_MAX_2,   // スーパー2
        MAX_GAUGE,          // 電車MAX
        RECEIVE,            // レシーブSE
        TOSS,               // トスSE
        SPIKE,              // スパイクSE
        CATCH_SUPER,        // スーパー捕球SE
        NICE_CATCH,         // 普通の捕球SE
        SUPER_SHOOT_HIT,    // スーパーシュート当たったSE
        SAFE,// セーフ
        SET_END,            // セット終わり
        MIMIGAME_EFFECT,    // ミニゲーム　T的に当たったとき出る記号
        MAX_NUM,
    }

    /// <summary>
    /// Girl voice indices. The numbering is separate from VOICE_BOY_INDEX: KEEP_FOR_FIVE and
    /// PERFECT_GAME exist only here, so members after them with the same name have different
    /// numbers in the two enums.
    /// </summary>
    public enum VOICE_GIRL_INDEX
    {
        TITLE_CALL, // 「バッシュッッだぜ！」
        TIP_OFF, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！」
        START_FIRST_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！」
        START_SECOND_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！※１０点リードで自動勝利
        START_THIRD_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！※０点リードで自動敗北
        START_FOURTH_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！自動勝利・自動敗北・勝てば勝つほど強くなるのだ！
        END_FIRST_QUARTER, // 「第１クオーターおしまい！！
        END_SECOND_QUARTER, // 「第２クオーターおしまい！」
        END_THIRD_QUARTER, // 「第３クオーターおしまい！」
        END_FOURTH_QUARTER, // 「第４クオーターおしまい！」
        START_FIRST_PERIOD, // 「★/★　○時　はじめるのだ！！」
        START_SECOND_PERIOD, // 「★/★　○時　また始めるのだ！」;
        START_THIRD_PERIOD, // 「★/★　○時　またまた始めるのだ！」;
        START_FOURTH_PERIOD, // 「★/★　○時　またまたまた始めるのだ！」;
        END_FIRST_PERIOD, // 「★/★　○時　第一回試合終わったのだ！」;
        END_SECOND_PERIOD, // 「★/★　○時　第二回試合終わったのだ！」;
        END_THIRD_PERIOD, // 「★/★　○時　第三回試合終わったのだ！」;
        END_FOURTH_PERIOD, // 「★/★　○時　まだ続くので少し休憩するのだ！」;
        TIME_UP, // 「時間ぎれなのだ！」
        HALF_TIME, // 「試合が半分終わったぜ！」;
        OVER_TIME, // 「時間終了！延長戦なのだ！」;
        THREE_POINT, // 「ナイスシュートだぜ！」
        THROW_IN, // 「ナイスパスだぜ！」
        FREE_THROW, // 「惜しいのだ！！」
        OUT_OF_BOUNDS, // 「ノーノーなのだ！！」;
        GOAL, // 「勝った勝った！マスター勝ったのだ！！」
        GOAL_OPPONENT, // 「負けなのだ！！後一歩だったのだ・・・」
        GAME_START, // 「クオーター　スタートなのだ！」
        TWO_SET_START, // 「試合スタートなのだ！」
        THREE_SET_START, // 「試合スタートなのだ！」
        FOUR_SET_START, // 「試合スタートなのだ！」
        FIVE_SET_START, // 「試合スタートなのだ！」
        ONE_SET_END, // 「１st.1回戦　終了！」
        TWO_SET_END, // 「２nd.２回戦　目終了！」
        THREE_SET_END, // 「３rd.３回戦　目終了！」
        FOUR_SET_END, // 「４th.４回戦　目終了！」
        FIVE_SET_END, // 「５th.決勝戦　終了！」
        GAME_SET,//マッチポイント上から飛んできた　—-デバックのみ使用予定-
        BALL_DEAD, // 「いくのだ！」
        SET_POINT, // ○0のときボイス再生　「勝ってる！かってる！マスター勝つのだ！」
        MATCH_POINT,//ゲームセット level
        NICE, // 「ナイス！」
        BALL_IN, // 「先制攻撃なのだ！」
        BALL_OUT, // アウトSE
        FOUR_HIT, // 「だいぶやれるようになったのだ！」
        KEEP_FOR_FIVE,
        PERFECT, // 「それ取っていいのか・・・」
        PERFECT_GAME,
        ONE_PLAYER, // 「勝ってるやったのだ！」
        TWO_PLAYER, // 「負けないのだ！本気を出したのだ！」
        RESULT_WIN, // 「やったのだ勝ったのだ！」
        RESULT_LOSE, // 「負けてしまったのだ…負けた事はないのに…」
        RESULT_DRAW, // 「引き分けなのだ！」
        RESULT_RESTART, //「続けるのだ」
        ONLINE_RESULT_WIN_0,
        ONLINE_RESULT_WIN_1,
        ONLINE_RESULT_WIN_2,
        ONLINE_RESULT_WIN_3,
        ONLINE_RESULT_WIN_4,
        ONLINE_RESULT_WIN_5,
        ONLINE_RESULT_LOSE_0,
        ONLINE_RESULT_LOSE_1,
        ONLINE_RESULT_LOSE_2,
        ONLINE_RESULT_LOSE_3,
        ONLINE_RESULT_LOSE_4,
        ONLINE_RESULT_DRAW_0,
        ONLINE_RESULT_DRAW_1,
        ONLINE_RESULT_DRAW_2,
        ONLINE_RESULT_DRAW_3,
        TOURNAMENT_OPEN_0,
        TOURNAMENT_OPEN_1,
        TOURNAMENT_OPEN_2,
        TOURNAMENT_OPEN_3,
        TOURNAMENT_OPEN_4,
        TOURNAMENT_MATCH_0,
        TOURNAMENT_MATCH_1,
        TOURNAMENT_MATCH_2,
        TOURNAMENT_WIN_0,
        TOURNAMENT_WIN_1,
        TOURNAMENT_WIN_2,
        TOURNAMENT_LOSE_REGRET_0,
        TOURNAMENT_LOSE_REGRET_1,
        TOURNAMENT_LOSE_REGRET_2,
        TOURNAMENT_LOSE_REGRET_3,
        TOURNAMENT_LOSE_REGRET_4,
        TOURNAMENT_LOSE_ENCOURAGE_0,
        TOURNAMENT_LOSE_ENCOURAGE_1,
        TOURNAMENT_LOSE_ENCOURAGE_2,
        TOURNAMENT_LOSE_ENCOURAGE_3,
        TOURNAMENT_LOSE_ENCOURAGE_4,
        TOURNAMENT_VICTORY_0,
        TOURNAMENT_VICTORY_1,
        TOURNAMENT_VICTORY_2,
        TUTORIAL_0,
        TUTORIAL_1,
        TUTORIAL_2,
        TUTORIAL_3,
        TUTORIAL_4,
        TUTORIAL_5,
        TUTORIAL_6,
        TUTORIAL_7,
        TUTORIAL_8,
        TUTORIAL_9,
        TUTORIAL_10,
        TUTORIAL_11,
        MAX_NUM,
        /// <summary>
        /// These aliases come after MAX_NUM and reuse existing values. They add no slots, and the
        /// array size stays MAX_NUM.
        /// </summary>
        START_SET1 = GAME_START,
        END_SET1 = ONE_SET_END,
    }

    /// <summary>
    /// Boy voice indices. They index mVoiceBoyObjs and mVoiceBoyResources in the order that
    /// arrayVoiceBoyName must follow.
    /// </summary>
    public enum VOICE_BOY_INDEX
    {
        TITLE_CALL, // 「バッシュッッだぜ！」
        TIP_OFF, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！」
        START_FIRST_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！」
        START_SECOND_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！※１０点リードで自動勝利
        START_THIRD_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！一発逆転！※０点リードで自動敗北
        START_FOURTH_QUARTER, // 「ゲームスタート！スライドで移動するのだ！アイテムを取ってはなったパスをたくさんつながるのだ！目指せ！自動勝利・自動敗北・勝てば勝つほど強くなるのだ！
        END_FIRST_QUARTER, // 「第１クオーターおしまい！！
        END_SECOND_QUARTER, // 「第２クオーターおしまい！」
        END_THIRD_QUARTER, // 「第３クオーターおしまい！」
        END_FOURTH_QUARTER, // 「第４クオーターおしまい！」
        START_FIRST_PERIOD, // 「★/★　○時　はじめるのだ！！」
        START_SECOND_PERIOD, // 「★/★　○時　また始めるのだ！」;
        START_THIRD_PERIOD, // 「★/★　○時　またまた始めるのだ！」;
        START_FOURTH_PERIOD, // 「★/★　○時　またまたまた始めるのだ！」;
        END_FIRST_PERIOD, // 「★/★　○時　第一回試合終わったのだ！」;
        END_SECOND_PERIOD, // 「★/★　○時　第二回試合終わったのだ！」;
        END_THIRD_PERIOD, // 「★/★　○時　第三回試合終わったのだ！」;
        END_FOURTH_PERIOD, // 「★/★　○時　まだ続くので少し休憩するのだ！」;
        TIME_UP, // 「時間ぎれなのだ！」
        HALF_TIME, // 「試合が半分終わったぜ！」;
        OVER_TIME, // 「時間終了！延長戦なのだ！」;
        THREE_POINT, // 「ナイスシュートだぜ！」
        THROW_IN, // 「ナイスパスだぜ！」
        FREE_THROW, // 「惜しいのだ！！」
        OUT_OF_BOUNDS, // 「ノーノーなのだ！！」;
        GOAL, // 「勝った勝った！マスター勝ったのだ！！」
        GOAL_OPPONENT, // 「負けなのだ！！後一歩だったのだ・・・」
        GAME_START, // 「クオーター　スタートなのだ！」
        TWO_SET_START, // 「試合スタートなのだ！」
        THREE_SET_START, // 「試合スタートなのだ！」
        FOUR_SET_START, // 「試合スタートなのだ！」
        FIVE_SET_START, // 「試合スタートなのだ！」
        ONE_SET_END, // 「１st.1回戦　終了！」
        TWO_SET_END, // 「２nd.２回戦　目終了！」
        THREE_SET_END, // 「３rd.３回戦　目終了！」
        FOUR_SET_END, // 「４th.４回戦　目終了！」
        FIVE_SET_END, // 「５th.決勝戦　終了！」
        GAME_SET,//マッチポイント上から飛んできた　—-デバックのみ使用予定-
        BALL_DEAD, // 「いくのだ！」
        SET_POINT, // ○0のときボイス再生　「勝ってる！かってる！マスター勝つのだ！」
        MATCH_POINT,//ゲームセット level
        NICE, // 「ナイス！」
        BALL_IN, // 「先制攻撃なのだ！」
        BALL_OUT, //アウトSE
        FOUR_HIT, // 「だいぶやれるようになったのだ！」
        PERFECT, // 「それ取っていいのか・・・」
        ONE_PLAYER, // 「勝ってるやったのだ！」
        TWO_PLAYER, // 「負けないのだ！本気を出したのだ！」
        RESULT_WIN, // 「やったのだ勝ったのだ！」
        RESULT_LOSE, // 「負けてしまったのだ…負けた事はないのに…」
        RESULT_DRAW, // 「引き分けなのだ！」
        RESULT_RESTART, //「続けるのだ」
        GOOD_0,	    //「えいっ！」
        GOOD_1,	    //「よいしょ」
        GOOD_2,	    //「なのだー」
        GOOD_3,	    //「後少しなのだ」
        GOOD_4,	    //「いいゾ～」
        GOOD_5,	    //「でかしたのだ」
        GOOD_6,	    //「ナイスナイス」
        GOOD_7,	    //「カミナリチター！」
        BAD_0,	    //「あ…」
        BAD_1,	    //「お…」
        BAD_2,	    //「えー…」
        BAD_3,	    //「だめなのだ！」
        BAD_4,	    //「ざんねん」
        NORMAL_0,   //「休憩なのだ」
        TRAIN_PANEL, //「あとすこしなのだ」
        MAX_NUM,
    }

    /// <summary>
    /// Resource paths, one per enum value, in enum order. Each list must be at least as long as its
    /// enum's MAX_NUM, or creating a source for a later index reads past the end of the clip array.
    /// </summary>
    [SerializeField,  Header("BGMファイル")]
    private List<string> arrayBgmName;
    [SerializeField, Header("VOICEファイル(女)")]
    private List<string> arrayVoiceGirlName;
    [SerializeField, Header("VOICEファイル(男)")]
    private List<string> arrayVoiceBoyName;
    [SerializeField, Header("SEファイル")]
    private List<string> arraySeName;

    /// <summary>
    /// Loaded clips parallel to the name lists. When a source is created, its entry is handed to
    /// the source and set to null, so this array only holds clips not yet given to a source.
    /// </summary>
    private AudioClip[] mBgmResources;
    private AudioClip[] mVoiceGirlResources;
    private AudioClip[] mVoiceBoyResources;
    private AudioClip[] mSeResources;

    /// <summary>
    /// A queued play or stop command. mType decides which of the four index fields Update reads.
    /// </summary>
    private struct tagPlayList
    {
        public AUDIO_TYPE mType;
        public SE_INDEX mSeIndex;
        public BGM_INDEX mBgmIndex;
        public VOICE_GIRL_INDEX mVoiceGirlIndex;
        public VOICE_BOY_INDEX mVoiceBoyIndex;
        /// <summary>
        /// True means play the index when the wait ends; false means stop it.
        /// </summary>
        public bool mActive;
        /// <summary>
        /// Seconds left before the command fires. Update lowers it by Time.deltaTime, so it follows
        /// scaled game time.
        /// </summary>
        public float mWaitTime;
        public bool mLoopFlg;
        /// <summary>
        /// Start offset in seconds passed on as the clip position.
        /// </summary>
        public float mSetTime;
        public float mVolume;

        /// <summary>
        /// A new entry starts as NONE with every index at MAX_NUM whatever _type is. Update
        /// therefore ignores it until one of the tag methods below fills it.
        /// </summary>
        public tagPlayList(AUDIO_TYPE _type)
        {
            mType = AUDIO_TYPE.NONE;
            mSeIndex = SE_INDEX.MAX_NUM;
            mBgmIndex = BGM_INDEX.MAX_NUM;
            mVoiceGirlIndex = VOICE_GIRL_INDEX.MAX_NUM;
            mVoiceBoyIndex = VOICE_BOY_INDEX.MAX_NUM;
            mActive = true;
            mWaitTime = 0.0f;
            mLoopFlg = false;
            mSetTime = 0.0f;
            mVolume = 0.0f;
        }

        /// <summary>
        /// Fills the entry as an SE command. Only mSeIndex among the index fields is changed; the
        /// others keep old values, which is harmless because mType selects which one is read.
        /// </summary>
        public void tagSePlayList(SE_INDEX _index, bool _active = true, float _waitTime = 0.0f, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f)
        {
            mType = AUDIO_TYPE.SE;
            mSeIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }

        public void tagBgmPlayList(BGM_INDEX _index, bool _active = true, float _waitTime = 0.0f, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f)
        {
            mType = AUDIO_TYPE.BGM;
            mBgmIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }

        /// <summary>
        /// The two overloads pick the voice set by argument type: a VOICE_GIRL_INDEX gives
        /// VOICE_GIRL and a VOICE_BOY_INDEX gives VOICE_BOY.
        /// </summary>
        public void tagVoicePlayList(VOICE_GIRL_INDEX _index, bool _active = true, float _waitTime = 0.0f, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f)
        {
            mType = AUDIO_TYPE.VOICE_GIRL;
            mVoiceGirlIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }

        public void tagVoicePlayList(VOICE_BOY_INDEX _index, bool _active = true, float _waitTime = 0.0f, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f)
        {
            mType = AUDIO_TYPE.VOICE_BOY;
            mVoiceBoyIndex = _index;
            mActive = _active;
            mWaitTime = _waitTime;
            mLoopFlg = _loop;
            mSetTime = _setTime;
            mVolume = _volume;
        }
    }

    /// <summary>
    /// Fixed number of queue slots. Update scans all of them every frame.
    /// </summary>
    private int AUDIO_LIST_NUM = 100;
    private tagPlayList[] mTagPlayLists;

    /// <summary>
    /// Becomes true only when _Load has finished its pass over all four clip arrays.
    /// </summary>
    public bool IsLoadResource { get; set; }

    /// <summary>
    /// Sets up state in dependency order: flags, queue, source and coroutine arrays sized by enum
    /// counts, then the clip arrays sized by the name lists. The clips must exist before any play
    /// coroutine reads them.
    /// </summary>
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // A missing key defaults to 1, so every category starts switched on.
        mSeFlg = PlayerPrefs.GetInt(PREF_SE_FLG, 1);
        mBgmFlg = PlayerPrefs.GetInt(PREF_BGM_FLG, 1);
        mVoiceFlg = PlayerPrefs.GetInt(PREF_VOICE_FLG, 1);
        IsLoadResource = false;
        // Every slot begins empty (type NONE).
        mTagPlayLists = new tagPlayList[AUDIO_LIST_NUM];
        for (int i = 0; i < AUDIO_LIST_NUM; i++)
        {
            mTagPlayLists[i] = new tagPlayList(AUDIO_TYPE.NONE);
        }

        // Sized by enum count rather than list length, so an index past the end of a shorter name
        // list still gets a source slot but no clip.
        mBgmObjs = new AudioSource[(int)BGM_INDEX.MAX_NUM];
        mVoiceGirlObjs = new AudioSource[(int)VOICE_GIRL_INDEX.MAX_NUM];
        mVoiceBoyObjs = new AudioSource[(int)VOICE_BOY_INDEX.MAX_NUM];
        mSeObjs = new AudioSource[(int)SE_INDEX.MAX_NUM];
        mBgmCoroutine = new Coroutine[(int)BGM_INDEX.MAX_NUM];
        mVoiceGirlCoroutine = new Coroutine[(int)VOICE_GIRL_INDEX.MAX_NUM];
        mVoiceBoyCoroutine = new Coroutine[(int)VOICE_BOY_INDEX.MAX_NUM];
        mSeCoroutine = new Coroutine[(int)SE_INDEX.MAX_NUM];
        // Synchronous first attempt for every clip; any that come back null are retried by _Load.
        mBgmResources = new AudioClip[arrayBgmName.Count];
        for (int i = 0; i < mBgmResources.Length; i++)
        {
            mBgmResources[i] = Resources.Load(arrayBgmName[i]) as AudioClip;
        }
        mVoiceGirlResources = new AudioClip[arrayVoiceGirlName.Count];
        for (int i = 0; i < mVoiceGirlResources.Length; i++)
        {
            // Voice clips are looked up under the Girl/ and Boy/ subfolders of Resources, with the
            // listed name appended.
            mVoiceGirlResources[i] = Resources.Load("Girl/" + arrayVoiceGirlName[i]) as AudioClip;
        }
        mVoiceBoyResources = new AudioClip[arrayVoiceBoyName.Count];
        for (int i = 0; i < mVoiceBoyResources.Length; i++)
        {
            mVoiceBoyResources[i] = Resources.Load("Boy/" + arrayVoiceBoyName[i]) as AudioClip;
        }
        mSeResources = new AudioClip[arraySeName.Count];
        for (int i = 0; i < mSeResources.Length; i++)
        {
            mSeResources[i] = Resources.Load(arraySeName[i]) as AudioClip;
        }
        // Runs after the synchronous loads, so it only has work for entries that are still null.
        StartCoroutine(_Load());
    }

    /// <summary>
    /// Walks the four clip arrays in turn and requests only the null entries, one request at a
    /// time. It yields each frame until a request is done, so a category with no gaps finishes
    /// within the same frame. A clip that still fails to load stays null.
    /// </summary>
    private IEnumerator _Load()
    {
        for (int i = 0; i < mBgmResources.Length; i++)
        {
            // Entries already filled by Awake are skipped. So are entries already handed to a
            // source and nulled, which loads those clips again.
            if (mBgmResources[i] == null)
            {
                ResourceRequest resReq
                    = Resources.LoadAsync<AudioClip>(arrayBgmName[i]);

                while (!resReq.isDone)
                {
                    yield return null;
                }

                mBgmResources[i] = resReq.asset as AudioClip;
            }
        }

        for (int i = 0; i < mVoiceGirlResources.Length; i++)
        {
            if (mVoiceGirlResources[i] == null)
            {
                ResourceRequest resReq
                    = Resources.LoadAsync<AudioClip>("Girl/" + arrayVoiceGirlName[i]);

                while (!resReq.isDone)
                {
                    yield return null;
                }

                mVoiceGirlResources[i] = resReq.asset as AudioClip;
            }
        }

        for (int i = 0; i < mVoiceBoyResources.Length; i++)
        {
            if (mVoiceBoyResources[i] == null)
            {
                ResourceRequest resReq
                    = Resources.LoadAsync<AudioClip>("Boy/" + arrayVoiceBoyName[i]);

                while (!resReq.isDone)
                {
                    yield return null;
                }

                mVoiceBoyResources[i] = resReq.asset as AudioClip;
            }
        }

        for (int i = 0; i < mSeResources.Length; i++)
        {
            if (mSeResources[i] == null)
            {
                ResourceRequest resReq
                    = Resources.LoadAsync<AudioClip>(arraySeName[i]);

                while (!resReq.isDone)
                {
                    yield return null;
                }

                mSeResources[i] = resReq.asset as AudioClip;
            }
        }

        // Set after all four arrays are processed, even if some entries are still null.
        IsLoadResource = true;
    }

    /// <summary>
    /// Each frame does two things: a debug key that steps through every SE, and dispatch of queued
    /// commands.
    /// </summary>
    public void Update()
    {
        // T plays the current test SE and moves forward. For example, after T at 0 has played
        // index 0 and left the counter at 1, Shift+T steps back to 0, plays 0 again and moves
        // forward to 1. The net effect is to replay the last SE.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                // Going below zero wraps to the last SE, so Shift+T at 0 plays MAX_NUM - 1 and the
                // increment below wraps the counter back to 0.
                testSeNo--;
                if (testSeNo < 0)
                {
                    testSeNo = (int)SE_INDEX.MAX_NUM - 1;
                }
            }
            Debug.Log("再生 : " + (SE_INDEX)testSeNo);
            SePlay((SE_INDEX)testSeNo, false);
            testSeNo++;
            if (testSeNo >= (int)SE_INDEX.MAX_NUM)
            {
                testSeNo = 0;
            }
        }

        // Fires each non-empty slot once its wait reaches zero. A slot queued with wait 0.3 under
        // a 0.016 s deltaTime fires on about the 19th frame.
        for (int i = 0; i < AUDIO_LIST_NUM; i++)
        {
            if (mTagPlayLists[i].mType == AUDIO_TYPE.NONE)
            {
                continue;
            }

            // The subtraction happens before the test, so a wait of 0 fires in the same frame it
            // is first seen.
            mTagPlayLists[i].mWaitTime -= Time.deltaTime;
            if (mTagPlayLists[i].mWaitTime > 0.0f)
            {
                continue;
            }

            // Active entries call the normal play methods with their default pitch and no extra
            // delay; inactive entries call the matching stop with its default fade setting.
            switch (mTagPlayLists[i].mType)
            {
                case AUDIO_TYPE.SE:
                    if (mTagPlayLists[i].mActive)
                    {
                        SePlay(
                            mTagPlayLists[i].mSeIndex,
                            mTagPlayLists[i].mLoopFlg,
                            mTagPlayLists[i].mSetTime,
                            mTagPlayLists[i].mVolume);
                    }
                    else
                    {
                        SeStop(mTagPlayLists[i].mSeIndex);
                    }
                    break;
                case AUDIO_TYPE.BGM:
                    if (mTagPlayLists[i].mActive)
                    {
                        BgmPlay(
                            mTagPlayLists[i].mBgmIndex,
                            mTagPlayLists[i].mLoopFlg,
                            mTagPlayLists[i].mSetTime,
                            mTagPlayLists[i].mVolume);
                    }
                    else
                    {
                        BgmStop(mTagPlayLists[i].mBgmIndex);
                    }
                    break;
                    
                case AUDIO_TYPE.VOICE_GIRL:
                    if (mTagPlayLists[i].mActive)
                    {
                        VoicePlay(
                            mTagPlayLists[i].mVoiceGirlIndex,
                            mTagPlayLists[i].mLoopFlg,
                            mTagPlayLists[i].mSetTime,
                            mTagPlayLists[i].mVolume);
                    }
                    else
                    {
                        VoiceStop(mTagPlayLists[i].mVoiceGirlIndex);
                    }
                    break;
                case AUDIO_TYPE.VOICE_BOY:
                    if (mTagPlayLists[i].mActive)
                    {
                        VoicePlay(
                            mTagPlayLists[i].mVoiceBoyIndex,
                            mTagPlayLists[i].mLoopFlg,
                            mTagPlayLists[i].mSetTime,
                            mTagPlayLists[i].mVolume);
                    }
                    else
                    {
                        VoiceStop(mTagPlayLists[i].mVoiceBoyIndex);
                    }
                    break;
            }
            // Clearing the type frees the slot, so each queued command runs exactly once.
            mTagPlayLists[i].mWaitTime = 0.0f;
            mTagPlayLists[i].mType = AUDIO_TYPE.NONE;
        }
    }

    #region BGM
    /// <summary>
    /// Returns at once; the actual start happens in _BgmPlay, possibly several frames later. The
    /// coroutine is not stored, so it cannot be cancelled by BgmStop.
    /// </summary>
    public void BgmPlay(BGM_INDEX _bgmIndex, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f, float _pitch = 1.0f,float _delay = 0.0F)
    {
        StartCoroutine(_BgmPlay(_bgmIndex, _loop, _setTime, _volume, _pitch , _delay));
    }

    /// <summary>
    /// Changes the volume of the most recently started BGM. Before any BGM has played, lastBgmNo is
    /// 0 and the null check makes this do nothing.
    /// </summary>
    public void BgmVolumeChange(float _volume = 1.0f)
    {
        if (mBgmObjs[lastBgmNo] != null)
            mBgmObjs[lastBgmNo].volume = _volume;
    }

    /// <summary>
    /// Starts one BGM after its delay, but only once no BGM source is playing. A call made during a
    /// BgmStop fade-out therefore waits for the fade to finish (about 0.5 s) and then fades the new
    /// track in.
    /// </summary>
    IEnumerator _BgmPlay(BGM_INDEX _bgmIndex, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f, float _pitch = 1.0f, float _delay = 0.0F)
    {
        // The delay is counted in scaled time, as WaitForSeconds is.
        yield return new WaitForSeconds(_delay);

        // Polls every frame until all BGM sources are silent. This keeps two BGM tracks from
        // overlapping, and it means a looping BGM that is never stopped blocks every later
        // BgmPlay.
        bool is_play_check = false;
        while (!is_play_check)
        {
            is_play_check = true;
            for (int i = 0; i < mBgmObjs.Length; i++)
            {
                if (mBgmObjs[i] && mBgmObjs[i].isPlaying)
                {
                    is_play_check = false;
                    break;
                }
            }

            if (!is_play_check) yield return null;
        }

        // The flag is checked after the wait, so turning BGM off while a play is pending cancels
        // it.
        if (mBgmFlg == 0)
        {
            yield break;
        }

        // First play of this index creates a child AudioSource named after the enum value and
        // moves the loaded clip into it.
        if (!mBgmObjs[(int)_bgmIndex])
        {
            mBgmObjs[(int)_bgmIndex] = new GameObject(_bgmIndex.ToString()).AddComponent<AudioSource>();
            mBgmObjs[(int)_bgmIndex].transform.parent = transform;
            mBgmObjs[(int)_bgmIndex].clip = mBgmResources[(int)_bgmIndex];
            // The clip now lives only on the source, so later plays reuse the source and never
            // read this entry again.
            mBgmResources[(int)_bgmIndex] = null;
        }

        // Fades in from 0 to _volume over 0.25 s. The tween reports each value to SetBgmFade on
        // this manager, which writes it to the source stored in selectBgmNo, set to this index
        // below.
        if (_bgmIndex < BGM_INDEX.MAX_NUM)
        {
            // Removes any tween still attached to this source before the fade-in is attached.
            iTween.Stop(mBgmObjs[(int)_bgmIndex].gameObject);
            iTween.ValueTo(mBgmObjs[(int)_bgmIndex].gameObject,
                 iTween.Hash("from", 0.0f, "to", _volume, "time", 0.25f, "easetype", iTween.EaseType.linear, "onupdate", "SetBgmFade", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
            mBgmObjs[(int)_bgmIndex].time = _setTime;
            // Starts silent so the first frame does not play at full volume before the tween
            // catches up.
            mBgmObjs[(int)_bgmIndex].volume = 0.0f;
            mBgmObjs[(int)_bgmIndex].pitch = _pitch;
            mBgmObjs[(int)_bgmIndex].Play();
            mBgmObjs[(int)_bgmIndex].loop = _loop;
            lastBgmNo = (int)_bgmIndex;
            selectBgmNo = (int)_bgmIndex;
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Index of the last BGM started. It is used by BgmVolumeChange and RestartPlay and starts at 0
    /// (MAIN_GAME).
    /// </summary>
    private int lastBgmNo = 0;

    /// <summary>
    /// Replays the last started BGM from the beginning, looping, with the default volume and a
    /// fade-in.
    /// </summary>
    public void RestartPlay()
    {
        BgmPlay((BGM_INDEX)lastBgmNo, true, 0.0f);
    }

    /// <summary>
    /// MAX_NUM, the default, acts on every BGM source. A specific index acts only on that one, and
    /// a larger value only logs.
    /// </summary>
    public void BgmStop(BGM_INDEX _bgmIndex = BGM_INDEX.MAX_NUM, bool _fade = true)
    {
        // Stopping everything: without fade every source stops at once; with fade each playing
        // source gets a 0.5 s tween from 1.0 to 0.
        if (_bgmIndex == BGM_INDEX.MAX_NUM)
        {
            if (!_fade)
            {
                for (int i = 0; i < mBgmObjs.Length; i++)
                {
                    if (mBgmObjs[i])
                    {
                        mBgmObjs[i].Stop();
                    }
                }
            }
            else
            {
                // Setting MAX_NUM here makes SetBgmFade and CompleteFadeBgm apply to all sources
                // rather than one. The value stays in place until the next single-index play or
                // stop.
                selectBgmNo = (int)_bgmIndex;
                for (int i = 0; i < mBgmObjs.Length; i++)
                {
                    if (mBgmObjs[i])
                    {
                        if (mBgmObjs[i].isPlaying)
                        {
                            iTween.Stop(mBgmObjs[i].gameObject);
                            // Every playing source gets its own tween, and each tween's callbacks
                            // touch all sources. SetBgmFade only lowers volumes, so a track
                            // already at 0.4 keeps 0.4 until the tween value drops below it.
                            iTween.ValueTo(mBgmObjs[i].gameObject,
                                 iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "SetBgmFade", "oncomplete", "CompleteFadeBgm", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                        }
                    }
                }
            }
        }
        else if (_bgmIndex < BGM_INDEX.MAX_NUM)
        {
            // A source that was never created has nothing to stop, so the call does nothing.
            if (mBgmObjs[(int)_bgmIndex])
            {
                if (!_fade)
                {
                    mBgmObjs[(int)_bgmIndex].Stop();
                }
                else
                {
                    selectBgmNo = (int)_bgmIndex;
                    if (mBgmObjs[selectBgmNo])
                    {
                        if (mBgmObjs[selectBgmNo].isPlaying)
                        {
                            iTween.Stop(mBgmObjs[selectBgmNo].gameObject);
                            // A single-index fade starts from the source's current volume, so a
                            // track at 0.6 goes 0.6 to 0 over 0.5 s. CompleteFadeBgm then stops
                            // it.
                            iTween.ValueTo(mBgmObjs[selectBgmNo].gameObject,
                                 iTween.Hash("from", mBgmObjs[selectBgmNo].volume, "to", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "SetBgmFade", "oncomplete", "CompleteFadeBgm", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Tells the BGM tween callbacks which source to drive. MAX_NUM means every source.
    /// </summary>
    private int selectBgmNo;

    /// <summary>
    /// Callback for every BGM tween. In "all" mode it only lowers volumes, so fading all tracks
    /// never raises a quieter one; otherwise it writes the value straight to the selected source.
    /// </summary>
    void SetBgmFade(float _value)
    {
        if (selectBgmNo == (int)BGM_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mBgmObjs.Length; i++)
            {
                if (mBgmObjs[i])
                {
                    if (_value < mBgmObjs[i].volume)
                    {
                        mBgmObjs[i].volume = _value;
                    }
                }
            }
        }
        else
        {
            mBgmObjs[selectBgmNo].volume = _value;
        }
    }

    /// <summary>
    /// Completion callback of a fade-out tween. It stops the selected source, or every created
    /// source in "all" mode, so isPlaying becomes false and waiting _BgmPlay calls can continue.
    /// </summary>
    void CompleteFadeBgm()
    {
        if (selectBgmNo == (int)BGM_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mBgmObjs.Length; i++)
            {
                if (mBgmObjs[i])
                {
                    mBgmObjs[i].Stop();
                }
            }
        }
        else
        {
            mBgmObjs[selectBgmNo].Stop();
        }
    }

    /// <summary>
    /// Returns false for an index whose source was never created. Out-of-range indices also return
    /// false after logging.
    /// </summary>
    public bool IsBgmPlaying(BGM_INDEX _bgmIndex)
    {
        if (_bgmIndex < BGM_INDEX.MAX_NUM)
        {
            if (!mBgmObjs[(int)_bgmIndex])
            {
                return false;
            }
            else
            {
                return mBgmObjs[(int)_bgmIndex].isPlaying;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
        return false;
    }

    /// <summary>
    /// Stores the flag and saves PlayerPrefs at once. It does not stop a BGM that is already
    /// playing.
    /// </summary>
    public void SetBgmFlg(bool _flg)
    {
        mBgmFlg = _flg ? 1 : 0;
        PlayerPrefs.SetInt(PREF_BGM_FLG, mBgmFlg);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only a stored value of exactly 1 counts as on.
    /// </summary>
    public bool IsBgmFlg()
    {
        return mBgmFlg == 1 ? true : false;
    }

    /// <summary>
    /// Flips between 0 and 1 and saves the result right away.
    /// </summary>
    public void ReverseBgmFlg()
    {
        mBgmFlg = mBgmFlg == 0 ? 1 : 0;
        PlayerPrefs.SetInt(PREF_BGM_FLG, mBgmFlg);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Changes the pitch of an existing source only. A later BgmPlay call sets pitch again from its
    /// own argument.
    /// </summary>
    public void ChangeBgmPitch(BGM_INDEX _bgmIndex, float _pitch)
    {
        if (_bgmIndex < BGM_INDEX.MAX_NUM)
        {
            if (mBgmObjs[(int)_bgmIndex])
            {
                mBgmObjs[(int)_bgmIndex].pitch = _pitch;
            }
        }
        else
        {

            Debug.Log("Over Index");
        }
    }
    #endregion

    #region VOICE
    /// <summary>
    /// Starts the delayed play and keeps its Coroutine, so VoiceStop on this index can cancel it
    /// while it is still waiting.
    /// </summary>
    public void VoicePlay(VOICE_GIRL_INDEX _voiceIndex, bool _loop = false, float _setTime = 0.0f, 
        float _volume = 1.0f, float _pitch = 1.0f, float _delay = 0.0F , bool _fade = false)
    {
        // The slot is overwritten in any case. Only the newest coroutine for an index is kept, so
        // an older pending play for the same index can no longer be cancelled.
        mVoiceGirlCoroutine[(int)_voiceIndex] = null;
        mVoiceGirlCoroutine[(int)_voiceIndex] = StartCoroutine(_VoicePlay(_voiceIndex, _loop, _setTime, _volume, _pitch , _delay,_fade));
    }

    public void VoicePlay(VOICE_BOY_INDEX _voiceIndex, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f, float _pitch = 1.0f, float _delay = 0.0F, bool _fade = false)
    {
        mVoiceBoyCoroutine[(int)_voiceIndex] = null;
        mVoiceBoyCoroutine[(int)_voiceIndex] = StartCoroutine(_VoicePlay(_voiceIndex, _loop, _setTime, _volume, _pitch, _delay, _fade));
    }

    /// <summary>
    /// Sets the volume of the last girl or boy voice started. Any other AUDIO_TYPE is ignored.
    /// </summary>
    public void VoiceVolumeChange(AUDIO_TYPE _type,float _volume = 1.0f)
    {
        if( _type == AUDIO_TYPE.VOICE_GIRL )
        {
            if (mVoiceGirlObjs[lastVoiceGirlNo] != null)
                mVoiceGirlObjs[lastVoiceGirlNo].volume = _volume;
        }
        else if( _type == AUDIO_TYPE.VOICE_BOY )
        {
            if (mVoiceBoyObjs[lastVoiceBoyNo] != null)
                mVoiceBoyObjs[lastVoiceBoyNo].volume = _volume;
        }
    }

    /// <summary>
    /// Plays a girl voice after its delay. Unlike the boy overload, it does not wait for other
    /// voices of its set to finish, so girl voices can overlap.
    /// </summary>
    IEnumerator _VoicePlay(VOICE_GIRL_INDEX _voiceIndex, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f, float _pitch = 1.0f, float _delay = 0.0F , bool _fade = false )
    {
        yield return new WaitForSeconds(_delay);

        // The flag is read after the delay, so switching voices off cancels pending plays but not
        // ones already playing.
        if (mVoiceFlg == 0)
        {
            yield break;
        }

        if (!mVoiceGirlObjs[(int)_voiceIndex])
        {
            mVoiceGirlObjs[(int)_voiceIndex] = new GameObject(_voiceIndex.ToString()).AddComponent<AudioSource>();
            mVoiceGirlObjs[(int)_voiceIndex].transform.parent = transform;
            mVoiceGirlObjs[(int)_voiceIndex].clip = mVoiceGirlResources[(int)_voiceIndex];
            mVoiceGirlResources[(int)_voiceIndex] = null;
        }

        if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            // Clears any fade tween on this source first. Otherwise a fade-out still running would
            // keep lowering the volume and stop the new play when it completes.
            iTween.Stop(mVoiceGirlObjs[(int)_voiceIndex].gameObject);

            // With _fade the voice rises from 0 to _volume over 0.25 s through SetVoiceGirlFade;
            // without it, the volume is set at once.
            if( _fade)
            {
                mVoiceGirlObjs[(int)_voiceIndex].volume = 0.0f;
                iTween.ValueTo(mVoiceGirlObjs[(int)_voiceIndex].gameObject,
                     iTween.Hash("from", 0.0f, "to", _volume, "time", 0.25f, "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceGirlFade", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
            }
            else
            {
                mVoiceGirlObjs[(int)_voiceIndex].volume = _volume;
            }
            mVoiceGirlObjs[(int)_voiceIndex].time = _setTime;
            mVoiceGirlObjs[(int)_voiceIndex].pitch = _pitch;
            mVoiceGirlObjs[(int)_voiceIndex].Play();
            mVoiceGirlObjs[(int)_voiceIndex].loop = _loop;
            lastVoiceGirlNo = (int)_voiceIndex;
            selectVoiceGirlNo = (int)_voiceIndex;
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Plays a boy voice after its delay, but only once no boy voice source is playing. Boy lines
    /// therefore queue up instead of overlapping, and a looping boy voice holds back every later
    /// one until it is stopped.
    /// </summary>
    IEnumerator _VoicePlay(VOICE_BOY_INDEX _voiceIndex, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f, float _pitch = 1.0f, float _delay = 0.0F, bool _fade = false)
    {
        yield return new WaitForSeconds(_delay);

        // Checks every boy source each frame; the coroutine stays here, still cancellable through
        // mVoiceBoyCoroutine, until all are silent.
        bool is_play_check = false;
        while (!is_play_check)
        {
            is_play_check = true;
            for (int i = 0; i < mVoiceBoyObjs.Length; i++)
            {
                if (mVoiceBoyObjs[i] && mVoiceBoyObjs[i].isPlaying)
                {
                    is_play_check = false;
                    break;
                }
            }

            if (!is_play_check) yield return null;
        }

        if (mVoiceFlg == 0)
        {
            yield break;
        }

        if (!mVoiceBoyObjs[(int)_voiceIndex])
        {
            mVoiceBoyObjs[(int)_voiceIndex] = new GameObject(_voiceIndex.ToString()).AddComponent<AudioSource>();
            mVoiceBoyObjs[(int)_voiceIndex].transform.parent = transform;
            mVoiceBoyObjs[(int)_voiceIndex].clip = mVoiceBoyResources[(int)_voiceIndex];
            mVoiceBoyResources[(int)_voiceIndex] = null;
        }

        if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            iTween.Stop(mVoiceBoyObjs[(int)_voiceIndex].gameObject);

             if (_fade)
            {
                mVoiceBoyObjs[(int)_voiceIndex].volume = 0.0f;
                iTween.ValueTo(mVoiceBoyObjs[(int)_voiceIndex].gameObject,
                     iTween.Hash("from", 0.0f, "to", _volume, "time", 0.25f, "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceBoyFade", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
            }
            else
            {
                mVoiceBoyObjs[(int)_voiceIndex].volume = _volume;
            }
            mVoiceBoyObjs[(int)_voiceIndex].time = _setTime;
            mVoiceBoyObjs[(int)_voiceIndex].pitch = _pitch;
            mVoiceBoyObjs[(int)_voiceIndex].Play();
            mVoiceBoyObjs[(int)_voiceIndex].loop = _loop;
            lastVoiceBoyNo = (int)_voiceIndex;
            selectVoiceBoyNo = (int)_voiceIndex;
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Last voice index started in each set. Used by VoiceVolumeChange and RestartPlayVoice; both
    /// start at 0.
    /// </summary>
    private int lastVoiceGirlNo = 0;
    private int lastVoiceBoyNo = 0;

    /// <summary>
    /// Replays the last voice of the given set as a loop with default volume and no fade. Other
    /// types do nothing.
    /// </summary>
    public void RestartPlayVoice(AUDIO_TYPE _type)
    {
        if( _type == AUDIO_TYPE.VOICE_GIRL )
        {
            VoicePlay((VOICE_GIRL_INDEX)lastVoiceGirlNo, true);
        }
        else if( _type == AUDIO_TYPE.VOICE_BOY )
        {
            VoicePlay((VOICE_BOY_INDEX)lastVoiceBoyNo, true);
        }
    }

    /// <summary>
    /// MAX_NUM, the default, acts on all girl voices. Unlike BgmStop, the default here is no fade.
    /// </summary>
    public void VoiceStop(VOICE_GIRL_INDEX _voiceIndex = VOICE_GIRL_INDEX.MAX_NUM, bool _fade = false)
    {
        if (_voiceIndex == VOICE_GIRL_INDEX.MAX_NUM)
        {
            if (!_fade)
            {
                for (int i = 0; i < mVoiceGirlObjs.Length; i++)
                {
                    // Cancelling the stored coroutine first keeps a delayed play from starting
                    // after the stop.
                    if (mVoiceGirlCoroutine[i] != null)
                    {
                        StopCoroutine(mVoiceGirlCoroutine[i]);
                        mVoiceGirlCoroutine[i] = null;
                    }
                    if (mVoiceGirlObjs[i])
                    {
                        iTween.Stop(mVoiceGirlObjs[i].gameObject);
                        mVoiceGirlObjs[i].Stop();
                    }
                }
            }
            else
            {
                // Fade-all mode. It does not cancel pending coroutines, so a delayed play can
                // still start after the fade.
                selectVoiceGirlNo = (int)_voiceIndex;
                for (int i = 0; i < mVoiceGirlObjs.Length; i++)
                {
                    if (mVoiceGirlObjs[i])
                    {
                        if (mVoiceGirlObjs[i].isPlaying)
                        {
                            iTween.Stop(mVoiceGirlObjs[i].gameObject);
                            iTween.ValueTo(mVoiceGirlObjs[i].gameObject,
                                 iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceGirlFade", "oncomplete", "CompleteFadeVoiceGirl", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                        }
                    }
                }
            }
        }
        else if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            // Single index: cancel any pending play, then either stop at once (also removing its
            // tween) or fade out from the current volume over 0.5 s.
            if (mVoiceGirlCoroutine[(int)_voiceIndex] != null)
            {
                StopCoroutine(mVoiceGirlCoroutine[(int)_voiceIndex]);
                mVoiceGirlCoroutine[(int)_voiceIndex] = null;
            }

            if (mVoiceGirlObjs[(int)_voiceIndex])
            {
                if (!_fade)
                {
                    iTween.Stop(mVoiceGirlObjs[(int)_voiceIndex].gameObject);
                    mVoiceGirlObjs[(int)_voiceIndex].Stop();
                }
                else
                {
                    selectVoiceGirlNo = (int)_voiceIndex;
                    // This branch attaches the fade-out even when the source is not playing. The
                    // boy overload checks isPlaying first.
                    if (mVoiceGirlObjs[selectVoiceGirlNo])
                    {
                        iTween.Stop(mVoiceGirlObjs[selectVoiceGirlNo].gameObject);
                        iTween.ValueTo(mVoiceGirlObjs[selectVoiceGirlNo].gameObject,
                             iTween.Hash("from", mVoiceGirlObjs[selectVoiceGirlNo].volume, "to", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceGirlFade", "oncomplete", "CompleteFadeVoiceGirl", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                    }
                }
            }

        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Same rules as the girl overload, applied to the boy arrays and the boy fade callbacks.
    /// </summary>
    public void VoiceStop(VOICE_BOY_INDEX _voiceIndex = VOICE_BOY_INDEX.MAX_NUM, bool _fade = false)
    {
        if (_voiceIndex == VOICE_BOY_INDEX.MAX_NUM)
        {
            if (!_fade)
            {
                for (int i = 0; i < mVoiceBoyObjs.Length; i++)
                {
                    if (mVoiceBoyCoroutine[i] != null)
                    {
                        StopCoroutine(mVoiceBoyCoroutine[i]);
                        mVoiceBoyCoroutine[i] = null;
                    }
                    if (mVoiceBoyObjs[i])
                    {
                        iTween.Stop(mVoiceBoyObjs[i].gameObject);
                        mVoiceBoyObjs[i].Stop();
                    }
                }
            }
            else
            {
                selectVoiceBoyNo = (int)_voiceIndex;
                for (int i = 0; i < mVoiceBoyObjs.Length; i++)
                {
                    if (mVoiceBoyObjs[i])
                    {
                        if (mVoiceBoyObjs[i].isPlaying)
                        {
                            iTween.Stop(mVoiceBoyObjs[i].gameObject);
                            iTween.ValueTo(mVoiceBoyObjs[i].gameObject,
                                 iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceBoyFade", "oncomplete", "CompleteFadeVoiceBoy", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                        }
                    }
                }
            }
        }
        else if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            if (mVoiceBoyCoroutine[(int)_voiceIndex] != null)
            {
                StopCoroutine(mVoiceBoyCoroutine[(int)_voiceIndex]);
                mVoiceBoyCoroutine[(int)_voiceIndex] = null;
            }

            if (mVoiceBoyObjs[(int)_voiceIndex])
            {
                if (!_fade)
                {
                    iTween.Stop(mVoiceBoyObjs[(int)_voiceIndex].gameObject);
                    mVoiceBoyObjs[(int)_voiceIndex].Stop();
                }
                else
                {
                    selectVoiceBoyNo = (int)_voiceIndex;
                    // Only a playing boy source gets a fade-out; a silent one is left as it is.
                    if (mVoiceBoyObjs[selectVoiceBoyNo])
                    {
                        if (mVoiceBoyObjs[selectVoiceBoyNo].isPlaying)
                        {
                            iTween.Stop(mVoiceBoyObjs[selectVoiceBoyNo].gameObject);
                            iTween.ValueTo(mVoiceBoyObjs[selectVoiceBoyNo].gameObject,
                                 iTween.Hash("from", mVoiceBoyObjs[selectVoiceBoyNo].volume, "to", 0.0f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "SetVoiceBoyFade", "oncomplete", "CompleteFadeVoiceBoy", iTween.PARAM_LIST.TARGET_UPDATE_METHOD, gameObject, iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject, iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true));
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// Tell the voice tween callbacks which source to drive; MAX_NUM means all sources in that set.
    /// </summary>
    private int selectVoiceGirlNo;
    private int selectVoiceBoyNo;

    /// <summary>
    /// In "all" mode it only lowers volumes, so a quieter voice is not raised by a tween starting
    /// at 1.0. A single index takes the value directly, which is how both fade-in and fade-out
    /// reach it.
    /// </summary>
    void SetVoiceGirlFade(float _value)
    {
        if (selectVoiceGirlNo == (int)VOICE_GIRL_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceGirlObjs.Length; i++)
            {
                if (mVoiceGirlObjs[i])
                {
                    if (_value < mVoiceGirlObjs[i].volume)
                    {
                        mVoiceGirlObjs[i].volume = _value;
                    }
                }
            }
        }
        else
        {
            mVoiceGirlObjs[selectVoiceGirlNo].volume = _value;
        }
    }

    void SetVoiceBoyFade(float _value)
    {
        if (selectVoiceBoyNo == (int)VOICE_BOY_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceBoyObjs.Length; i++)
            {
                if (mVoiceBoyObjs[i])
                {
                    if (_value < mVoiceBoyObjs[i].volume)
                    {
                        mVoiceBoyObjs[i].volume = _value;
                    }
                }
            }
        }
        else
        {
            mVoiceBoyObjs[selectVoiceBoyNo].volume = _value;
        }
    }

    /// <summary>
    /// Runs when a fade-out tween ends, stopping either the selected girl source or all of them.
    /// </summary>
    void CompleteFadeVoiceGirl()
    {
        if (selectVoiceGirlNo == (int)VOICE_GIRL_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceGirlObjs.Length; i++)
            {
                if (mVoiceGirlObjs[i])
                {
                    mVoiceGirlObjs[i].Stop();
                }
            }
        }
        else
        {
            mVoiceGirlObjs[selectVoiceGirlNo].Stop();
        }
    }

    void CompleteFadeVoiceBoy()
    {
        if (selectVoiceBoyNo == (int)VOICE_BOY_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mVoiceBoyObjs.Length; i++)
            {
                if (mVoiceBoyObjs[i])
                {
                    mVoiceBoyObjs[i].Stop();
                }
            }
        }
        else
        {
            mVoiceBoyObjs[selectVoiceBoyNo].Stop();
        }
    }

    /// <summary>
    /// False when the source has never been created or the index is out of range.
    /// </summary>
    public bool IsVoicePlaying(VOICE_GIRL_INDEX _voiceIndex)
    {
        if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            if (!mVoiceGirlObjs[(int)_voiceIndex])
            {
                return false;
            }
            else
            {
                return mVoiceGirlObjs[(int)_voiceIndex].isPlaying;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
        return false;
    }

    public bool IsVoicePlaying(VOICE_BOY_INDEX _voiceIndex)
    {
        if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            if (!mVoiceBoyObjs[(int)_voiceIndex])
            {
                return false;
            }
            else
            {
                return mVoiceBoyObjs[(int)_voiceIndex].isPlaying;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
        return false;
    }

    /// <summary>
    /// Saves the voice flag at once; only plays that have not yet passed their flag check are
    /// affected.
    /// </summary>
    public void SetVoiceFlg(bool _flg)
    {
        mVoiceFlg = _flg ? 1 : 0;
        PlayerPrefs.SetInt(PREF_VOICE_FLG, mVoiceFlg);
        PlayerPrefs.Save();
    }

    public bool IsVoiceFlg()
    {
        return mVoiceFlg == 1 ? true : false;
    }

    public void ReverseVoiceFlg()
    {
        mVoiceFlg = mVoiceFlg == 0 ? 1 : 0;
        PlayerPrefs.SetInt(PREF_VOICE_FLG, mVoiceFlg);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Adjusts pitch on a source that already exists; the next VoicePlay overrides it with its own
    /// _pitch.
    /// </summary>
    public void ChangeVoicePitch(VOICE_GIRL_INDEX _voiceIndex , float _pitch)
    {
        if (_voiceIndex < VOICE_GIRL_INDEX.MAX_NUM)
        {
            if (mVoiceGirlObjs[(int)_voiceIndex])
            {
                mVoiceGirlObjs[(int)_voiceIndex].pitch = _pitch;
            }
        }
        else
        {

            Debug.Log("Over Index");
        }
    }

    public void ChangeVoicePitch(VOICE_BOY_INDEX _voiceIndex, float _pitch)
    {
        if (_voiceIndex < VOICE_BOY_INDEX.MAX_NUM)
        {
            if (mVoiceBoyObjs[(int)_voiceIndex])
            {
                mVoiceBoyObjs[(int)_voiceIndex].pitch = _pitch;
            }
        }
        else
        {

            Debug.Log("Over Index");
        }
    }
    #endregion

    #region SE
    /// <summary>
    /// Starts the SE coroutine without keeping it. SeStop therefore cannot cancel a delayed SE, and
    /// one still waiting will play after SeStop.
    /// </summary>
    public void SePlay(SE_INDEX _seIndex, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f, float _pitch = 1.0f, float _delay = 0.0F)
    {
        StartCoroutine(_SePlay(_seIndex, _loop, _setTime, _volume, _pitch , _delay));
    }

    /// <summary>
    /// Plays one SE after its delay. No other sources are checked, so different SEs can overlap
    /// freely while the same SE restarts its single source.
    /// </summary>
    public IEnumerator _SePlay(SE_INDEX _seIndex, bool _loop = false, float _setTime = 0.0f, float _volume = 1.0f, float _pitch = 1.0f, float _delay = 0.0F)
    {
        yield return new WaitForSeconds(_delay);

        if (mSeFlg == 0)
        {
            yield break;
        }

        // First play creates this index's child source and hands the clip over, leaving the
        // resource entry null.
        if (!mSeObjs[(int)_seIndex])
        {
            mSeObjs[(int)_seIndex] = new GameObject(_seIndex.ToString()).AddComponent<AudioSource>();
            mSeObjs[(int)_seIndex].transform.parent = transform;
            mSeObjs[(int)_seIndex].clip = mSeResources[(int)_seIndex];
            mSeResources[(int)_seIndex] = null;
        }

        if (_seIndex < SE_INDEX.MAX_NUM)
        {
            mSeObjs[(int)_seIndex].clip = mSeObjs[(int)_seIndex].clip;
            mSeObjs[(int)_seIndex].volume = _volume;
            mSeObjs[(int)_seIndex].pitch = _pitch;
            mSeObjs[(int)_seIndex].loop = _loop;
            // The start offset is applied after Play. Playing the same index again moves the
            // running source back to _setTime instead of adding a second copy.
            mSeObjs[(int)_seIndex].Play();
            mSeObjs[(int)_seIndex].time = _setTime;
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// MAX_NUM, the default, stops every created SE source at once; SE has no fade option.
    /// </summary>
    public void SeStop(SE_INDEX _seIndex = SE_INDEX.MAX_NUM)
    {
        if (_seIndex == SE_INDEX.MAX_NUM)
        {
            for (int i = 0; i < mSeObjs.Length; i++)
            {
                if (mSeObjs[i])
                {
                    mSeObjs[i].Stop();
                }
            }
        }
        else if( _seIndex < SE_INDEX.MAX_NUM )
        {
            if (mSeObjs[(int)_seIndex])
            {
                mSeObjs[(int)_seIndex].Stop();
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// False for an SE that never played (no source yet) or an out-of-range index.
    /// </summary>
    public bool IsSePlaying(SE_INDEX _seIndex)
    {
        if (_seIndex < SE_INDEX.MAX_NUM)
        {
            if (!mSeObjs[(int)_seIndex])
            {
                return false;
            }
            else
            {
                return mSeObjs[(int)_seIndex].isPlaying;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
        return false;
    }
    /// <summary>
    /// Flips the SE flag between 0 and 1 and saves it right away.
    /// </summary>
    public void ReverseSeFlg()
    {
        mSeFlg = mSeFlg == 0 ? 1 : 0;
        PlayerPrefs.SetInt(PREF_SE_FLG, mSeFlg);
        PlayerPrefs.Save();
    }

    public void ChangeSePitch(SE_INDEX _seIndex, float _pitch)
    {
        if (_seIndex < SE_INDEX.MAX_NUM)
        {
            if (mSeObjs[(int)_seIndex])
            {
                mSeObjs[(int)_seIndex].pitch = _pitch;
            }
        }
        else
        {
            Debug.Log("Over Index");
        }
    }

    /// <summary>
    /// True only when the stored value is exactly 1.
    /// </summary>
    public bool IsSeFlg()
    {
        return mSeFlg == 1 ? true : false;
    }
    /// <summary>
    /// Sets BGM, SE and voice to the same value, each saving PlayerPrefs in turn.
    /// </summary>
    public void SetSoundFlg(bool _flg)
    {
        SetBgmFlg(_flg);
        SetSeFlg(_flg);
        SetVoiceFlg(_flg);
    }

    public void SetSeFlg(bool _flg)
    {
        mSeFlg = _flg ? 1 : 0;
        PlayerPrefs.SetInt(PREF_SE_FLG, mSeFlg);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True when any one of the three categories is on; false only when all three are off.
    /// </summary>
    public bool IsSound()
    {
        return IsBgmFlg() | IsSeFlg() | IsVoiceFlg();
    }

    /// <summary>
    /// Next SE index played by the T debug key in Update, kept between 0 and MAX_NUM - 1 by the
    /// wraps there.
    /// </summary>
    private int testSeNo = 0;
    #endregion
}

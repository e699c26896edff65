/*
 * Runs the gacha screen as state pairs passed to SetState: an Init method that starts a step and a
 * method that waits, mostly until the production animation stops, before setting the next pair.
 * From the button wait, a draw button spends points and rolls one or five prizes, then drives the
 * capsule drop, a character pick, the production, the shoot and each capsule opening onto the
 * result view. The rolls leave their outcome in shared fields (isFive, isRareDecision,
 * isRareDecisionList, getItemFive, fiveCapsuleNo) that later states and the public getters read.
 * Too few points opens a dialog offering free points, and a set RetryNo starts a draw on Resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scene_Gacha : StateBaseClass {
	// [] オブジェクト
	[SerializeField][Header("タイトルロゴ")]
	private GameObject gachaLogo;                       // タイトルロゴオブジェクト
	[SerializeField][Header("リザルト")]
	private GachaResult result;                            // リザルト画面

    // [] 変数
    // 取得したアイテム識別
    public enum GetItemType
    {
        ITEM,
        UNIFORM,
        FORMATION,

        /// <summary>
        /// DecisionGachaItem never produces MAX; the five-draw switch skips it and leaves that slot
        /// unchanged.
        /// </summary>
        MAX,
    }
    /// <summary>
    /// Type of the latest roll; after a five draw only the last roll's type remains here, the full
    /// set is in getItemFive.
    /// </summary>
    private GetItemType getItemType = GetItemType.ITEM;

    // カプセルの色種別
    public enum CapsuleColorType
    {
        NORMAL,
        RARE,
    }

    // 取得アイテムナンバー
    public int getItemNo = 0;
    /// <summary>
    /// Each number changes only when a roll lands on its own type, so after a roll of another type
    /// it keeps an older value.
    /// </summary>
    public int getUniformNo = 0;
    public int getFormationNo = 0;

    /// <summary>
    /// Five single draws would cost 2500, so the five draw at 2200 saves 300 points.
    /// </summary>
    public const int PLAY_POINT = 500;
    public const int PLAY_POINT_FIVE = 2200;
    /// <summary>
    /// When true, both start methods skip the point check and the deduction.
    /// </summary>
    public bool PLAY_FREE;

    /// <summary>
    /// Indexed by capsule slot: slots 0 to 4 in the five draw, selectCharaNo in the single draw.
    /// </summary>
    [SerializeField][Header("カプセルオブジェクト")]
    private GachaCapsule[] capsuleObj = new GachaCapsule[5];          // カプセルオブジェクト配列

    [SerializeField][Header("所持ポイント")]
    private HavePointDisplay havePointDisplay;              // 所持ポイント表示クラス

    /// <summary>
    /// ResetScene returns these to local Y 0 and StateCharaMoveInit slides them to Y -850.
    /// </summary>
    [SerializeField][Header("下のボタン群アンカー")]
    private GameObject[] underButtonAcnhor;                 // ボタン群の親

    [SerializeField][Header("フェード")]
    private tk2dSpriteController startFade;                 // ゲームスタートフェード

    /// <summary>
    /// Set only by SelectGetItemData, so after a uniform or formation roll GetRarity still reports
    /// the last item roll's rarity.
    /// </summary>
    GameDataParams.Rarity rarity;                           // レアリティの識別
    public const int FIVE = 5;                              // ５回引くとき用
    /// <summary>
    /// Also the loop counter of _FiveCapsulesExpand, so it tells StateCapsuleExpandInit and the
    /// getters which of the five capsules is opening.
    /// </summary>
    int fiveCapsuleNo;                                      // ５回引く時は何個目のカプセルか格納するナンバー
    float FADE_TIME = 2f;                                   // フェードタイム

	//結果レア演出確認
	bool isRareDecision;
	/// <summary>
	/// isFive chooses single or five handling in each later state; after a five draw isRareDecision
	/// means any of the five was rare.
	/// </summary>
	bool isFive;

    /// <summary>
    /// With 0.3, DropCapsules shifts each capsule by -0.3 to 0.3 on X and 0 to 0.3 on Z.
    /// </summary>
    float offsetValue = 0.3f;                               // カプセル同士の幅の初期隙間

    /// <summary>
    /// Stored by OpenNotEnoughPointDialog and GetPoint for dialog callbacks that take no arguments.
    /// </summary>
    AdManager.CompleteVideoAdCallBack completeVideoAd;      // 動画再生終了後の処理
    System.Action updateHavePoint;                          // ポイント表示更新処理

    /// <summary>
    /// Filled by Start5TimeGacha with one entry per draw, read through the Get5 and CheckGet5
    /// members.
    /// </summary>
    GachaItem[] getItemFive = new GachaItem[FIVE];          // 5回の当たり具代入用
    /// <summary>
    /// A single draw copies its one flag into all five entries, because the capsule that opens is
    /// found only later.
    /// </summary>
    bool[] isRareDecisionList = new bool[FIVE];             // レア演出確定フラグ

    // ポイント獲得ボタン
    [SerializeField][Header("ポイント獲得ボタン")]
    private tk2dButtonController getPointBtn;
    /// <summary>
    /// Only Start5TimeGacha reads this; single draws ignore it.
    /// </summary>
    [SerializeField][Header("レア演出確定デバッグ")]
    private bool forceRareEffectDebug;

    // キャラ選択ボタン
    [SerializeField][Header("キャラ選択ボタン")]
    private GameObject[] charaSelectBtn;
    // キャラ選択説明
    [SerializeField][Header("キャラ選択説明")]
    private GameObject charaSelectDesc;

    // 選択したキャラ番号
    private int selectCharaNo = 0;

    // 演出用クラス
    [SerializeField]
    private GachaProduction gachaProduction;

    // Btn更新時間
    private float getPointBtnUpdateTime = 0f;


    // [] 関数
    // [] 初期化
    // 再開
    public override void Resume() {
		// IsActive matches the current close callback against LayerEnd, so this registration is
		// what lets buttons pass IsBtnActive.
		OpenLayer ();
        AdManager.Instance.ShowBanner ( AdManager.BANNER_POS.BOTTOM , true);
        // The track is restarted only when the gacha music is not already playing, so a resume
        // during it does not restart it.
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.GACHA))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.GACHA, true, 0f, 0.75f, 1f, 0f);
        }

        // ポイント表示更新
        havePointDisplay.UpdateDisplay();

        // 他のシーンから移動してきたら初めから
        if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.GACHA) == false)
        {
            // Arriving from another scene shows the intro before buttons respond; returning to
            // this screen goes straight to the button wait.
            SetState(StateAppearGachaInit, StateAppearGacha, 0);
        }
        else
        {
            Debug.Log("ボタン押し待ちへ移行");
            SetState(StatePushWaitInit, StatePushWait, 0);
        }

        // Runs after the state is chosen, so a pending retry starts its draw from the button wait,
        // or opens the short-of-points dialog over it, as the draw buttons do.
        ResetScene();
    }

	/// <summary>
	/// Closing the layer acts as the return button; the close type is ignored.
	/// </summary>
	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		ReturnScene();
	}

	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	public bool IsActive()
	{
		// Delegate equality compares target and method, so this holds only while this instance's
		// LayerEnd is the current callback.
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(LayerEnd);
	}

    // 戻り時の動き
    private void ReturnScene() {
        // Leaving is allowed only from the button wait, so a draw in progress cannot be cut off;
        // running tweens are stopped before the scene change.
        if (IsState(StatePushWait))
        {
            iTween.Stop();
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
        }
    }

	// 5個引くとき配列のナンバーを入れておく
	public int getFiveCapsuleNo
	{
		get{ return fiveCapsuleNo; }
	}

    /// <summary>
    /// Item number of the capsule now opening; meaningful only after Start5TimeGacha has filled
    /// getItemFive.
    /// </summary>
    public int get5ItemNo
    {
        get { return getItemFive[fiveCapsuleNo].itemNo; }
    }
    /// <summary>
    /// _no must be 0 to 4.
    /// </summary>
    public int Get5ItemNo( int _no)
    {
        return getItemFive[_no].itemNo;
    }

    // Use this for initialization
    void Start () {
        getPointBtn.TextureName = "btn_pointget";
    }

	// Update is called once per frame
	void Update () {
        base.Update();
    }

    private void ResetScene()
    {
        gachaProduction.Init();

        // Undoes the slide to -850 from StateCharaMoveInit.
        for (var i = 0; i < underButtonAcnhor.Length; i++)
        {
            underButtonAcnhor[i].transform.SetLocalPositionY(0f);
        }

        // retryNo 1 or 5 starts that draw like its button, without the sound and IsBtnActive
        // check; other non-zero values just get cleared.
        if (retryNo != 0)
        {
            if (retryNo == 1)
            {
                Start1TimeGacha();
            }
            // 5回ガチャを引くとき
            else if (retryNo == FIVE)
            {
                Start5TimeGacha();
            }
            // Cleared after one use so a later Resume does not draw again.
            retryNo = 0;
        }
    }

    public override void UpdateMethod()
    {
        base.UpdateMethod();

        gachaProduction.CharaNameUpdate();
    }

    public void StateAppearGachaInit()
    {
        Debug.Log("StateAppearGachaInit");
        StartCoroutine(_AppearGacha());
    }

    public void StateAppearGacha()
    {

    }

    private IEnumerator _AppearGacha()
    {
        // The intro is only a one-second pause; buttons ignore presses until the button wait is
        // set.
        yield return new WaitForSeconds(1f);
        SetState(StatePushWaitInit, StatePushWait, 0);
    }

    public void StatePushWaitInit()
    {

    }

    public void StatePushWait()
    {

    }

    public void StateCharaMoveInit()
    {
        Debug.Log("StateCharaMoveInit");
        // Capsules are released to physics first, so they fall while the camera and buttons move.
        DropCapsules();

        //スタートする時にカメラの初期位置変える
        //カメラを下カメラの位置に移動
        gachaProduction.StartCameraMove();

        //ガチャキューブと下のボタンを画面外へ
        int size = underButtonAcnhor.Length;
        // Anchors slide to local Y -850 and the logo to +850 over FADE_TIME, 2 seconds.
        for (int i = 0; i < size; i++)
        {
            iTween.MoveTo(underButtonAcnhor[i].gameObject, iTween.Hash(
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.Y, -850f,
            iTween.PARAM_LIST.TIME, FADE_TIME));
        }

        iTween.MoveTo(gachaLogo, iTween.Hash(
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.Y, 850f,
                iTween.PARAM_LIST.TIME, FADE_TIME));

        // Fades startFade to transparent black over half of FADE_TIME, 1 second.
        iTween.ColorTo(startFade.gameObject, iTween.Hash(
          iTween.PARAM_LIST.COLOR, new Color(0f, 0f, 0f, 0f),
          iTween.PARAM_LIST.TIME, FADE_TIME * 0.5f));
        

    }

    void DropCapsules()
    {
        foreach(var obj in capsuleObj)
        {
            // Offsets add to the current local position, so each draw drops the capsules from
            // slightly different spots.
            obj.transform.AddLocalPositionX( UnityEngine.Random.Range(-offsetValue, offsetValue));
            obj.transform.AddLocalPositionZ( UnityEngine.Random.Range(0.0f, offsetValue) );
            // Turning off isKinematic hands the capsule to physics so it falls.
            obj.Rigid.isKinematic = false;
        }
    }

    public void StateCharaMove()
    {
        // アニメーション再生中 or アニメーション終了フレーム待ち の間
        if (gachaProduction.IsPlayingAnimation)
        {
            return;
        }

        // The pick waits until the production animation has finished.
        SetState(StateSelectCharaWaitInit, StateSelectCharaWait, 0);
    }

    public void StateSelectCharaWaitInit()
    {
        Debug.Log("キャラ選択待ち");
        //キャラ選択の説明とボタンを表示
        iTween.ColorTo(charaSelectDesc, iTween.Hash(
            iTween.PARAM_LIST.COLOR, Color.white,
            iTween.PARAM_LIST.TIME, 0.5f));

        // Explanation and pick buttons fade to opaque white over 0.5 s; ClickCharaBtn fades them
        // out again.
        int size = charaSelectBtn.Length;
        for(int i = 0; i < size; i++)
        {
            iTween.ColorTo(charaSelectBtn[i], iTween.Hash(
                iTween.PARAM_LIST.COLOR, Color.white,
                iTween.PARAM_LIST.TIME, 0.5f));
        }
    }

    public void StateSelectCharaWait()
    {

    }


    public void StateGachaProductionInit()
    {
        Debug.Log("StateRareGachaProductionInit");
        // Picked character, draw count and rare flag go to the production, then the capsule array,
        // before it positions the characters.
        gachaProduction.SetProductionType(selectCharaNo, isFive, isRareDecision);
        gachaProduction.capsuleObj = capsuleObj;
        gachaProduction.CharaMoveSetPosition();
        
    }

    
    public void StateGachaProduction()
    {
        // アニメーション再生中 or アニメーション終了フレーム待ち の間
        if (gachaProduction.IsPlayingAnimation)
        {
            return;
        }

        //シュート開始
        SetState(StateShootInit, StateShoot, 0f);

        return;
    }

    // シュート開始
    public void StateShootInit()
    {
        Debug.Log("StateShootInit");


        // Flags are only set true here; StateCapsuleExpandInit later overwrites IsRare from
        // isRareDecisionList for the capsule it opens.
        if( isFive)
        {
            // レア確定のカプセルにレアを割り当てる
            for(int i = 0; i < FIVE; ++i)
            {
                if (isRareDecisionList[i])
                {
                    capsuleObj[i].IsRare = true;
                }
            }

            gachaProduction.ShootFiveTimes();
        }
        else
        {
            // レアフラグ
            if (isRareDecision)
            {
                capsuleObj[selectCharaNo].IsRare = true;
            }

            // シュート
            gachaProduction.ShootOne();

        }
    }

    public void StateShoot()
    {
        // アニメーション再生中 or アニメーション終了フレーム待ち の間
        if (gachaProduction.IsPlayingAnimation)
        {
            return;
        }

        // 5回シュートの場合
        if (isFive)
        {
            
            // The coroutine's first SetState leaves StateShoot at once, so it starts only once.
            StartCoroutine(_FiveCapsulesExpand());

        }
        else
        {
            // カプセル膨張開始
            SetState(StateCapsuleExpandInit, StateCapsuleExpand, 0.5f);
        }
    }

    // 5回引くとき
    private IEnumerator _FiveCapsulesExpand()
    {
        // カプセル0から4まで膨張
        for (fiveCapsuleNo = 0; fiveCapsuleNo < FIVE; ++fiveCapsuleNo)
        {
            // 次のフレームまでに動かない様に止めておく
            capsuleObj[fiveCapsuleNo].Freeze();

            // カプセルアニメーション開始
            SetState(StateCapsuleExpandInit, StateCapsuleExpand, 0.5f);
            // カプセルが開ききって、演出が始まるまで
            yield return new WaitForSeconds(0.4f);   // 0.4秒
            // アイテムを見せる
            result.Show5Item(fiveCapsuleNo);
            // 演出が終わるまで
            yield return new WaitForSeconds(1f);  // 1秒
        }


    }

    // カプセル膨張開始
    public void StateCapsuleExpandInit()
    {
        Debug.Log("StateCapsuleExpandInit");

        // Only at fiveCapsuleNo 0, so this alignment of capsule 0's move anchor happens once per
        // five draw.
        if (isFive && fiveCapsuleNo == 0)
        {
            result.ItemsAnchorPos0Y();
            float itemAnchorPosY = result.GetFormationObj().transform.parent.position.y;
            capsuleObj[0].GetMoveAnchor(1).SetPositionY(itemAnchorPosY);

        }



        // ポケットに入ったカプセルをピックアップ（１回のときはレア演出で当たったカプセル）
        int capsuleNo = selectCharaNo;
        // The five draw opens capsules 0 to 4 in order; a single draw takes the first capsule
        // found in a pocket, else the picked character's capsule.
        if(isFive)
        {
            capsuleNo = fiveCapsuleNo;
        }
        else
        {
            for (int i = 0; i < capsuleObj.Length; i++)
            {
                if (capsuleObj[i].CheckPocketIn())
                {
                    capsuleNo = i;
                    break;
                }
            }
        }
        
        // Stopping it and making it kinematic pins the capsule while it opens.
        capsuleObj[capsuleNo].Rigid.velocity = Vector3.zero;
        capsuleObj[capsuleNo].Rigid.isKinematic = true;
        
        // レアなら膨張方法を変える
        capsuleObj[capsuleNo].IsRare = isRareDecisionList[capsuleNo];

        
        // カプセルが開く処理開始
        capsuleObj[capsuleNo].Open(OpenCapsule, isFive); //next

        gachaProduction.FreezeBalls();
    }

    // カプセル膨張中
    public void StateCapsuleExpand()
    {

    }

    // カプセルオープン
    public void OpenCapsule()
    {
        //次へ
        SetState(StateOpenCapsuleInit, StateOpenCapsule, 0f);
    }

    // 膨張終了
    public void StateOpenCapsuleInit()
    {
        Debug.Log("StateOpenCapsuleInit(");

        // The five draw shows each item through Show5Item in _FiveCapsulesExpand instead.
        if(isFive == false)
        {
            // アイテムを見せる
            result.Show();
        }
    }
    // 膨張終了
    public void StateOpenCapsule()
    {
 
        
    }

    // --------------

    // プルダウンを閉じる
    public void CloseScreenShotDialog()
    {
        SetPauseFlg(PAUSE_LEVEL.NONE);
    }

    // アイテム獲得時の処理
    public void SelectGetItemData()
    {
        // ★★★ガチャ抽選確率★★★

        int rand = UnityEngine.Random.Range(0, 100);

        // 11%の確率でレア演出
        if(rand <= 10)
        {
            // Range(0, 100) gives 0 to 99, so 0 to 10 is 11 of 100 rolls, all super rare.
            isRareDecision = true;
            rarity = GameDataParams.Rarity.SUPER_RARE;
        }
        else
        {
            // Second roll: 0 to 9 super rare, 10 to 29 rare, rest normal; overall super rare 0.11
            // + 0.89 × 0.10 = 0.199, rare 0.178, normal 0.623.
            rand = UnityEngine.Random.Range(0, 100);

            // 10%の確率でスーパーレア
            if (rand < 10)
            {
                rarity = GameDataParams.Rarity.SUPER_RARE;
            }
            else
            {
                // 20%の確率でレア
                if (rand < 30)
                {
                    rarity = GameDataParams.Rarity.RARE;
                }
                else
                {
                    rarity = GameDataParams.Rarity.NORMAL;
                }
            }
        }


        switch (rarity)
        {
            case GameDataParams.Rarity.NORMAL:
                break;
            case GameDataParams.Rarity.RARE:
                break;
            case GameDataParams.Rarity.SUPER_RARE:
                break;
        }
        Debug.Log("rarity = " + rarity);


        

        // 該当するレアリティのアイテム達

        List<int> itemList = new List<int>();

        // Candidates match the rarity and are not keys of ITEM_REWORD_UNLOCK_DESC; the pick below
        // needs at least one.
        for (int j = 0; j < SingletonCustom<ItemListManager>.Instance.GetNum(); j++)
        {
            if (SingletonCustom<ItemListManager>.Instance.GetData(j).rarity == rarity &&
                !GameDataParams.ITEM_REWORD_UNLOCK_DESC.ContainsKey(j) )
            {
                itemList.Add(j);
            }
        }

        //随機でレアリティ所属アイテムの数だけ
        //随機でアイテムを選択しnoをきめる
        getItemNo = itemList[UnityEngine.Random.Range(0, itemList.Count)];

        Debug.Log("強化アイテム解放-----------------");

        //アイテム追加
        GameSaveData.AddItemHaveNum( getItemNo , 1, isMsg:true);
    }

    // 衣装獲得時の処理
    public void SelectGetUniformData()
    {

        // ★★★ガチャ抽選確率★★★
        // レア判定　31%
        if ( UnityEngine.Random.Range(0, 100) <= 30 )
        {
            // Values 0 to 30 make 31 of 100 uniform rolls rare; the start methods clear the flag
            // before each roll.
            isRareDecision = true;
        }

        if (UnityEngine.Random.Range(0, 100) <= 80)
        {
        }

        List<int> uniformList = new List<int>();
        // Indexes 0 to 3 and any index keyed in the four unlock tables are never offered; the pick
        // needs at least one remaining index.
        for (int i = 0; i < SingletonCustom<UniformListManager>.Instance.GetNum(); i++)
        {
            // 初期から持ってるユニフォーム以外 && 期間付きユニフォーム以外
            if (!(i < 4) &&
                !GameDataParams.UNIFORM_UNLOCK_DESC.ContainsKey(i) &&
                !GameDataParams.UNIFORM_1VS1_UNLOCK_DESC.ContainsKey(i) &&
                !GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_DESC.ContainsKey(i) &&
                !GameDataParams.UNIFORM_UNLOCK_PRESENT_LIST.ContainsKey(i)
                )
            {
                uniformList.Add(i);
            }
        }

        // Integer Random.Range excludes the upper bound, so every list index can come up.
        getUniformNo = uniformList[UnityEngine.Random.Range(0, uniformList.Count)];

        Debug.Log("ユニフォーム解放-----------------");

        //ユニフォーム追加
        GameSaveData.AddUniformHaveNum(getUniformNo, 1, isMsg:true);

        // In a five draw only the last roll's anchor height stays, and StateCapsuleExpandInit
        // resets it to the formation height at the first capsule.
        capsuleObj[0].GetMoveAnchor(1).SetPositionY(result.GetUniformObjAnchor().position.y);
    }

    // フォーメーション獲得時の処理
    public void SelectGetFormationData()
    {
        // ★★★ガチャ抽選確率★★★
        int rand = UnityEngine.Random.Range(0, 100);

        if (UnityEngine.Random.Range(0, 100) <= 80)
        {
        }

        List<int> formationList = new List<int>();
        // Indexes 0 to 3 and those in the two formation unlock tables are left out, as with
        // uniforms.
        for (int i = 0; i < SingletonCustom<FormationListManager>.Instance.GetNum(); i++)
        {
            // 初期から持ってるフォーメーション以外
            if (!(i < 4) &&
                !GameDataParams.FORMATION_UNLOCK_DESC.ContainsKey(i) &&
                !GameDataParams.FORMATION_TOURNAMENT_UNLOCK_DESC.ContainsKey(i) 
                )
            {
                formationList.Add(i);
            }
        }

        // Formation rolls never set isRareDecision, so they are rare only through the debug flag
        // in a five draw.
        getFormationNo = formationList[UnityEngine.Random.Range(0, formationList.Count)];

        Debug.Log("フォーメーション解放-----------------");
        //フォーメーション追加
        GameSaveData.AddFormationHaveNum(getFormationNo, 1, isMsg:true);

        // The same height StateCapsuleExpandInit uses at the start of a five draw.
        capsuleObj[0].GetMoveAnchor(1).SetPositionY(result.GetFormationObj().transform.parent.position.y);
    }

    // アイテム識別確認

    // 確認
    public bool CheckGetItemType(GetItemType _type) { return getItemType == _type; }

    // アイテム識別返し
    public GetItemType GetGetItemType() { return getItemType; }

    // 確認
    public bool CheckGet5ItemType(GetItemType _type) { return getItemFive[fiveCapsuleNo].itemType == _type; }
    /// <summary>
    /// Overload for capsule _no, 0 to 4, instead of the one now opening.
    /// </summary>
    public bool CheckGet5ItemType(GetItemType _type, int _no) { return getItemFive[_no].itemType == _type; }
    

    // アイテム識別返し
    public GetItemType GetGet5ItemType() { return getItemFive[fiveCapsuleNo].itemType; }
    /// <summary>
    /// Overload for capsule _no, 0 to 4.
    /// </summary>
    public GetItemType GetGet5ItemType(int _no) { return getItemFive[_no].itemType; }

    /// <summary>
    /// One five-draw result: prize type, its number within that type's list, and whether its roll
    /// was rare.
    /// </summary>
    public class GachaItem
    {
        public GachaItem(GetItemType _itemType, int _itemNo, bool _isRare)
        {
            itemType = _itemType;
            itemNo = _itemNo;
            isRare = _isRare;
        }
        public GetItemType itemType;
        public int itemNo;
        public bool isRare;
    }

    // ------

    // キャラ選択ボタン
    public void ClickCharaBtn(int _no)
    {
        // A wrong layer is only logged; the state check below is what blocks the click.
        if (!IsActive())
        {
            Debug.Log("レイヤー違い");
        }

        if ( !IsState(StateSelectCharaWait) )
        {
            return;
        }

        Debug.Log("ClickCharaBtn : " + _no);

        // Used to index capsuleObj in the single draw, so it must be a valid capsule slot.
        selectCharaNo = _no;

        //キャラ選択ボタンの説明とボタンを消す
        Color noComponentCol = ColorPalet.white;
        // White with zero alpha fades the explanation and buttons out over 0.5 s.
        noComponentCol.a = 0;
        iTween.ColorTo(charaSelectDesc, iTween.Hash(
            iTween.PARAM_LIST.COLOR, noComponentCol,
            iTween.PARAM_LIST.TIME, 0.5f));

        int colorsize = charaSelectBtn.Length;
        for (int i = 0; i < colorsize; i++)
        {
            iTween.ColorTo(charaSelectBtn[i],
                iTween.Hash(
                    iTween.PARAM_LIST.COLOR, noComponentCol,
                    iTween.PARAM_LIST.TIME, 0.5f));
        }

        //キャラ移動らへんから勢いよく移動
        SetState(StateGachaProductionInit, StateGachaProduction, 0);
    }



    // 「ガチャをひく」１回ボタンクリック
    public void ClickGacha1Btn()
    {
        // Only logged; IsBtnActive below repeats the layer check and returns.
        if (!IsActive())
        {
            Debug.Log("レイヤー違い");
        }

        if ( !IsBtnActive() )
        {
            return;
        }

        // プッシュ待ちのときのみ反応
        if ( !IsState(StatePushWait) )
        {
            return;
        }

        // The sound plays even when the start call only opened the short-of-points dialog.
        Start1TimeGacha();
        SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    // １回引く開始
    private void Start1TimeGacha()
    {
        // With exactly 500 points the draw is allowed and leaves 0.
        if (PLAY_POINT <= GameSaveData.GetHavePoint() || PLAY_FREE)
        {
            // ポイント消費
            if(!PLAY_FREE)
            {
                GameSaveData.ReduceHavePoint(PLAY_POINT, isMsg: true);
                
            }

            isFive = false;

            // Cleared per draw so an earlier rare result does not mark this one.
            isRareDecision = false;

            // 当たるアイテムを決定
            DecisionGachaItem();

            // StateCapsuleExpandInit reads the flag of whichever capsule it opens, so all five
            // carry the single roll's flag.
            for (int i = 0; i < isRareDecisionList.Length; i++)
            {
                isRareDecisionList[i] = isRareDecision;
            }
            havePointDisplay.UpdateDisplay();
            SetState(StateCharaMoveInit, StateCharaMove, 0);
        }
        else
        {
            // Passes this class's own handlers, stored by the dialog for its buttons.
            OpenNotEnoughPointDialog(CompleteVideoAd, UpdateHavePoint);
        }
    }

    // ガチャをひく ５回引くボタン
    public void ClickGacha5Btn()
    {
        if (!IsActive())
        {
            Debug.Log("レイヤー違い");
        }

        if (!IsBtnActive())
        {
            return;
        }

        // プッシュ待ちのときのみ反応
        if (!IsState(StatePushWait))
        {
            return;
        }

        Start5TimeGacha();
        SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    // 5回引く
    private void Start5TimeGacha()
    {
        if (PLAY_POINT_FIVE <= GameSaveData.GetHavePoint() || PLAY_FREE)
        {
            // ポイント消費
            if (!PLAY_FREE)
            {
                GameSaveData.ReduceHavePoint(PLAY_POINT_FIVE, isMsg: true);

            }

            isFive = true;

            // Tracks whether any roll was rare, since isRareDecision is cleared before each roll.
            bool finalRareCheck = false;

            // 当たるアイテムを決定
            for (int i = 0; i < FIVE; ++i)
            {
                isRareDecision = false;

                DecisionGachaItem();

                // レアを強制発動
                if(forceRareEffectDebug)
                {
                    isRareDecision = true;
                }

                isRareDecisionList[i] = isRareDecision;

                if(isRareDecision)
                {
                    finalRareCheck = true;
                }

                // Takes the number field of the rolled type; the other two hold older values.
                switch (getItemType)
                {
                    case GetItemType.ITEM:
                        getItemFive[i] = new GachaItem(getItemType, getItemNo, isRareDecision);
                        break;
                    case GetItemType.UNIFORM:
                        getItemFive[i] = new GachaItem(getItemType, getUniformNo, isRareDecision);
                        break;
                    case GetItemType.FORMATION:
                        getItemFive[i] = new GachaItem(getItemType, getFormationNo, isRareDecision);
                        break;
                    case GetItemType.MAX:
                        break;
                    default:
                        break;
                }
            }
            // Flags false, true, false, false, false give true here, which
            // StateGachaProductionInit passes to the production.
            isRareDecision = finalRareCheck;
            havePointDisplay.UpdateDisplay();
            SetState(StateCharaMoveInit, StateCharaMove, 0);
        }
        else
        {
            OpenNotEnoughPointDialog(CompleteVideoAd, UpdateHavePoint);

        }
    }

    // 当たるアイテムを決める
    private void DecisionGachaItem()
    {
        // ★★★ガチャ抽選確率★★★

        // 61%でアイテム,33%でユニフォーム,6%でフォーメーション

        int rand = UnityEngine.Random.Range(0, 100);

        // 0 to 60 is item, 61 to 93 uniform, 94 to 99 formation.
        if (rand < 61)
        {
            getItemType = GetItemType.ITEM;
        }
        else if(61 <= rand && rand < 94)
        {
            getItemType = GetItemType.UNIFORM;
        }
        else
        {
            getItemType = GetItemType.FORMATION;
        }

        // Each Select method records its pick and may set isRareDecision, which the caller has
        // already cleared.
        if (getItemType == GetItemType.ITEM)
        {
            SelectGetItemData();
        }
        else if (getItemType == GetItemType.UNIFORM)
        {
            SelectGetUniformData();
        }
        else
        {
            SelectGetFormationData();
        }

        if (isRareDecision)
        {
            Debug.Log("レア確定");
        }
    }

    public void OpenNotEnoughPointDialog(AdManager.CompleteVideoAdCallBack _completeVideoAd, System.Action _updateHavePoint)
    {
        // Stored so the argumentless dialog callbacks OnNotEnoughPointDialogYes and PlayVideoAd
        // can use them.
        completeVideoAd = _completeVideoAd;
        updateHavePoint = _updateHavePoint;

        // Android offers the point-get dialog, other platforms a video only when one can play,
        // else just the message.
        if ( AdManager.Instance.IsAndroid() )
        {
            SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" + Environment.NewLine + "無料でポイントを" + Environment.NewLine + "獲得しますか？",
                DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"),
                DM.PARAM_LIST.CALL_BACK, DM.List(OnNotEnoughPointDialogYes, null));
        }
        else if( AdManager.Instance.IsCanPlayVideoAds( false ) )
        {
            SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" + Environment.NewLine + "動画を見てポイントを" + Environment.NewLine + "獲得しますか？",
                DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"),
                DM.PARAM_LIST.CALL_BACK, DM.List(PlayVideoAd, null));
        }
        else
        {
            SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません"
                );
        }
    }

    public void OnNotEnoughPointDialogYes()
    {
        // Uses the handlers stored when the shortage dialog opened.
        GetPoint(completeVideoAd, updateHavePoint);
    }

    private void PlayVideoAd()
    {
        // The ad result goes to the stored completeVideoAd.
        AdManager.Instance.PlayVideoAds(completeVideoAd, false);
    }

    private void CompleteVideoAd(bool _success)
    {
        if(_success)
        {
            // A watched video adds 100 points, refreshes the display and plays the point effect;
            // failure only logs.
            GameSaveData.AddHavePoint(100, isMsg: true);
            havePointDisplay.UpdateDisplay();

            SingletonRuntime<PointGetProduction>.Instance.Play(100, false, null);

            Debug.Log("視聴成功");
        }
        else
        {
            Debug.Log("視聴失敗");
        }
    }

    
    // 戻りボタン
    public void ClickReturnBtn()
    {
        if(!IsBtnActive())
        {
            return;
        }

        ReturnScene();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    // % ポイント獲得
    public void ClickGetPointBtn()
    {
        if (!IsBtnActive())
        {
            return;
        }

        GetPoint(CompleteVideoAd, UpdateHavePoint);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void GetPoint(AdManager.CompleteVideoAdCallBack _completeVideoAd, System.Action _updateHavePoint)
    {
        // Stored for OnNotEnoughPointDialogYes; PointGetManager receives only the display update
        // callback.
        completeVideoAd = _completeVideoAd;
        updateHavePoint = _updateHavePoint;

        SingletonRuntime<PointGetManager>.Instance.OpenDialog(_updateHavePoint);
    }

    public void UpdateHavePoint()
    {
        Debug.Log("所持ポイント表示更新");
        havePointDisplay.UpdateDisplay();
    }

    // ボタン反応状態かどうか
    bool IsBtnActive()
    {
        // Draw, return and point buttons are ignored during a draw or on another layer.
        return IsActive() && IsState(StatePushWait);
    }

    // 当たったレアリティ入手
    public GameDataParams.Rarity GetRarity()
    {
        return rarity;
    }

    /// <summary>
    /// Static, so it carries across instances until ResetScene consumes it on the next Resume.
    /// </summary>
    static int retryNo = 0;
    public static int RetryNo { set { retryNo = value; } }
}

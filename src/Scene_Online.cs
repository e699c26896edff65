/*
 * Runs the online battle screen. After a server time check it picks which of four panels (profile,
 * main, select, ranking) to show, swaps between them with timed hides, and starts CPU battles.
 * Start requests the scene transition and asks the network singleton for the time; only a plain
 * success leads to ToStart, while the failure, version, message and stop results open dialogs
 * instead. OnEnable registers LayerEnd as the scene manager's close handler, which sends the back
 * action to whichever panel is active. StateType records the current panel for ClickHelp, and
 * PlayerPrefs keys hold the sign-up, ranking and battle-count values that steer ToStart and
 * ToBattle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_Online : StateBaseClass
{
    public enum STATE_TYPE {
        NONE,
        PROFILE,
        MAIN,
        SELECT,
        RANKING,
        EDIT,
    }

    /// <summary>
    /// Counts the CPU battles started through ToBattle. It rises by one for each call that gets
    /// past the access and fade guards, and the low counts soften the CPU.
    /// </summary>
    const string PREF_BATTLE_CNT = "PREF_BATTLE_CNT";

    public const string DEFINE_FIRST_HELP_PROFILE = "DEFINE_FIRST_HELP_PROFILE";
    public const string DEFINE_FIRST_HELP_MAIN = "DEFINE_FIRST_HELP_MAIN";
    public const string DEFINE_FIRST_HELP_RANKING = "DEFINE_FIRST_HELP_RANKING";

    /// <summary>
    /// When this key is 1, ToStart opens the ranking panel instead of the profile panel in its
    /// first two branches.
    /// </summary>
    public const string DEFINE_OPEN_RANKING = "DEFINE_OPEN_RANKING";

    /// <summary>
    /// Current and previous panel. ToStart writes the same value to both, and ClickHelp reads
    /// StateType to choose the help page.
    /// </summary>
    public STATE_TYPE StateType = STATE_TYPE.NONE;
    public STATE_TYPE StateTypeBefore = STATE_TYPE.NONE;

    [SerializeField]
    private OnlineProfile onlineProfile;

    [SerializeField]
    private OnlineMain onlineMain;

    [SerializeField]
    private OnlineSelect onlineSelect;

    [SerializeField]
    private OnlineRanking onlineRanking;

    public OnlineUserData myData;
    public OnlineUserData rivalData;

    public OnlineAccessFailedDialog accessFailedDialog;
    public OnlineBattleDialog battleDialog;
    public OnlinePointDialog pointDialog;
    public OnlineEditableDialog editableDialog;
    public OnlineHelpDialog helpDialog;
    public OnlineServerDialog serverDialog;
    public OnlineRankingDialog rankingDialog;
    public OnlineDebugAccessFailed debugFailed;

    //既に選択済みのステージ(エリア番号, ホール番号)
    private static List<int[]> saveSelectStage = new List<int[]>();

    /// <summary>
    /// The transition to ONLINE_BATTLE is requested first, and the time check runs alongside it.
    /// Achievement defaults are opened right after the request is sent, without waiting for the
    /// reply.
    /// </summary>
    private void Start() {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE, LoadingManager.FADE_TYPE.OUT);

        // Results are checked in the order FALSE, OLD_VERSION, SERVER_INFO, SERVER_STOP, and any
        // other result counts as success and calls ToStart. A server message result shows its text
        // but does not go on to ToStart.
        SingletonCustom<NiftyNetwork>.Instance.CallTime((_data) => {
            bool isFalse = false;
            if(_data.result == NiftyNetwork.RESULT.FALSE
            && isFalse == false) {
                Debug.Log("通信失敗");
                accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
                isFalse = true;
            }
            else if(_data.result == NiftyNetwork.RESULT.OLD_VERSION) {
                Debug.Log("アップデートが必要");
                serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_VERSION, string.Empty);
            }
            else if(_data.result == NiftyNetwork.RESULT.SERVER_INFO) {
                Debug.Log("メッセージを表示:" + _data.serverData.message);
                serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_MESSAGE, _data.serverData.message);
            }
            else if(_data.result == NiftyNetwork.RESULT.SERVER_STOP) {
                Debug.Log("ログインさせたくない");
                serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_ERROR, _data.serverData.message);
            }
            else if(isFalse == false) {
                Debug.Log("通信成功");
                ToStart();
            }
        });
        
        OnlineUserData.DefaultOpenAchieve();
    }

    /// <summary>
    /// This runs on each enable. It registers LayerEnd so the back action reaches this scene, and
    /// it marks the main game mode as NETWORK, which ToBattle later passes to SetSelectBallNo.
    /// </summary>
    private void OnEnable() {
        OpenLayer();

        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.NETWORK);

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    }

    /// <summary>
    /// Nothing happens while a network call or a fade is running. The profile and ranking panels
    /// use their own return logic, and select goes back to profile. On main, an open battle dialog
    /// is closed first; with no dialog open, the scene returns to title only while IsEndFindRival
    /// is false.
    /// </summary>
    private void LayerEnd(SceneManager.LayerCloseType _closeType) {
        if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) {
            return;
        }

        if(SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
            return;
        }

        if(onlineProfile.IsActive()) {
            onlineProfile.ClickReturn();
        }
        else if(onlineSelect.IsActive()) {
            ToProfile();
        }
        else if(onlineMain.IsActive()) {
            if (battleDialog.IsShowDialog() == false) {
                if(onlineMain.IsEndFindRival() == false) {
                    ToTitle();
                }
            }
            else {
                battleDialog.Hide();
            }
        }
        else if(onlineRanking.IsActive()) {
            onlineRanking.ClickReturn();
        }
    }

    private void OpenLayer() {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// Delegates compare equal when their method and target match, so this is true only when this
    /// instance's LayerEnd is the current close callback.
    /// </summary>
    private bool IsActive() {
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(LayerEnd);
    }

    /// <summary>
    /// A DEFINE_SIGN_UP of 0 opens profile, or ranking if DEFINE_OPEN_RANKING is 1, without a
    /// login. Otherwise a login comes first when the week sign-up key is explicitly 0 (its default
    /// is 1) and the week flag is 0. It also comes first when returning from school edit, from edit
    /// select, or from item or uniform select that was reached from online battle. Every other case
    /// opens main directly.
    /// </summary>
    public void ToStart()
    {
        if(PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0) {
            if(PlayerPrefs.GetInt(DEFINE_OPEN_RANKING, 0) != 1) {
                StateType = STATE_TYPE.PROFILE;
                StateTypeBefore = STATE_TYPE.PROFILE;
                ToProfile(0f);
            }
            else {
                StateType = STATE_TYPE.RANKING;
                StateTypeBefore = STATE_TYPE.RANKING;
                ToRanking(0f);
            }
        }
        else {
            if(PlayerPrefs.GetInt("DEFINE_CHANGE_WEEK_SIGN_UP", 1) == 0
            && PlayerPrefs.GetInt("PREF_CHANGE_WEEK_FLG", 0) == 0) {
                if(PlayerPrefs.GetInt(DEFINE_OPEN_RANKING, 0) != 1) {
                    bool isFalse = false;
                    // isFalse is captured outside the callback, so after one FALSE result the
                    // dialog is shown once and any later callback for this login is ignored.
                    SingletonCustom<NiftyNetwork>.Instance.CallLogin((_data) => {
                        if(_data.result == NiftyNetwork.RESULT.FALSE
                        && isFalse == false) {
                            accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
                            isFalse = true;
                        }
                        else if(isFalse == false) {                        
                            StateType = STATE_TYPE.PROFILE;
                            StateTypeBefore = STATE_TYPE.PROFILE;
                            ToProfile(0f);
                        }
                    });
                }
                else {
                    StateType = STATE_TYPE.RANKING;
                    StateTypeBefore = STATE_TYPE.RANKING;
                    ToRanking(0f);
                }
            }
            else if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.SCHOOL_EDIT)
            || SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT)
            || (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.ITEM_SELECT)
            && SingletonCustom<SceneManager>.Instance.CheckBeforePrevScene(SceneManager.SceneType.ONLINE_BATTLE))
            || (SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.UNIFORM_SELECT)
            && SingletonCustom<SceneManager>.Instance.CheckBeforePrevScene(SceneManager.SceneType.ONLINE_BATTLE))) {
                bool isFalse = false;                
                SingletonCustom<NiftyNetwork>.Instance.CallLogin((_data) => {                    
                    if(_data.result == NiftyNetwork.RESULT.FALSE
                    && isFalse == false) {
                        accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
                        isFalse = true;
                    }
                    else if(isFalse == false) {      
                        // Copies the logged-in profile from the network singleton into myData
                        // field by field. Weekly wins and losses come from myWeeklyData, and the
                        // rest comes from myData.
                        myData.name = SingletonCustom<NiftyNetwork>.Instance.myData.schoolName;
                        myData.address = SingletonCustom<NiftyNetwork>.Instance.myData.address;
                        myData.uniformNo = SingletonCustom<NiftyNetwork>.Instance.myData.uniformNo;
                        myData.formationNo = SingletonCustom<NiftyNetwork>.Instance.myData.formationNo;
                        myData.genderNo = SingletonCustom<NiftyNetwork>.Instance.myData.genderNo;
                        myData.foundationDay = SingletonCustom<NiftyNetwork>.Instance.myData.foundationDay;
                        myData.teamData = SingletonCustom<NiftyNetwork>.Instance.myData.teamData;
                        myData.totalWin = SingletonCustom<NiftyNetwork>.Instance.myData.totalWin;
                        myData.totalLose = SingletonCustom<NiftyNetwork>.Instance.myData.totalLose;
                        myData.totalDraw = SingletonCustom<NiftyNetwork>.Instance.myData.totalDraw;
                        myData.weeklyWin = SingletonCustom<NiftyNetwork>.Instance.myWeeklyData.weeklyWin;
                        myData.weeklyLose = SingletonCustom<NiftyNetwork>.Instance.myWeeklyData.weeklyLose;
                        myData.tactics = SingletonCustom<NiftyNetwork>.Instance.myData.tactics;
                        myData.achieve1 = SingletonCustom<NiftyNetwork>.Instance.myData.achieve1;
                        myData.achieve2 = SingletonCustom<NiftyNetwork>.Instance.myData.achieve2;
                        myData.achieveLink = SingletonCustom<NiftyNetwork>.Instance.myData.achieveLink;
                        
                        StateType = STATE_TYPE.PROFILE;
                        StateTypeBefore = STATE_TYPE.PROFILE;
                        ToProfile(0f);
                    }
                });
            }
            else {
                StateType = STATE_TYPE.MAIN;
                StateTypeBefore = STATE_TYPE.MAIN;
                ToMain(0f);
            }
        }
    }

    /// <summary>
    /// Each To method shows one panel at once and hides the others over time seconds. ToStart
    /// passes 0 as the hide time.
    /// </summary>
    public void ToProfile(float time = 0.5f)
    {
        onlineProfile.Show();

        onlineMain.Hide(time);
        onlineSelect.Hide(time);
        onlineRanking.Hide(time);
    }
    
    public void ToMain(float time = 0.5f)
    {
        onlineMain.Show();

        onlineProfile.Hide(time);
        onlineSelect.Hide(time);
        onlineRanking.Hide(time);
    }

    public void ToSelect(float time = 0.5f)
    {
        onlineSelect.Show();

        onlineProfile.Hide(time);
        onlineMain.Hide(time);
        onlineRanking.Hide(time);
    }
    
    public void ToRanking(float time = 0.5f)
    {
        onlineRanking.Show();

        onlineSelect.Hide(time);
        onlineProfile.Hide(time);
        onlineMain.Hide(time);
    }

    /// <summary>
    /// Hides all four panels and shows none.
    /// </summary>
    public void ToEdit(float time = 0.5f)
    {
        onlineRanking.Hide(time);
        onlineSelect.Hide(time);
        onlineProfile.Hide(time);
        onlineMain.Hide(time);
    }

    public void ToTitle() {
        if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) {
            return;
        }

        if(SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
            return;
        }

        onlineSelect.Hide(0.5f);
        onlineProfile.Hide(0.5f);
        onlineMain.Hide(0.5f);

        // InvkeToTitle is invoked by name, so renaming that method breaks the call. The 0.4 s
        // delay starts the title transition before the 0.5 s hides finish.
        Invoke("InvkeToTitle", 0.4f);
    }

    void InvkeToTitle() {      
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
    }

    public void ToBattle() {
        if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) {
            return;
        }

        if(SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
            return;
        }

        //CPUフラグON
        GameSaveData.SetIsVsCpu(true);
        // Set and point indices are reset to 0 under MainGameMode.NONE, while the ball index is
        // stored under the mode set in OnEnable.
        GameSaveData.SetSelectSetNumIndex(0, GameSaveData.MainGameMode.NONE);
        GameSaveData.SetSelectPointIndex(0, GameSaveData.MainGameMode.NONE);

        // Random.Range with int arguments excludes the upper bound, so the area runs from 0 to
        // GetStageNum()-1 and the ball from 0 to GetNum()-1.
        GameSaveData.SetSelectArea(UnityEngine.Random.Range(0, SingletonCustom<StageListManager>.Instance.GetStageNum()), GameSaveData.MainGameMode.NONE);
        GameSaveData.SetSelectBallNo(UnityEngine.Random.Range(0,SingletonCustom<BallListManager>.Instance.GetNum()), (int)GameSaveData.GetSelectMainGameMode());
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT);
        // A common winning percentage s below 0.5 uses the first weight list, and any higher value
        // uses the second. rnd runs from 0 to 99.
        float s = SchoolData.GetCommonWinningPercentage();
        int rnd = UnityEngine.Random.Range(0,100);
        // The stored string is two comma lists of five weights joined by ':'. If the split gives
        // other than two parts, or a list has other than five entries, the default for that part
        // is used. Each entry must parse as an integer, or int.Parse throws.
        string aString = PlayerPrefs.GetString("DEFINE_DIFFICULTY_DATA", "0,0,20,50,30:0,0,0,30,70");
        string[] currentDifficulty = aString.Split(':');
        if(currentDifficulty == null || currentDifficulty.Length != 2)
        {
            currentDifficulty = new string[2];
            currentDifficulty[0] = "0,0,20,50,30";
            currentDifficulty[1] = "0,0,0,30,70";
        }
        string[] dS = currentDifficulty[0].Split(',');
        if(dS == null || dS.Length != 5){
            dS = new string[5];
            dS[0] = "0";
            dS[1] = "0";
            dS[2] = "20";
            dS[3] = "50";
            dS[4] = "30";
        }
        string[] dO = currentDifficulty[1].Split(',');
        if(dO == null || dO.Length != 5){
            dO = new string[5];
            dO[0] = "0";
            dO[1] = "0";
            dO[2] = "0";
            dO[3] = "30";
            dO[4] = "70";
        }
        // Weights of 0,0,20,50,30 and rnd 65 give running sums of 20 and then 70, so index 3 is
        // picked. If the weights add up to less than 100 and rnd is at or above the total, no
        // strength is set here and the stored one stays.
        int level = 0;
        //序盤は甘めの設定
        if(PlayerPrefs.GetInt(PREF_BATTLE_CNT, 0) < 3){
            // Battles at counts 0, 1 and 2 always use NOOB.
            GameSaveData.SetCpuStrength(GameDataParams.AiStrength.NOOB);
        }
        else{
            if(s < 0.5f){
                level = 0;
                // The list position i is cast straight to AiStrength, so positions 0 to 4 map to
                // enum values 0 to 4.
                for(int i = 0;i < dS.Length;i++){
                    if(int.Parse(dS[i]) == 0)continue;
                    level += int.Parse(dS[i]);
                    if(rnd < level){
                        GameSaveData.SetCpuStrength((GameDataParams.AiStrength)i);
                        break;
                    }
                }
            }
            else{
                level = 0;
                for(int i = 0;i < dO.Length;i++){
                    if(int.Parse(dO[i]) == 0)continue;
                    level += int.Parse(dO[i]);
                    if(rnd < level){
                        GameSaveData.SetCpuStrength((GameDataParams.AiStrength)i);
                        break;
                    }
                }
            }
            // At counts 3 and 4, any pick at or above COMMON is lowered to COMMON. From count 5
            // the weighted pick stands.
            if(PlayerPrefs.GetInt(PREF_BATTLE_CNT, 0) < 5 &&
                GameSaveData.GetCpuStrength() >= GameDataParams.AiStrength.COMMON){
                GameSaveData.SetCpuStrength(GameDataParams.AiStrength.COMMON);
            }
        }        
        // The count is read before the increment, so the first battle sees 0 and then stores 1.
        PlayerPrefs.SetInt(PREF_BATTLE_CNT, PlayerPrefs.GetInt(PREF_BATTLE_CNT, 0) + 1);
    }

    /// <summary>
    /// Searches saveSelectStage, a static list shared by all instances, for an entry whose first
    /// two values equal the area and the hole. An empty list gives false.
    /// </summary>
    private bool IsSameCountFive(int _areaNo, int _holeNo) {
        for(int i = 0; i < saveSelectStage.Count; i++) {
            if(saveSelectStage[i][0] == _areaNo && saveSelectStage[i][1] == _holeNo) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Plays the click sound, then shows the help page for StateType. SELECT reuses the profile
    /// page, only PROFILE also disables profile input, and NONE or EDIT show nothing.
    /// </summary>
    public void ClickHelp() {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        if(StateType == STATE_TYPE.PROFILE) {
            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_PROFILE);
            onlineProfile.Interactable(false);
        }
        if(StateType == STATE_TYPE.MAIN)
            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_MAIN);
        if(StateType == STATE_TYPE.RANKING)
            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_RANKING);
        if(StateType == STATE_TYPE.SELECT)
            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_PROFILE);
    }
}

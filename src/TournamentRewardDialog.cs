/*
 * Shows the tournament reward dialog and, for the national tournament, the pages that follow it.
 * Open picks one of four dialogs from the tournament type and the help flag. It fills in the
 * reward points and the national victory count, and decides whether a uniform-unlock page is
 * pending. ClickPageChange then swaps through either the help pages or the unlock pages while
 * pageChange stays active. Start dresses preview characters in the tournament uniforms, and
 * CloseComp, hooked up in Awake, turns off the light and the page toggle once the dialog has
 * closed. PlayerPrefs flags keep each unlock page from being offered twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentRewardDialog : SimpleDialogBase
{
    /// <summary>
    /// Indexed in Open by the integer value of the tournament type; an index of 1 shows "1500P".
    /// </summary>
    public static readonly int[] REWARD_POINT =
    {
        1000,
        1500,
        3000
    };

    /// <summary>
    /// pageObjList[0] holds the help pages and pageObjList[1] the uniform-unlock pages.
    /// </summary>
    [System.Serializable]
    public struct PageObj
    {
        public GameObject[] page;
    }

    [SerializeField, Header("ページオブジェクト")]
    PageObj[] pageObjList;
    [SerializeField, Header("ダイアログリスト")]
    GameObject[] dialogList;
    [SerializeField, Header("light")]
    Light light;
    [SerializeField, Header("ページ切り替えタッチ")]
    GameObject pageChange;

    /// <summary>
    /// In help mode this is the next page to show. In unlock mode, 0 or 1 selects which unlock page
    /// comes next.
    /// </summary>
    int pageNo = 0;

    [SerializeField, Header("ポイントテキスト")]
    TMPro.TextMeshPro[] pointText;
    [SerializeField, Header("全国大会優勝回数")]
    TMPro.TextMeshPro[] tournamentVictoryNumText;

    [SerializeField, Header("キャラアンカー")]
    Transform[] charaAnchors;

    CharaUniform[] charaUniforms;

    [SerializeField, Header("キャラアンカー2")]
    Transform[] charaAnchors2;

    CharaUniform[] charaUniforms2;

    bool isHelp = false;

    /// <summary>
    /// Key prefix: the stored key adds "_" and the uniform number, so uniform 5 gives
    /// "PREF_UNIFORM_GET_DIALOG_5".
    /// </summary>
    string PREF_UNIFORM_GET_DIALOG = "PREF_UNIFORM_GET_DIALOG";

    private void SetUniformGetDialog(int _uniformNo)
    {

        // Set to 1 as soon as Open decides to offer the page, not when the page is actually
        // viewed.
        PlayerPrefs.SetInt(PREF_UNIFORM_GET_DIALOG + "_" + _uniformNo, 1);
    }

    private bool IsUniformGetDialog(int _uniformNo)
    {
        return (PlayerPrefs.GetInt(PREF_UNIFORM_GET_DIALOG + "_" + _uniformNo, 0) == 1);
    }

    void Awake()
    {
        OnCloseComplete = CloseComp;
    }

    void Start()
    {
        charaUniforms = new CharaUniform[charaAnchors.Length];
        charaUniforms2 = new CharaUniform[charaAnchors2.Length];

        // Characters are dressed only when the anchor count matches the number of unlock entries.
        // Keys are taken in the dictionary's enumeration order, the same order Open uses.
        if (charaUniforms.Length == GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM.Count)
        {
            int[] chara = new int[charaUniforms.Length];

            GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM.Keys.CopyTo(chara, 0);

            // The school's gender type picks the uniform variant for every preview character.
            bool female = SchoolData.GetGenderType(0, SchoolData.DataType.TOURNAMENT_OWN) == SchoolData.GenderType.FEMALE;

            for (int i = 0; i < charaUniforms.Length; i++)
            {
                int no = chara[i];
                ChangeCharaMaterial(charaUniforms[i], charaAnchors[i], no, female);
                ChangeCharaMaterial(charaUniforms2[i], charaAnchors2[i], no, female);
            }
        }
    }

    /// <summary>
    /// Given null, it loads the CHARA_UNIFORM prefab and parents it to the anchor at unit local
    /// scale, then applies the uniform.
    /// </summary>
    public void ChangeCharaMaterial(CharaUniform _chara, Transform _anchbor, int _uniformNo, bool _isFemale)
    {
        if (_chara == null)
        {
            _chara = ((GameObject)Object.Instantiate(Resources.Load(ResourceName.CHARA_UNIFORM), _anchbor.position, Quaternion.identity, _anchbor))
                .GetComponent<CharaUniform>();
            _chara.transform.SetLocalScale(1,1,1);
        }
        _chara.SetUniform(_uniformNo, _isFemale);
    }

    /// <summary>
    /// Prefectural and regional tournaments share dialogs 0 (help) and 2; the national tournament
    /// uses 1 and 3.
    /// </summary>
    public void Open(GameSaveData.TournamentType _type, bool _help)
    {
        isHelp = _help;
        pageNo = 0;

        switch (_type)
        {
            case GameSaveData.TournamentType.PREFECTURAL_COMPE:
                if (isHelp)
                {
                    SetDialog(dialogList[0]);
                }
                else
                {
                    SetDialog(dialogList[2]);
                }
                break;
            case GameSaveData.TournamentType.REGIONAL_COMPE:
                if (isHelp)
                {
                    SetDialog(dialogList[0]);
                }
                else
                {
                    SetDialog(dialogList[2]);
                }
                break;
            case GameSaveData.TournamentType.NATIONAL_COMPE:
                if (isHelp)
                {
                    SetDialog(dialogList[1]);
                    pageChange.SetActive(true);
                }
                else
                {
                    SetDialog(dialogList[3]);
                    int[] keys = new int[GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM.Count];
                    GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM.Keys.CopyTo(keys, 0);
                    // At most one uniform, from the first two keys, is flagged per opening.
                    // Because of the else branch, keys[1] waits until keys[0] has been flagged.
                    if (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM[keys[0]] && !IsUniformGetDialog(keys[0]))
                    {
                        SetUniformGetDialog(keys[0]);
                        pageNo = 0;
                        pageChange.SetActive(true);
                    }
                    else if (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM[keys[1]] && !IsUniformGetDialog(keys[1]))
                    {
                        pageNo = 1;
                        SetUniformGetDialog(keys[1]);
                        pageChange.SetActive(true);
                    }
                }
                break;
        }

        for (int i = 0; i < pointText.Length; i++)
        {
            pointText[i].text = REWARD_POINT[(int)_type] + "P";
        }

        light.gameObject.SetActive(true);

        for (int i = 0; i < tournamentVictoryNumText.Length; i++)
        {
            // Always shows the national victory count, whatever type opened the dialog.
            tournamentVictoryNumText[i].text = GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) + "回";
        }

        // The base Open runs last, after all dialog content is in place.
        Open();
    }

    public void CloseComp()
    {
        light.gameObject.SetActive(false);
        pageChange.SetActive(false);
    }

    /// <summary>
    /// Ignored while the dialog animation runs. Help mode shows the pageObjList[0] pages in order
    /// and hides the toggle after the last one. Unlock mode shows page 0, then page 1 only if the
    /// victory count also meets the requirement stored under key 38.
    /// </summary>
    public void ClickPageChange()
    {
        if (IsDialogAnimation) return;

        if (isHelp)
        {
            GetDialog().SetActive(false);
            SetDialog(pageObjList[0].page[pageNo]);
            pageObjList[0].page[pageNo].transform.SetLocalScale(1,1,1);
            GetDialog().SetActive(true);

            pageNo++;
            if (pageNo >= pageObjList[0].page.Length)
            {
                pageChange.SetActive(false);
            }
        }
        else
        {
            // Unlock pages can be reached only while Open has left the toggle active.
            if (pageChange.activeSelf)
            {
                if (pageNo == 0)
                {
                    GetDialog().SetActive(false);
                    SetDialog(pageObjList[1].page[0]);
                    pageObjList[1].page[0].transform.SetLocalScale(1, 1, 1);
                    GetDialog().SetActive(true);
                    if (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM[38])
                    {
                        pageNo++;
                    }
                    else
                    {
                        pageChange.SetActive(false);
                    }
                }
                else
                {
                    // Reached when Open chose keys[1] or after page 0 advanced; this is the last
                    // unlock page, so the toggle is hidden.
                    GetDialog().SetActive(false);
                    SetDialog(pageObjList[1].page[1]);
                    pageObjList[1].page[1].transform.SetLocalScale(1, 1, 1);
                    GetDialog().SetActive(true);

                    pageChange.SetActive(false);
                }
            }
        }
    }
}

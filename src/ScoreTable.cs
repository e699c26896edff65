/*
 * Fills the set-by-set score table: it writes each team's school name and per-set scores from
 * CAC.MGM and colours the higher score of each finished set orange. Once the match is decided, it
 * hides sets that were never played and covers rows beyond the selected set count with a dark
 * sliced sprite. With _isPause true, only sets up to the current one are shown, and the current
 * one is left uncoloured.
 */
using UnityEngine;
using TMPro;

public class ScoreTable : MonoBehaviour 
{
  [Header("不要セット黒フェード表示"),SerializeField] private tk2dSlicedSprite setFadeSprite = null; //不要セット黒フェード表示
  [Header("３セット用スラッシュ"), SerializeField] private GameObject slashSetThree = null; //３セット用スラッシュ
  [Header("プレイヤー0スコア"), SerializeField] private tk2dSpriteController[] scorePlayer0 = new tk2dSpriteController[3];   //プレイヤー0のスコア
  [Header("プレイヤー1スコア"), SerializeField] private tk2dSpriteController[] scorePlayer1 = new tk2dSpriteController[3];   //プレイヤー1のスコア

  [Header("プレイヤー0スコア"), SerializeField] private TextMeshPro[] scorePlayerTM0 = new TextMeshPro[3];                          //プレイヤー0のスコア
  [Header("プレイヤー1スコア"), SerializeField] private TextMeshPro[] scorePlayerTM1 = new TextMeshPro[3];                          //プレイヤー1のスコア

  [Header("学校名テキスト"), SerializeField] private TextMeshPro[] schoolNameText = new TextMeshPro[2];

  [Header("未プレイセット用スラッシュ"), SerializeField] private GameObject[] slashAnchorList = null;

  //セットのスコアテーブルの幅
  private const float oneSetWidth = 91.0f;
  //最大セット数
  private int maxSetNum = 5;
  /// <summary>
  /// スコアデータ設定
  /// </summary>
  public void SettingScoreData(bool _isPause = false)
  {
    schoolNameText[0].text = SchoolData.GetCommonSchoolName(0);
    schoolNameText[1].text = SchoolData.GetCommonSchoolName(1);
    int playSetNum = CAC.MGM.SelectSetNum;
    //一度休憩の場合は一度とめる
    int pauseSet = CAC.MGM.SetNo;
    // The loop always covers all five slots. showCount decides which are visible, and slots at or
    // past the selected set count are skipped without being filled.
    int setNo = 5;
    //5セット目の状態になるか
    int allGetSetWinCount = 0;
    int allGetSetLoseCount = 0;
    int allGetSetDrawCount = 0;
    for ( int i = 0; i < setNo ; ++i )
    {
      // When paused, sets up to and including SetNo show, so SetNo 1 shows slots 0 and 1.
      // Otherwise every selected set shows.
      int showCount = _isPause ? (pauseSet + 1) : playSetNum;
      scorePlayerTM0[i].gameObject.SetActive(i < showCount);
      scorePlayerTM1[i].gameObject.SetActive(i < showCount);
      if (i >= playSetNum)
      {
        continue;
      }
      int player0Score = GetScore(PT.Player1, i);
      int player1Score = GetScore(PT.Player2, i);
      
      string scoreSprite0 = @"point_" + player0Score.ToString();
      string scoreSprite1 = @"point_" + player1Score.ToString();

      // When paused, the current set is still in play, so it is displayed but neither coloured nor
      // counted.
      if ( !_isPause || i < pauseSet )
      {
        if (player0Score > player1Score)
        {
          scorePlayerTM0[i].color = ColorPalet.orange;
          scoreSprite0 += @"_gold";
          allGetSetWinCount++;
        }
        else if (player1Score > player0Score)
        {
          scorePlayerTM1[i].color = ColorPalet.orange;
          scoreSprite1 += @"_gold";
          allGetSetLoseCount++;
        }
        else
        {
          // Draws stop being counted once either side has two set wins.
          if (allGetSetWinCount != 2 && allGetSetLoseCount != 2)
          {
            allGetSetDrawCount++;
          }
        }
      }
      
      scorePlayerTM0[i].text = player0Score.ToString();
      scorePlayerTM1[i].text = player1Score.ToString();
    }
    // 中断してかつ片方の勝利回数 1／または相手が全部とってから勝っている場合
    if ( Mathf.Abs(allGetSetWinCount - allGetSetLoseCount) >= (playSetNum - pauseSet) )
    {
      // 未プレイの空スコアを非表示にする
      for ( int index = (pauseSet + 1); index < playSetNum; index++)
      {
        // Example: 3 selected sets, paused at SetNo 1 with wins 2 to 0. Since |2-0| >= 3-1, slot 2
        // is hidden and its slash shown.
        scorePlayerTM0[index].gameObject.SetActive(false);
        scorePlayerTM1[index].gameObject.SetActive(false);
        slashAnchorList[index].SetActive(true);
      }
    }

    //5セットに満たない場合、スコアデータを表示して、後は黒フェードで敷く
    ShadeNoUsedBox(playSetNum);
  }

  private void ChangeScoreShow(int set , int player)
  {
  }

  /// <summary>
  /// 不要セットを黒フェード
  /// </summary>
  void ShadeNoUsedBox(int setNum)
  {
    //5セットの場合は黒フェードがいらないので非表示
    if (setNum == maxSetNum)
    {
      // With all five sets in use nothing is covered. Otherwise the cover height is missing sets
      // times 91 at a fixed width of 244, so 3 sets give (5-3)*91 = 182.
      setFadeSprite.gameObject.SetActive(false);
    }
    else
    {
      //セット数 * フェードオブジェクトの大きさ
      float fadeCoverSize = (maxSetNum - setNum) * oneSetWidth;

      //フェードのサイズ(Y1マス)変更
      setFadeSprite.dimensions = new Vector2(244.0f, fadeCoverSize);
      setFadeSprite.gameObject.SetActive(true);
    }

  }

  /// <summary>
  /// 指定したセットで指定したプレイヤーのスコアを取得
  /// </summary>
  /// <param name="teamNo">プレイヤー番号</param>
  /// <param name="setNo">セット番号</param>
  /// <returns>今のプレイヤーのスコア</returns>
  private int GetScore(int teamNo, int setNo)
  {
    // Passes the team number and zero-based set index straight to CAC.MGM.GetScore.
    return CAC.MGM.GetScore(teamNo, setNo);
  }
}

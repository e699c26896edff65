/*
 * Holds the fixed text of the tutorial: one heading per stage and one array of speech lines per
 * stage, which TutorialManager reads by index. The lines use newline breaks and TextMeshPro color
 * tags for display.
 */
using UnityEngine;

public class TutorialTextData
{
    /// <summary>
    /// Six headings: Init shows index 0, and the serve, receive-and-toss, spike, block and closing
    /// stages show 1 to 5.
    /// </summary>
    public static readonly string[] themeDesc = new string[]
    {
        "チュートリアルへようこそ！",
        "サーブしてみよう！",
        "レシーブとトスをしてみよう！",
        "スパイクしてみよう！",
        "ブロックしてみよう！",
        "お疲れ様でした！"
    };

    /// <summary>
    /// Serve stage lines. The array length decides when the stage ends, and TutorialManager's
    /// switch cases refer to these positions, so reordering lines also moves faces and animations.
    /// </summary>
    public static readonly string[] arrayText_0 = new string[]
    {
        "チュートリアルへ\nようこそ！",
        "今から\n基本的な遊び方を\n説明するね！",
        "まずは\nサーブをしてみよう！",
        "左下の<color=#ffff00>操作パッド</color>を\nスライドさせると\nその方向にキャラが\n動くよ！",
        "サーブする場所が\n決まったら！\n<color=#ffff00>ACTIONボタン</color>を\nタップすると\nサーブするよ！",
        "<color=#ffff00>ボタン</color>を押す長さで\nサーブの方法を\n切り替えられるよ！",
        "短く押せば立ったまま\n長く押せばジャンプ\nサーブになるよ！",
        "だけど\n長く押しすぎると\n失敗しやすくなるから\n気をつけてね！",
        "サーブで狙う場所は\n<color=#ffff00>パッド</color>を動かした\n方向で決まるよ！",
        "それじゃあ、実際に\nサーブをやってみて！",
    };

    /// <summary>
    /// Receive-and-toss lines, read by RecieveAndToss.
    /// </summary>
    public static readonly string[] arrayText_1 = new string[]
    {
        "その調子！\nサーブはばっちりだね！",
        "次はレシーブと\nトスのやり方を\n説明するね！",
        "ボールが黄色く\n光っているときに\n<color=#ffff00>ボタン</color>をタップすると\nレシーブやトスが\nできるよ！",
        "ボールがキャラに\n当たる少し前が\n目安だよ！",
        "ボールが少し\n離れていても\nダイビングして\nくれるから\n諦めないで！",
        "<color=#ffff00>ボタン</color>を押す長さで\n上げる高さを\n変えられるよ！",
        "レシーブやトスを\n上げる場所は\n<color=#ffff00>パッド</color>を動かした\n方向で決まるよ！",
        "それじゃあ、実際に\nレシーブとトスを\nやってみて！",
    };

    /// <summary>
    /// Spike lines, read by Spike.
    /// </summary>
    public static readonly string[] arrayText_2 = new string[]
    {
        "うん、いい感じ！",
        "次は\nスパイクのやり方を\n説明するね！",
        "ボールが赤く\n光っているときに\n<color=#ffff00>ボタン</color>をタップすると\nスパイクができるよ！",
        "ボールがネットより\n上にあるときが\n目安だよ！",
        "<color=#ffff00>ボタン</color>を押す長さで\nスパイクの強さが\n変えられるよ！",
        "だけど\n長く押しすぎると\n失敗しやすくなるから\n気をつけてね！",
        "スパイクで\n狙う場所は\n<color=#ffff00>パッド</color>を動かした\n方向で決まるよ！",
        "それじゃあ、実際に\nスパイクをやってみて！",
    };
    
    /// <summary>
    /// Block lines: six entries, matching Block's last-line cases at index 5.
    /// </summary>
    public static readonly string[] arrayText_3 = new string[]
    {
        "ばっちりだね！",
        "最後はブロックに\nついて説明するね！",
        "相手が攻撃するときに\n<color=#ffff00>ボタン</color>をタップすると\nブロックができるよ！",
        "スパイクするのと\n同じぐらいの\nタイミングが\n目安だよ！",
        "ブロックで返す場所は\n<color=#ffff00>パッド</color>を動かした\n方向で決まるよ！",
        "それじゃあ\nブロックをやってみて！",
    };

    /// <summary>
    /// Closing lines; after the fourth one the tutorial ends and the title scene loads.
    /// </summary>
    public static readonly string[] arrayText_4 = new string[]
    {
        "やるじゃん！\nナイスブロック！",
        "これで基本操作の\n説明は終わりだよ",
        "他の操作やルールは\nヘルプで確認してね！",
        "お疲れ様！\n本番も頑張って！",
    };
}

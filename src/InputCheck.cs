/*
 * Strips every entry of delWord from an InputField's text each time Check is called, including
 * newlines, tabs and spaces.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputCheck : MonoBehaviour
{
    string defaultText;

    [SerializeField]
    InputField text;

    string[] delWord = new string[]
    {
        "\n","\t"," ",
        "エッチ","陰毛","いんもう",
        "まんこ","ま○こ","まんk","マソコ","オメコ","ヴァギナ","クリトリス",
        "ちんこ","ちんk","ちんちん","チンポ","ペニス","penis","きんたま","肉棒","勃起","ボッキ","精子",
        "射精","ザーメン","●～","○～","セックス","SEX","S○X","体位","淫乱","アナル","anus",
        "おっぱい","oppai","おっぱお","巨乳","きょにゅう","きょにゅー",
        "貧乳","ひんにゅう","ひんにゅー","谷間","たにま","何カップ","なにカップ","手ブラ","てブラ","パンティ","ノーパン",
        "乳首","ちくび","自慰","オナニ","オナ二","オナヌ","マスターベーション","しこって","しこしこ",
        "脱げ","ぬげ","脱いで","ぬいで","脱ごう","ぬごう","喘いで","あえいで",
        "クンニ","フェラ","まんぐり","パイズリ","風俗","ふうぞく","ふーぞく","ソープ","デリヘル","ヘルス","姦",
        "包茎","ほうけい","童貞","どうてい","どうてー","どーてー","どーてい","性器","処女","やりまん",
        "乱交","バイブ","ローター","パイパン","中出し","中田氏",
        "スカトロ","糞","うんこ","パコパコ","ぱいぱい",
        "ノーブラ","手コキ","手マン","潮吹",
        "きもい","きめえ","変態","馬鹿","ばーか","baka","fuck","f*ck","ファック","不細工","ぶさいく","ブス","かす","基地外",
        "気違い","くたばれ","潰せ","bitch","ビッチ","死す","死な","死ぬ","しぬ","死ね","氏ね","死ん","殺さ","殺し","殺す","ころす","ころせ","殺そ",
        "乞食","大麻","麻薬",
        "レイプ","犯し",

    };
    // Use this for initialization
    void Start ()
    {
        defaultText = text.text;
	}

    public void Check()
    {
        // Entries are removed one at a time in list order. Text that becomes contiguous only after
        // an earlier removal, such as once spaces are stripped, can still match a later entry, but
        // not an earlier one.
        foreach (var word in delWord)
        {
            // Replace removes every occurrence, and the field's text is rewritten on each pass.
            text.text = text.text.Replace(word, string.Empty);
        }
    }
}

/*
 * Holds inspector references to a player's sprite, name text and uniform number text.
 */
using UnityEngine;

public class PositionCheckPlayerData : MonoBehaviour
{
    //変数宣言

    //シリアライズ
    [SerializeField]
    [Header("選手テクスチャ")]
    public tk2dSprite playerTex;
    [SerializeField]
    [Header("名前テキスト")]
    public TMPro.TextMeshPro nameText;
    [SerializeField]
    [Header("背番号テキスト")]
    public TMPro.TextMeshPro uniformNumberText;

}

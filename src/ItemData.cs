using System;

/// <summary>
/// アイテム
/// </summary>
[Serializable]
public class ItemData
{
	// 名前
	public string name;
	// 説明
	public string info;
	// レア度
	public GameDataParams.Rarity rarity;
}

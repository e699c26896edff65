/// <summary>
/// アイテムの一覧
/// </summary>
public class ItemListManager : SingletonCustom<ItemListManager>
{
	// アイテム(番号がアイテムの番号)
	private static readonly ItemData[] ITEM_LIST =
	{
		new ItemData { name = "プロテイン", info = "攻撃が少し上がる", rarity = GameDataParams.Rarity.NORMAL },
		new ItemData { name = "スポーツドリンク", info = "速さが少し上がる", rarity = GameDataParams.Rarity.NORMAL },
		new ItemData { name = "サポーター", info = "守備が上がる", rarity = GameDataParams.Rarity.RARE },
		new ItemData { name = "バネ入りシューズ", info = "ジャンプが上がる", rarity = GameDataParams.Rarity.RARE },
		new ItemData { name = "金のリストバンド", info = "攻撃が大きく上がる", rarity = GameDataParams.Rarity.SUPER_RARE },
		new ItemData { name = "伝説のボール", info = "全ての能力が上がる", rarity = GameDataParams.Rarity.SUPER_RARE },
		new ItemData { name = "優勝トロフィー", info = "全国大会の優勝の証", rarity = GameDataParams.Rarity.SUPER_RARE },
	};

	/// <summary>
	/// Valid item numbers run from 0 to this count minus 1.
	/// </summary>
	public int GetNum()
	{
		return ITEM_LIST.Length;
	}

	/// <summary>
	/// The item number indexes ITEM_LIST directly, so 0 is the first entry; a number outside 0 to
	/// GetNum()-1 throws from the array access.
	/// </summary>
	public ItemData GetData(int _itemNo)
	{
		return ITEM_LIST[_itemNo];
	}
}

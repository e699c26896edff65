/*
 * Picks random sprites from several sprite collections and assigns one to each desk sprite, with a
 * random Y rotation, so that no two desk sprites share the same collection and sprite pair. Start
 * allocates the table of used pairs and fills it once. SetGraffiti can be called again later to
 * reshuffle, and it depends on that table already existing.
 */
using UnityEngine;

/// <summary>
/// 机のラクガキ
/// </summary>
public class DeskGraffiti : SingletonCustom<DeskGraffiti>
{
	[SerializeField]
	[Header("スプライトコレクション")]
	private tk2dSpriteCollectionData[] arrayCollectionData;

	[SerializeField]
	[Header("画像配列")]
	private tk2dSprite[] arraySprite;

	private int[,] selectData;

    /// <summary>
    /// 初回処理
    /// </summary>
	private void Start()
	{
		// Holds one row per desk sprite: column 0 is the collection index and column 1 is the
		// sprite index, so 3 desk sprites give a 3x2 table. It must be allocated before
		// SetGraffiti runs.
		selectData = new int [arraySprite.Length, 2];
		SetGraffiti();
	}

    // ラクガキオブジェクト表示
    public void SetGraffiti()
    {
		int collectionIndex;   // Collection Index(Indexは常にここで格納する)
		int spriteIndex;       // Sprite Index
		for (int arraySpriteIndex = 0; arraySpriteIndex < arraySprite.Length; arraySpriteIndex++)
		{
			spriteIndex = -1;

			// Draws again until CheckAlreadySelected finds no row holding the same pair.
			do
			{
            // CollectionDataをランダムに取得する
            collectionIndex = Random.Range(0, arrayCollectionData.Length);

			// Spriteをランダムに取得する
			spriteIndex = Random.Range(0, arrayCollectionData[collectionIndex].Count);
			} while (CheckAlreadySelected(collectionIndex, spriteIndex));

			// 使用済みIndexを格納する
			selectData[arraySpriteIndex, 0] = collectionIndex;
			selectData[arraySpriteIndex, 1] = spriteIndex;

			// 画像セットする
			arraySprite[arraySpriteIndex].SetSprite(arrayCollectionData[collectionIndex], spriteIndex);

			// Y軸回転を加える場合
			arraySprite[arraySpriteIndex].transform.SetEulerAnglesY(Random.Range(0.0f, 360.0f));
		}
    }

	/// <summary>
	/// 既に選択されたものかを確認する
	/// </summary>
	/// <returns><c>true</c>, if selected was checked, <c>false</c> otherwise.</returns>
	/// <param name="_col">Collection</param>
	/// <param name="_idx">Index</param>
	private bool CheckAlreadySelected(int _col, int _idx)
	{
		for (int selectIndex = 0; selectIndex < selectData.GetLength(0); selectIndex++ )
		{
			if (selectData[selectIndex, 0] == _col && selectData[selectIndex, 1] == _idx)
			{
				return true;
			}
		}

		return false;
	}
}

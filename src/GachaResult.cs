/*
 * Fills and shows the gacha result panel from the draws recorded on the Scene_Gacha reference. A
 * single draw shows one name and, depending on its type, either a uniform model or the formation
 * object. A five draw fills one name slot per call. Both paths play the result sound, and the
 * retry and return buttons hand control back to the gacha scene.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// ガチャの結果(当たったアイテム・ユニフォーム・フォーメーションを見せる)
/// </summary>
public class GachaResult : MonoBehaviour
{
	[SerializeField, Header("ガチャ画面")]
	private Scene_Gacha sceneGacha;
	[SerializeField, Header("アイテムのアンカー")]
	private Transform itemsAnchor;
	[SerializeField, Header("アイテム名")]
	private TextMeshPro itemName;
	[SerializeField, Header("5回引いた時のアイテム名")]
	private TextMeshPro[] fiveItemName;
	[SerializeField, Header("ユニフォームのアンカー")]
	private Transform uniformObjAnchor;
	[SerializeField, Header("フォーメーション")]
	private GameObject formationObj;

	// ユニフォームを着たキャラ
	private CharaUniform charaUniform;

	public GameObject GetFormationObj() { return formationObj; }
	public Transform GetUniformObjAnchor() { return uniformObjAnchor; }

	/// <summary>
	/// アイテムのアンカーを高さ0へ
	/// </summary>
	public void ItemsAnchorPos0Y()
	{
		itemsAnchor.SetLocalPositionY(0.0f);
	}

	/// <summary>
	/// 1回引いた結果を見せる(ユニフォームは自分の学校のキャラが着る)
	/// </summary>
	public void Show()
	{
		Scene_Gacha.GetItemType type = sceneGacha.GetGetItemType();
		bool isUniform = type == Scene_Gacha.GetItemType.UNIFORM;
		// A uniform reads getUniformNo, a formation reads getFormationNo, and any other type reads
		// getItemNo.
		int no = isUniform ? sceneGacha.getUniformNo : type == Scene_Gacha.GetItemType.FORMATION ? sceneGacha.getFormationNo : sceneGacha.getItemNo;
		itemName.text = GetItemName(type, no);
		uniformObjAnchor.gameObject.SetActive(isUniform);
		formationObj.SetActive(type == Scene_Gacha.GetItemType.FORMATION);
		if (isUniform)
		{
			if (charaUniform == null)
			{
				// The uniform character is created once from Resources under the uniform anchor
				// and reused by later Show calls.
				charaUniform = ((GameObject)Instantiate(Resources.Load(ResourceName.CHARA_UNIFORM), uniformObjAnchor.position, Quaternion.identity, uniformObjAnchor)).GetComponent<CharaUniform>();
			}
			// Gender comes from SchoolData.GetCommonGenderType called with 0 and
			// MainGameMode.NONE. The flag, libero and team arguments keep SetUniform's defaults.
			charaUniform.SetUniform(no, SchoolData.GetCommonGenderType(0, GameSaveData.MainGameMode.NONE) == SchoolData.GenderType.FEMALE);
		}
		gameObject.SetActive(true);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_RESULT);
	}

	/// <summary>
	/// 5回引いた結果の_no番目を見せる
	/// </summary>
	public void Show5Item(int _no)
	{
		fiveItemName[_no].text = GetItemName(sceneGacha.GetGet5ItemType(_no), sceneGacha.Get5ItemNo(_no));
		gameObject.SetActive(true);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_RESULT);
	}

	/// <summary>
	/// もう一度引くボタン(5回分の名前が出ていれば5回、でなければ1回)
	/// </summary>
	public void ClickRetryBtn()
	{
		// Retry repeats a five draw when the first five-draw name slot holds text, and a single
		// draw otherwise.
		Scene_Gacha.RetryNo = fiveItemName[0].text != "" ? Scene_Gacha.FIVE : 1;
		ClickReturnBtn();
	}

	/// <summary>
	/// 戻るボタン(ガチャ画面のボタン押し待ちへ)
	/// </summary>
	public void ClickReturnBtn()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.GACHA);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	private string GetItemName(Scene_Gacha.GetItemType _type, int _no)
	{
		switch (_type)
		{
			case Scene_Gacha.GetItemType.ITEM:
				return SingletonCustom<ItemListManager>.Instance.GetData(_no).name;
			case Scene_Gacha.GetItemType.UNIFORM:
				return "ユニフォーム" + _no;
			default:
				// Any type other than ITEM or UNIFORM is named as a formation.
				return "フォーメーション" + _no;
		}
	}
}

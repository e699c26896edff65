using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// アイテム数が無限
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// アイテムの個数を更新された時の初期化処理.
    /// </summary>
    public void OnPostSetupItems()
    {
        // アイテムが更新される度に OnUpdateItem を呼び出す
        GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
        // Unrestricted lets the list scroll with no end in either direction.
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
    }

    /// <summary>
    /// アイテムが更新される度に呼び出される処理.
    /// </summary>
    /// <param name="itemCount">アイテム番号</param>
    /// <param name="obj">Prefab のオブジェクト</param>
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        var item = obj.GetComponentInChildren<Item>();
        item.UpdateItem(itemCount);
    }
}

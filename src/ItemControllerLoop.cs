/*
 * Puts the parent ScrollRect into unrestricted movement and marks setup as done. OnUpdateItem
 * passes an index to the object's Item only while that flag is still clear. This class adds no
 * update listener itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// アイテム数が無限
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// アイテムの個数を更新された時の初期化処理.
    /// </summary>
    public void OnPostSetupItems()
    {
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
        isSetuped = true;
    }

    /// <summary>
    /// アイテムが更新される度に呼び出される処理.
    /// </summary>
    /// <param name="itemCount">アイテム番号</param>
    /// <param name="obj">Prefab のオブジェクト</param>
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if (isSetuped) return; 

        var item = obj.GetComponentInChildren<Item>();
        item.UpdateItem(itemCount);
    }

    private bool isSetuped = false;
}

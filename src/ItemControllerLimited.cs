/*
 * Feeds a fixed number of items, max, into an InfiniteScroll. After setup it listens for item
 * updates, makes the parent ScrollRect elastic, and sizes its own height so that exactly max items
 * fit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// アイテム数が有限
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// アイテム数
    /// </summary>
    [SerializeField, Range(1, 999)]
    int max = 30;

    /// <summary>
    /// アイテムの個数を更新された時の初期化処理.
    /// </summary>
    public void OnPostSetupItems()
    {
        var scroll = GetComponent<InfiniteScroll>();
        // アイテムが更新される度に OnUpdateItem を呼び出す
        scroll.onUpdateItem.AddListener(OnUpdateItem);
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;

        // アイテム数を設定
        var rectTransform = GetComponent<RectTransform>();
        var sizeDelta = rectTransform.sizeDelta;
        // For example, an ItemScale of 100 and a max of 30 give a content area 3000 units tall,
        // which is what bounds the elastic scrolling.
        sizeDelta.y = scroll.ItemScale * max;
        rectTransform.sizeDelta = sizeDelta;
    }

    /// <summary>
    /// アイテムが更新される度に呼び出される処理.
    /// </summary>
    /// <param name="itemCount">アイテム番号</param>
    /// <param name="obj">Prefab のオブジェクト</param>
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // An index outside 0..max-1 hides its object. An index in range reactivates it, because
        // the same object may have been hidden earlier for another index.
        if (itemCount < 0 || itemCount >= max)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
            var item = obj.GetComponentInChildren<Item>();
            item.UpdateItem(itemCount);
        }
    }
}

/*
 * Each time it is enabled, writes itemData's name into itemName and the name followed by a space
 * and the info into itemDesc, skipping any TextMesh that is unassigned.
 */
using UnityEngine;

public class ItemInfomation : MonoBehaviour
{
    [SerializeField]
    ItemData itemData;

    [SerializeField]
    TextMesh itemName = null;

    [SerializeField]
    TextMesh itemDesc = null;

    [SerializeField]
    tk2dSprite itemImage = null;

    void OnEnable()
    {
        if (itemDesc != null) {
            itemDesc.text = itemData.name + " " + itemData.info;
        }
        if (itemName != null) {
            itemName.text = itemData.name;
        }
    }
}

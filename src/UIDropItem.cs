/*
 * Fills a drop entry's icon and name from item data; EndTween destroys the entry's game object.
 */
using UnityEngine;
using LantaRex;

public class UIDropItem : MonoBehaviour
{

    public UIItemIcon itemicon;

    public UILabel itemName;

    public void SetDropItem(ItemData data)
    {
        itemicon.SetItemData(data);

        itemName.text = data.item_name;
    }

    public void EndTween()
    {
        GameObject.Destroy(this.gameObject);
    }
}

using UnityEngine;

/// <summary>
/// Item icon for reward and material lists. Tapping it opens the item info popup for the item it
/// shows.
/// </summary>
public class UIPopupItemIcon : UIItemIcon
{
    public ItemData itemData;

    public void SetIcon(ItemData data)
    {
        itemData = data;
        SetItemData(data);
    }

    /// <summary>
    /// Shows a bare table entry: only the index is set, so the count label stays empty.
    /// </summary>
    public void SetIcon(int itemIndex)
    {
        ItemData data = new ItemData();
        data.index = itemIndex;
        SetIcon(data);
    }

    public void ClickIcon()
    {
        if (itemData == null)
        {
            return;
        }

        // An owned item (with a UID) opens with its own data, so the popup can offer trade; a
        // reward or material entry shows the table entry with its count.
        UIGameMenu.instance.OpenItemPopupInfo(itemData);
    }
}

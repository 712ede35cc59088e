/*
 * Shows one craft recipe row. SetItem finds the recipe by index in the craft window's table, shows
 * its name and result icon, and rebuilds the material icons under the grid. Each material label
 * shows owned count over required count, coloured by whether the player has enough. A click
 * reports the row to the craft window and shows the check sprite.
 */
using System;
using LantaRex;
using UnityEngine;

public class UICraft_Item : MonoBehaviour
{
    public UISprite spr_check;
    public int craft_index;
    public UILabel nameLabel;
    public UIPopupItemIcon CraftItemIcon;
    public UIGrid MaterialtemIconSlot;
    public UILabel[] MateirialItemNumLabels;
    public float craftItemIconScale = 0.8f;
    public float materialItemIconScale = 0.7f;
    public void SetItem(int index)
    {
        this.ClearUI();
        this.craft_index = index;
        // If no recipe has this index, the method returns after hiding the check sprite, leaving
        // name, icons and labels as they were.
        XML_Craft_Data craftData = UIItemCraft.instance.craftTable.craft.Find((XML_Craft_Data s) => s.index == index);
        if (craftData == null)
        {
            return;
        }
        ItemData itemData = new ItemData();
        itemData.index = craftData.craft_item_index;
        this.nameLabel.text = craftData.name;
        GameObject icon = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        this.CraftItemIcon.SetIcon(itemData);
        string text = "material_item_index_0";
        string text2 = "material_item_num_0";
        if (this.MaterialtemIconSlot.transform.childCount > 0)
        {
            // j holds the starting child count. DestroyImmediate removes children at once, so
            // destroying child 0 j times clears the whole grid.
            for (int j = this.MaterialtemIconSlot.transform.childCount, i = 0; i < j; i++)
            {
                UnityEngine.Object.DestroyImmediate(this.MaterialtemIconSlot.GetChild(0).gameObject);
            }
        }
        // Reads fields by name, "material_item_index_0" plus i (material_item_index_01 to 03). The
        // first zero index ends the list, so later number labels keep their earlier text.
        for (int i = 1; i < 4; i++)
        {
            string name = text + i;
            int num = 0;
            // Reflection needs a field with this exact name holding an int, or the lookup or the
            // cast throws.
            num = (int)craftData.GetType().GetField(name).GetValue(craftData);
            if (num == 0)
            {
                break;
            }
            ItemData itemData2 = new ItemData();
            itemData2.index = num;
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(icon);
            gameObject.transform.parent = this.MaterialtemIconSlot.transform;
            CommonUtil.InitTransform(gameObject.transform);
            gameObject.transform.localScale = new Vector3(this.materialItemIconScale, this.materialItemIconScale, this.materialItemIconScale);
            gameObject.GetComponent<UIPopupItemIcon>().SetIcon(itemData2);
            int num2 = (int)craftData.GetType().GetField(text2 + i).GetValue(craftData);
            int itemTotalCount = ObjectManager.instance.playerData.GetItemTotalCount(itemData2.index);
            this.MateirialItemNumLabels[i - 1].text = itemTotalCount + " / " + num2;
            // Integer division is positive only when the player owns at least the required count.
            // For example, 7 / 3 = 2 shows green, and 2 / 3 = 0 shows red.
            int num3 = itemTotalCount / num2;
            if (num3 > 0)
            {
                this.MateirialItemNumLabels[i - 1].color = new Color(0f, 255f, 0f);
            }
            else
            {
                this.MateirialItemNumLabels[i - 1].color = new Color(255f, 0f, 0f);
            }
        }
        this.MaterialtemIconSlot.Reposition();
    }
    public void ClearUI()
    {
        this.spr_check.gameObject.SetActive(false);
    }
    public void OnClickItem()
    {
        // The craft window is told first, then this row's check sprite is shown.
        UIItemCraft.instance.ClickItem(this);
        this.spr_check.gameObject.SetActive(true);
    }
}

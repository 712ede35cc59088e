/*
 * Shows an item-table entry as a button sprite, toggles a selection marker, and reports the stored
 * index to the character-select screen on click.
 */
using UnityEngine;

public class UIClassTreeItem : MonoBehaviour
{
  public UnityEngine.GameObject selectObj;

  private UIButton _button;
  private int _index;
  public int index
  {
    get
    {
      return _index;
    }
  }

  private void Awake()
  {
    _button = GetComponent<UIButton>();
  }

  public void SetItem(int itemIndex)
  {
    this._index = itemIndex;

    LantaRex.XML_Item_Table itemTable = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>() as LantaRex.XML_Item_Table);

    LantaRex.XML_Item itemData;
    // An unknown index leaves the sprite unchanged but is still stored, so clicks still report it.
    if (itemTable.mapItem.TryGetValue(itemIndex, out itemData) == true)
    {
      // SetItem may run before Awake.
      if (_button == null)
        _button = GetComponent<UIButton>();

      _button.normalSprite = itemData.itemicon;
    }
  }

  public void SetSelect(bool isSelect)
  {
    selectObj.SetActive(isSelect);
  }

  public void ClickItem()
  {
    UICharacterSelect.instance.ClickTreeWeaphon(_index);
  }
}

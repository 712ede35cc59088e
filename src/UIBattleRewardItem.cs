/*
 * Shows one PvP reward tier when data is assigned: a rank text and up to three reward slots, each
 * an icon sprite plus a count label. The icon comes from the item table. Each slot follows the
 * same rule: it is shown only when its item index is nonzero and present in the table's mapItem,
 * and otherwise both its sprite and label are hidden. A null value only clears the field and
 * leaves the widgets as they were.
 */
using UnityEngine;

public class UIBattleRewardItem : MonoBehaviour {
	
	public UILabel rankLabel;
	public UISprite rewardItemSpr1;
	public UISprite rewardItemSpr2;
	public UISprite rewardItemSpr3;
	public UILabel rewardItemLabel1;
	public UILabel rewardItemLabel2;
	public UILabel rewardItemLabel3;
	
	private LantaRex.XML_GameData_pvpv_tier_infoData _data;
    public LantaRex.XML_GameData_pvpv_tier_infoData data {
        get {
			return _data;
		}
		set {
			_data = value;
            if (_data != null)
            {
                // An exact rank wins over a percentage. For rank 3 the label gets "3" plus a
                // suffix; for rank 0 with rank_per 10 it gets "10%". If both are 0 the label keeps
                // its old text.
                if (_data.rank != 0)
                {
                    rankLabel.text = string.Format("{0}등", _data.rank);
                }
                else if(data.rank_per != 0)
                {
                    rankLabel.text = string.Format("{0}%", _data.rank_per);
                }
				
				// The table is fetched once and shared by all three slot lookups.
				LantaRex.XML_Item_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>() as LantaRex.XML_Item_Table;				
				// The same out variable is reused, and each successful TryGetValue overwrites it
				// with that slot's item.
				LantaRex.XML_Item itemData;
				if (_data.reward_item_index_01 != 0) {
					if (table.mapItem.TryGetValue(_data.reward_item_index_01, out itemData)) {
						rewardItemSpr1.gameObject.SetActive(true);
						rewardItemSpr1.spriteName = itemData.itemicon;
						rewardItemLabel1.gameObject.SetActive(true);
						// The count is printed as a plain number with no grouping.
						rewardItemLabel1.text = string.Format("{0}", _data.reward_item_num_01);
					}
					else {
						rewardItemSpr1.gameObject.SetActive(false);
						rewardItemLabel1.gameObject.SetActive(false);
					}
				}
				else {
					rewardItemSpr1.gameObject.SetActive(false);
					rewardItemLabel1.gameObject.SetActive(false);
				}
				
				if (_data.reward_item_index_02 != 0) {
					if (table.mapItem.TryGetValue(_data.reward_item_index_02, out itemData)) {
						rewardItemSpr2.gameObject.SetActive(true);
						rewardItemSpr2.spriteName = itemData.itemicon;
						rewardItemLabel2.gameObject.SetActive(true);
						rewardItemLabel2.text = string.Format("{0}", _data.reward_item_num_02);
					}
					else {
						rewardItemSpr2.gameObject.SetActive(false);
						rewardItemLabel2.gameObject.SetActive(false);
					}	
				}
				else {
					rewardItemSpr2.gameObject.SetActive(false);
					rewardItemLabel2.gameObject.SetActive(false);
				}
				
				if (_data.reward_item_index_03 != 0) {
					if (table.mapItem.TryGetValue(_data.reward_item_index_03, out itemData)) {
						rewardItemSpr3.gameObject.SetActive(true);
						rewardItemSpr3.spriteName = itemData.itemicon;
						rewardItemLabel3.gameObject.SetActive(true);
						rewardItemLabel3.text = string.Format("{0}", _data.reward_item_num_03);
					}
					else {
						rewardItemSpr3.gameObject.SetActive(false);
						rewardItemLabel3.gameObject.SetActive(false);
					}
				}
				else {
					rewardItemSpr3.gameObject.SetActive(false);
					rewardItemLabel3.gameObject.SetActive(false);
				}
			}
		}
    }
}

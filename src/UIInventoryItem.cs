/*
 * Draws one inventory grid cell from an ItemData and forwards clicks to UIInventory. SetItem fills
 * the icon, equip marker, class lock overlay, enhance text, grade sprites, new badge, and either a
 * count or a level. SetEquip sets bLeftWindow, which changes which UIInventory page ClickItem
 * opens. checkObj is the selection mark that SetSelect toggles and ClearItem clears.
 */
using UnityEngine;
using MiroZa;

public class UIInventoryItem : MonoBehaviour
{
	public ItemData data { get; set; }

	public int equipNum { get; set; }

	/// <summary>
	/// Treats inventory 0 as equipped.
	/// </summary>
	private bool _CheckActiveItem()
	{
		bool result = false;
		if (this.data.inventory == 0)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// The button component is fetched once and cached. A null item only clears the check mark and
	/// leaves the cell's previous sprites as they were.
	/// </summary>
	public void SetItem(ItemData item_data, int equipPos = -1)
	{
		if (this._button == null)
		{
			this._button = base.GetComponent<UIButton>();
		}
		this.checkObj.SetActive(false);
		this.data = item_data;
		if (this.data != null)
		{
			UIAtlas atlas = UIGame.instance.GetAtlas(this.data.atlas);
			this.spr_item_icon.atlas = atlas;
			this.spr_item_icon.spriteName = item_data.itemicon;
			// Guardian cards use a 92-pixel icon; every other item uses 94.
			if (this.data.sub_type != "isc_guardian_card")
			{
				this.spr_item_icon.width = 94;
				this.spr_item_icon.height = 94;
			}
			else
			{
				this.spr_item_icon.width = 92;
				this.spr_item_icon.height = 92;
			}
			this.checkObj.SetActive(false);
			this.equip.gameObject.SetActive(false);
			if (this._CheckActiveItem())
			{
				this.IsEquiped = true;
				this.equip.gameObject.SetActive(true);
				this.equip.spriteName = "icon_equip";
			}
			else
			{
				this.IsEquiped = false;
				this.equip.gameObject.SetActive(false);
			}
			if (this.data.Skill_Index != 0U)
			{
				this.spr_icon_haveSkill.gameObject.SetActive(true);
			}
			else
			{
				this.spr_icon_haveSkill.gameObject.SetActive(false);
			}
			// Same class rule as the info page: class 5 or the player's class shows no lock.
			// Classes 0 to 3 get their own lock sprite, and any other value keeps the sprite last
			// set.
			if (this.data.userclass == ObjectManager.instance.playerData.charType.byClass || this.data.userclass == 5)
			{
				this.disableSpr.gameObject.SetActive(false);
			}
			else
			{
				this.disableSpr.gameObject.SetActive(true);
				switch (this.data.userclass)
				{
				case 0:
					this.disableSpr.spriteName = "item_slot_disabled_paladin";
					break;
				case 1:
					this.disableSpr.spriteName = "item_slot_disabled_lancer";
					break;
				case 2:
					this.disableSpr.spriteName = "item_slot_disabled_edgewalker";
					break;
				case 3:
					this.disableSpr.spriteName = "item_slot_disabled_gunner";
					break;
				}
			}
			string text = string.Empty;
			if (this.data.itemEnchat_Level > 0)
			{
				text = "+" + this.data.itemEnchat_Level;
			}
			this.upgrade.text = text;
			this.spr_icon_gradeBG.gameObject.SetActive(true);
			this.spr_icon_grade.gameObject.SetActive(true);
			// Plain GENERAL items and costumes show no grade sprite; guardian cards are not
			// treated as plain. For graded items whose guardian card is registered, the equip
			// marker switches to the second icon.
			if ((this.data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL && this.data.sub_type != "isc_guardian_card") || this.data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
			{
				this.spr_icon_grade.spriteName = string.Empty;
			}
			else
			{
				this.spr_icon_grade.spriteName = CommonUtil.GetItemGradeName(this.data.grade);
				if (this.data.item_Effect != null && this.data.item_Effect.iut_guardian_card.Count > 0)
				{
					VelveVio.GuardianData guardianData = null;
					if (ObjectManager.instance.playerData.GuardianList.TryGetValue((int)this.data.item_Effect.iut_guardian_card[0].guardian_index, out guardianData))
					{
						this.equip.gameObject.SetActive(true);
						this.equip.spriteName = "icon_equip02";
					}
				}
			}
			string itemGradeBGName = CommonUtil.GetItemGradeBGName(this.data.grade, this.data.iconeffect);
			this.spr_icon_gradeBG.spriteName = itemGradeBGName;
			this.spr_icon_gradeBG.gameObject.SetActive(true);
			if (this.data.IsNewItem)
			{
				this.spr_icon_new.gameObject.SetActive(true);
			}
			else
			{
				this.spr_icon_new.gameObject.SetActive(false);
			}
			if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || this.data.maintype == VelveVio.INVEN_TAB_TYPE.MONEY)
			{
				// The count shows only when positive; a count of 0 leaves the label's active state
				// untouched.
				if (this.data.itemCount > 0)
				{
					this.count.gameObject.SetActive(true);
					this.count.text = item_data.itemCount.ToString();
				}
				this.level.gameObject.SetActive(false);
			}
			else
			{
				this.count.gameObject.SetActive(false);
				this.level.gameObject.SetActive(true);
				string text2 = string.Empty;
				// Level text stays empty for level 0.
				if (this.data.itemLevel > 0)
				{
					text2 = "Lv." + this.data.itemLevel;
				}
				this.level.text = text2;
			}
		}
	}

	/// <summary>
	/// Reads data, so it must follow SetItem. Hides the equip and new markers and sets bLeftWindow.
	/// </summary>
	public void SetEquip()
	{
		this.equip.gameObject.SetActive(false);
		this.spr_icon_new.gameObject.SetActive(false);
		if (this.data.Skill_Index != 0U)
		{
		    this.spr_icon_haveSkill.gameObject.SetActive(true);
		}
		else
		{
		    this.spr_icon_haveSkill.gameObject.SetActive(false);
		}
		this.bLeftWindow = true;
	}

	/// <summary>
	/// A left-window cell first closes itemInfoPage if it shows the same UID, then calls
	/// OpenItemInfoSource. Any other cell closes itemInfoSource in that case, then calls
	/// UIInventory.ClickItem.
	/// </summary>
	public void ClickItem()
	{
		if (this.data == null)
		{
			return;
		}
		if (this.bLeftWindow)
		{
			if (UIInventory.instance.itemInfoPage.gameObject.activeSelf && UIInventory.instance.itemInfoPage.data.itemUID == this.data.itemUID)
			{
				UIInventory.instance.itemInfoPage.ClickClose();
			}
			UIInventory.instance.OpenItemInfoSource(this);
		}
		else
		{
			if (UIInventory.instance.itemInfoSource.gameObject.activeSelf && UIInventory.instance.itemInfoSource.data.itemUID == this.data.itemUID)
			{
				UIInventory.instance.itemInfoSource.ClickClose();
			}
			UIInventory.instance.ClickItem(this);
		}
	}

	/// <summary>
	/// Clears the check mark and the equipped flag but leaves the sprites.
	/// </summary>
	public void ClearItem()
	{
		if (this.checkObj.activeInHierarchy)
		{
			this.checkObj.SetActive(false);
		}
		this.IsEquiped = false;
	}

	public void SetSelect(bool bValue)
	{
		if (bValue)
		{
			this.checkObj.SetActive(true);
		}
		else
		{
			this.checkObj.SetActive(false);
		}
	}

	public UISprite spr_item_icon;

	public UISprite spr_icon_grade;

	public UISprite spr_icon_gradeBG;

	public UISprite spr_icon_new;

	public UISprite spr_icon_haveSkill;

	public UILabel label_name;

	public UILabel level;

	public UILabel upgrade;

	public UISprite equip;

	public UILabel count;

	public UISprite disableSpr;

	public GameObject checkObj;

	private UIButton _button;

	/// <summary>
	/// Only set by SetEquip in this class; it chooses ClickItem's route.
	/// </summary>
	public bool bLeftWindow;

	public bool IsEquiped;
}

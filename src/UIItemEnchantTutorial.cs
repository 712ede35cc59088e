/*
 * Walks the player through enchanting at the blacksmith. StartTutorial records the equipped
 * weapon's index, and the coroutine opens the blacksmith on tab "1". It then places highlights
 * over the grid entries for that weapon and for scrollIndex by copying their position and data.
 * ClickItem, AddResourceItem and ClickEnchant are step handlers that act on the enchant UI, hide
 * the step object and call NextCall; getItem is the grid lookup they share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_수성강화
public class UIItemEnchantTutorial : UITutorialBase
{
	/// <summary>
	/// Data index of the weapon to highlight. StartTutorial overwrites it with the index of the
	/// first active item whose main type is WEAPON.
	/// </summary>
	public int enchantItemIndex = 0;
	/// <summary>
	/// Data index of the material entry that is highlighted in the second placement step and passed
	/// to AddResourceItem.
	/// </summary>
	public int scrollIndex = 0;

	/// <summary>
	/// 튜토리얼 실행
	/// </summary>
	public override void StartTutorial()
	{
        UIGameMenu.instance.Close_Window();
        // Expects the active item list to hold a weapon entry; its index replaces any value
        // already set on the field.
        enchantItemIndex = ObjectManager.instance.playerData.activeItemList.Find(s => s.maintype == VelveVio.INVEN_TAB_TYPE.WEAPON).index;
		base.StartTutorial();
	}

	/// <summary>
	/// 튜토리얼 루틴
	/// </summary>
	protected override IEnumerator TutorialRoutine()
	{
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BLACKSMITH);
        UIBlackSmith.instance.ClickTab("1");
        isNext = false;
		isTouch = false;

		Bg.gameObject.SetActive(false);
		textBox.touchIcon.SetActive(true);
		textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);
		tutorialObjs[currStep].SetActive(true);
    
		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(true);
		NextStep();

		// If the weapon is not in the grid, Close is called instead of placing the highlight.
		UIBlackSmith_Item realItem = getItem(enchantItemIndex);
		if (realItem != null)
		{
			tutorialObjs[currStep].obj.transform.position = realItem.transform.position;

			UIBlackSmith_Item _item = tutorialObjs[currStep].obj.GetComponentInChildren<UIBlackSmith_Item>();
			_item.SetItem(realItem.data, false);

			effectList[tutorialObjs[currStep].effectIndex].gameObject.SetActive(true);
			effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = tutorialObjs[currStep].obj.transform.position;
			if (tutorialObjs[currStep].size != Vector2.zero)
			{
				// The scale is the step size divided by 128: a size of (128, 256) becomes (1, 1,
				// 2). A zero size keeps the current scale.
				CommonUtil.FindChild(effectList[tutorialObjs[currStep].effectIndex].transform, "sizebox").localScale = new Vector3(tutorialObjs[currStep].size.x / 128, 1, tutorialObjs[currStep].size.y / 128);
			}
			effectList[tutorialObjs[currStep].effectIndex].Stop();
			effectList[tutorialObjs[currStep].effectIndex].Play();
		}
		else
		{
			Close();
		}

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(false);

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(true);

		NextStep();

		UIBlackSmith_Item realItem2 = getItem(scrollIndex);
		if (realItem2 != null)
		{
			tutorialObjs[currStep].obj.transform.position = realItem2.transform.position;

			UIBlackSmith_Item _item = tutorialObjs[currStep].obj.GetComponentInChildren<UIBlackSmith_Item>();
			_item.SetItem(realItem2.data, false);

			effectList[tutorialObjs[currStep].effectIndex].gameObject.SetActive(true);
			effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = tutorialObjs[currStep].obj.transform.position;
			if (tutorialObjs[currStep].size != Vector2.zero)
			{
				CommonUtil.FindChild(effectList[tutorialObjs[currStep].effectIndex].transform, "sizebox").localScale = new Vector3(tutorialObjs[currStep].size.x / 128, 1, tutorialObjs[currStep].size.y / 128);
			}
			effectList[tutorialObjs[currStep].effectIndex].Stop();
			effectList[tutorialObjs[currStep].effectIndex].Play();
		}
		else
		{
			Close();
		}

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(true);

		NextStep();

		// Copies the enchant page's needed-cost text onto this step's label.
		tutorialObjs[currStep].obj.GetComponentInChildren<UILabel>().text = UIBlackSmith_Enchant.instance.label_need_cost.text;

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(false);

		isNext = false;
		// isTouch is set to true here, so the next wait ends as soon as isNext alone becomes true.
		isTouch = true;

		for (int i = 0; i < effectList.Count; i++)
		{
			if (effectList[i].gameObject.activeSelf)
				effectList[i].gameObject.SetActive(false);
		}

		//배경무시
		BoxCollider boxCollider = this.GetComponent<BoxCollider>();
		boxCollider.enabled = false;

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);
		//배경무시
		boxCollider.enabled = true;

		while (!isNext || !isTouch)
			yield return null;

		UIGameMenu.instance.Close_Window();

		Close();
	}

	/// <summary>
	/// 강화아이템 선택
	/// </summary>
	public void ClickItem()
	{
		tutorialObjs[currStep].obj.SetActive(false);
		NextCall();
	}

	/// <summary>
	/// 강화버튼 누를시
	/// </summary>
	public void ClickEnchant()
	{
		UIBlackSmith_Enchant.instance.OnEnchant_Request();

		tutorialObjs[currStep].obj.SetActive(false);
		textBox.Off();
		NextCall();
	}

	/// <summary>
	/// 강화 아이템 추가
	/// </summary>
	public void AddResourceItem()
	{
		UIBlackSmith_Item itemdata = getItem(scrollIndex);

		UIBlackSmith_Enchant.instance.AddResourceItem(itemdata);
		tutorialObjs[currStep].obj.SetActive(false);
		NextCall();
	}

	/// <summary>
	/// Scans the enchant grid's children in order and returns the first one whose UIBlackSmith_Item
	/// data index equals index. Children without that component are skipped, and an empty grid or
	/// no match returns null.
	/// </summary>
	UIBlackSmith_Item getItem(int index)
	{
		int cnt = UIBlackSmith_Enchant.instance.itemListGrid.transform.childCount;
		UIBlackSmith_Item item = null;

		for (int i = 0; i < cnt; i++)
		{
			item = UIBlackSmith_Enchant.instance.itemListGrid.transform.GetChild(i).GetComponent<UIBlackSmith_Item>();

			if (item != null)
			{
				if (item.data.index == index)
				{
					return item;
				}
			}
		}

		return null;
	}
}

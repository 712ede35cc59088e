/*
 * Guides item level-up at the blacksmith. StartTutorial records the equipped weapon's index, and
 * the coroutine opens the blacksmith and highlights the grid entries for tutorialItemIndex and
 * tutorialItemIndex2 by copying their position and data. It then shows the cost and waits for the
 * level-up. ClickItem, AddResourceItem and ClickLevelup are step handlers that hide the step
 * object and call NextCall; getItem searches the level-up grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_아이템 진화
public class UIItemLevelUpTutorial : UITutorialBase
{
	/// <summary>
	/// Data index of the item to level up. StartTutorial replaces it with the index of the first
	/// active item whose main type is WEAPON.
	/// </summary>
	public int tutorialItemIndex;
	/// <summary>
	/// Data index of the material entry; the routine highlights it and AddResourceItem hands it to
	/// the level-up page.
	/// </summary>
	public int tutorialItemIndex2;

	// 튜토리얼 실행
	public override void StartTutorial()
	{
		UIGameMenu.instance.Close_Window();
		// Needs a weapon entry in the active item list; its index is read before the base start
		// runs.
		tutorialItemIndex = ObjectManager.instance.playerData.activeItemList.Find(s => s.maintype == VelveVio.INVEN_TAB_TYPE.WEAPON).index;
		base.StartTutorial();
	}

	// 튜토리얼의 메인 루틴
	protected override IEnumerator TutorialRoutine()
	{
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BLACKSMITH);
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

		// A missing grid entry triggers Close instead of positioning the highlight and its effect.
		UIBlackSmith_Item realItem = getItem(tutorialItemIndex);
		if (realItem != null)
		{
			tutorialObjs[currStep].obj.transform.position = realItem.transform.position;

			UIBlackSmith_Item _item = tutorialObjs[currStep].obj.GetComponentInChildren<UIBlackSmith_Item>();
			_item.SetItem(realItem.data, false);

			effectList[tutorialObjs[currStep].effectIndex].gameObject.SetActive(true);
			effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = tutorialObjs[currStep].obj.transform.position;
			if (tutorialObjs[currStep].size != Vector2.zero)
			{
				// The sizebox scale is the step size divided by 128, so (64, 192) yields (0.5, 1,
				// 1.5). A zero size skips the rescaling.
				CommonUtil.FindChild(effectList[tutorialObjs[currStep].effectIndex].transform, "sizebox").localScale = new Vector3(tutorialObjs[currStep].size.x / 128, 1, tutorialObjs[currStep].size.y / 128);
			}
			// Calling Stop before Play restarts the effect at its new spot.
			effectList[tutorialObjs[currStep].effectIndex].Stop();
			effectList[tutorialObjs[currStep].effectIndex].Play();
		}
		else
		{
			Close();
		}

		while (!isNext || !isTouch)
			yield return null;

		NextStep();

		UIBlackSmith_Item realItem2 = getItem(tutorialItemIndex2);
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

		Bg.gameObject.SetActive(false);

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(true);
		NextStep();

		// Shows the level-up page's needed-cost text on this step's label.
		tutorialObjs[currStep].obj.GetComponentInChildren<UILabel>().text = UIBlackSmith_Levelup.instance.label_need_cost.text;

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(false);

		isNext = false;
		// With isTouch preset to true, only isNext must become true to end the next wait while the
		// background collider is off.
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
	/// 진화패시브 설명
	/// </summary>
	public void ClickItem()
	{
		tutorialObjs[currStep].obj.SetActive(false);
		NextCall();
	}

	/// <summary>
	/// 진화버튼
	/// </summary>
	public void ClickLevelup()
	{
		UIBlackSmith_Levelup.instance.OnLevelUpClick();
		tutorialObjs[currStep].obj.SetActive(false);
		textBox.Off();
		NextCall();
	}

	/// <summary>
	/// 진화 재료아이템
	/// </summary>
	public void AddResourceItem()
	{
		UIBlackSmith_Item itemdata = getItem(tutorialItemIndex2);

		UIBlackSmith_Levelup.instance.AddResourceItem(itemdata);
		tutorialObjs[currStep].obj.SetActive(false);
		NextCall();
	}

	/// <summary>
	/// Walks the level-up grid's children in order and returns the first UIBlackSmith_Item whose
	/// data index matches. Children without the component are skipped, and no match returns null.
	/// </summary>
	UIBlackSmith_Item getItem(int index)
	{
		int cnt = UIBlackSmith_Levelup.instance.itemListGrid.transform.childCount;
		UIBlackSmith_Item item = null;

		for (int i = 0; i < cnt; i++)
		{
			item = UIBlackSmith_Levelup.instance.itemListGrid.transform.GetChild(i).GetComponent<UIBlackSmith_Item>();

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

/*
 * Drives a long guardian tutorial across the inventory and guardian book screens, waiting at each
 * step until isNext and isTouch are both true. At several steps it copies a real UI element's
 * position and data onto the current tutorial object and its effect, so the highlight sits over
 * that element. Handlers such as OpenBag, ClickTab, UseCard, OpenGuardianUI and ClickSummon
 * perform the real UI action, hide the step object and call NextCall. The background BoxCollider
 * is disabled for some waits and re-enabled afterward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_수성정령 강화
public class UIGuardianTutorial : UITutorialBase
{
	// 튜토리얼 실행
	public override void StartTutorial()
	{
		UIGameMenu.instance.Close_Window();
		base.StartTutorial();
	}

	// 튜토리얼 루틴
	protected override IEnumerator TutorialRoutine()
	{
		isNext = false;
		isTouch = false;

		textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);
		tutorialObjs[currStep].SetActive(true);
		textBox.touchIcon.SetActive(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep();

		//수성의 가방 오픈버튼
		UIButton btn = tutorialObjs[currStep].obj.GetComponent<UIButton>();
		btn = tutorialObjs[currStep].obj.GetComponent<UIButton>();
		// Clicking the current step's button calls OpenBag on this component by its method name,
		// so renaming OpenBag breaks this link. tweenTarget is cleared so the button has no tween
		// target.
		EventDelegate onClickEvent = new EventDelegate(this, "OpenBag");
		EventDelegate.Add(btn.onClick, onClickEvent);
		btn.tweenTarget = null;

		while (!isNext || !isTouch)
			yield return null;

		NextStep();

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(false);

		NextStep();

		// Looks up the inventory entry whose data index is 12055. If that entry is absent,
		// ErrorClose is called instead of placing the highlight.
		UIInventoryItem invenItem = UIInventory.instance._uiitemList.Find(s => s.data.index == 12055);

		if (invenItem != null)
		{
			tutorialObjs[currStep].obj.transform.position = invenItem.transform.position;

			tutorialObjs[currStep].obj.GetComponentInChildren<UIInventoryItem>().SetItem(invenItem.data, -1);

			effectList[tutorialObjs[currStep].effectIndex].gameObject.SetActive(true);
			effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = tutorialObjs[currStep].obj.transform.position;
			if (tutorialObjs[currStep].size != Vector2.zero)
			{
				// The sizebox is scaled by the step size divided by 128: a size of (256, 64) gives
				// a scale of (2, 1, 0.5). A zero size leaves the scale unchanged.
				CommonUtil.FindChild(effectList[tutorialObjs[currStep].effectIndex].transform, "sizebox").localScale = new Vector3(tutorialObjs[currStep].size.x / 128, 1, tutorialObjs[currStep].size.y / 128);
			}
			// Calling Stop before Play restarts the effect from the beginning at its new position.
			effectList[tutorialObjs[currStep].effectIndex].Stop();
			effectList[tutorialObjs[currStep].effectIndex].Play();
		}
		else
		{
			ErrorClose();
		}

		while (!isNext || !isTouch)
			yield return null;

		NextStep();

		while (!isNext || !isTouch)
			yield return null;

		// The flags are reset here without NextStep, so the next wait again needs both flags set
		// while the text box is hidden.
		isNext = false;
		isTouch = false;

		for (int i = 0; i < effectList.Count; i++)
		{
			if (effectList[i].gameObject.activeSelf)
				effectList[i].gameObject.SetActive(false);
		}

		textBox.Off();

		BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
		boxCollider.enabled = false;

		while (!isNext || !isTouch)
			yield return null;

		yield return new WaitForSeconds(0.3f);

		boxCollider.enabled = true;
		UIGameMenu.instance.Close_Window();
		BgSetAlpha(true);

		NextStep();

		while (!isNext || !isTouch)
			yield return null;

		NextStep();

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(false);

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(true);

		NextStep();

		// The guardian book entry for 55 supplies its data and position to the current step object
		// and its effect. When that entry is missing, the step keeps its own setup and the routine
		// continues.
		UIGuardianBookItem temp = UIGuardianInfoPage.instance.GetGuardianItem(55);
		if (temp != null)
		{
			tutorialObjs[currStep].obj.GetComponentInChildren<UIGuardianBookItem>().SetGuardianData(temp.guardianData, false);

			tutorialObjs[currStep].obj.gameObject.transform.position = temp.transform.position;

			effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = temp.transform.position;
		}

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(false);

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(true);

		NextStep();

		// Shows the guardian page's current ticket count text on this step's label.
		tutorialObjs[currStep].obj.GetComponentInChildren<UILabel>().text = UIGuardianInfoPage.instance.ticketCountLabel.text;

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(false);

		isNext = false;
		isTouch = false;

		for (int i = 0; i < effectList.Count; i++)
		{
			if (effectList[i].gameObject.activeSelf)
				effectList[i].gameObject.SetActive(false);
		}

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(true);

		NextStep();

		while (!isNext || !isTouch)
			yield return null;

		BgSetAlpha(false);

		isNext = false;
		isTouch = false;

		for (int i = 0; i < effectList.Count; i++)
		{
			if (effectList[i].gameObject.activeSelf)
				effectList[i].gameObject.SetActive(false);
		}

		// 수성의 책에서 슬롯버튼 선택하여 소환등록하기
		boxCollider = this.GetComponent<BoxCollider>();
		boxCollider.enabled = false;

		// Effect 1 is placed by hand at local (150, -220, 0), and each of its children is scaled
		// to (50/32, 1, 50/128), about (1.56, 1, 0.39), instead of using the step's size.
		effectList[1].gameObject.SetActive(true);
		effectList[1].gameObject.transform.localPosition = new Vector3(150, -220, 0);
		for (int i = 0; i < effectList[1].transform.childCount; i++)
		{
			effectList[1].transform.GetChild(i).localScale = new Vector3(50f / 32f, 1, 50f / 128f);
		}
		effectList[1].Stop();
		effectList[1].Play();

		while (!isNext || !isTouch)
			yield return null;

		// Once both flags are set, entry 55 is clicked in code before the collider is re-enabled.
		UIGuardianBookItem guardinItem = UIGuardianInfoPage.instance.GetGuardianItem(55);
		if (guardinItem != null)
		{
			guardinItem.ClickGuardianItem();
		}

		boxCollider.enabled = true;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		UIGameMenu.instance.Close_Window();

		Close();
	}

	/// <summary>
	/// 수성의 가방
	/// </summary>
	public void OpenBag()
	{
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.INVENTORY);
		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}

	/// <summary>
	/// 수성의 가방 탭
	/// </summary>
	public void ClickTab()
	{
		// The tab passed to the inventory is the child named "3" under the step object, found
		// through CommonUtil.FindChild.
		GameObject tab = CommonUtil.FindChild(tutorialObjs[currStep].obj.transform, "3").gameObject;
		UIInventory.instance.ClickTab(tab);
		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}

	/// <summary>
	/// 정령 카드 선택
	/// </summary>
	public void ClickCard()
	{
		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}

	/// <summary>
	/// 카드사용
	/// </summary>
	public void UseCard()
	{
		UIInventory.instance.itemInfoPage.EquipItem();
		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}

	/// <summary>
	/// 수성의 책 오픈 패킷 측에서 패킷 보내줌
	/// </summary>
	public void OpenGuardianUI()
	{
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.GURDIANBOOK);
		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}


	/// <summary>
	/// 수성정령리스트
	/// </summary>
	public void ClickGuardinBookItem()
	{
		UIGuardianBookItem temp = UIGuardianInfoPage.instance.GetGuardianItem(55);
		if (temp != null)
		{
			temp.ClickGuardianItem();
		}
		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}

	/// <summary>
	/// 소환버튼
	/// </summary>
	public void ClickSummon()
	{
		// Unlike the other handlers, this one calls NextCall before it sends the summon request.
		tutorialObjs[currStep].SetActive(false);
		NextCall();
		UIGuardianInfoPage.instance.OnClickSummon();
	}

	/// <summary>
	/// 수성의 기운 총량
	/// </summary>
	public void ClickUp()
	{
		UIGuardianInfoPage.instance.ClickUpBtn();
		tutorialObjs[currStep].SetActive(false);
		textBox.Off();

		NextCall();
	}
}

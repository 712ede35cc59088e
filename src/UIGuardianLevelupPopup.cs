/*
 * Lets the player spend guardian pieces as exp on the guardian selected in the book page. OnEnable
 * totals the owned pieces and caps that count at the exp still missing to max level. It also turns
 * the guardian's in-level exp into a cumulative total, StartExp, using the grade's level table,
 * whose exp values are cumulative thresholds. The slider (ChangeScroll) and the step buttons
 * (ClickCountBtn) set CurrCount. Each change runs setLevelProgress, which walks the table to get
 * finalLevel and finalExp and syncs the labels, bar and slider. OnClickSendLevelUp spreads
 * CurrCount over the piece stacks and sends the packet. While a tutorial runs, input is blocked
 * and the slider is forced full.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGuardianLevelupPopup : MonoBehaviour
{
	private enum BTNTYPE
	{
		MINUS,
		PLUS,
		LEFT,
		RIGHT
	}

	[System.Serializable]
	public class PressBtns
	{
		public bool state;
		public GameObject btnObj;
	}

	private const int OnepieceExp = 1;

	public UISprite icon;

	public UISprite iconBg;

	public UISprite levelBar;

	public UILabel levelLabel;

	public UILabel pieceCountLabel;

	public UILabel pieceMaxCountLabel;

	public UISlider pieceScrollBar;

	public int MaxCount;

	public int CurrCount;

	public int StartExp;

	public int StatLevel;

	public int finalExp;

	public int finalLevel;

	/// <summary>
	/// Hard cap used by setLevelProgress. The labels also print it as "/30".
	/// </summary>
	private const int MAXLEVEL = 30;

	private LantaRex.XML_GameData_Guardian_LevelupList LevelUpinfoList;

	private VelveVio.GuardianData guardianData;

	private bool isUpdateBar;

	public TweenScale popupTweenScale;

	public PressBtns[] pressBtns;

	private void Awake()
	{
		LantaRex.XML_GameData_Table xML_GameData_Table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
		// Only the first table entry and its first level-up list are used. Rows are matched by
		// grade plus level.
		LevelUpinfoList = xML_GameData_Table.tabledata[0].guardian_levelup_info[0];
	}

	private void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(base.gameObject);
		popupTweenScale.enabled = true;
		popupTweenScale.ResetToBeginning();
		guardianData = UIGuardianBookManager.instance.guardianinfoPage.selectItem.guardianData;
		icon.spriteName = guardianData.guardianicon + "_s";
		iconBg.spriteName = CommonUtil.GetGuardianGradeBGName(guardianData.grade);
		CurrCount = 0;
		pieceScrollBar.value = 0f;
		levelLabel.text = "Lv. " + guardianData.level + "/30";
		pieceCountLabel.text = "0";
		MaxCount = 0;
		for (int i = 0; i < UIGuardianBookManager.instance.guardianinfoPage.pieceList.Count; i++)
		{
			MaxCount += UIGuardianBookManager.instance.guardianinfoPage.pieceList[i].itemCount;
		}
		pieceMaxCountLabel.text = "가디언조각 보유 : " + MaxCount;
		int num = 0;
		int num2 = 0;
		// num ends as the cumulative threshold of the previous level and num2 as the grade's
		// level-29 threshold, which is the total needed to reach 30. A level-1 guardian has no
		// level-0 row, so num stays 0.
		for (int j = 0; j < LevelUpinfoList.guardian_levelup_info.Count; j++)
		{
			if (LevelUpinfoList.guardian_levelup_info[j].grade == guardianData.grade && LevelUpinfoList.guardian_levelup_info[j].level == guardianData.level - 1)
			{
				num = LevelUpinfoList.guardian_levelup_info[j].exp;
			}
			if (LevelUpinfoList.guardian_levelup_info[j].grade == guardianData.grade && LevelUpinfoList.guardian_levelup_info[j].level == 29)
			{
				num2 = LevelUpinfoList.guardian_levelup_info[j].exp;
			}
		}
		num += guardianData.exp;
		// Remaining exp to max. Example: threshold 5000, previous-level threshold 1200, exp 300
		// gives 3500. Owning 4000 pieces then caps MaxCount at 3500.
		num = num2 - num;
		if (MaxCount >= num)
		{
			MaxCount = num;
		}
		StartExp = guardianData.exp;
		StatLevel = guardianData.level;
		int num3 = 0;
		for (int k = 0; k < LevelUpinfoList.guardian_levelup_info.Count; k++)
		{
			if (LevelUpinfoList.guardian_levelup_info[k].grade == guardianData.grade && LevelUpinfoList.guardian_levelup_info[k].level == guardianData.level - 1)
			{
				// StartExp turns guardianData.exp, which is exp inside the current level, into a
				// cumulative total comparable with table thresholds.
				StartExp += LevelUpinfoList.guardian_levelup_info[k].exp;
				num3 = LevelUpinfoList.guardian_levelup_info[k].exp;
			}
			if (LevelUpinfoList.guardian_levelup_info[k].grade == guardianData.grade && LevelUpinfoList.guardian_levelup_info[k].level == guardianData.level)
			{
				// The bar shows in-level exp over the span of the current level, e.g. 300 / (1500
				// - 1200) = 1.0.
				levelBar.fillAmount = (float)guardianData.exp / (float)(LevelUpinfoList.guardian_levelup_info[k].exp - num3);
			}
		}
		// In a tutorial the thumb can't be dragged and the full usable count is preselected. The
		// (int) cast truncates.
		if (UITutorialBase.instance != null)
		{
			pieceScrollBar.thumb.GetComponent<BoxCollider>().enabled = false;
			pieceScrollBar.value = 1f;
			float value = pieceScrollBar.value;
			CurrCount = (int)((float)MaxCount * value);
			setLevelProgress();
		}
	}

	public void ChangeScroll()
	{
		if (!(UITutorialBase.instance != null))
		{
			// ClickCountBtn clears isUpdateBar, so the next ChangeScroll call only re-arms the
			// flag. This keeps a button-chosen count from being re-derived by rounding the slider
			// value.
			if (isUpdateBar)
			{
				float value = pieceScrollBar.value;
				// Example: MaxCount 3500 at value 0.5 gives 1750.
				CurrCount = Mathf.RoundToInt((float)MaxCount * value);
				setLevelProgress();
			}
			else
			{
				isUpdateBar = true;
			}
		}
	}

	public void ClickCountBtn(string name)
	{
		if (!(UITutorialBase.instance != null))
		{
			int currCount = CurrCount;
			isUpdateBar = false;
			// Button names are numbers: 0 is +1, 1 is +10, 2 is max, 3 is -1, 4 is -10, 5 is zero.
			// Any other number leaves the count as is. A non-numeric name makes int.Parse throw.
			switch (int.Parse(name))
			{
			case 1:
				CurrCount += 10;
				if (CurrCount > MaxCount)
				{
					CurrCount = MaxCount;
				}
				break;
			case 0:
				CurrCount++;
				if (CurrCount > MaxCount)
				{
					CurrCount = MaxCount;
				}
				break;
			case 2:
				CurrCount = MaxCount;
				break;
			case 4:
				CurrCount -= 10;
				if (CurrCount > MaxCount)
				{
					CurrCount = MaxCount;
				}
				if (CurrCount < 0)
				{
					CurrCount = 0;
				}
				break;
			case 3:
				CurrCount--;
				if (CurrCount > MaxCount)
				{
					CurrCount = MaxCount;
				}
				if (CurrCount < 0)
				{
					CurrCount = 0;
				}
				break;
			case 5:
				CurrCount = 0;
				break;
			}
			// The level walk is recomputed only when the count really changed.
			if (currCount != CurrCount)
			{
				setLevelProgress();
			}
		}
	}

	/// <summary>
	/// Starting at level 1, each pass finds the row for finalLevel. num2 is that row's cumulative
	/// threshold and num3 the previous same-grade row's threshold. Reaching num2 moves up one
	/// level. Example: thresholds 100 and 250, total 180. Level 1 passes, level 2 stops with
	/// finalExp 80 and bar 80/150. A level with no row leaves num2 at 0, so the walk passes it.
	/// </summary>
	public void setLevelProgress()
	{
		int num = StartExp + CurrCount;
		finalLevel = 1;
		finalExp = num;
		int num2;
		int num3 = 0;
		while (true)
		{
			num2 = 0;
			for (int i = 0; i < LevelUpinfoList.guardian_levelup_info.Count; i++)
			{
				if (LevelUpinfoList.guardian_levelup_info[i].grade == guardianData.grade && LevelUpinfoList.guardian_levelup_info[i].level == finalLevel)
				{
					num2 = LevelUpinfoList.guardian_levelup_info[i].exp;
					if (i > 0 && LevelUpinfoList.guardian_levelup_info[i - 1].grade == guardianData.grade)
					{
						num3 = LevelUpinfoList.guardian_levelup_info[i - 1].exp;
					}
				}
			}
			if (num >= num2)
			{
				finalLevel++;
				// At the cap, pieces beyond the threshold are removed from CurrCount so they are
				// not spent. Exp is reported as 0.
				if (finalLevel >= MAXLEVEL)
				{
					CurrCount -= num - num2;
					finalExp = 0;
					break;
				}
				continue;
			}
			finalExp = num - num3;
			break;
		}
		levelLabel.text = "Lv. " + finalLevel + "/30";
		pieceCountLabel.text = CurrCount.ToString();
		// num2 is 0 when the final level has no row. The bar is then shown full.
		if (num2 != 0)
		{
			levelBar.fillAmount = (float)finalExp / (float)(num2 - num3);
		}
		else
		{
			levelBar.fillAmount = 1f;
		}
		// The slider is moved to match a count set by buttons or trimmed at the cap.
		pieceScrollBar.value = (float)CurrCount / (float)MaxCount;
	}

	public void OnClickSendLevelUp()
	{
		int num = CurrCount;
		if (num <= 0)
		{
			CommonUtil.OpenWarningMsg(5014, false);
			return;
		}
		List<ItemData> list = new List<ItemData>();
		// Pieces are taken from the stacks in list order, using copies. Whole stacks are used
		// until the remainder fits one. Example: stacks 5 and 8 with a count of 9 send 5 and then
		// 4. If the count exceeds all stacks, every stack is sent whole.
		for (int i = 0; i < UIGuardianBookManager.instance.guardianinfoPage.pieceList.Count; i++)
		{
			ItemData itemData = new ItemData();
			itemData.CopyData(UIGuardianBookManager.instance.guardianinfoPage.pieceList[i]);
			if (UIGuardianBookManager.instance.guardianinfoPage.pieceList[i].itemCount < num)
			{
				num -= UIGuardianBookManager.instance.guardianinfoPage.pieceList[i].itemCount;
				list.Add(itemData);
				continue;
			}
			itemData.itemCount = num;
			list.Add(itemData);
			break;
		}
		UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANLEVELUP);
		if (UITutorialBase.instance != null)
		{
			for (int j = 0; j < UITutorialBase.instance.effectList.Count; j++)
			{
				UITutorialBase.instance.effectList[j].gameObject.SetActive(false);
			}
		}
		// The server receives the precomputed finalLevel and finalExp together with the piece
		// list. The popup then closes.
		MiroZa.Network_Send.Instance.C2G_Guardian_Lvelup_Packet(guardianData.index, finalLevel, finalExp, list);
		base.gameObject.SetActive(false);
	}

	public void OnClose()
	{
		if (!(UITutorialBase.instance != null))
		{
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stores the pressed state of the buttons named "2" and "3" in pressBtns[0] and pressBtns[1].
	/// Other names are ignored.
	/// </summary>
	private void ButtonPress(GameObject sender, bool state)
	{
		switch (sender.name)
		{
		case "2":
			pressBtns[0].state = state;
			break;
		case "3":
			pressBtns[1].state = state;
			break;
		}
	}
}

/*
 * Shows the before-and-after result of a guardian level-up. Open builds two temporary GuardianData
 * objects for the same guardian index, one at currLevel and one at nextLevel. It fills up to four
 * stat rows from them, with stat names taken from the next-level data. The exp bar reads the
 * player's stored guardian record instead of the temporary objects. Enabling registers the popup
 * in the game menu's popup list. Disabling advances any tutorial and re-runs ClickEquipItem on the
 * book page's selected guardian.
 */
using UnityEngine;

public class UiGuardianLevelupResultPopup : MonoBehaviour
{
	public UISprite icon;

	public UISprite iconBg;

	public UISprite levelBar;

	public UILabel currLevelLabel;

	public UILabel nextLevelLabel;

	public GradeStatViewLabel[] GradeStatViewArray;

	public TweenScale popupTweenScale;

	public void Open(int gdIndex, int currLevel, int nextLevel)
	{
		popupTweenScale.enabled = true;
		popupTweenScale.ResetToBeginning();
		VelveVio.GuardianData guardianData = new VelveVio.GuardianData();
		VelveVio.GuardianData guardianData2 = new VelveVio.GuardianData();
		guardianData.SetGuardianIndex(gdIndex);
		guardianData2.SetGuardianIndex(gdIndex);
		guardianData.SetLevel(currLevel);
		guardianData2.SetLevel(nextLevel);
		// When no level was gained, arrows are hidden and next values stay white. Otherwise every
		// row shows an arrow and a green next value.
		if (currLevel == nextLevel)
		{
			for (int i = 0; i < GradeStatViewArray.Length; i++)
			{
				GradeStatViewArray[i].arrowSpr.gameObject.SetActive(false);
				GradeStatViewArray[i].NextValue.color = Color.white;
			}
		}
		else
		{
			for (int j = 0; j < GradeStatViewArray.Length; j++)
			{
				GradeStatViewArray[j].arrowSpr.gameObject.SetActive(true);
				GradeStatViewArray[j].NextValue.color = Color.green;
			}
		}
		// A row is shown only if the next-level data names a stat. Current values come from
		// guardianData, names and formats from guardianData2. A value of 0 or less prints as an
		// empty string. The next three blocks repeat this for rows 1 to 3.
		if (!string.IsNullOrEmpty(guardianData2.main_01))
		{
			GradeStatViewArray[0].Title.gameObject.SetActive(true);
			GradeStatViewArray[0].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianData2.main_01));
			if (guardianData.value_01 > 0)
			{
				GradeStatViewArray[0].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_01, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_01)));
			}
			else
			{
				GradeStatViewArray[0].CurrValue.text = string.Empty;
			}
			if (guardianData2.value_01 > 0)
			{
				GradeStatViewArray[0].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData2.value_01, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_01)));
			}
			else
			{
				GradeStatViewArray[0].NextValue.text = string.Empty;
			}
		}
		else
		{
			GradeStatViewArray[0].Title.gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(guardianData2.main_02))
		{
			GradeStatViewArray[1].Title.gameObject.SetActive(true);
			GradeStatViewArray[1].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianData2.main_02));
			if (guardianData.value_02 > 0)
			{
				GradeStatViewArray[1].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_02, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_02)));
			}
			else
			{
				GradeStatViewArray[1].CurrValue.text = string.Empty;
			}
			if (guardianData2.value_02 > 0)
			{
				GradeStatViewArray[1].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData2.value_02, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_02)));
			}
			else
			{
				GradeStatViewArray[1].NextValue.text = string.Empty;
			}
		}
		else
		{
			GradeStatViewArray[1].Title.gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(guardianData2.main_03))
		{
			GradeStatViewArray[2].Title.gameObject.SetActive(true);
			GradeStatViewArray[2].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianData2.main_03));
			if (guardianData.value_03 > 0)
			{
				GradeStatViewArray[2].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_03, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_03)));
			}
			else
			{
				GradeStatViewArray[2].CurrValue.text = string.Empty;
			}
			if (guardianData2.value_03 > 0)
			{
				GradeStatViewArray[2].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData2.value_03, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_03)));
			}
			else
			{
				GradeStatViewArray[2].NextValue.text = string.Empty;
			}
		}
		else
		{
			GradeStatViewArray[2].Title.gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(guardianData2.main_04))
		{
			GradeStatViewArray[3].Title.gameObject.SetActive(true);
			GradeStatViewArray[3].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianData2.main_04));
			if (guardianData.value_04 > 0)
			{
				GradeStatViewArray[3].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_04, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_04)));
			}
			else
			{
				GradeStatViewArray[3].CurrValue.text = string.Empty;
			}
			if (guardianData2.value_04 > 0)
			{
				GradeStatViewArray[3].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData2.value_04, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianData2.main_04)));
			}
			else
			{
				GradeStatViewArray[3].NextValue.text = string.Empty;
			}
		}
		else
		{
			GradeStatViewArray[3].Title.gameObject.SetActive(false);
		}
		icon.spriteName = guardianData.guardianicon + "_s";
		iconBg.spriteName = CommonUtil.GetGuardianGradeBGName(guardianData.grade);
		// The ratio is taken from the player's own guardian entry, so it reflects stored exp
		// rather than the temporary objects built above.
		levelBar.fillAmount = CommonUtil.GetGuardianExpRatio(ObjectManager.instance.playerData.GuardianList[gdIndex]);
		currLevelLabel.text = "Lv." + currLevel;
		nextLevelLabel.text = "Lv." + nextLevel;
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Deactivating also runs OnDisable, which calls NextCall again if a tutorial is active. The
	/// tutorial therefore receives two calls per OK click.
	/// </summary>
	public void OnClickOk()
	{
		if (UITutorialBase.instance != null)
		{
			UITutorialBase.instance.NextCall();
		}
		base.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		// The popup is added to the menu's popup list on every enable.
		UIGameMenu.instance.uiPopupObjList.Add(base.gameObject);
	}

	private void OnDisable()
	{
		if (UITutorialBase.instance != null)
		{
			UITutorialBase.instance.NextCall();
		}
		if (UIGuardianBookManager.instance != null)
		{
			// The guardian model is shown again, and the book page's selected guardian is passed
			// back through ClickEquipItem.
			UIGuardianBookManager.instance.guardianinfoPage.guardianModelPos.gameObject.SetActive(true);
			UIGuardianBookManager.instance.guardianinfoPage.ClickEquipItem(UIGuardianBookManager.instance.guardianinfoPage.selectItem);
		}
	}
}

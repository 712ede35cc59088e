/*
 * Fills a skill detail panel from a skill table record and from the player's stored skill level,
 * gold and skill points. A caller assigns skillData, then UpdateSkillInfo passes it to SetUIInfo.
 * SetUIInfo writes every label and decides whether the level-up button is enabled. UpdateLevel
 * refreshes only the level label, and SetSkillUsedON and SetSkillUsedOFF switch USE_SKILL_SLOT and
 * the register button's label together.
 */
using System;
using UnityEngine;

public class UISkillInfo : MonoBehaviour {
	public UIButton uiButtonLevelUP;

	public UIButton uiButtonRegister;

	public UISprite skillIconSpr;

	public UILabel nameLabel;

	public UILabel mpLabel;

	public UILabel coolTimeLabel;

	public UILabel skillDescLabel;

	public UILabel skillFunctionLabel;

	public UILabel nextSkillFunctionLabel;

	public UILabel usedBtnLabel;

	public UILabel label_skillLv;

	public UILabel label_gold;

	public UILabel label_sp;

	public UILabel label_lv;

	public int m_skill_index;

	private LantaRex.XML_Skill _skillData;

	private bool beSlotUsed;

	public bool USE_SKILL_SLOT
	{
		get
		{
			return this.beSlotUsed;
		}
		set
		{
			this.beSlotUsed = value;
		}
	}

	public LantaRex.XML_Skill skillData
	{
		get
		{
			return this._skillData;
		}
		set
		{
			this._skillData = value;
		}
	}

	public void UpdateSkillInfo()
	{
		this.SetUIInfo(this._skillData);
	}

	public void UpdateLevel()
	{
		int skillLevel = ObjectManager.instance.playerData.GetSkillLevel(this._skillData.main_skill_index);
		this.label_skillLv.text = "Lv." + skillLevel.ToString();
	}

	public void SetUIInfo(LantaRex.XML_Skill skillData)
	{
		int skillLevel = ObjectManager.instance.playerData.GetSkillLevel(skillData.main_skill_index);
		this.label_skillLv.text = "Lv." + skillLevel.ToString();
		this.nameLabel.text = skillData.name_string;
		float num = skillData.cool_time;
		// cool_time is scaled by 0.001 and printed with two decimals, so 2500 shows as "2.50".
		num *= 0.001f;
		this.coolTimeLabel.text = string.Format("{0:0.00}", num);
		this.skillIconSpr.spriteName = skillData.icon_name;
		this.mpLabel.text = skillData.level_info[0].level[0].spend_value.ToString();
		this.nextSkillFunctionLabel.text = "없음";
		int num2 = skillLevel;
		if (ObjectManager.instance.playerData == null)
		{
			return;
		}
		int skill_point = ObjectManager.instance.playerData.objectData.status.skill_point;
		int num3 = this._GetMyGold();
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		// The button is re-enabled first so that a disabled state left by a previously shown skill
		// does not carry over; every later check can only disable it.
		this.uiButtonLevelUP.SetState(UIButtonColor.State.Normal, true);
		this.uiButtonLevelUP.isEnabled = true;
		this.uiButtonLevelUP.enabled = true;
		// Costs come from the level entry indexed by the current skill level: at level 2 with four
		// entries, level[2] supplies the gold, player level and skill points. A single-entry list,
		// or a level at or past the count, leaves all three at 0, so then only the max_level check
		// can disable the button.
		if (skillData.level_info[0].level.Count > 1 && skillLevel < skillData.level_info[0].level.Count)
		{
			num4 = skillData.level_info[0].level[num2].cond_gold_for_learn;
			num5 = skillData.level_info[0].level[num2].cond_player_level_for_learn;
			num6 = skillData.level_info[0].level[num2].cond_skill_point_for_learn;
			int level = ObjectManager.instance.playerData.objectData.status.level;
			if (level < num5)
			{
				this.uiButtonLevelUP.isEnabled = false;
			}
		}
		if (num3 < num4)
		{
			this.uiButtonLevelUP.isEnabled = false;
		}
		if (skillLevel >= skillData.max_level)
		{
			this.uiButtonLevelUP.isEnabled = false;
		}
		if (skill_point < num6)
		{
			this.uiButtonLevelUP.isEnabled = false;
		}
		this.label_gold.text = num4.ToString();
		this.label_lv.text = num5.ToString();
		this.label_sp.text = num6.ToString();
		this.m_skill_index = skillData.main_skill_index;
		if (this.m_skill_index == 191)
		{
			this.uiButtonRegister.enabled = false;
			this.uiButtonRegister.isEnabled = false;
		}
	}

	private int _GetMyGold()
	{
		int itemCount = 0;
		int key = 14001;
		// Gold is the itemCount stored under key 14001 in MoneyList.
		itemCount = ObjectManager.instance.playerData.MoneyList[key].itemCount;
		return itemCount;
	}

	public void SetSkillUsedOFF()
	{
		if (this.usedBtnLabel != null)
		{
			this.USE_SKILL_SLOT = false;
			this.usedBtnLabel.text = "스킬 등록";
		}
	}

	public void SetSkillUsedON()
	{
		if (this.usedBtnLabel != null)
		{
			this.USE_SKILL_SLOT = true;
			this.usedBtnLabel.text = "스킬 해제";
		}
	}

	public void OnClickRegist(GameObject goSelect)
	{
	}

	public void OnClickLevelUP(GameObject goSelect)
	{
	}
}

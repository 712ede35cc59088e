/*
 * Fills one skill row with an icon, a name, a level and a button whose label and sprite depend on
 * whether the player has learned, equipped or maxed the skill. Assigning skillIndex looks the
 * skill up in the skill table and runs SetSkill, which writes all of these. OnRecvSkillInfo
 * re-runs SetSkill only for the row whose index matches. OnRecvSkillSlot rewrites just the button
 * label and sprite. Active-type skills read the player's ActiveSkillList and equip state, while
 * passive-type skills read PassiveSkillList and compare the level with the table's max_level.
 */
using UnityEngine;

public class UIActiveSkillItem : MonoBehaviour
{
	// ----------------------------------
	public UILabel skillName;
	public UILabel skillLevel;
	public UISprite skillIcon;
	public UILabel activeBtnLabel;
	// ----------------------------------
	public UIButton activeBtn;
	// ----------------------------------
	private int _skillIndex = 0;
	// ----------------------------------
	public bool isActive;

	// ----------------------------------

	public int skillIndex
	{
		get
		{
			return _skillIndex;
		}
		set
		{
			_skillIndex = value;
			// Assigning the index redraws at once, so the skill table and ObjectManager must
			// already be loaded when it is set.
			SetSkill();
		}
	}

	void SetSkill()
	{
		// Cleared on every redraw and set again only for active-type skills, so a reused row that
		// switches to a passive skill reports false.
		isActive = false;

		LantaRex.XML_Skill_Table xml_skill = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
		// Find returns null when no table row has this index, and then every widget keeps what the
		// previous index showed.
		var skill = xml_skill.skill.Find(s => s.index == _skillIndex);
		if (skill != null)
		{
			skillIcon.spriteName = skill.icon_name;
			skillName.text = skill.name_string;

			// 액티브 스킬.
			if (skill._default == (byte)SKILL_TYPE.A_S)
			{
				isActive = true;
				// Without player data an active row still sets isActive, but its level text and
				// button keep their old state.
				if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
				{
					PlayerData.ActiveSkillInfo act_si;
					if (ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(_skillIndex, out act_si))
					{
						skillLevel.text = "Lv." + act_si.level;
						// Both flags are set because the unlearned branch clears isEnabled, so a
						// reused row shown as unlearned before would otherwise stay disabled.
						activeBtn.enabled = true;
						activeBtn.isEnabled = true;
						if (ObjectManager.instance.playerData.isEquipSkill(_skillIndex))
						{
							activeBtnLabel.text = "장착해제";
							activeBtn.normalSprite = "btn_black_124x52";
						}
						else
						{
							activeBtnLabel.text = "장착";
							activeBtn.normalSprite = "btn_blue_124x52";
						}
						// The press-scale animation is on only for learned active skills and is
						// off in every other branch.
						if (activeBtn.GetComponent<UIButtonScale>() != null)
						{
							activeBtn.GetComponent<UIButtonScale>().enabled = true;
						}
					}
					else
					{
						skillLevel.text = "Lv.0";
						activeBtnLabel.text = "미습득";
						activeBtn.normalSprite = "btn_black_124x52";
						activeBtn.isEnabled = false;
						if (activeBtn.GetComponent<UIButtonScale>() != null)
						{
							activeBtn.GetComponent<UIButtonScale>().enabled = false;
						}
					}
				}
			}
			// 패시브 스킬
			else if (skill._default == (byte)SKILL_TYPE.P_S)
			{
				if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
				{
					int passive_level;
					if (ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(_skillIndex, out passive_level))
					{
						skillLevel.text = "Lv." + passive_level;
						// Level at or above max_level counts as mastered, e.g. level 5 against
						// max_level 5 shows 마스터 and level 4 shows 습득.
						if (passive_level >= skill.max_level)
						{
							activeBtnLabel.text = "마스터";
						}
						else
						{
							activeBtnLabel.text = "습득";
						}
						activeBtn.normalSprite = "btn_blue_124x52";
						// Passive rows keep the blue sprite but turn the UIButton component itself
						// off, unlike the unlearned branches, which clear isEnabled.
						activeBtn.enabled = false;
						if (activeBtn.GetComponent<UIButtonScale>() != null)
						{
							activeBtn.GetComponent<UIButtonScale>().enabled = false;
						}
					}
					else
					{
						skillLevel.text = "Lv.0";
						activeBtnLabel.text = "미습득";
						activeBtn.normalSprite = "btn_black_124x52";
						activeBtn.isEnabled = false;
						if (activeBtn.GetComponent<UIButtonScale>() != null)
						{
							activeBtn.GetComponent<UIButtonScale>().enabled = false;
						}
					}
				}
			}
		}
	}
	// ----------------------------------
	//스킬 슬롯 레벨 갱신.
	public void OnRecvSkillInfo(int index)
	{
		// Skill-info broadcasts reach every row, and only the row showing that index redraws.
		if (index == _skillIndex)
		{
			SetSkill();
		}
	}
	// ----------------------------------
	public void OnRecvSkillSlot()
	{
		// Unlike SetSkill, this path does no null check on ObjectManager.instance or playerData
		// and leaves the level text and enabled flags untouched.
		LantaRex.XML_Skill_Table xml_skill = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
		var skill = xml_skill.skill.Find(s => s.index == _skillIndex);
		if (skill != null)
		{
			// 액티브 스킬.
			if (skill._default == (byte)SKILL_TYPE.A_S)
			{
				PlayerData.ActiveSkillInfo skillInfo;
				if (ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(_skillIndex, out skillInfo))
				{ // 습득일 경우
					if (ObjectManager.instance.playerData.isEquipSkill(_skillIndex))
					{ // 착용상태이면
						activeBtnLabel.text = "장착해제";
						activeBtn.normalSprite = "btn_black_124x52";
					}
					else
					{
						activeBtnLabel.text = "장착";
						activeBtn.normalSprite = "btn_blue_124x52";
					}
				}
				else
				{
					activeBtnLabel.text = "미습득";
					activeBtn.normalSprite = "btn_black_124x52";
				}
			}
			// 패시브 스킬
			else if (skill._default == (byte)SKILL_TYPE.P_S)
			{
				int passive_level = 0;

				if (ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(_skillIndex, out passive_level))
				{ //습득일 경우
					if (passive_level >= skill.max_level)
					{
						activeBtnLabel.text = "마스터";
					}
					else
					{
						activeBtnLabel.text = "습득";
					}
					activeBtn.normalSprite = "btn_blue_124x52";
				}
				else
				{
					activeBtnLabel.text = "미습득";
					activeBtn.normalSprite = "btn_black_124x52";
				}
			}
		}
	}
}

/*
 * Runs the blacksmith skill-up effect. The icon comes from the skill table, using the Skill_Index
 * of the item on the skill-up page. The sound depends on whether the skill level changed.
 * OpenResult sends ItemUID, both levels and Skill_Bonus to SkillUpOK. As with the other blacksmith
 * effects, isPlayDirection is set while the effect plays and cleared after the result.
 */
using UnityEngine;
using UnityEngine.Timeline;
using LantaRex;

public class UIDirectionSkillup : UIDirectionPageBase
{
    public UISprite Icon;

    public long ItemUID = 0;
    public int Skill_Level = 1;
    public int Skill_level_before = 1;
    public int Skill_Bonus = 1;

    public override void InitDirction()
    {
        if (UIBlackSmith_SkillUp.instance != null)
        {
            int skillIndex = UIBlackSmith_SkillUp.instance.m_uiSource.data.Skill_Index;
            // An index of 0, or one not in the table, leaves the icon sprite as it was.
            if (skillIndex != 0)
            {
                XML_Skill_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
                XML_Skill temp = table.skill.Find(s => s.index == skillIndex);
                if (temp != null)
                {
                    Icon.spriteName = temp.icon_name;
                }
            }
        }
        Icon.gameObject.SetActive(false);
		
		base.InitDirction();
    }

    public override void PlayDirection()
    {
        Icon.gameObject.SetActive(true);
        if (UIBlackSmith.instance != null)
            UIBlackSmith.instance.isPlayDirection = true;
		
		base.PlayDirection();
    }
	
	public override void PlayDirectionSound()
    {
        // With before 3 and level 3 (no change) this plays UI_Enchant_04; with before 3 and level
        // 4 it plays UI_Enchant_03. UIBlackSmith.instance must exist here.
        if (Skill_Level == Skill_level_before)
            audioSound = UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_04");
        else
            audioSound = UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_03");
    }

    public override void OpenResult()
    {
        base.OpenResult();
		
        gameObject.SetActive(false);
		
		if(UIBlackSmith_SkillUp.instance != null)
		{
            // The levels and bonus go to the skill-up page exactly as the caller set them, after
            // this page is hidden.
            UIBlackSmith_SkillUp.instance.SkillUpOK(ItemUID, Skill_Level, Skill_level_before, Skill_Bonus);
		}

        if (UIBlackSmith.instance != null)
            UIBlackSmith.instance.isPlayDirection = false;
    }
}

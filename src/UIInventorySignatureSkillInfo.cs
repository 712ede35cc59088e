/*
 * Signature skill tooltip. SetSkillNum fills the icon, name, rage cost, level effect text and cool
 * time from the skill table. The panel hides itself on any press and adds itself to UIGameMenu's
 * popup list each time it is enabled. If the skill or its level row is missing, the affected
 * labels keep their previous text.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using VelveVio;

public class UIInventorySignatureSkillInfo : MonoBehaviour
{
	public UILabel skillName;
	public UILabel skillSpendRes;
	public UILabel skillEffect;
	public UILabel skillCoolTime;

	public UISprite skillIcon  ;


	public void SetSkillNum(int skillNum, int skillLevel)
	{
		XML_Skill_Table skill_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
		XML_Skill skill_data = skill_Table.skill.Find(s => s.index == skillNum);
		
		if (skill_data != null)
		{
			skillIcon.spriteName = skill_data.icon_name	;
			skillName.text = skill_data.name_string;
			skillSpendRes.text = "소모 자원: 분노 " + skill_data.max_rage;
			
			XML_Level_Info _levelInfo = skill_data.getLevelInfo(skillLevel);
			if (_levelInfo != null)
			{				
				if (!string.IsNullOrEmpty(_levelInfo.skill_effect_desc))
				{
					// The table stores line breaks as the two characters backslash and n; they
					// become real newlines here.
					skillEffect.text = _levelInfo.skill_effect_desc.Replace("\\n","\n");
				}
				else
				{
					skillEffect.text = string.Empty;
				}
			}

			if (skill_data.cool_time > 0)
			{
				skillCoolTime.text = "쿨타임 " + skill_data.cool_time + "초";
			}
			else
			{
				skillCoolTime.text = string.Empty;
			}
		}
	}



	public void Onclose()
    {
		this.gameObject.SetActive(false);
    }




	private void OnPress(bool isPress)
	{
		if(isPress)
        {
			Onclose();
		}
	}


	private void OnEnable()
	{
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
	}
}

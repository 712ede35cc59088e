/*
 * One row of the PK record list, filled from a blacklist member. A win value of 1 marks a kill
 * record with a taunt button; any other value marks a death record with a revenge button.
 * ClickTauntBtn routes to UIPvp's taunt or revenge window with the stored opponent PID.
 */
using System;
using UnityEngine;


public class UIPKListItem : MonoBehaviour
{
	public int O_PID;
	public byte win;
	public UISprite Bg;
	public UISprite CharIcon;
	public UISprite winIcon;
	public UISprite guildIcon;
	public UISprite btnIcon;
	public UILabel nameLabel;
	public UILabel timeLabel;
	private DateTime pkTime;

	public void SetData ( VelveVio.BlackListMember  member  )
	{
		this.O_PID = member.PID;
		this.win = member.Win;
		// A nonzero mark leaves the guild sprite as it was.
		if ( member.GuildMark == 0 )
		{
			this.guildIcon.spriteName = string.Empty;
		}
		if ( this.win == 1 )
		{
			this.Bg.spriteName = "PK_list01";
			this.btnIcon.spriteName = "btn_PK_taunt";
			this.winIcon.spriteName = "PK_icon_kill";
		}
		else
		{
			this.Bg.spriteName = "PK_list02";
			this.btnIcon.spriteName = "btn_PK_angry";
			this.winIcon.spriteName = "PK_icon_death";
		}
		this.nameLabel.text = member.Name;
		// PK_Time is counted in seconds from this fixed base moment; the result is later compared
		// with local DateTime.Now.
		DateTime localdate = new DateTime(1970, 1, 1, 9, 0, 0) ;
		this.pkTime = localdate.AddSeconds(member.PK_Time);
		this.timeLabel.text = this.pkTime.ToString("yyyy - MM - dd\nH: mm:ss");
		// Classes outside these four leave CharIcon unchanged.
		switch(member.Class)
		{
		case (int)MiroZa.PC_CLASS.PC_EXILESS:
			this.CharIcon.spriteName = "PK_character_Pala";
			break;
		case (int)MiroZa.PC_CLASS.PC_LANCER:
			this.CharIcon.spriteName = "PK_character_lan";
			break;
		case (int)MiroZa.PC_CLASS.PC_EDGEWALKER:
			this.CharIcon.spriteName = "PK_character_Edge";
			break;
		case (int)MiroZa.PC_CLASS.PC_GUNNER:
			this.CharIcon.spriteName = "PK_character_gun";
			break;
		}
	}

	public void ClickTauntBtn ()
	{
		if ( this.win == 1 )
		{
			TimeSpan time = DateTime.Now - this.pkTime;
			LantaRex.XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
			LantaRex.XML_GameData_general_const_value constValue = table.tabledata[ 0].general_const_value[ 0].const_value.Find(( LantaRex.XML_GameData_general_const_value  s  )=>
			{
				return s.const_type == "gct_general_1";
			} ) ;
			// Taunting is allowed only within value_6 minutes of the kill. Past that, the limit is
			// shown in hours and minutes, e.g. 90 gives 1 hour and 30 minutes, while 60 shows only
			// the hour part.
			if ( time.TotalMinutes > constValue.value_6 )
			{
				int hour = constValue.value_6 / 60;
				int minute = constValue.value_6 % 60;
				string timeStr = string.Empty;
				if ( hour > 0 )
				{
					timeStr += hour + "시간 ";
				}
				if ( minute > 0 )
				{
					timeStr += minute + "분 ";
				}
				CommonUtil.OpenWarningMsg( 20060, timeStr);
				return ;
			}
			UIPvp.instance.OpenTauntWindow( this.O_PID);
		}
		else
		{
			UIPvp.instance.OpenRevengeWindow( this.O_PID);
		}
	}

}

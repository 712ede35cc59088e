/*
 * Row for a friend in the party search list. SetUIPartySearchItem fills name, level, class icon
 * and PID, then greys the row and hides its invite button when the friend is offline.
 */
using UnityEngine;


public class UIPartySearchItem : MonoBehaviour
{
	public UILabel NickNameLabel;
	public UILabel LevelLabel;
	public UISprite ChIconSpr;
	public UIButton btn;
	public int PID;
	public UIButton searchBtn;

	public void SetUIPartySearchItem ( VelveVio.FriendMember  member  )
	{
		this.NickNameLabel.text = member.Name;
		this.LevelLabel.text = "LV." + member.Level ;
		string sprName = "party_character" ;
		string charCode = string.Empty ;
		// Class is shifted by one and padded to two digits, so class 0 gives "party_character01".
		charCode = sprName + (member.Class + 1).ToString( "D2" ) ;
		this.ChIconSpr.spriteName = charCode ;
		this.PID = member.PID ;
		this.RecvFirendLogInOui( member.isConnect ) ;
	}

	public void RecvFirendLogInOui (bool isConnect  )
	{
		if ( isConnect )
		{
			this.btn.enabled = true ;
			this.NickNameLabel.color = Color.white ;
			this.LevelLabel.color = Color.white ;
			this.ChIconSpr.color = Color.white ;
			this.searchBtn.gameObject.SetActive(true) ;
		}
		else
		{
			this.btn.enabled = false ;
			this.NickNameLabel.color = Color.gray ;
			this.LevelLabel.color = Color.gray ;
			this.ChIconSpr.color = Color.gray ;
			this.searchBtn.gameObject.SetActive(false) ;
		}
	}

	public void ClickPartySearchItem ()
	{
	}

	public void ClickSearchBtn ()
	{
		// Invites are refused while a raid search runs; otherwise the invite is sent using the
		// displayed nickname.
		if ( UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching )
		{
			CommonUtil.OpenWarningMsg( 20073);
			return ;
		}
		MiroZa.Network_Send.Instance.C2G_Party_Invite( this.NickNameLabel.text );
		CommonUtil.OpenWarningMsg( 5115, this.NickNameLabel.text);
	}

}

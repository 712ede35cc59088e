/*
 * One member slot in the party window. SetUIInfo copies the member's OID, map and name into public
 * fields that UIPartyManager reads for recall, go-to and leader transfer, then fills the leader
 * icon, class icon, level, name and location. SetSlotOFF turns the slot into an empty one.
 * Clicking clears the check on all slots, checks this one, and reports it as the selection only if
 * the slot is in use. Kick and leader handover first open a two-button box given "Kick" or
 * "Leader" and this GameObject, while Kick and Leader send the requests.
 */
using UnityEngine;

using VelveVio;
using LantaRex;

public class UIPartyMember : MonoBehaviour
{
	public int m_OID;
	public int m_mapID;
	public GameObject goChar;

	public string m_CharName;
	public UISprite spr_icon_leader;
	public UISprite spr_icon_class;
	public UILabel label_level;
	public UILabel label_nick;
	public UILabel label_power;
	public UILabel label_guild;
	public UILabel label_location;
    public UILabel label_class;    
    public UISprite spr_Empty;
    public UISprite spr_check;

	/// <summary>
	/// m_bUsed is false for empty slots, and ClickItem reports only used slots to UIPartyManager.
	/// </summary>
	public bool m_bLeader;
	public bool m_bUsed;
	public bool m_bSelect;

    public GameObject leaderbtns;
    private string _strIconGradeName = "icon_grade_";
    private string _strIconBGame = "Item_slot_";
    private string _strIconClassName = "party_character";
    //-------------------------------------------------
    public void SetUIInfo(PartyMember m_info, bool bUsed = true)
    {
        m_bLeader = m_info.IsLeader;
        m_bUsed = bUsed;
        m_OID = m_info.Member_OID;
        m_CharName = m_info.Member_Name;
        m_mapID = m_info.Member_MapID;
        spr_check.gameObject.SetActive(false);

        if (bUsed)
        {
            goChar.SetActive(true);
            spr_Empty.gameObject.SetActive(false);
        }
        else
        {
            spr_Empty.gameObject.SetActive(true);
            goChar.SetActive(false);
        }

        SetLeaderIcon(m_bLeader);
        // Class numbers start at 0 but sprite names start at 1 with two digits, so class 0 gives
        // "party_character01" and class 3 gives "party_character04".
        int ClsasNum = m_info.Member_Class + 1;
        string iconStr = string.Empty;

        iconStr = _strIconClassName + ClsasNum.ToString("D2");
        spr_icon_class.spriteName = iconStr;

		label_nick.text = m_info.Member_Name;

        // The player's own slot takes its map and level from the live player data rather than the
        // member entry, so the location below uses the current map.
        if (m_OID == ObjectManager.instance.playerData.nOID)
        {
            m_mapID = ObjectManager.instance.playerData.nMapID;
            label_level.text = "Lv." + ObjectManager.instance.playerObject.status.level.ToString();
        }
        else
        {
            label_level.text = "Lv." + m_info.Member_Level.ToString();
        }

        // The leader buttons appear only when the local player leads, and only on other members'
        // slots.
        if (ObjectManager.instance.playerData.PARTY_LEADER_ID == ObjectManager.instance.playerObject.nOID)
        {
            if (m_OID != ObjectManager.instance.playerData.nOID)
            {
                leaderbtns.SetActive(true);
            }
            else
            {
                leaderbtns.SetActive(false);
            }
        }
        else
        {
            leaderbtns.SetActive(false);
        }

        label_power.text = "전투력 : " + m_info.Member_CurHp;
        label_guild.text = string.Empty;
        XML_Map_Table MapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        // The location text comes from the map table entry whose index is m_mapID.
        XML_Map temp = MapTable.smap.Find(s => s.index == m_mapID);
        label_location.text = "현재 위치 : " + temp.name;
    }
    //-------------------------------------------------------
    public void SetLeaderIcon(bool bLeader = false)
    {
        m_bLeader = bLeader;

        if (bLeader)
        {
            spr_icon_leader.gameObject.SetActive(true);
        }
        else
        {
            spr_icon_leader.gameObject.SetActive(false);
        }
    }
    //-------------------------------------------------------
    public void SetSlotOFF()
    {
        // Only the display and m_bUsed change. OID, name and map keep their last values.
        m_bUsed = false;
        goChar.SetActive(false);
        spr_Empty.gameObject.SetActive(true);
    }
	//-------------------------------------------------------
	public void ClickItem(GameObject goSelect)
	{
        // Clearing every slot first leaves at most one slot checked.
        UIPartyManager.instance.UIClearSelect();

        if (m_bSelect)
		{
			m_bSelect = false;
            spr_check.gameObject.SetActive(false);
		}
		else
		{
			m_bSelect = true;
            spr_check.gameObject.SetActive(true);
        }

		// Empty slots get the check mark but never become the selection.
		if (m_bUsed)
		{
		    UIPartyManager.instance.ClickItem(this);
		}
		else
		{
		}
	}
    //----------------------------------------------------------
    public void SetSelect(bool bValue)
    {
        m_bSelect = bValue;
        spr_check.gameObject.SetActive(true);
    }
    //---------------------------------------------------------
    public void ClearSelect()
    {
        m_bSelect = false;
        spr_check.gameObject.SetActive(false);
    }

    public void Kickmember()
    {
        // System string 20081 gets the member's name as its argument. Nothing is sent until Kick
        // runs.
        string str = CommonUtil.GetSystemStr(20081, m_CharName);

        UIMessageBox_TwoButton.Open(str, "Kick", base.gameObject, UIMessageBox_TwoButton.TwoButtonType.OK);
    }

    public void Kick()
    {
        // Sends the removal for this slot's OID.
        MiroZa.Network_Send.Instance.C2G_Party_BanishMember(m_OID);
    }

    public void LeaderEntrust()
    {
        string str = CommonUtil.GetSystemStr(20082, m_CharName);

        UIMessageBox_TwoButton.Open(str, "Leader", base.gameObject, UIMessageBox_TwoButton.TwoButtonType.OK);
    }

    public void Leader()
    {
        // Sends the handover for this slot's OID; LeaderEntrust asks for confirmation first.
        MiroZa.Network_Send.Instance.C2G_Party_TransferLeader(m_OID);
    }
}

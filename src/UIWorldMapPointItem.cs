/*
 * Holds one world map marker set up as an NPC, a party member or a portal; each setup picks an
 * icon and a name label, then sizes the marker. A click opens the travel box for an NPC or portal,
 * or the party teleport box for a member.
 */
using UnityEngine;
using LantaRex;
using VelveVio;

public class UIWorldMapPointItem : MonoBehaviour
{
    public int npcID;
    public int partyPID;
    public XML_Portal_Data portalData;

    public UISprite iconSpr;
    public UILabel nameLabel;

    /// <summary>
    /// Clears the party and portal roles. An unknown id leaves icon and label unchanged, and an
    /// hclass other than monster or npc keeps the current icon.
    /// </summary>
    public void SetData(int id)
    {
        this.npcID = id;
        this.partyPID = -1;
        this.portalData = null;

        XML_Npc_Table npcTable = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;

        XML_Npc data = npcTable.npc.Find(s => s.index == this.npcID);

        if (data == null)
            return;

        if (data.hclass == "monster")
        {
            iconSpr.spriteName = "System_Map_016";
        }
        else if (data.hclass == "npc")
        {
            iconSpr.spriteName = "System_Map_009";
        }

        this.nameLabel.text = data.name_index;

        SetSize();
    }

    public void SetPartymember(int PID)
    {
        this.partyPID = PID;
        this.npcID = -1;
        this.portalData = null;

        //데이터
        VelveVio.PartyMember data = null;
        data = ObjectManager.instance.playerData.List_PartyMembers.Find(s => s.Member_PID == PID);

        if (data == null)
            return;

        iconSpr.spriteName = "System_Map_002";
        this.nameLabel.text = data.Member_Name;
        SetSize();
    }

    public void SetPortal(XML_Portal_Data data)
    {
        this.portalData = data;

        if (this.portalData == null)
            return;

        iconSpr.spriteName = "System_Map_015";
        this.nameLabel.text = this.portalData.name;
        SetSize();
    }

    public void ClickIcon()
    {
        // A portal takes precedence over the other roles; otherwise a negative partyPID marks an
        // NPC marker.
        if(portalData == null)
        {
            if (this.partyPID < 0)
            {
                UIMessageBox_Chase.Open(this.npcID);
            }else
            {
                UIMessageBox_PartyTel.Open(this.partyPID);
            }
        }else
        {
            UIMessageBox_Chase.Open(portalData);
        }
    }

    public void SetSize()
    {
        this.iconSpr.MakePixelPerfect();
        // Puts the label half the icon's height above the marker's centre.
        this.nameLabel.transform.localPosition = new Vector3(0, this.iconSpr.height / 2, 0);
    }
}

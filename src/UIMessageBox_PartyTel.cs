/*
 * Popup offering to teleport to a party member. The static Open instantiates the prefab under the
 * menu root and stores the member's PID in a static field. The instance's ClickTel later reads
 * that field, checks both maps and sends either a go-to-member request or a warning.
 */
using UnityEngine;

public class UIMessageBox_PartyTel : MonoBehaviour 
{
	// GameObject
	static GameObject                   goUIPopWnd = null;
	/// <summary>
	/// Static, so every instance shares it; a second Open before ClickTel replaces the PID the
	/// first popup will use.
	/// </summary>
	static int PartyMemberPID = 0;

	public static void Open(int ID)
	{
		if (UICamera.list.size > 0)
		{
			goUIPopWnd = NGUITools.AddChild ( UIGameMenu.instance.goMenuRoot.gameObject, ((GameObject)MonoSingleton<ResourceManager>.instance.LoadUI ( "UI/Main/UIMessageBox_PartyTel" )) ) as GameObject;
		} else {
			return;
		}

		PartyMemberPID = ID;
	}

	public void ClickTel () 
	{
		UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
		int MapID = ObjectManager.instance.playerData.nMapID;
		VelveVio.PartyMember member = ObjectManager.instance.playerData.List_PartyMembers.Find(s => s.Member_PID == PartyMemberPID);
		if(member == null)
		{
			return;
		}

		LantaRex.XML_Map_Table xmlPlayerTable = (LantaRex.XML_Map_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Map_Table>();
		LantaRex.XML_Map map = xmlPlayerTable.smap.Find(s => s.index == MapID);
		LantaRex.XML_Map map2 = xmlPlayerTable.smap.Find(s => s.index == member.Member_MapID);

		// Teleport is refused when either the player's map or the member's map is an instance map;
		// the popup closes in both branches.
		if(map.type == "instance" || map2.type == "instance")
		{
			CommonUtil.OpenWarningMsg(5117, false);
		}
		else
		{
			MiroZa.Network_Send.Instance.C2G_Party_GotoMember(member.Member_OID);
		}

		ClickClose();
		UIGameMenu.instance.Close_Window();
	}

	public void ClickClose()
	{
		Destroy(this.gameObject);
	}

	private void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
	}

	private void OnDisable()
	{
		ClickClose();
	}

	public void BtnEffectFunc_Blue(GameObject obj)
	{
		UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
	}
}

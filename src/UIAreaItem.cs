/*
 * A world-map list entry that stands for one of three targets: a map (SetMap), a respawned NPC
 * (SetData) or a portal (SetPortal). Each setter resets the other two markers to -1 or null.
 * ClickArea then branches on whichever marker is still set. A click highlights this entry through
 * UIWorldMap.instance.ClickItem and turns off the previous entry's ActiveSpr. MoveArea follows a
 * click with a chase message box.
 */
using UnityEngine;
using LantaRex;
using VelveVio;
//////////////////////////////////////////////////////////////////////////
//맵 아이템 UI Class													//
//////////////////////////////////////////////////////////////////////////
public class UIAreaItem : MonoBehaviour
{
	public UILabel areaName;
	public UIButton moveBtn;

	public int _npcID;
	public int _mapID = -1;

	public XML_Portal_Data portalData;
	public XML_Respawn_Npc respNpcData;

	public UISprite ActiveSpr;

	

	/// <summary>
	/// Hides moveBtn and looks up the name by index with a linear scan of the map table; if no row
	/// matches, areaName keeps its earlier text.
	/// </summary>
	public void SetMap(int mapID)
	{
		moveBtn.gameObject.SetActive(false);

		_mapID = mapID;

		_npcID = -1;
		portalData = null;

		XML_Map_Table mapTable = (XML_Map_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>();
		for (int i = 0; i < mapTable.smap.Count; i++)
		{
			if (mapTable.smap[i].index == _mapID)
			{
				areaName.text = mapTable.smap[i].name;
				break;
			}
		}
	}

	/// <summary>
	/// A null argument only clears the markers. A monster gets a level prefix, so level 12 shows
	/// "Lv.12 " plus name_index. If the NPC is not in the table, areaName is left unchanged.
	/// </summary>
	public void SetData(XML_Respawn_Npc respNpcData) 
	{
		_mapID = -1;
		portalData = null;

		this.respNpcData = respNpcData;
		if (this.respNpcData == null)
		{
			_npcID = -1;
		}
		else
		{
			_npcID = respNpcData.npc;

			XML_Npc_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
			XML_Npc npcInfo = table.npc.Find(s => s.index == _npcID);

			if (npcInfo != null)
			{
				if (npcInfo.hclass == "monster")
				{
					areaName.text = "Lv." + npcInfo.level + " " + npcInfo.name_index;
				}
				else
				{
					areaName.text = npcInfo.name_index;
				}
			}
		}
	}

	public void SetPortal(XML_Portal_Data data)
	{
		portalData = data;

		_npcID = -1;
		_mapID = -1;

		// A null portal destroys this entry at once, so callers must not use it after this call.
		if (portalData == null)
		{
			DestroyImmediate(this.gameObject);
			return;
		}

		areaName.text = portalData.name;
	}

	public void ClickArea()
	{
		if (_npcID >= 0)
		{
			XML_Npc_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
			XML_Npc npcInfo = table.npc.Find(s => s.index == _npcID);
			if (npcInfo == null)
			{
				return;
			}
			if (UIWorldMap.instance.ClickItem != null)
			{
				UIWorldMap.instance.ClickItem.ActiveSpr.gameObject.SetActive(false);
			}
			ActiveSpr.gameObject.SetActive(true);
			UIWorldMap.instance.ClickItem = this;

			// Only entries whose hclass is not "npc", such as monsters, move the world-map click
			// point using respNpcData.
			if (npcInfo.hclass != "npc")
			{
				UIWorldMap.instance.SetclickPoint(this.respNpcData);
			}
		}
		if (_mapID >= 0)
		{
			UIWorldMap.instance.ClickMap(_mapID.ToString());
		}
		if (portalData != null)
		{
			if (UIWorldMap.instance.ClickItem != null)
			{
				UIWorldMap.instance.ClickItem.ActiveSpr.gameObject.SetActive(false);
			}

			ActiveSpr.gameObject.SetActive(true);
			UIWorldMap.instance.ClickItem = this;
		}
	}

	/// <summary>
	/// ClickArea runs first so the highlight and click point are updated. The box then opens with
	/// the portal when one is set, otherwise with _npcID, which is -1 after SetMap.
	/// </summary>
	public void MoveArea()
	{
		ClickArea();

		if (portalData == null)  // npc인 경우
        {
			UIMessageBox_Chase.Open(_npcID);
		}
        else
        {
			UIMessageBox_Chase.Open(portalData);
		}
    }
}

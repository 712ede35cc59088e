/*
 * One mail row. Awake makes sure an item icon exists under IconSlot. SetUIItem fills the icon,
 * labels and expiry from a MailData and the item table, and keeps the mail's MID. ClickRecv looks
 * that MID up again in MailList, refuses non-money items when the inventory is full, and otherwise
 * asks the server to deliver the mail.
 */
using UnityEngine;
using System;
using VelveVio;
using LantaRex;

public class UIMail_Item : MonoBehaviour {
	public UILabel NameLabel;		 // 이름
	public UILabel RemainTimeLabel;  // 남은 시간
	public UILabel SNameLabel;		 // 보낸사람
	public UILabel MsgLabel;
	public int	   MID;
	public GameObject IconSlot;
	public UIPopupItemIcon itemicon;

	/// <summary>
	/// The icon is instantiated from a prefab only when none was set on the component.
	/// </summary>
	private void Awake() {
		if (itemicon == null) { 
			GameObject itemp = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
			GameObject itemSlot = Instantiate (itemp) as GameObject;
			itemSlot.transform.parent = IconSlot.transform;
			CommonUtil.InitTransform (itemSlot.transform);
			itemicon = itemSlot.GetComponent<UIPopupItemIcon> ();
		}
	}

	/// <summary>
	/// Null data leaves the whole row, MID included, unchanged.
	/// </summary>
	public void SetUIItem(MailData data = null) {	
		if (data == null) { return; }
		
		ItemData ItData = new ItemData();
		ItData.index = data.ItemIndex;
		ItData.itemEnchat_Level = data.ItemEnchant;
		ItData.itemLevel = data.ItemLevel;
		itemicon.SetIcon (ItData);

		NameLabel.text = data.Msg;
		SNameLabel.text = "from. " + data.SName;
		XML_Item_Table data1 = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table> () as XML_Item_Table;
		XML_Item rowData;
		// The quantity text depends on the table row. Money shows the amount with group
		// separators, so 12345 gold gives "12,345골드". General items show the table name and the
		// raw count. Anything else shows ItData.item_name. With no table row, MsgLabel keeps its
		// old text.
		if(data1.mapItem.TryGetValue(data.ItemIndex, out rowData))
		{
			if(rowData.main_type == "ic_money")
			{
				if(rowData.sub_type == "isc_gold")
				MsgLabel.text = string.Format("{0:n0}골드", data.ItemNum);
				else
				MsgLabel.text = string.Format("{0:n0}개", data.ItemNum);
			}
			else if(rowData.main_type == "ic_general")
			{
				MsgLabel.text = rowData.name + " " + data.ItemNum + "개";
			}
			else
			{
				MsgLabel.text = ItData.item_name;
			}
		}
		// ExpTime is read as a number of seconds added to this fixed base time, then shown as the
		// expiry moment.
		DateTime duration = new DateTime(1970,1,1,9,0,0);
		RemainTimeLabel.text = (duration.AddSeconds(data.ExpTime).ToString("yyyy/MM/dd H:mm:ss 만료"));

		// UIMail.OnRecvMailDelete and ClickRecv find this row's mail by the stored MID.
		MID = data.MID;
	}
	

	// 우편물 받기
	public void ClickRecv() {
		if (ObjectManager.instance == null) { return; }
		if (ObjectManager.instance.playerData == null) { return; }
		MailData targetData = ObjectManager.instance.playerData.MailList.Find(s=>s.MID == MID);
		if (targetData == null) { return; }

		XML_Item_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table> () as XML_Item_Table;
		XML_Item retData;
		// 돈 아이템이 아닐 때만 검사
		if(table.mapItem.TryGetValue (targetData.ItemIndex, out retData))
		{
			// Only non-money items are refused, with message 5001, once itemList's count reaches
			// MY_INVENTORY_COUNT.
			if(retData.main_type != "ic_money")
			{
				// 인벤이 꽉차있는데 아이템을 얻으면 알려준다.
				if(ObjectManager.instance.playerData.itemList.Count >= ObjectManager.instance.playerData.MY_INVENTORY_COUNT)
				{
					CommonUtil.OpenWarningMsg(5001, false);
					return;
				}
			}
		}
		// An item missing from the table skips the space check and is requested anyway.
		if (MiroZa.Network_Send.Instance != null)
			MiroZa.Network_Send.Instance.C2G_MAIL_Recv(MID);
	}

}

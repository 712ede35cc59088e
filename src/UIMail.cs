/*
 * Shows one row per mail in a grid, built in Awake from the player's MailList. Afterwards, server
 * events keep the rows in step: OnRecvMailInsert adds a row for a MID that is already in MailList,
 * and OnRecvMailDelete removes the row with that MID. After each change the count label is
 * rewritten from the grid's child count, and the list is laid out again. GetItemAll sends a
 * receive-all request only when rows exist.
 */
using UnityEngine;
using VelveVio;
using System;
using LantaRex;

public class UIMail : MonoBehaviour {
	public UIGrid itemListGrid;
	public UIScrollView scrollView;
	public UILabel label_mail_count;
	public UIButton AllRecvBtn;

	/// <summary>
	/// AddMail compares this limit with the size of MailList: at 100 or more entries, no row is
	/// added.
	/// </summary>
	private const int DEF_MAIL_CNT = 100;
	private GameObject cashingObj;

	public void Awake() {
		// The prefab is cached before the null and empty guards, so AddMail can clone it even when
		// Awake built no rows.
		cashingObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIMail_Item") as GameObject;
		if (ObjectManager.instance == null) { return; }
		if (ObjectManager.instance.playerData == null) { return; }
		if (ObjectManager.instance.playerData.MailList.Count <= 0) { return; }

		GameObject cashObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIMail_Item") as GameObject;
		for (int i = 0; i < ObjectManager.instance.playerData.MailList.Count; i++) {
			// Item
			cashObj = Instantiate (cashObj) as GameObject;
			// Each row is parented, then reset to zero position, no rotation and unit scale in the
			// grid's space, before Reposition lays the rows out.
			cashObj.transform.parent = itemListGrid.transform;
			cashObj.transform.localPosition = Vector3.zero;
			cashObj.transform.localRotation = Quaternion.identity;
			cashObj.transform.localScale = Vector3.one;

			// Item 값 셋팅
			UIMail_Item uiItem = cashObj.GetComponent<UIMail_Item>();
			uiItem.SetUIItem(ObjectManager.instance.playerData.MailList[i]);
		}
		// Layout runs once after all rows exist, and then the scroll view on the grid's parent
		// goes back to its start.
		itemListGrid.Reposition();
		itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

		// The number shown is the count of rows in the grid, not MailList.Count.
		label_mail_count.text = "남은 우편 " + itemListGrid.transform.childCount + "개";
	}
	private void AddMail(MailData data) {
		if (data == null) { return; }
		if (ObjectManager.instance == null) { return; }
		if (ObjectManager.instance.playerData == null) { return; }
		if (ObjectManager.instance.playerData.MailList.Count >= DEF_MAIL_CNT) { return; /* 우편 갯수제한 */ }
		// Item
		GameObject cashObj = Instantiate (cashingObj) as GameObject;
		cashObj.transform.parent = itemListGrid.transform;
		cashObj.transform.localPosition = Vector3.zero;
		cashObj.transform.localRotation = Quaternion.identity;
		cashObj.transform.localScale = Vector3.one;
		
		// Item 값 셋팅
		UIMail_Item uiItem = cashObj.GetComponent<UIMail_Item>();
		uiItem.SetUIItem(data);
		
		itemListGrid.Reposition();
		itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
		
		label_mail_count.text = "남은 우편 " + itemListGrid.transform.childCount + "개";
	}
	public void GetItemAll() {
		// With no rows, no request is sent and warning message 6117 opens instead.
		if (itemListGrid.transform.childCount > 0) {
			if (MiroZa.Network_Send.Instance != null) {
				MiroZa.Network_Send.Instance.C2G_MAIL_RecvAll();
			}
		} else {
			CommonUtil.OpenWarningMsg(6117, false);
		}
	}
	private void Clear() {
		int count = itemListGrid.transform.childCount;
		GameObject childObj = null;
		// The count is taken before the loop. Child 0 is destroyed each time because
		// DestroyImmediate removes it at once, which moves the next child to index 0.
		for (int i = 0; i < count; i++) {
			childObj = itemListGrid.GetChild(0).gameObject;
			DestroyImmediate(childObj);
		}
		label_mail_count.text = "남은 우편 " + itemListGrid.transform.childCount + "개";
	}

	// 우편 받기
	public void OnRecvMailInsert(int MID) {
		if (ObjectManager.instance == null) { return; }
		if (ObjectManager.instance.playerData == null) { return; }
		// The mail must already be in MailList. An unknown MID adds no row.
		MailData data = ObjectManager.instance.playerData.MailList.Find(s=>s.MID == MID);
		if (data == null) { return; }

		AddMail(data);
	}
	// 우편 삭제
	public void OnRecvMailDelete(int MID) {
		if (ObjectManager.instance == null) { return; }
		if (ObjectManager.instance.playerData == null) { return; }

		for (int i = 0; i < itemListGrid.transform.childCount; i++) {
			if (itemListGrid.GetChild(i).GetComponent<UIMail_Item>().MID == MID) {
				// Only the first row with a matching MID is removed. The break also stops the loop
				// from going on over indices that shifted after DestroyImmediate.
				DestroyImmediate(itemListGrid.GetChild(i).gameObject);
				break;
			}
		}
		label_mail_count.text = "남은 우편 " + itemListGrid.transform.childCount + "개";
		itemListGrid.Reposition();
		scrollView.ResetPosition();
	}
}

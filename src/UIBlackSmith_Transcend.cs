/*
 * Drives the blacksmith transcend panel: the player picks a base item from a filtered inventory
 * grid, then a transcend stone, and OnRequest_Transcend sends both to the server. AddSourceItem
 * switches the shared grid from eligible items to stones and turns transcend mode on.
 * AddResourceItem and RemoveResourceItem fill or clear the stone slot. TranscendOK shows the
 * result popup and resets both slots, and closing that popup runs Open, which re-enables requests
 * through isRecv. The grid, itemdata_list and uiitemlist_raw are shared by the source list, the
 * stone list and the sorted refresh, and each of these rebuilds clears the grid first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MiroZa;

public class UIBlackSmith_Transcend : MonoBehaviour {

	public GameObject goResult;
	public GameObject goWindow;
	public GameObject goDesc;			// 대상을 설정하지 않았을 때 보이는 화면
	public GameObject goDescNextInfo;	// 대상을 설정했을 때 보이는 화면

	public UILabel  label_need_cost;

	// 인벤내 아이템 표시될 위치
	public Transform tr_src = null;			// base item
	public Transform tr_raw = null;			// resource item

	public UIButton btn_RemoveSrc = null;
	public UIButton btn_RemoveRaws = null;

	public UILabel label_src_name = null;		public UILabel label_raws_count = null;
	public UILabel label_rate = null;

	bool m_bIsTranscend = false;
	public ItemData m_source_data = null;
	/// <summary>
	/// Data of the selected stone. It and m_source_data must both be non-null before
	/// OnRequest_Transcend sends a request.
	/// </summary>
	ItemData m_raw_data = null;

	/// <summary>
	/// Set by AddSourceItem, and also overwritten by every source list rebuild.
	/// </summary>
	UIBlackSmith_Item m_uiSource = null;

	public UILabel label_before_level = null;
	public UILabel label_next_level = null;
	public UILabel label_result_state = null;
	public UILabel label_result_before_level = null;
	public UILabel label_result_next_level = null;
	public UILabel label_result_name = null;

	public GameObject ResultIconSlot;
	public UIItemIcon ResultItemIcon;
	public GameObject goEffect;

	public TweenScale resultTweenScale;
	public ParticleSystem leftIconParticle;
	public ParticleSystem rightIconParticle;

	public GameObject SuccessObj;
	public GameObject FailObj;

	// 전체 탭버튼 (전체, 무기, 투구, 갑옷, 레이스, 장갑, 신발, 아이템,)
	public GameObject[] goTabButton = new GameObject[3];
	
	private static UIBlackSmith_Transcend _instance = null;
	public static UIBlackSmith_Transcend instance
	{
		get
		{
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	/// <summary>
	/// Registers the instance for the static accessor and places one result icon under
	/// ResultIconSlot. It also hooks OnCloseResult to the result popup's disable event, so hiding
	/// the popup reopens a reset panel.
	/// </summary>
	void Awake()
	{
		_instance = this;
		GameObject prefab = ResourceManager.instance.LoadUI("UI/UIItem/UIItemIcon") as GameObject;
		GameObject item = Instantiate<GameObject> (prefab);
		item.transform.parent = ResultIconSlot.transform;
		CommonUtil.InitTransform(item.transform);
		ResultItemIcon = item.GetComponent<UIItemIcon> ();
		goResult.GetComponent<UIPopupBase>().DisableHandler += OnCloseResult;
	}

	// 초월 모드 상태값, true : 초월 모드, false : 강화 모드
	public bool MODE_TRANSCEND
	{
		get
		{
			return m_bIsTranscend;
		}
		set
		{
			m_bIsTranscend = value;
		}
	}

    /// <summary>
    /// Clones the chosen grid entry into the source slot. It shows the current and next max level
    /// by passing the transcend count and then count+1 to GetItemLevel_Max, and then replaces the
    /// grid with the stone list.
    /// </summary>
    public void AddSourceItem(UIBlackSmith_Item src_item)
    {
        m_uiSource = src_item;
        m_uiSource.m_IsBaseItem = true;
		m_uiSource.SetSelect(true);
		GameObject duplicate_baseItem = NGUITools.AddChild(tr_src.gameObject, m_uiSource.gameObject );
		UIBlackSmith_Item item = duplicate_baseItem.GetComponent<UIBlackSmith_Item>();
		item.SetItem(m_uiSource.data);
		MODE_TRANSCEND = true;				// 초월 모드 설정
		m_source_data = m_uiSource.data;	// 초월 대상 아이템값 보관
		btn_RemoveSrc.gameObject.SetActive(true);
		label_src_name.text = item.data.item_name;

		label_before_level.text = CommonUtil.GetItemLevel_Max( item.data.grade, item.data.itemTrans_Count ).ToString();
		label_next_level.text = CommonUtil.GetItemLevel_Max( item.data.grade, (byte)(item.data.itemTrans_Count+1) ).ToString();
		label_need_cost.text = CommonUtil.ConvertValueStringFormat( StarGateManager.instance.gameData.transcend_spend_gold, VelveVio.STRINGFORMATTYPE.NUMBERING);

		SetUIRawsitemList();
    }

	public void AddResourceItem(UIBlackSmith_Item bs_item)
	{
		for( int i = 0; i < uiitemlist_raw.Count; i++ )	// 선정되지 않은 리스트들의 선택표시를 다시 해제시켜준다.
			uiitemlist_raw[i].Clear();

		// The slot holds at most one clone, so removing child 0 clears the previous stone.
		// DestroyImmediate makes childCount drop at once, before the new clone is added.
		if( 1 <= tr_raw.childCount )
		{
			var prevResourceItem = tr_raw.GetChild(0).gameObject;
			if( prevResourceItem != null )
				DestroyImmediate(prevResourceItem);
		}

		goDescNextInfo.SetActive(true);
		goDesc.SetActive(false);

		bs_item.SetSelect(true);	// 선택표시... true

		GameObject duplicate_rawItem = NGUITools.AddChild(tr_raw.gameObject, bs_item.gameObject);
		UIBlackSmith_Item item = duplicate_rawItem.GetComponent<UIBlackSmith_Item>();
		item.SetItem(bs_item.data, true);
		item.SetRawsItem();
		m_raw_data = bs_item.data;
		label_raws_count.text = m_raw_data.item_name;
		// The rate comes straight from the stone's data, so a value of 25 shows as "25 %".
		label_rate.text = m_raw_data.transcend_rate.ToString() + " %";

		// 초월석 제거 버튼 표시
		btn_RemoveRaws.gameObject.SetActive(true);
	}

	// 초월석 아이템 리무브
	public void RemoveResourceItem()
	{
		for( int i = 0; i < uiitemlist_raw.Count; i++ )	// 선정되지 않은 리스트들의 선택표시를 다시 해제시켜준다.
			uiitemlist_raw[i].Clear();

		// Follows the same one-child slot rule as AddResourceItem. The source slot and source data
		// are left as they are.
		if (tr_raw.childCount > 0)
		{
			GameObject child = tr_raw.GetChild(0).gameObject;
			if (child != null)
				DestroyImmediate(child);
		}

		btn_RemoveRaws.gameObject.SetActive(false);
		goDescNextInfo.SetActive(false);
		goDesc.SetActive(true);
	
		label_raws_count.text = "아이템재료";
		label_rate.text = string.Empty;
		m_raw_data = null;
	}

	/// <summary>
	/// Success is judged only by comparing the two levels: equal values mean failure, which hides
	/// the effect and shows FailObj. The state label is set before the item lookup, so when itemUID
	/// is missing, the name, icon and power labels keep their previous text.
	/// </summary>
	public void UIResultInfo(int next_trans_level, int before_trans_level, long itemUID)
	{
		string resultState = string.Empty;
		if (next_trans_level == before_trans_level)
		{
			resultState = "초월 실패";
			goEffect.SetActive(false);
			SuccessObj.SetActive(false);
			FailObj.SetActive(true);
		}
		else
		{
			resultState = "초월 성공";
			goEffect.SetActive(true);
			SuccessObj.SetActive(true);
			FailObj.SetActive(false);
		}

		label_result_state.text = resultState;

		ItemData resultItemData = new ItemData();
		if( ObjectManager.instance.playerData.itemList.TryGetValue( itemUID, out resultItemData ) == false )		// exception처리 해줬음.
			return;

		label_result_name.text = resultItemData.item_name;

		ResultItemIcon.SetItemData(resultItemData);

		int trans_level = StarGateManager.instance.gameData.transcend_level;
		// Each power label is 30 plus transcend_level per transcend step. For example,
		// transcend_level 5 with levels 1 and 2 gives 35 and 40.
		int before_trans_pow = 30 + trans_level * before_trans_level;
		int next_trans_pow = 30 + trans_level * next_trans_level;

		label_result_before_level.text = before_trans_pow.ToString();
		label_result_next_level.text = next_trans_pow.ToString();

		label_src_name.text = "메인";
	}

	// 초월 완료......... 재료 사용.............. ( 초월에 성공한 아이템 uid, 초월에 성공한 아이템 초월횟수, 초월에 실패한 아이템 초월횟수 ) 초월에 실패하면 성공한 아이템 초월횟수와 실패한 아이템 초월횟수가 같다.
	public void TranscendOK(long itemUID, int next_trans_level, int before_trans_level)
	{
		// Restarting the tween replays the popup's scale animation from its beginning. The result
		// details are filled only when the item is in the player's list, but both slots are
		// released either way, which also rebuilds the grid as the source list.
		goResult.SetActive(true);
		resultTweenScale.enabled = true;
		resultTweenScale.ResetToBeginning();

		//  원본 아이템 데이터정보 가져오기
		ItemData resItemData = null;
		if (ObjectManager.instance.playerData.itemList.ContainsKey(itemUID))
		{
			resItemData = ObjectManager.instance.playerData.itemList[itemUID];

			UIResultInfo( next_trans_level, before_trans_level, itemUID );
		}

		// 정리 ..
		Release_RawItem();
		Release_SrcItem();
		
		// Release_SrcItem's list rebuild leaves m_uiSource pointing at the last created grid
		// entry, so it is cleared after the release.
		this.m_uiSource = null;
		this.m_source_data = null;
		this.m_raw_data = null;
	}

	public void OnRequest_Transcend()
	{
		// isRecv goes false once a request is sent and is set true again only in Open, which runs
		// when the result popup closes.
		if (!isRecv)
			return;

		// 골드 체크
		int tr_need_cost = StarGateManager.instance.gameData.transcend_spend_gold;		// 초월비용
		// Gold is checked before the slots, so with too little gold the gold warning appears even
		// when no item is set.
		ulong my_cost = ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD);
		
		// 골드 부족하면..
		if (my_cost < (ulong)tr_need_cost)
		{
		    CommonUtil.OpenWarningMsg(5004, false);	// 골드가 부족합니다.
			return;
		}
		
		if (m_source_data == null || m_raw_data == null)
		{
			CommonUtil.OpenWarningMsg(6002, false);
			return;
		}

		isRecv = false;
		
		// Opens the transcend direction screen and flags the blacksmith as playing it before the
		// network call goes out.
		UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.TRANSCEND);
		if( UIBlackSmith.instance != null )
			UIBlackSmith.instance.isPlayDirection = true;
		
		Network_Send.Instance.C2G_Item_Transcend(m_source_data, m_raw_data);

		UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_01");
	}


	// 초월 슬롯 제거
	public void Release_SrcItem()
	{
		if (tr_src.childCount > 0)
		{
			GameObject child = tr_src.GetChild(0).gameObject;
			if (child != null)
			{
				DestroyImmediate(child);
			}
		}

		btn_RemoveSrc.gameObject.SetActive(false);
		btn_RemoveRaws.gameObject.SetActive(false);

		// 재료 슬롯도 삭제...
		if (tr_raw.childCount > 0)
		{
			GameObject child = tr_raw.GetChild(0).gameObject;
			if (child != null)
				Destroy(child);
		}

		// Leaves transcend mode and drops both data references, so OnRequest_Transcend refuses to
		// send until a new source and stone are chosen.
		MODE_TRANSCEND = false;
		m_source_data = null;
		m_raw_data = null;
		
		label_src_name.text = "메인";
		label_raws_count.text = "초월석";

		goDesc.SetActive(true);
		goDescNextInfo.SetActive(false);

		// Rebuilds the grid as the source list for the current tab.
		SetUISourceitemList();
	}

	// 초월석 슬롯 제거
	public void Release_RawItem()
	{
		RemoveResourceItem();
	}

	public void OnCloseResult()
	{
		goResult.SetActive(false);
		// Open resets the panel and re-enables isRecv, so a new transcend can be requested only
		// after this runs.
		Open();
	}

	public void Open()
	{
		this.gameObject.SetActive(true);
		if( goResult.activeSelf )
			goResult.SetActive(false);

		goWindow.SetActive(true);
		
		goDesc.SetActive(true);
		goDescNextInfo.SetActive(false);	// 추가 출력 정보

		// UI 초기화
		Release_SrcItem();

		// Release_SrcItem has already built the source list. This second build clears the grid and
		// builds the same list again.
		SetUISourceitemList();

		leftIconParticle.gameObject.SetActive(false);
		rightIconParticle.gameObject.SetActive(false);

		// This is the one place in this class where requests are re-enabled.
		isRecv = true;
	}
	
	public void OnClose()
	{
		leftIconParticle.gameObject.SetActive(false);
		rightIconParticle.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	// 인벤토리 아이템내 표시할 아이템리스트 UI 셋팅(유저가 가지고 있는 인벤토리)  ... 초월 대상 아이템
	public UIGrid itemListGrid;

	/// <summary>
	/// Holds the items currently listed in the grid. ClickSort passes it to the sort popup, and
	/// each rebuild replaces it.
	/// </summary>
	private List<ItemData> itemdata_list = new List<ItemData>();

	public void SetUISourceitemList()
	{
		SetResourceTab(false);
		
		Clear_InvenItems();
		itemdata_list.Clear();

		itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();

		// 아이템타입에 맞는 아이템만 추가, 코스튬 & 전체 빼야됨...
		for (int i = itemdata_list.Count - 1; i >= 0; i--)
		{
			// An item is kept only if its main type equals the selected tab index, it is neither
			// GENERAL nor COSTUME, it is below transcend_limit_count, its grade is 6 or more, and
			// it has reached itemLevelMAX. For example, a grade 6 item at level 20 of 30 is
			// dropped, and so is every grade 5 item.
			if ((byte)itemdata_list[i].maintype != _tabStatusNum)
				itemdata_list.RemoveAt(i);
			else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)		// 전체리스트 만 출력
				itemdata_list.RemoveAt(i);
			else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)		// 코스튬 제외하고 출력
				itemdata_list.RemoveAt(i);
			else if( itemdata_list[i].itemTrans_Count >= StarGateManager.instance.gameData.transcend_limit_count )	// 더 이상 초월이 불가능한 아이템은 제외한다...
				itemdata_list.RemoveAt(i);
			else if( 6 <= itemdata_list[i].grade )													// 유일등급 초월 처리가 따로 있으면 삭제하지 말자.
			{
				if(itemdata_list[i].itemLevel < itemdata_list[i].itemLevelMAX)
					itemdata_list.RemoveAt(i);
			}
			else
				itemdata_list.RemoveAt(i);	// 위 조건에 걸리지 않는 아이템은 다 지워못!!
		}


		GameObject _obj = null;
		if (_obj == null)
			_obj = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");


		for (int i = 0; i < itemdata_list.Count; ++i)
		{
			_obj = (GameObject)Instantiate(_obj, Vector3.zero, Quaternion.identity);
			_obj.transform.parent = itemListGrid.transform;
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localRotation = Quaternion.identity;
			_obj.transform.localScale = Vector3.one;

			UIBlackSmith_Item uiItem = _obj.GetComponent<UIBlackSmith_Item>();
			uiItem.SetItem(itemdata_list[i]);

			// 변수 추가
			m_uiSource = uiItem;
		}

		// Reposition lays out the new entries, and the parent scroll view is then reset to its
		// start position.
		itemListGrid.Reposition();
		itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
	
	public void SetUIRawsitemList()
	{
		// Hides the type tabs while stones are listed.
		SetResourceTab(true);
		
		Clear_InvenItems();
		uiitemlist_raw.Clear();
		itemdata_list.Clear();
		
		itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();
		
		// 아이템타입에 맞는 아이템만 추가, 코스튬 & 전체 빼야됨...
		for (int i = itemdata_list.Count - 1; i >= 0; i--)
		{
			// Keeps only GENERAL items whose sub_type equals the stone id. The tab selection is
			// ignored here.
			if (itemdata_list[i].maintype != VelveVio.INVEN_TAB_TYPE.GENERAL)
				itemdata_list.RemoveAt(i);
			else if (itemdata_list[i].sub_type != "isc_transcend_stone")		// 초월석
				itemdata_list.RemoveAt(i);
		}
		
		GameObject _obj = null;
		if (_obj == null)
			_obj = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
		
		for (int i = 0; i < itemdata_list.Count; ++i)
		{
			_obj = (GameObject)Instantiate(_obj, Vector3.zero, Quaternion.identity);
			_obj.transform.parent = itemListGrid.transform;
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localRotation = Quaternion.identity;
			_obj.transform.localScale = Vector3.one;
			
			UIBlackSmith_Item uiItem = _obj.GetComponent<UIBlackSmith_Item>();
			ItemData data = itemdata_list[i];

			uiItem.SetItem(data);
			
			// 변수 추가
			uiitemlist_raw.Add(uiItem);
		}
		
		itemListGrid.Reposition();
		itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}



	private void Clear_InvenItems()
	{
		if (itemListGrid.transform.childCount > 0)
		{
			// Each DestroyImmediate removes a child at once, so index 0 is always the next
			// remaining child. The count is read first because childCount shrinks during the loop.
			int count = itemListGrid.transform.childCount;
			for (int i = 0; i < count; i++)
			{
				GameObject child = itemListGrid.GetChild(0).gameObject;
				if (child != null)
					DestroyImmediate(child);
			}
		}
	}

	public GameObject goTabResource = null;
	
	/// <summary>
	/// The tab bar is found as the parent of the first tab button, so all tab buttons are expected
	/// to sit under one parent.
	/// </summary>
	private void SetResourceTab(bool bValue)
	{
		if (bValue)
		{
			goTabButton[0].transform.parent.gameObject.SetActive(false);
			goTabResource.SetActive(true);
		}
		else
		{
			goTabResource.SetActive(false);
			goTabButton[0].transform.parent.gameObject.SetActive(true);
		}
	}

	// 전체 타입 출력용 TAB 함수
	public void ClickTab( GameObject obj )
	{
		// Button object names must be plain integers, or int.Parse throws. The name becomes the
		// tab index that SetUISourceitemList compares with maintype.
		int index = int.Parse(obj.name);// 0 인덱스가 전체이므로...

		_tabStatusNum = index;
		SetTabButton();
		
		// In transcend mode the grid shows stones, so only the stored tab index changes until the
		// source is released.
		if(!MODE_TRANSCEND)
			SetUISourceitemList();
	}

	private int _tabStatusNum = 0;
	/// <summary>
	/// Every tab first shows child 0 and hides child 1, then the selected tab swaps the two. An
	/// index past the array leaves every tab unselected.
	/// </summary>
	private void SetTabButton()
	{
		int Count = goTabButton.Length;

		for (int i = 0; i < Count; i++)
		{
			goTabButton[i].transform.GetChild(0).gameObject.SetActive(true);
			goTabButton[i].transform.GetChild(1).gameObject.SetActive(false);
		}

		for (int i = 0; i < Count; i++)
		{
			if (i == _tabStatusNum)
			{
				goTabButton[i].transform.GetChild(0).gameObject.SetActive(false);
				goTabButton[i].transform.GetChild(1).gameObject.SetActive(true);
				break;
			}
		}
	}
	
	public void ClickSort()
	{
		// The sort popup receives the current list and hands the sorted result back through
		// SetUIRefreshList.
		UIBlackSmith.instance._uiSort.Open(itemdata_list);
	}
	/// <summary>
	/// Rebuilds the grid from a copy of the sorted list and records every entry in uiitemlist_raw,
	/// whichever mode is active.
	/// </summary>
	public void SetUIRefreshList(List<ItemData> list_after_sort)
	{
		Clear_InvenItems();
		uiitemlist_raw.Clear();
		itemdata_list.Clear();
		
		itemdata_list = list_after_sort.ToList();
		
		GameObject _obj = null;
		if (_obj == null)
			_obj = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
		
		
		for (int i = 0; i < itemdata_list.Count; ++i)
		{
			_obj = (GameObject)Instantiate(_obj, Vector3.zero, Quaternion.identity);
			_obj.transform.parent = itemListGrid.transform;
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localRotation = Quaternion.identity;
			_obj.transform.localScale = Vector3.one;
			
			UIBlackSmith_Item uiItem = _obj.GetComponent<UIBlackSmith_Item>();
			uiItem.SetItem(itemdata_list[i]);
			
			// 변수 추가
			uiitemlist_raw.Add(uiItem);
		}
		
		itemListGrid.Reposition();
		itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Plays the left particle for 0.2 s, then the right one for 0.2 s, then starts the direction
	/// page. Both particles are hidden 1 s later, about 1.4 s after the start.
	/// </summary>
	IEnumerator DelayPlay()
	{
		if( !leftIconParticle.gameObject.activeSelf )
			leftIconParticle.gameObject.SetActive(true);

		leftIconParticle.Stop ();
		leftIconParticle.Play ();

		yield return new WaitForSeconds(0.2f);

		if( !rightIconParticle.gameObject.activeSelf )
			rightIconParticle.gameObject.SetActive(true);

		leftIconParticle.Stop ();
		rightIconParticle.Stop ();

		rightIconParticle.Play ();

		yield return new WaitForSeconds(0.2f);

		rightIconParticle.Stop ();

		UIDirectionPageBase.instance.PlayDirection ();
		
		yield return new WaitForSeconds(1);

		leftIconParticle.gameObject.SetActive(false);
		rightIconParticle.gameObject.SetActive(false);
	}
	

	public void StartDelayPlay()
	{
		// Stopping by name matches the coroutine started by name, so a restart cuts off any run
		// still in progress.
		if (currRoutine != null)
			StopCoroutine("DelayPlay");
		
		currRoutine = StartCoroutine("DelayPlay");
	}

	Coroutine currRoutine = null;
	/// <summary>
	/// Gate for OnRequest_Transcend. It stays false until Open runs.
	/// </summary>
	bool isRecv;

	/// <summary>
	/// Holds the grid entries whose selection marks AddResourceItem and RemoveResourceItem clear.
	/// It is filled by the stone list and the sorted refresh, and emptied before each of those
	/// rebuilds.
	/// </summary>
	private List<UIBlackSmith_Item> uiitemlist_raw = new List<UIBlackSmith_Item>();

}

/*
 * Builds and runs the inventory screen from the player's item dictionary in ObjectManager's
 * playerData. Each time the object is enabled it closes its popups, destroys earlier item widgets,
 * rebuilds the tab toggles and their new-markers, places the player's character model, spawns
 * widgets for equipped items into EquipSlots, and spawns widgets for the current tab's items into
 * the grid. CheckItemCategory fills CurrentItemList, which the grid builders read. Update turns
 * the model by horizontal drags in the left part of the screen. Auto-equip, bundle selling and
 * slot expansion end in network packets or in calls to other UI pages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiroZa;

public class UIInventory : UIBase 
{
	#region mb_ui_value
	public Transform characterPos;
	public UIGrid itemListGrid;
	public Transform itemTab;
	public UILabel label_invenCount;

	public UIInventoryBundleSellPage _uiBundleSellPage;
	public UIInvenSellItem _uiPopupSell;
	public UIInventoryInfoPage itemInfoPage;
	public UIItemInfoSource itemInfoSource;
	public UIInventorySignatureSkillInfo skill_info;

	public UIInvenSort _uiPopupSort;

	public UIInventory_Status _uiStatus;
	public GameObject _goBottom;
	private int _sellCountNum = 0;
	#endregion

	/// <summary>
	/// This is the player's shared model object, not a copy: OnDisable destroys it, and that is
	/// what makes SetCharacter build a new model the next time the screen opens.
	/// </summary>
	public GameObject _charObj;
	
	/// <summary>
	/// Filled in InitUITabInfo. A toggle's index is the tab number, and that number is cast to
	/// INVEN_TAB_TYPE when items are filtered.
	/// </summary>
	private UIToggle[] _itemTabArray;
	/// <summary>
	/// Each label is child 2 of the matching toggle in _itemTabArray.
	/// </summary>
	private UILabel[] _itemTabNum;

	public GameObject[] newIconArray;

	private const int DEF_TAB_COUNT =	5;
	private static UIInventory _instance = null;
	private List<UIInventoryItem> _equipItemList = new List<UIInventoryItem>();
	
	public List<ItemData> CurrentItemList = new List<ItemData>();
	
	public List<UIInventoryItem> _uiitemList = new List<UIInventoryItem>();
	
	/// <summary>
	/// Per-tab item counts, indexed 0 to 4 in the same order as the tabs. CheckItemCategory
	/// recounts them.
	/// </summary>
	private int[] _tabCount = new int[DEF_TAB_COUNT];
	
	/// <summary>
	/// Index of the selected tab. InitUITabInfo sets it back to 0 on every enable, and ClickTab
	/// changes it.
	/// </summary>
	public int _tabStatusNum = 0;
	
	/// <summary>
	/// Left 40% of the screen in pixels, set once in Start. Only drags that start inside it turn
	/// the model.
	/// </summary>
	private Rect _touchRect;
	/// <summary>
	/// Model rotation saved when a drag begins. Each drag frame adds to this saved rotation, so the
	/// turn never builds up from frame to frame.
	/// </summary>
	private Quaternion _objRot;
	
	private Vector3 _beginMousPos = new Vector3();	
	private Vector2[] _beginTouchPos = new Vector2[2];
	
	private bool _isBegin= false;
	private bool _isMoveStart;
	public UIInventory()
	{
		
	}
	
	public static UIInventory instance
	{
		get { return _instance; }
		set { _instance = value; }
	}

	public bool BUNDLE_SELLMODE
	{
		get { return _isBundleSell; }
		set { _isBundleSell = value; }
	}
	
	#region MonoBehaviour_functions
	void Awake()
	{
		_instance = this;
	}
	
	void Start()
	{
		_touchRect = new Rect(0,0,Screen.width*0.4f, Screen.height);
	}
	
	void OnEnable()
	{
		// Popups close and old widgets are destroyed first so nothing is shown twice.
		// InitUITabInfo must run before SetUIInvenItemList, because SetTabState and newIconInfoSet
		// read the arrays it fills.
		ClosePopup();
		ClearItems();
		
		InitUITabInfo();
		SetCharacter();
		SetUIEquipParts();
		SetUIInvenItemList();

		UpdateUIInvenCount();
		guardinRegisterResult.Close();
		blockObj.SetActive(false);
	}
	
	void OnDisable()
	{
		// Destroying the shared model makes playerData.gameObject compare equal to null under
		// Unity's rules, so SetCharacter creates a new one later.
		if(_charObj!= null)
			Destroy(this._charObj);
	}
	#endregion
	
	/// <summary>
	/// The first pass turns every tab off: child 0 (normal look) shown, child 1 (selected look)
	/// hidden. The second pass turns on only the tab equal to _tabStatusNum. If that index is out
	/// of range, every tab stays off.
	/// </summary>
	private void SetTabState()
	{
		for( int i = 0 ; i < _itemTabArray.Length ; i++ )
		{
			_itemTabArray[i].Set( false );
			_itemTabArray[i].transform.GetChild(0).gameObject.SetActive(true);
			_itemTabArray[i].transform.GetChild(1).gameObject.SetActive(false);
		}
		
		// 활성화
		for( int i = 0 ; i < _itemTabArray.Length ; i++ )
		{
			if( i == _tabStatusNum )
			{
				_itemTabArray[i].Set( true );
				_itemTabArray[i].transform.GetChild(0).gameObject.SetActive(false);
				_itemTabArray[i].transform.GetChild(1).gameObject.SetActive(true);
				break;
			}
		}
	}
	
	/// <summary>
	/// Shows "items / capacity". The count covers every item in the dictionary, equipped ones
	/// included. nAddCount raises only the shown capacity, for example 37 items with capacity 40
	/// and nAddCount 10 gives "37 / 50".
	/// </summary>
	public void UpdateUIInvenCount(int nAddCount = 0)
	{
		int itemCount = ObjectManager.instance.playerData.itemList.Count;
		int invenMax = ObjectManager.instance.playerData.MY_INVENTORY_COUNT;
		invenMax += nAddCount;
		string str = itemCount.ToString() + " / "  + invenMax.ToString();
		label_invenCount.text = str;
	}
	
	/// <summary>
	/// Rebuilds the grid for the current tab. It sets the tab visuals, clears that tab's
	/// new-marker, destroys old widgets, filters again, then spawns one widget per item in
	/// CurrentItemList.
	/// </summary>
	public void SetUIInvenItemList()
	{
		SetTabState();
		newIconInfoSet((VelveVio.INVEN_TAB_TYPE)_tabStatusNum, false);
		ClearUIInvenItems();
		
		CheckItemCategory();
		
		_uiPopupSort.OptionLoad();
		_uiPopupSort._CheckSortType();



		GameObject uiItemObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIInventoryItem") as GameObject;
		
		for (int i = 0 ; i < CurrentItemList.Count; i++)
		{
			GameObject obj = Instantiate(uiItemObj, Vector3.zero, Quaternion.identity) as GameObject;
			// The widget is parented first and then its local transform is reset, so it takes the
			// grid's position and scale.
			obj.transform.parent = itemListGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;			
			
			UIInventoryItem uiitem = obj.GetComponent<UIInventoryItem>();
			uiitem.SetItem(CurrentItemList[i]);
			// While the bundle sell page is open, items it already holds (matched by itemUID) get
			// their check mark again, so the selection still shows after the grid is rebuilt.
			if(_uiBundleSellPage.gameObject.activeSelf && _uiBundleSellPage.itemList.Find(s=>s.data.itemUID == CurrentItemList[i].itemUID)!=null) 
			{
				uiitem.checkObj.SetActive(true);
			}
			_uiitemList.Add (uiitem);
		}

		UpdateUIInvenCount();
		// The grid is laid out first, then the scroll view is moved back to its start.
		this.itemListGrid.Reposition();
		
		itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Rebuilds widgets from the CurrentItemList already held, with no new filtering and no bundle
	/// check marks. The sort options are loaded after the widgets are spawned.
	/// </summary>
	public void RefreshItemList()
	{
		ClearUIInvenItems();

		GameObject uiItemObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIInventoryItem") as GameObject;
		
		for (int i = 0 ; i < CurrentItemList.Count; i++)
		{
			GameObject obj = Instantiate(uiItemObj, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = itemListGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			
			UIInventoryItem uiitem = obj.GetComponent<UIInventoryItem>();
			uiitem.SetItem(CurrentItemList[i]);
			_uiitemList.Add (uiitem);
		}
		_uiPopupSort.OptionLoad();
		_uiPopupSort._CheckSortType();
		this.itemListGrid.Reposition();
		
		itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Resets the per-tab counters and the list, then reads every item once. Items whose maintype
	/// equals the selected tab go into CurrentItemList, whether equipped or not. Items of the five
	/// tab types add to their counter. maintype 0 is counted as the weapon tab.
	/// </summary>
	public void CheckItemCategory()
	{
		for(int i=0; i<DEF_TAB_COUNT; i++) _tabCount[i] = 0;
		
		CurrentItemList.Clear();
		// The list copies the dictionary values, so items come in the dictionary's enumeration
		// order.
		List<ItemData> all_list = ObjectManager.instance.playerData.itemList.Values.ToList();
		
		VelveVio.INVEN_TAB_TYPE type = (VelveVio.INVEN_TAB_TYPE)_tabStatusNum;
		
		for(int i=0; i<all_list.Count; i++)
		{
			// 현재 탭에 출력되는 아이템..
			if(all_list[i].maintype == type) 
			{
				CurrentItemList.Add (all_list[i]);
			}
			
			// 아이템의 갯수는 카운팅한다!
			if( all_list[i].maintype == 0 ) // Weapon
			{
				_tabCount[0]++;
			}
			else if( all_list[i].maintype == VelveVio.INVEN_TAB_TYPE.ARMOR )	// Armor
			{
				_tabCount[1]++;
			}
			else if( all_list[i].maintype == VelveVio.INVEN_TAB_TYPE.ACCESSORY )	// Accessory
			{
				_tabCount[2]++;
			}
			else if( all_list[i].maintype == VelveVio.INVEN_TAB_TYPE.GENERAL )	// General
			{
				_tabCount[3]++;
			}
			else if( all_list[i].maintype == VelveVio.INVEN_TAB_TYPE.COSTUME )	// Costume
			{
				_tabCount[4]++;
			}
		}
	}
	
	private void ClosePopup()
	{
		CloseItemInfo();
		itemInfoSource.gameObject.SetActive(false);
		_uiPopupSort.gameObject.SetActive(false);
		
		_uiPopupSell.gameObject.SetActive(false);
		_uiBundleSellPage.gameObject.SetActive(false);
		skill_info.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Expects every child of the grid to have a UIInventoryItem.
	/// </summary>
	public void UIClearSelect()
	{
		for (int i = 0; i < itemListGrid.transform.childCount; ++i)
		{
			itemListGrid.GetChild(i).GetComponent<UIInventoryItem>().ClearItem();
		}
	}
	
	void Update()
	{	
		CharacterRotate();
	}
	
	/// <summary>
	/// Touch and mouse drags turn the model about Y by (start x minus current x) divided by screen
	/// width, times 500 degrees. On a 1000-pixel-wide screen, dragging 100 px to the right gives
	/// -100/1000*500 = -50 degrees.
	/// </summary>
	void CharacterRotate()
	{
		int nTouchCount = Input.touchCount;
		Touch[] touch = Input.touches;
		// Only single-finger touches inside _touchRect are handled. Began saves the start point
		// and rotation, Moved applies the turn, and Ended stops the drag.
		if(nTouchCount == 1)
		{
			Vector2 a = touch[0].position;
			if(a.x>_touchRect.x && a.x<_touchRect.x+_touchRect.width &&
			   a.y>_touchRect.y && a.y<_touchRect.y+_touchRect.height   && _isBegin == false)
			{
				if(touch[0].phase == TouchPhase.Began) 
				{
					_beginTouchPos[0] = touch[0].position;
					_objRot = _charObj.transform.localRotation;
					_isMoveStart = true;
				}
				else if(touch[0].phase == TouchPhase.Moved)
				{
					if(_isMoveStart)
					{
						Vector2 pos = _beginTouchPos[0] - touch[0].position;
						pos.x /= Screen.width;
						pos.x *= 500;
						Vector3 v = _objRot.eulerAngles;
						v.y += pos.x;
						Quaternion tempRot = Quaternion.identity;
						tempRot.eulerAngles = v;
						_charObj.transform.localRotation = tempRot;	
					}
				}
				else if(touch[0].phase == TouchPhase.Ended) 
				{
					_isMoveStart = false;
				}
			}
		}
		
		// On every platform except Android, the mouse is also read with the same formula. Pressing
		// the button saves the start point, and holding it applies the turn while the cursor stays
		// inside the rect.
		if(Application.platform != RuntimePlatform.Android)
		{
			Vector3 pos = Input.mousePosition;
			
			if(pos.x>_touchRect.x && pos.x<_touchRect.x+_touchRect.width &&
			   pos.y>_touchRect.y && pos.y<_touchRect.y+_touchRect.height)
			{
				if(Input.GetMouseButtonDown(0))
				{
					_beginMousPos = pos;
					_objRot = _charObj.transform.localRotation;
				}
				else if(Input.GetMouseButton(0))
				{
					// Casting to Vector2 drops z, and only x is used.
					Vector2 v2 = (Vector2)(_beginMousPos - pos);
					v2.x /= Screen.width;
					v2.x *= 500;
					Vector3 v = _objRot.eulerAngles;
					v.y += v2.x;
					Quaternion tempRot = Quaternion.identity;
					tempRot.eulerAngles = v;					
					_charObj.transform.localRotation = tempRot;
				}
			}
		}
	}
	
	/// <summary>
	/// Tab arrays are rebuilt from the toggles under itemTab. The new-marker for each tab is the
	/// child named "new". The switch only turns markers on, for types found in UIGameMenu's
	/// invenNewIconList, and leaves the other markers in their current state.
	/// </summary>
	private void InitUITabInfo()
	{
		_tabStatusNum = 0;
		
		_itemTabArray = itemTab.GetComponentsInChildren<UIToggle>();
		_itemTabNum = new UILabel[ _itemTabArray.Length ];
		newIconArray = new GameObject[_itemTabArray.Length];
		for( int i = 0 ; i < _itemTabArray.Length ; i++ )
		{
			_itemTabNum[i] = _itemTabArray[i].transform.GetChild(2).GetComponent<UILabel>();
			newIconArray[i] = CommonUtil.FindChild(_itemTabArray[i].gameObject.transform,"new").gameObject;
			switch(i){
			case 0:
				if(UIGameMenu.instance.invenNewIconList.Contains(VelveVio.INVEN_TAB_TYPE.WEAPON)){
					newIconArray[i].SetActive(true);
				}
				break;
			case 1:
				if(UIGameMenu.instance.invenNewIconList.Contains(VelveVio.INVEN_TAB_TYPE.ARMOR)){
					newIconArray[i].SetActive(true);
				}
				break;
			case 2:
				if(UIGameMenu.instance.invenNewIconList.Contains(VelveVio.INVEN_TAB_TYPE.ACCESSORY)){
					newIconArray[i].SetActive(true);
				}
				break;
			case 3:
				if(UIGameMenu.instance.invenNewIconList.Contains(VelveVio.INVEN_TAB_TYPE.GENERAL)){
					newIconArray[i].SetActive(true);
				}
				break;
			case 4:
				if(UIGameMenu.instance.invenNewIconList.Contains(VelveVio.INVEN_TAB_TYPE.COSTUME)){
					newIconArray[i].SetActive(true);
				}
				break;
			}
		}
	}
	
	private void UpdateUITabCount()
	{
		for( int i = 0 ; i < this._itemTabArray.Length ; i++ )
		{
			_itemTabNum[i].text = this._tabCount[i].ToString();
		}
	}
	
	private void ClearItems()
	{
		CurrentItemList.Clear();
		
		ClearUIEquipParts();
		ClearUIInvenItems();
	}
	
	/// <summary>
	/// DestroyImmediate removes the slot widgets at once, so SetUIEquipParts in the same frame does
	/// not find them.
	/// </summary>
	private void ClearUIEquipParts()
	{	
		for (int i = 0 ; i < EquipSlots.Length; i++)
		{
			UIInventoryItem[] items = EquipSlots[i].GetComponentsInChildren<UIInventoryItem>();
			if (items == null) continue;
			for (int j = 0 ; j < items.Length; j++)
			{
				DestroyImmediate(items[j].gameObject);
			}			
		}
	}
	
	/// <summary>
	/// Widgets are destroyed at once rather than at the end of the frame, so the grid Reposition
	/// later in the same frame does not lay them out.
	/// </summary>
	private void ClearUIInvenItems()
	{	
		for (int i = 0 ; i < _uiitemList.Count; i++)
		{
			DestroyImmediate(_uiitemList[i].gameObject);
		}			
		
		_uiitemList.Clear();
	}
	
	/// <summary>
	/// Puts widgets only for equipped items (inventory 0) into EquipSlots[slotNum - 1], so slotNum
	/// 3 goes to EquipSlots[2]. It does not clear the slots itself, so callers run
	/// ClearUIEquipParts first. SetEquip is called only after all widgets exist.
	/// </summary>
	private void SetUIEquipParts()
	{
		int n = 0;
		
		Transform itemParent = null;
		
		GameObject uiItemObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIInventoryItem") as GameObject;
		List<UIInventoryItem> itemList = new List<UIInventoryItem>();
		_equipItemList.Clear();
		foreach(KeyValuePair<long, ItemData> pair in ObjectManager.instance.playerData.itemList)
		{
			// 0이면 장비, 그 이외는 인벤토리이다
			if(pair.Value.inventory != 0)
			{
				continue;
			}
			
			n = pair.Value.slotNum - 1;
			
			itemParent = EquipSlots[n];
			
			GameObject obj = Instantiate(uiItemObj, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = itemParent;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;			
			
			UIInventoryItem uiitem = obj.GetComponent<UIInventoryItem>();
			uiitem.SetItem(pair.Value);
			itemList.Add(uiitem);
			_equipItemList.Add(uiitem);
		}

		for(int i =0 ; i < itemList.Count ; i++){
			itemList[i].SetEquip();
		} 
	}
	
	/// <summary>
	/// If the player has no model, the first table row matching class and race gives the path. If
	/// no row matches, the empty path is still passed to MakeGameObject. The model is then placed
	/// under characterPos with a fixed -20° yaw and -1.5° roll.
	/// </summary>
	public void SetCharacter()
	{
		if(_charObj != null)
		{
			DestroyImmediate(this._charObj);
		}
		PlayerData playerData = ObjectManager.instance.playerData;
		if(playerData.gameObject == null)
		{
			string path = string.Empty;
			LantaRex.XML_Char_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Char_Table>();
			for(int i=0; i <table.character.Count; i++)
			{
				if (table.character[i].class_type == playerData.charType.byClass &&
					table.character[i].race == playerData.charType.byRace)
				{
					path = table.character[i].path;
					break;
				}
			}			
			playerData.MakeGameObject(path);
		}
		_charObj = playerData.gameObject;
		_charObj.transform.parent = characterPos;
		_charObj.transform.localPosition = Vector3.zero;
		_charObj.transform.localRotation = Quaternion.Euler(0, -20, -1.5f);
		_charObj.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// In bundle sell mode, equipped items are refused with warning 6302. Otherwise the item's info
	/// page opens.
	/// </summary>
	public void ClickItem(UIInventoryItem ui_item)
	{
		if(BUNDLE_SELLMODE)
		{
			//장착아이템이면 리턴
			if(ui_item.data.inventory == 0)
			{
				CommonUtil.OpenWarningMsg(6302);
				return;
			}
			_uiBundleSellPage.SelectItem(ui_item);
		}
		else
			OpenItemInfo(ui_item.data);
	}

	public void SetBottom(bool bvalue)
	{
		_goBottom.SetActive(bvalue);
	}

	public void OpenSellItemPopup(ItemData data)
	{
		_uiPopupSell.Open(data);
	}

	public void OpenBundelSellPopup()
	{
		BUNDLE_SELLMODE = true;
		_uiBundleSellPage.OpenSell();
		SetBottom(false);
	}

	/// <summary>
	/// The tab object's name must be its integer index, because int.Parse throws on any other name.
	/// Clicking the tab already selected does nothing. After the rebuild, the bundle sell page is
	/// closed.
	/// </summary>
	public void ClickTab(GameObject obj)
	{
		if(TutorialManager.instance != null)
		{
			CommonUtil.SendMSG("OnRecvClickItemTab");
		}

		int num = int.Parse(obj.name);
		if(num == _tabStatusNum) return;
		_tabStatusNum = num;
		SetUIInvenItemList();
		_uiBundleSellPage.ClickClose();
	}
	
	/// <summary>
	/// Auto-equip. Candidates are all non-GENERAL items whose userclass is 5 or the player's class.
	/// In each slotType, an item is dropped if another candidate has a higher BattlePoint, so ties
	/// all survive: helmets with 100, 150 and 150 leave both 150s.
	/// </summary>
	private void CheckEquipParts() 
	{	
		List<ItemData> itemList = ObjectManager.instance.playerData.itemList.Values.ToList();
		
		for(int i = itemList.Count-1 ; i >= 0 ; --i)
		{
			if (itemList[i].maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
			{
				itemList.RemoveAt(i);
			}
			else
			{
				if( itemList[i].userclass == 5 ) continue;
				
				if(ObjectManager.instance.playerData.charType.byClass != itemList[i].userclass)
				{
					itemList.RemoveAt(i); 
				}
			}
		}		
		
		List<ItemData> EquipItemList = itemList.ToList();
		for(int i = itemList.Count-1 ; i >= 0 ; --i)
		{
			for(int j = EquipItemList.Count-1 ; j >= 0 ; --j)
			{
				if (itemList[i].slotType	== EquipItemList[j].slotType	&& 
				    itemList[i].itemUID		!= EquipItemList[j].itemUID		&&
				    itemList[i].BattlePoint > EquipItemList[j].BattlePoint)
				{
					EquipItemList.RemoveAt(j);
				}
			}
		}
		
		//귀걸이와 반지는 슬롯이 두개이니깐 귀걸이나 반지 포인트가 높고 이퀴 포인트도 높으면 한쪽만 장착해버리니깐 수정한다
		ItemData item1 = null;
		ItemData item2 = null;

		ItemData EAR =  EquipItemList.Find(s=>s.slotType == VelveVio.ITEM_EQUIP_SLOT.EARRING1);
		ItemData RING = EquipItemList.Find(s=>s.slotType == VelveVio.ITEM_EQUIP_SLOT.RING1);
		
		if(EAR != null || RING != null )
		{
			for(int i = 0 ; i < itemList.Count ; i++)
			{
				if(EAR!=null && EAR.itemUID!= itemList[i].itemUID
				   && itemList[i].slotType == VelveVio.ITEM_EQUIP_SLOT.EARRING1)
				{
					if(item1 == null)
					{
						item1 = itemList[i];
					}
					else if(item1.BattlePoint  < itemList[i].BattlePoint)
					{
						item1 = itemList[i];
					}
				}
				
				if(RING!=null && RING.itemUID!= itemList[i].itemUID 
				   && itemList[i].slotType == VelveVio.ITEM_EQUIP_SLOT.RING1)
				{
					if(item2 == null)
					{
						item2 = itemList[i];
					}
					else if(item2.BattlePoint  < itemList[i].BattlePoint)
					{
						item2 = itemList[i];
					}
				}
			}
		}

		if(item1 != null) EquipItemList.Add(item1);
		if(item2 != null) EquipItemList.Add(item2);
		
		ushort earring = 0;
		ushort ring = 0;
		
		// Equipped picks are only counted. Each earring or ring from the bag is sent to slotType
		// plus the count so far. If an equipped earring comes earlier in the list, a bag earring
		// after it goes to EARRING1 + 1.
		for (int i = 0 ; i < EquipItemList.Count; i++)
		{
			if(EquipItemList[i].inventory == 0)
			{
				if (EquipItemList[i].slotType	== VelveVio.ITEM_EQUIP_SLOT.EARRING1)	earring++;
				if (EquipItemList[i].slotType	== VelveVio.ITEM_EQUIP_SLOT.RING1)	ring++;
				continue;
			}
			
			ushort equip_slot = (ushort)EquipItemList[i].slotType;
			if (EquipItemList[i].slotType	== VelveVio.ITEM_EQUIP_SLOT.EARRING1)
			{
				equip_slot += earring;
				Network_Send.Instance.C2G_ITEM_Packet(5,EquipItemList[i].inventory, EquipItemList[i].slotNum, 0, equip_slot);
				earring++;
			}
			else if(EquipItemList[i].slotType	== VelveVio.ITEM_EQUIP_SLOT.RING1)
			{
				equip_slot += ring;
				Network_Send.Instance.C2G_ITEM_Packet(5,EquipItemList[i].inventory, EquipItemList[i].slotNum, 0, equip_slot);
				ring++;
			}
			else
			{
				Network_Send.Instance.C2G_ITEM_Packet(5,EquipItemList[i].inventory, EquipItemList[i].slotNum, 0, equip_slot);
			}
		}
	}
	
	public void ClickAutoEquip()
	{
		CheckEquipParts();
	}
	
	public void ClickSort()
	{
		_uiPopupSort.OnOpen();
	}
	
	/// <summary>
	/// At capacity, warning 5005 is shown. Otherwise a price dialog opens and calls
	/// Check_InvenExtend on this object when confirmed.
	/// </summary>
	public void ClickExtend()
	{
		string count = StarGateManager.instance.gameData.inventory_expand_count.ToString();
		string price = "x "+StarGateManager.instance.gameData.inventory_expand_price.ToString();
		if(ObjectManager.instance.playerData.MY_INVENTORY_COUNT >= StarGateManager.instance.gameData.inventory_max_num)
		{
			CommonUtil.OpenWarningMsg(5005);
			return;
		}
		UIMessageBox_Money.Open(0, CommonUtil.GetSystemStr(20005, count), price, "Check_InvenExtend", this.gameObject);
	}
	
	public void OpenBundleSell()
	{
		_uiBundleSellPage.OpenSell();
	}
	
	
	
	
	/// <summary>
	/// Checks the capacity again and compares the price with the red diamond balance. If the
	/// balance is short, a dialog leads to GotoStore. If not, the expand packet is sent, and the
	/// local capacity is not changed here.
	/// </summary>
	public void Check_InvenExtend()
	{
		int max = StarGateManager.instance.gameData.inventory_max_num;
		ulong price = (ulong)StarGateManager.instance.gameData.inventory_expand_price;
		ulong current = 0;
		current = ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED);
		
		if(ObjectManager.instance.playerData.MY_INVENTORY_COUNT < max)
		{
			if(price > current)
			{
				string tips = CommonUtil.GetSystemStr(20006, null);
				UIMessageBox_TwoButton.Open(tips, "GotoStore", this.gameObject, UIMessageBox_TwoButton.TwoButtonType.OK);
			}
			else
			{
				Network_Send.Instance.C2G_INVENSLOT_EXTEND_Packet(StarGateManager.instance.gameData.inventory_expand_count);
			}
		}
	}
	
	public void GotoStore()
	{
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);
	}
	
	// 정보 창을 열어 연결해준다
	public void OpenItemInfoSource(UIInventoryItem ui_item)
	{
		itemInfoSource.gameObject.SetActive(true);
		itemInfoSource.SetInfo(ui_item.data);
	}
	
	public void OpenItemInfo(ItemData data)
	{
		if(TutorialManager.instance != null)
			CommonUtil.SendMSG("OnRecvOpenItemInfo");

		itemInfoPage.gameObject.SetActive(true);

		itemInfoPage.SetInfo(data);
	}
	
	public void CloseItemInfo()
	{
		itemInfoPage.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Slot widgets are rebuilt before the grid, then the battle point display is updated.
	/// </summary>
	public void RefrestUIEquip()
	{
		ClearUIEquipParts();
		SetUIEquipParts();
		SetUIInvenItemList();
		_uiStatus.UIUpdateBattlPoint();
	}
	
	/// <summary>
	/// Updates the first grid widget with the same itemUID. For an equipped item, slot widgets are
	/// matched by equipNum: 0 for maintype 0, otherwise the slotType as an int. The widget's list
	/// index is passed along.
	/// </summary>
	public void ChangeItemData(ItemData data)
	{
		// 아이템 갱신
		for (int i = 0 ; i < _uiitemList.Count; ++i)
		{
			if(_uiitemList[i].data.itemUID == data.itemUID)
			{
				_uiitemList[i].SetItem(data);
				break;
			}
		}
		
		if (data.inventory == 0)
		{
			//장착아이템 갱신
			for (int i = 0 ; i < _equipItemList.Count; ++i)
			{
				UIInventoryItem itemInfo = _equipItemList[i];
				if (data.maintype == 0)
				{
					if (itemInfo.equipNum == 0)
					{
						itemInfo.SetItem(data, i);
					}
				}
				else
				{
					int slotType = (int)data.slotType;
					if (itemInfo.equipNum == slotType)
					{
						itemInfo.SetItem(data, i);
					}
				}
			}
		}
	}
	
	public void RemoveItemData()
	{
		SetUIInvenItemList();
		// Turns the grid component back on after the full rebuild.
		this.itemListGrid.enabled = true;
	}
	
	public void ClickBackBtn()
	{
		UIGameMenu.instance.Goto_BackMenu();
	}
	
	public void OnClose()
	{
		UIGameMenu.instance.Close_Window();
	}
	
	#region Tutorial_Methods
	/// <summary>
	/// Counts items whose slotType is the given value or the next enum value after it.
	/// </summary>
	private int CheckCountItemList(List<ItemData> itemList, VelveVio.ITEM_EQUIP_SLOT slotype)
	{		
		int count = 0;
		
		for (int i = 0; i < itemList.Count; i++)
		{
			if (itemList[i].slotType == slotype)
			{
				count++;
			}
			else if(itemList[i].slotType == slotype + 1 )
			{
				count++;
			}
		}
		
		return count;
	}	
	#endregion
	bool _isBundleSell;
	/// <summary>
	/// Indexed by slotNum - 1 in SetUIEquipParts.
	/// </summary>
	public Transform[] EquipSlots;
	public GameObject blockObj;
	Coroutine currRoutine = null;
	public UIInventoryGuardianRegisterResult guardinRegisterResult;
	/// <summary>
	/// Stopping by name ends every running "BundleDelay" on this object. The block then lasts 1.5
	/// seconds from the latest call.
	/// </summary>
	public void StartBundleDelay()
	{
		//한번 비운다
		if (currRoutine != null)
		{
			StopCoroutine("BundleDelay");
		}
		currRoutine = StartCoroutine("BundleDelay");
	}
	IEnumerator BundleDelay()
	{
		blockObj.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		blockObj.SetActive(false);
	}

	/// <summary>
	/// Moves the shared "UI_Tab_EFF" effect to the tab and gives its two children fixed offsets and
	/// scales. Turning it off and on again restarts it.
	/// </summary>
	public void BtnEffectTab(GameObject obj)
	{
		GameObject eff = UIGameMenu.instance.uiEffectList.Find(s=>s.name == "UI_Tab_EFF");
		if(eff != null)
		{
			eff.transform.position = obj.transform.position;
			eff.transform.GetChild(0).transform.localPosition = new Vector3(0,45,0);
			eff.transform.GetChild(0).transform.localScale = new Vector3(0.35f,1f,1f);
			eff.transform.GetChild(1).transform.localPosition = new Vector3(0,9,0);
			eff.transform.GetChild(1).transform.localScale = new Vector3(0.5f,1f,0.5f);
			eff.SetActive(false);
			eff.SetActive(true);
		}
	}

	/// <summary>
	/// When check is false, the type is also removed from UIGameMenu's shared list, so
	/// InitUITabInfo leaves that marker as it is on the next enable. The length checks cover tabs
	/// with fewer toggles than the five types.
	/// </summary>
	public void newIconInfoSet(VelveVio.INVEN_TAB_TYPE type,bool check)
	{
		if(check == false && UIGameMenu.instance.invenNewIconList.Contains(type))
		{
			UIGameMenu.instance.invenNewIconList.Remove(type);
		}
		switch(type){
		case VelveVio.INVEN_TAB_TYPE.WEAPON:
			if(newIconArray.Length > 0){
				newIconArray[0].SetActive(check);
			}
			break;
		case VelveVio.INVEN_TAB_TYPE.ARMOR:
			if(newIconArray.Length > 1){
				newIconArray[1].SetActive(check);
			}
			break;
		case VelveVio.INVEN_TAB_TYPE.ACCESSORY:
			if(newIconArray.Length > 2){
				newIconArray[2].SetActive(check);
			}
			break;
		case VelveVio.INVEN_TAB_TYPE.GENERAL:
			if(newIconArray.Length > 3){
				newIconArray[3].SetActive(check);
			}
			break;
		case VelveVio.INVEN_TAB_TYPE.COSTUME:
			if(newIconArray.Length > 4){
				newIconArray[4].SetActive(check);
			}
			break;
		}

	}
	public void OpenGuardianResult(VelveVio.GuardianData data)
	{
		guardinRegisterResult.OpenResult(data);
	}
}

/*
 * Runs the world map window, which other code reaches through the static instance set in Awake.
 * The selection in SelectMapinfo drives everything: ClickMap, the arrow buttons and the tabs
 * change or clear it, then call SettingMap. SettingMap picks an E_MAPSTATE view from the map type
 * and asks SetList to rebuild the portal, NPC and monster items and their map points. It then
 * calls ClickMapTabInfo to show the portal list. List items wait under hideObj and move into
 * areaListBox only while their tab is active, and one shared point item, currPointItem, marks the
 * clicked entry.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LantaRex;

public class UIWorldMap : MonoBehaviour
{
    private static UIWorldMap _instance = null;
    public static UIWorldMap instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    // 월드맵 상태(월드맵->에피->지역) 값setter용.
    public enum E_MAPSTATE
    {
        WORLD,
        EPISODE,
        AREA,
        INSTANCE
    }

    // 리스트 출력 상태 값setter용.
    private enum E_LIST_TYPE
    {
        E_PORTAL,
        E_NPC,
        E_MONSTER
    }

    // 여러가지 상태 값들.
    private int mapID = 1;
    /// <summary>
    /// View state that SettingMap derives from the selected map's type; SetList and the top tab
    /// labels depend on it.
    /// </summary>
    private E_MAPSTATE _mapState = E_MAPSTATE.WORLD;
    /// <summary>
    /// Currently shown list tab. Its int value indexes mapInfoTabArray, so the enum order must
    /// match the tab array.
    /// </summary>
    private E_LIST_TYPE _listType = E_LIST_TYPE.E_PORTAL;

    // 월드맵 상단에 나오는 텍스트.
    public GameObject[] WorldTabArray = new GameObject[3];
    // 지역별 맵, 월드맵 변경, 월드맵 정보 요소.
    public GameObject worldMap;
    public GameObject areaMap;
    public GameObject arrowBtns;
    public GameObject monsterPoint;
    public UIGrid areaListBox;
    [NonSerialized]
    public XML_Map SelectMapinfo;
    public GameObject hideObj;
    /// <summary>
    /// Respawn entries of the selected map, or null when the respawn table has no entry for it.
    /// </summary>
    private List<XML_Respawn_Npc> respNpc;
    public UITabBase[] mapInfoTabArray = new UITabBase[3];

    // 왼쪽에 있는 포탈, NPC, 몬스터 정보.
    public List<UIAreaItem> portalList = new List<UIAreaItem>();
    public List<UIAreaItem> npcList = new List<UIAreaItem>();
    public List<UIAreaItem> monsterList = new List<UIAreaItem>();

    // 현재 포인트 표시된 아이템.
    public UIWorldMapPointItem currPointItem;
    // 현재 클릭 표시된 요소.
    [NonSerialized]
    public UIAreaItem ClickItem;

    /// <summary>
    /// Label objects under the Area01 child, named by map index; Awake fills their text from the
    /// map table.
    /// </summary>
    public List<GameObject> worldmapObjs = new List<GameObject>();

    private void Awake()
    {
        _instance = this;

        // The point item is created once here and reused for every clicked entry; it is parked
        // under hideObj while not shown.
        GameObject pointObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIWorldMapPointItem") as GameObject;
        GameObject inst_pointObj = (GameObject)Instantiate(pointObj);
        inst_pointObj.transform.parent = hideObj.transform; // 1) pointObj 의 부모로 정해준 후
        inst_pointObj.transform.localRotation = Quaternion.identity; // 2) 회전 초기화
        inst_pointObj.transform.localScale = Vector3.one;            // 3) 스케일 초기화
        inst_pointObj.transform.localPosition = Vector3.one;     // 4) 위치 초기화
        currPointItem = inst_pointObj.GetComponent<UIWorldMapPointItem>();

        XML_Map_Table mapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        Transform parent = CommonUtil.FindChild(gameObject.transform, "Area01");
        for (int i = 0; i < parent.childCount; i++)
        {
            worldmapObjs.Add(parent.GetChild(i).gameObject);
        }
        for (int i = 0; i < worldmapObjs.Count; i++)
        {
            // Each child name must parse as an integer, or int.Parse throws and Awake stops; names
            // with no table row keep their label text.
            int mapIndex = int.Parse(worldmapObjs[i].name);
            XML_Map mapInfo = mapTable.smap.Find(s => s.index == mapIndex);
            if (mapInfo != null)
                worldmapObjs[i].GetComponent<UILabel>().text = mapInfo.name;
        }
    }
    void OnEnable()
    {
        // Opening before the object manager or the player exists leaves the previous selection on
        // screen.
        if (ObjectManager.isInstance == false)
            return;

        if (ObjectManager.instance.playerData == null)
            return;

        mapID = ObjectManager.instance.playerData.nMapID;
        // Each opening jumps back to the player's current map.
        ClickMap(mapID.ToString());
    }
    
    // 최상단 월드맵 탭을 클릭했을 때.
    public void ClickWorldMap()
    {
        if (SelectMapinfo != null)
        {
            // While an instance map is selected, the world tab does nothing.
            if (SelectMapinfo.type == "instance")
                return;
        }
        SelectMapinfo = null;
        SettingMap();
    }

    public void ClickEpisodeMap()
    {
        // Outdoor maps stay as they are. For any other type the selection is cleared, which shows
        // the world map.
        if (SelectMapinfo.type == "outdoor")
            return;
        SelectMapinfo = null;
        SettingMap();
    }

    // 특정 맵을 클릭했을 때. 클릭하면 해당 요소를 가져와서 SelectMapinfo에 대입.
    public void ClickMap(string mapNum)
    {
        // 맵 번호로 테이블 찾기.
        int mapNubmer = int.Parse(mapNum);
        XML_Map_Table mapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        // If the map index is not in the table, a warning is shown and the current selection stays.
        XML_Map newMapinfo = mapTable.smap.Find(s => s.index == mapNubmer);
        if (newMapinfo == null)
        {
            CommonUtil.OpenWarningMsg(6101);
            return;
        }
        SelectMapinfo = newMapinfo;
        // Cleared first, so a map with no respawn entry shows no NPCs or monsters; only the first
        // entry for the map is used.
        respNpc = null;
        XML_Respawn_Table xml_Respawn_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Respawn_Table>() as XML_Respawn_Table;
        for (int i = 0; i < xml_Respawn_Table.respawn.Count; i++)
        {
            if (xml_Respawn_Table.respawn[i].map == SelectMapinfo.index)
            {
                respNpc = xml_Respawn_Table.respawn[i].resp;
                break;
            }
        }
        // Moves the shared point item off the area's point parent before the map is rebuilt.
        currPointItem.transform.parent = hideObj.transform; // 1) pointObj 의 부모로 정해준 후
        SettingMap();
    }

    #region 몬스터 포인트 버튼
    public void ClickMonsterPoint(GameObject obj)
    {
        // The clicked button's name must be a map point index.
        int num = int.Parse(obj.name);
        SetMonsterPoint(num);
    }
    public void SetMonsterPoint(int num)
    {
        XML_MapPoint_Table mapPointTable = MonoSingleton<TableManager>.instance.GetTable<XML_MapPoint_Table>() as XML_MapPoint_Table;
        // Only the point's x and z are used below; y does not affect the screen position.
        XML_MapPoint selMap = mapPointTable.tel.Find(m => m.index == num);

        Vector3 targetPos = new Vector3(selMap.x, selMap.y, selMap.z);

        // The world position is shifted by a fixed origin and turned into the world map's
        // isometric layout. For x 800 and z 248.5 the shifted point is (10, 10), giving screen x
        // -(12 - 12) = 0 and y -(12 + 12) = -24.
        Vector3 originPos = targetPos;
        originPos.x = originPos.x - 790;
        originPos.z = originPos.z - 238.5f;

        Vector3 orignToIso = Vector3.zero;
        float worldMapScale = 1.2f;
        orignToIso.x = (originPos.x * worldMapScale - originPos.z * worldMapScale) * -1;
        orignToIso.y = (originPos.x * worldMapScale + originPos.z * worldMapScale) * -1;
        monsterPoint.transform.localPosition = orignToIso;
    }
    #endregion
    

    /// <summary>
    /// 포탈, NPC, 몬스터 리스트 설정 ( Border상 열었을 때에만 ).
    /// </summary>
    private void SetList()
    {
        if (ObjectManager.isInstance == false)
            return;

        if (ObjectManager.instance.playerData == null)
            return;

        // Previous items are destroyed even in the world state, so the world view ends with all
        // three lists empty.
        for (int i = 0; i < portalList.Count; i++)
            DestroyImmediate(portalList[i].gameObject);
        portalList.Clear();
        for (int i = 0; i < npcList.Count; i++)
            DestroyImmediate(npcList[i].gameObject);
        npcList.Clear();
        for (int i = 0; i < monsterList.Count; i++)
            DestroyImmediate(monsterList[i].gameObject);
        monsterList.Clear();

        // 아이템 리스트에 뿌려줄 프리팹을 불러옴.
        GameObject itemObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIAreaItem") as GameObject;
        GameObject findItem = null;
        // The world view has no area lists or points, so nothing is built for it.
        if (_mapState == E_MAPSTATE.WORLD)
            return;

        // 월드맵의 위치 정보를 담고 잇음.
        UIWorldMapArea area = areaMap.GetComponent<UIWorldMapArea>();
        // 맵에 표시해 줄 요소들임.
        GameObject pointObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIWorldMapPointItem") as GameObject;

        // 몬스터 or NPC 설정. 
        if (respNpc != null)
        {
            XML_Npc_Table xml_Npc_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
            for (int i = 0; i < respNpc.Count; i++)
            {
                // Entries with area_num 99, and NPC indices missing from the NPC table, are left
                // out of both the lists and the map.
                if (respNpc[i].area_num == 99)
                    continue;
                XML_Npc npcData = xml_Npc_Table.npc.Find(s => s.index == respNpc[i].npc);
                if (npcData == null)
                    continue;

                // New items start under hideObj, and ClickMapTabInfo moves them into the visible
                // grid.
                findItem = Instantiate(itemObj, Vector3.zero, Quaternion.identity) as GameObject;
                findItem.transform.parent = hideObj.transform;
                findItem.transform.localScale = Vector3.one;
                findItem.transform.localPosition = Vector3.zero;
                UIAreaItem item = findItem.GetComponent<UIAreaItem>();
                item.SetData(respNpc[i]);
                if (npcData.hclass == "monster")
                {
                    // 중보적인 코드가 나오지 않도록 추가.
                    UIAreaItem monster = monsterList.Find(s => s._npcID == npcData.index);
                    // Only the first respawn entry per monster index is kept; later entries for
                    // the same monster are destroyed right away.
                    if (monster == null)
                        monsterList.Add(item);
                    else
                        DestroyImmediate(findItem);
                }
                else if (npcData.hclass == "npc")
                    npcList.Add(item);


                // 포인트 표시될 요소를 생성함.
                if (npcData.hclass != "npc")
                    continue;

                // Only entries of class npc reach this point and get a map point. Entries of any
                // other class that is not monster appear in no list.
                GameObject item_pointObj = Instantiate(pointObj) as GameObject;
                item_pointObj.transform.parent = area.npcPointParent;
                item_pointObj.transform.localRotation = Quaternion.identity;
                item_pointObj.transform.localScale = Vector3.one;
                item_pointObj.GetComponent<UIWorldMapPointItem>().SetData(respNpc[i].npc);
                // A rectangle is marked at its center scaled by 0.1, so left 100 and right 300
                // give x (100 + 100) * 0.1 = 20, and y follows the same way from bottom and top.
                // Other resp_type values leave the point where it was instantiated.
                if (respNpc[i].resp_type == "respt_rectangle")
                {                    
                    item_pointObj.transform.localPosition =
                        area.GetCurrPos(((respNpc[i].left + ((respNpc[i].right - respNpc[i].left) / 2)) * 0.1f), ((respNpc[i].bottom + ((respNpc[i].top - respNpc[i].bottom) / 2) ) * 0.1f));
                }
                else if (respNpc[i].resp_type == "respt_circle")
                {
                    item_pointObj.transform.localPosition =
                        area.GetCurrPos((respNpc[i].circle_pos_x * 0.1f), (respNpc[i].circle_pos_y * 0.1f));
                }
            }
            // 리스트 셋팅 끝.
        }

        // 포탈 설정. 
        XML_Portal_Table xml_Portal_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Portal_Table>() as XML_Portal_Table;
        // Only the first portal_info block of the map's portal row is listed.
        XML_Portal portalTable = xml_Portal_Table.portal.Find(s => s.map == SelectMapinfo.index);
        if (portalTable != null)
        {
            for (int i = 0; i < portalTable.portal_info[0].portal_data.Count; i++)
            {
                XML_Portal_Data portalTableData = portalTable.portal_info[0].portal_data[i];
                if (portalTableData == null)
                    continue;
                findItem = Instantiate(itemObj, Vector3.zero, Quaternion.identity) as GameObject;
                // Portal items go straight into the grid, while the other item types wait under
                // hideObj.
                findItem.transform.parent = areaListBox.transform;
                findItem.transform.localScale = Vector3.one;
                findItem.transform.localPosition = Vector3.zero;
                UIAreaItem item = findItem.GetComponent<UIAreaItem>();
                item.SetPortal(portalTableData);
                portalList.Add(item);

                // 포인트 표시될 요소를 생성함.
                GameObject item_pointObj = Instantiate(pointObj) as GameObject;
                item_pointObj.transform.parent = area.npcPointParent;
                item_pointObj.transform.localRotation = Quaternion.identity;
                item_pointObj.transform.localScale = Vector3.one;
                item_pointObj.GetComponent<UIWorldMapPointItem>().SetPortal(portalTableData);
                // Portal positions are passed as stored, without the 0.1 scaling used for respawn
                // areas.
                item_pointObj.transform.localPosition = area.GetCurrPos(portalTableData.pos_x, portalTableData.pos_z);
            }
            // 리스트 셋팅 끝.
        }
        // 포탈 설정 끝.

        // 모두 구성된 리스트를 정렬해줌.
        ArrangeList();
    }

    #region 클릭 이벤트 위치 셋팅.
    // 선택한 요소의 포인트가 표시될 위치 셋팅.
    public void SetclickPoint(XML_Respawn_Npc respNpcData)
    {
		if(respNpcData==null){
			return;
		}
		
        UIWorldMapArea area = areaMap.GetComponent<UIWorldMapArea>();

        // The shared point item is shown again after ClickMapTabInfo hid it, then moved under the
        // area's point parent.
        if(currPointItem)
            currPointItem.gameObject.SetActive(true);

        currPointItem.transform.parent = area.npcPointParent; // 1) pointObj 의 부모로 정해준 후
        currPointItem.SetData(respNpcData.npc);

        // Same center rule as in SetList, so the point lands on the clicked entry's area center.
        if (respNpcData.resp_type == "respt_rectangle")
        {
            currPointItem.transform.localPosition =
                area.GetCurrPos(((respNpcData.left + ((respNpcData.right - respNpcData.left) / 2)) * 0.1f), ((respNpcData.bottom + ((respNpcData.top - respNpcData.bottom) / 2)) * 0.1f));
        }
        else if (respNpcData.resp_type == "respt_circle")
        {
            currPointItem.transform.localPosition =
                area.GetCurrPos((respNpcData.circle_pos_x * 0.1f), (respNpcData.circle_pos_y * 0.1f));
        }
    }
    #endregion

    #region 각 버튼 이벤트 핸들러
    // 맵을 재구성 해주는 함수.
    public void SettingMap()
    {  // 현재 상태(맵이 월드맵이면 어떻게 해야함, 에피소드면 어떻게 해야함...)에 따라 
        // Both views are hidden and the area's point objects are removed before SetList creates
        // new ones for the selected map.
        worldMap.SetActive(false);
        areaMap.SetActive(false);
        areaMap.GetComponent<UIWorldMapArea>().DestroyNpcObj();
        if (SelectMapinfo != null)
        {
            // Map types other than outdoor, town and instance leave _mapState as the previous
            // selection set it.
            if(SelectMapinfo.type == "outdoor")
                _mapState = E_MAPSTATE.EPISODE;
            else if (SelectMapinfo.type == "town")
                _mapState = E_MAPSTATE.AREA;
            else if (SelectMapinfo.type == "instance")
                _mapState = E_MAPSTATE.INSTANCE;

            areaMap.SetActive(true);
            areaMap.GetComponent<UIWorldMapArea>().SetMap();
        }
        else
        {
            _mapState = E_MAPSTATE.WORLD;
            worldMap.SetActive(true);
        }

        SetList();

        // Every rebuild ends on the portal tab.
        ClickMapTabInfo("0");

        // 상단에 월드맵, 에피소드, 지역
        //월드맵 라벨
        WorldTabArray[0].GetComponent<UILabel>().text = "월드맵";

        // Tab 0 always starts as the world map label; the instance view then replaces it with the
        // map name and hides the others.
        switch (_mapState)
        {
            case E_MAPSTATE.WORLD:
                for (int i = 1; i < WorldTabArray.Length; i++)
                    WorldTabArray[i].SetActive(false);
                arrowBtns.SetActive(false);
                break;
            case E_MAPSTATE.EPISODE:
                WorldTabArray[1].SetActive(true);
                WorldTabArray[1].GetComponent<UILabel>().text = SelectMapinfo.name;
                WorldTabArray[2].SetActive(false);
                arrowBtns.SetActive(true);
                break;
            case E_MAPSTATE.AREA:
                WorldTabArray[1].SetActive(true);
                // Town maps show a fixed episode label rather than a name from the table.
                WorldTabArray[1].GetComponent<UILabel>().text = "Episode01";
                WorldTabArray[2].SetActive(true);
                WorldTabArray[2].GetComponent<UILabel>().text = SelectMapinfo.name;
                arrowBtns.SetActive(true);
                break;
            case E_MAPSTATE.INSTANCE:
                for (int i = 1; i < WorldTabArray.Length; i++)
                    WorldTabArray[i].SetActive(false);
                WorldTabArray[0].GetComponent<UILabel>().text = SelectMapinfo.name;
                arrowBtns.SetActive(false);
                break;
        }
    }
    #region 리스트 탭을 클릭했을 때.
    /// <summary>
    /// 특정 버튼 클릭 이벤트 핸들러를 통해 인자값이 넘어옴
    /// 인자값은 Type형태여서 그것에 따른 분기가 이루어짐
    /// string num의 경우 이미 게임내 개발당시 미리 정해져있어야함.
    /// enum값의 경우 왜 넘어온것인지만 확인하면됨.
    /// </summary>
    public void ClickMapTabInfo(string num)
    {
        int index;

        // 외부에서 들어오는 탭 이벤트와 스크립트 내부에서 호출하는 이벤트를 구분함.
        if (num == null)
        {
            // With no argument, the portal tab is checked without touching the previously checked
            // tab.
            mapInfoTabArray[0].CheckTab();
            index = (int)E_LIST_TYPE.E_PORTAL;
            _listType = E_LIST_TYPE.E_PORTAL;
        }
        else
        {
            index = int.Parse(num);
            // CheckTab is called on the old tab before the new one; num must be 0 to 2, or the
            // array lookup fails.
            mapInfoTabArray[(int)_listType].CheckTab();
            _listType = (E_LIST_TYPE)index;
            mapInfoTabArray[(int)_listType].CheckTab();
        }

        // 버튼 이벤트 핸들러(탭스크립트)에 의해 정해진 값은 게임내 Muber이며
        // 해당값에 따른 몬스터나, 포탈이나, 처리 후 시작위치로 이동하는게 목적
        if (ClickItem)
            if (ClickItem.ActiveSpr.gameObject.activeSelf)
                ClickItem.ActiveSpr.gameObject.SetActive(false);

        // After the last clicked item's highlight is turned off, the grid is emptied. The child
        // count is read once and child 0 is taken each time, because moving a child out shifts the
        // next one to index 0.
        for (int i = areaListBox.transform.childCount, k = 0; k < i; ++k)
        {
            areaListBox.GetChild(0).transform.parent = hideObj.transform;
        }
        // The shared point stays hidden until an entry of the new list is clicked.
        if (currPointItem)
            currPointItem.gameObject.SetActive(false);

        switch ((E_LIST_TYPE)index)
        {
            case E_LIST_TYPE.E_PORTAL:
                for (int i = 0; i < portalList.Count; i++)
                    portalList[i].transform.parent = areaListBox.transform;
                break;
            case E_LIST_TYPE.E_NPC:
                for (int i = 0; i < npcList.Count; i++)
                    npcList[i].transform.parent = areaListBox.transform;
                break;
            case E_LIST_TYPE.E_MONSTER:
                for (int i = 0; i < monsterList.Count; i++)
                    monsterList[i].transform.parent = areaListBox.transform;
                break;
        }
        
        // The grid's parent must carry a UIScrollView, whose position is reset after the new items
        // are laid out.
        areaListBox.Reposition();
        
        areaListBox.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }
    #endregion

    // 몬스터 NPC의 경우 이벤트 처리 후 시작위치로 출력
    // 포탈의 경우 이벤트 처리 후 도착지점으로 출력

    // 왼쪽, 오른쪽 화살표 버튼을 눌렀을 때.
    public void arrowBtnClick(string name)
    {
        // Button name 0 goes to the front map and 1 to the next map; an index of 0 means there is
        // none.
        switch (int.Parse(name))
        {
            case 0:
                if (SelectMapinfo.front_map_index != 0)
                {
                    ClickMap(SelectMapinfo.front_map_index.ToString());
                }
                break;
            case 1:
                if (SelectMapinfo.next_map_index != 0)
                {
                    ClickMap(SelectMapinfo.next_map_index.ToString());
                }
                break;
        }
    }
    #endregion

    #region NPC와 Monster정렬
    public void ArrangeList()
    {
        XML_Npc_Table npcTable = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
        // Monsters are grouped by boss value, then by ascending level, then by the first character
        // of name_index. Two monsters with the same boss value at levels 10 and 12 put the level
        // 10 one first.
        monsterList.Sort((A, B) =>
        {
            XML_Npc npcA = npcTable.npc.Find(s => s.index == A.respNpcData.npc);
            XML_Npc npcB = npcTable.npc.Find(s => s.index == B.respNpcData.npc);
            if (npcA.boss == npcB.boss)
            {
                int compareTo = npcA.level.CompareTo(npcB.level);
                if (compareTo != 0)
                {
                    return compareTo;
                }
                else
                {
                    // Only the first character is compared, so names that share it count as equal
                    // and may come out in any order, since List.Sort is not stable.
                    char c1 = npcA.name_index[0];
                    char c2 = npcB.name_index[0];
                    return c1.CompareTo(c2);
                }
            }
            else
            {
                return npcA.boss.CompareTo(npcB.boss);
            }
        });
        // NPCs are ordered only by ascending level, then by the first character of name_index.
        npcList.Sort((A, B) =>
        {
            XML_Npc npcA = npcTable.npc.Find(s => s.index == A.respNpcData.npc);
            XML_Npc npcB = npcTable.npc.Find(s => s.index == B.respNpcData.npc);
            int compareTo = npcA.level.CompareTo(npcB.level);
            if (compareTo != 0)
            {
                return compareTo;
            }
            else
            {
                char c1 = npcA.name_index[0];
                char c2 = npcB.name_index[0];
                return c1.CompareTo(c2);
            }
        });
    }
    #endregion

    #region Button EFF 연출
    // 버튼에 효과를 적용시키기 위한 스크립트
    public void BtnEffectTab(GameObject obj)
    {
        // The effect is found by name among the game menu's effect objects; nothing happens if it
        // is absent.
        GameObject findObj = UIGameMenu.instance.uiEffectList.Find(s => s.name == "UI_Tab_EFF");
        if (findObj != null)
        {
            findObj.transform.position = obj.transform.position;
            findObj.transform.GetChild(0).transform.localPosition = new Vector3(0, 33, 0);
            findObj.transform.GetChild(0).transform.localScale = new Vector3(0.35f, 1, 1);
            findObj.transform.GetChild(1).transform.localPosition = new Vector3(0, 0, 0);
            findObj.transform.GetChild(1).transform.localScale = new Vector3(0.5f, 1, 0.5f);
            // Turning it off and on again re-runs its enable at the button's position.
            findObj.SetActive(false);
            findObj.SetActive(true);
        }
    }
    #endregion
}

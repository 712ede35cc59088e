/*
 * Shows the result window of a random box purchase. AddItem turns each received item into a hidden
 * result icon, and StartWait or StartDirection then reveals the icons one by one. The window waits
 * until every icon's cover (bgBack) is gone before it shows the close button and, for store
 * purchases, the rebuy button. The single static instance also supplies placeholder icons, which
 * randomBoxIndex collects from the box table. ReBuy checks limits, grade, money and inventory
 * space, clears the old icons and sends a new buy request; any deactivation of the window destroys
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelveVio;
using LantaRex;
using MiroZa;

public class UIRandomBoxResult : MonoBehaviour
{
    public UIGrid itemGrid;
    public GameObject closeObj;
    public GameObject bonusSlot;
    public UILabel bonusLabel;

    /// <summary>
    /// Set in Awake to the most recently awakened window and read by each result icon through
    /// instance.
    /// </summary>
    static UIRandomBoxResult _instance = null;

    /// <summary>
    /// Icon prefab loaded in Awake; both AddItem overloads do nothing while it is null.
    /// </summary>
    GameObject CashinObj;

    public ParticleSystem legenEffect;
    public ParticleSystem heroEffect;

    public AudioClip startSound;
    public AudioClip endSound;

    /// <summary>
    /// Icons added since the last clear; from the eleventh icon on (count already 10) AddItem
    /// parents them to bonusSlot instead of itemGrid.
    /// </summary>
    int count = 0;
    public bool isStoreRandom = false;

    public bool isPlaying = false;

    public bool isOverDirection = false;
    public bool isWait = false;
    /// <summary>
    /// Each AddItem decrements this, so callers set it to the expected item count before items
    /// arrive; OverUsingWait stops waiting once it reaches 0.
    /// </summary>
    public int overItemCount = 0;

    public bool isRebuy = false;
    public GameObject rebuyBtnObj;
    public UISprite rebuyMoneyIcon;
    public UILabel rebuyMoneyLabel;

    public GameObject AllClearBtnObj;

    int _randomBoxIndex;

    /// <summary>
    /// Handle of the running AllClearRoutine; while it is non-null AllClear starts nothing, and
    /// ReBuy stops it.
    /// </summary>
    Coroutine clearRoutine;

    /// <summary>
    /// 아이콘 리스트
    /// </summary>
    public List<RandomListData> IconNameList = new List<RandomListData>();

    /// <summary>
    /// Kept in the order items were added, which is the order DirectionRoutine reveals them in.
    /// </summary>
    public List<UIRandomBoxResultIcon> iconList = new List<UIRandomBoxResultIcon>();

    public static UIRandomBoxResult instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// One placeholder appearance (grade, atlas, sprite) that covered icons cycle through while
    /// they shuffle.
    /// </summary>
    public class RandomListData
    {
        /// <summary>
        /// 등급
        /// </summary>
        public int grade = 0;

        /// <summary>
        /// 아틀라스 이름
        /// </summary>
        public string atlas;

        /// <summary>
        /// 아이콘 이름
        /// </summary>
        public string iconName;
    }

    public int randomBoxIndex
    {
        get { return _randomBoxIndex; }
        // Appends to IconNameList without clearing it, so setting the index twice duplicates
        // entries. Only the box's first random_list is read, and item indexes missing from the
        // item table are skipped. Guardian cards take the guardian's icon plus "_s" from a fixed
        // atlas; other items use their own atlas and icon.
        set 
        {
            _randomBoxIndex = value;
            XML_RandomBox_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_RandomBox_Table>() as XML_RandomBox_Table;
            XML_RandomBox info = table.random_box.Find(s => s.index == randomBoxIndex);
            XML_Item_Table itemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
            for (int i = 0; i < info.random_list[0].random_item_info.Count; i++)
            {
                XML_Item itemInfo = null;
                if (!itemTable.mapItem.TryGetValue(info.random_list[0].random_item_info[i].item_index, out itemInfo)) continue;

                RandomListData data = new RandomListData();

                if (itemInfo.sub_type == E_ITEM_SUB_TYPE.isc_guardian_card.ToString())
                {
                    XML_Guardian_Table guardianTable = MonoSingleton<TableManager>.instance.GetTable<XML_Guardian_Table>() as XML_Guardian_Table;
                    XML_Guardian guardian = guardianTable.guardian.Find(s => s.index == itemInfo.use_effect[0].iut_guardian_card[0].guardian_index);

                    data.atlas = "Outgame_guardian_icon";
                    data.iconName = guardian.guardianicon + "_s";
                }
                else
                {
                    data.atlas = itemInfo.atlas;
                    data.iconName = itemInfo.itemicon;
                }
                data.grade = itemInfo.grade;

                IconNameList.Add(data);
            }
        }
    }

    /// <summary>
    /// Runs before any item is added: hides the controls, hides the inventory character while the
    /// window is up, and marks the window as playing.
    /// </summary>
    void Awake()
    {
        _instance = this;
        CashinObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIRandomResultIcon") as GameObject;

        closeObj.SetActive(false);
        count = 0;
        if(UIInventory.instance != null)
        {
            UIInventory.instance._charObj.gameObject.SetActive(false);
        }
        bonusSlot.SetActive(false);
        isPlaying = true;
        isOverDirection = false;
        rebuyBtnObj.SetActive(false);

        AllClearBtnObj.SetActive(false);
    }

    /// <summary>
    /// Creates a hidden icon for the item; for example, the 11th call finds count at 10 and turns
    /// on and fills bonusSlot. Icons stay inactive until DirectionRoutine shows them.
    /// </summary>
    public void AddItem(int itemIndex)
    {
        if (CashinObj == null) return;

        GameObject obj = Instantiate(CashinObj) as GameObject;
        
        if (count >= 10)
        {
            bonusSlot.SetActive(true);

            obj.transform.parent = bonusSlot.transform;
        }
        else
        {
            obj.transform.parent = itemGrid.transform;
        }

        CommonUtil.InitTransform(obj.transform);

        UIRandomBoxResultIcon icon = obj.GetComponent<UIRandomBoxResultIcon>();
        icon.SetItemData(itemIndex);

        iconList.Add(icon);

        icon.gameObject.SetActive(false);
        count++;
        overItemCount--;
    }
    /// <summary>
    /// Same placement and counting as the index overload, but fills the icon from an ItemData.
    /// </summary>
    public void AddItem(ItemData itemdata)
    {
        if (CashinObj == null) return;

        GameObject obj = Instantiate(CashinObj) as GameObject;

        if (count >= 10)
        {
            bonusSlot.SetActive(true);

            obj.transform.parent = bonusSlot.transform;
        }
        else
        {
            obj.transform.parent = itemGrid.transform;
        }

        CommonUtil.InitTransform(obj.transform);

        UIRandomBoxResultIcon icon = obj.GetComponent<UIRandomBoxResultIcon>();
        icon.SetItemData(itemdata);

        iconList.Add(icon);

        icon.gameObject.SetActive(false);
        count++;
        overItemCount--;
    }

    /// <summary>
    /// Use when items may still be arriving; reveal starts from OverUsingWait once they have all
    /// come in.
    /// </summary>
    public void StartWait()
    {
        isWait = true;
        isOverDirection = true;
        StartCoroutine("OverUsingWait");
    }

    /// <summary>
    /// Waits up to 15 seconds of scaled time until isWait is cleared, time runs out or
    /// overItemCount drops to 0. On timeout only a message appears and nothing is revealed;
    /// otherwise icons are revealed, or with none the window is deactivated, which destroys it
    /// through OnDisable.
    /// </summary>
    IEnumerator OverUsingWait()
    {
        float time = 15;

        while(isWait && time > 0  && overItemCount > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        if(time <= 0)
        {
            UIMessageBox_NonBtn.Open("접속이 원활하지 않습니다.", 1.5f);
        }   
        else  if(iconList.Count > 0)
        {
            StartDirection();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void StartDirection()
    {       
        StartCoroutine("DirectionRoutine");
    }

    /// <summary>
    /// Undoes Awake's hiding of the inventory character and resets the stored goods index that
    /// rebuy and the price display rely on.
    /// </summary>
    public void CloseWindow()
    {
        if (UIInventory.instance != null)
        {
            UIInventory.instance._charObj.gameObject.SetActive(true);
        }
        UIGameMenu.instance.StoreRandomItemIndex = 0;
        Destroy(gameObject);
    }

    /// <summary>
    /// Reveals icons 0.1 s apart in real time, so a pause of time scale does not stall it. Index 10
    /// is the first bonus icon, matching AddItem's count &gt;= 10 rule.
    /// </summary>
    IEnumerator DirectionRoutine()
    {
        closeObj.SetActive(false);
        rebuyBtnObj.SetActive(false);
        AllClearBtnObj.SetActive(false);
        itemGrid.Reposition();

        for(int i = 0; i < iconList.Count; i++)
        {
            iconList[i].gameObject.SetActive(true);
            if(i == 10)
            {
                bonusLabel.gameObject.SetActive(true);
            }               
            UIGameMenu.instance.PlayUISound("UI_Gacha_04");
            yield return new WaitForSecondsRealtime(0.1f);
        }

        AllClearBtnObj.SetActive(true);

        bool check = false;

        // Polls each frame until no icon's cover is active; covers are removed by the icon's Stop
        // or Clear.
        while (!check)
        {
            check = true;
            for (int i = 0; i < iconList.Count; i++)
            {
                if (iconList[i].bgBack.gameObject.activeSelf)
                {
                    check = false;
                }
            }
            yield return null;
        }

        AllClearBtnObj.SetActive(false);

        closeObj.SetActive(true);

        isPlaying = false;

        // The rebuy price comes from the first store's first goods list, matched by
        // StoreRandomItemIndex.
        if (isStoreRandom)
        {
            rebuyBtnObj.SetActive(true);

            XML_Store_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Store_Table>() as XML_Store_Table;
            XML_Store_Goods m_goods = table.store[0].goods_list[0].goods.Find(s => s.index == UIGameMenu.instance.StoreRandomItemIndex);
            rebuyMoneyIcon.spriteName = CommonUtil.GetPriceIconName(m_goods.payment_type);
            rebuyMoneyLabel.text = CommonUtil.ConvertValueStringFormat(m_goods.price, STRINGFORMATTYPE.NUMBERING);
        }
     }

    /// <summary>
    /// 랜덤하게 아이콘을 선택해서 이벤트를 발생시킴
    /// </summary>
    public RandomListData GetRandomIcon()
    {
        RandomListData data = null;

        int max = IconNameList.Count;

        int randomValue = Random.Range(0, max);

        data = IconNameList[randomValue];

        return data;
    }

    /// <summary>
    /// Registers the window in the menu's popup list each time it is enabled, and a fresh enable is
    /// never a rebuy.
    /// </summary>
    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
        isRebuy = false;
    }

    /// <summary>
    /// Any deactivation, including the empty-result path in OverUsingWait, destroys the window.
    /// </summary>
    void OnDisable()
    {
        CloseWindow();
    }

    /// <summary>
    /// Checks limits and funds first; any failure shows a warning and leaves the current results in
    /// place. If the goods entry is missing, the window closes.
    /// </summary>
    public void ReBuy()
    {
        XML_Store_Table tbl = MonoSingleton<TableManager>.instance.GetTable<XML_Store_Table>() as XML_Store_Table;

        XML_Store_Goods m_goods = tbl.store[0].goods_list[0].goods.Find(s => s.index == UIGameMenu.instance.StoreRandomItemIndex);

        if (m_goods == null)
        {
            CloseWindow();
            return;
        }

        ShopItem item = null;
        if (ShopManager.instance.ShopItemList.TryGetValue(m_goods.index, out item))
        {
            // A buy_number of 0 means no limit; for example, a limit of 3 with 3 already bought
            // leaves 0 and is refused.
            if (m_goods.buy_number > 0)
            {
                int count = m_goods.buy_number - item.BuyNumber;
                if (count <= 0)
                {
                    CommonUtil.OpenWarningMsg(WARNINGMSG.AlreadyBuyThisItem);
                    return;
                }
            }
        }

        //pk 등급 체크 및 돈 체크

        if (m_goods.cond_pkp_grade != 0)
        {
            // The player's grade minus one must reach the requirement: a requirement of 2 fails at
            // grade 2 and passes at grade 3.
            if (m_goods.cond_pkp_grade > ObjectManager.instance.playerData.pkp_grade - 1)
            {
                CommonUtil.OpenWarningMsg(WARNINGMSG.LockItemByPkGrade);
                return;
            }
        }

        if (_IsNotHaveMoney(m_goods.payment_type, m_goods.price)) return;

        if (m_goods.random_box_index != 0)
        {
            XML_RandomBox_Table tbl1 = MonoSingleton<TableManager>.instance.GetTable<XML_RandomBox_Table>() as XML_RandomBox_Table;
            XML_RandomBox boxInfo = tbl1.random_box.Find(s => s.index == m_goods.random_box_index);

            int count = 0;

            count = m_goods.random_box_get_count;

            if (boxInfo != null)
            {
                count += boxInfo.fix_count;
            }

            // Free slots are capacity minus items held; a box giving 10 plus 1 fixed item needs 11
            // free slots, so 10 free slots are refused.
            int myCount = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;

            if (count > myCount)
            {
                CommonUtil.OpenWarningMsg(WARNINGMSG.NotEnoughInventory);
                return;
            }

            UIGameMenu.instance.randomBoxIndex = m_goods.random_box_index;
        }

        isRebuy = true;
        isPlaying = true;

        UIGameMenu.instance.StoreRandomItemIndex = m_goods.index;

        // Stops a running all-clear before its icons are destroyed under it.
        if (clearRoutine != null)
        {
            StopCoroutine(clearRoutine);
            clearRoutine = null;
        }

        for (int i = 0; i < iconList.Count; i++)
        {
            // Immediate destruction and resetting count let the next AddItem calls fill itemGrid
            // from the start again.
            DestroyImmediate(iconList[i].gameObject);
        }
        count = 0;
        iconList.Clear();

        bonusLabel.gameObject.SetActive(false);
        closeObj.SetActive(false);
        rebuyBtnObj.SetActive(false);

        Network_Send.Instance.C2G_ITEMBUY_SHOP_Packet(0, 1, m_goods.index, 1);
    }
    /// <summary>
    /// Compares the price with the balance cast to int and shows the matching warning; an unknown
    /// payment type counts as affordable.
    /// </summary>
    bool _IsNotHaveMoney(string money_type, int item_price)
    {
        bool isNotHave = false;
        switch (money_type)
        {
            case "payt_gold":
                if (item_price > (int)ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_GOLD))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(WARNINGMSG.LockItemByGold);
                }
                break;
            case "payt_red_diamond":
                if (item_price > (int)ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_DIAMOND_RED))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(WARNINGMSG.LockItemByCrystal);
                }
                break;
            case "payt_blue_diamond":
                if (item_price > (int)ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(WARNINGMSG.LockItemByDia);
                }
                break;
            case "payt_pk_point":
                if (item_price > (int)ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_PK_POINT))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(WARNINGMSG.ERR_NOT_ENOUGH_PK_POINT);
                }
                break;
        }
        return isNotHave;
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    public void AllClear()
    {
        if (clearRoutine == null)
        {
            clearRoutine = StartCoroutine("AllClearRoutine");
        }
    }

    /// <summary>
    /// First pass: check becomes true if any still covered icon has grade RARE or higher. Second
    /// pass: uncovers each covered icon and, when check is set, pauses before its name appears. The
    /// pauses add up: covered NORMAL, RARE and LEGEND icons take 0.1 + 0.1 + 1.5 = 1.7 s. Any other
    /// grade gets the sound and a 2.5 s pause.
    /// </summary>
    IEnumerator AllClearRoutine()
    {
        bool check = false;

        for (int i = 0; i < iconList.Count; i++)
        {
            if (iconList[i].bgBack.gameObject.activeSelf)
            {
                if (iconList[i].OrginGrade >= (int)ItemGrade.RARE)
                {
                    check = true;
                    break;
                }
            }
        }

        for(int i = 0; i < iconList.Count; i++)
        {
            if (iconList[i].bgBack.gameObject.activeSelf)
            {
                iconList[i].Clear();
                
                if (check)
                {
                    if (iconList[i].OrginGrade <= (int)ItemGrade.RARE)
                    {
                        yield return new WaitForSecondsRealtime(0.1f);
                        iconList[i].nameLabel.gameObject.SetActive(true);
                    }
                    else if (iconList[i].OrginGrade == (int)ItemGrade.LEGEND)
                    {
                        yield return new WaitForSecondsRealtime(1.5f);
                        iconList[i].nameLabel.gameObject.SetActive(true);
                    }
                    else
                    {
                        UIGameMenu.instance.PlayUISound("UI_Gacha_03");
                        yield return new WaitForSecondsRealtime(2.5f);
                        iconList[i].nameLabel.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // With no high-grade icons left covered, every name appears at once with no
                    // pause.
                    iconList[i].nameLabel.gameObject.SetActive(true);
                }              
            }
        }

        clearRoutine = null;
    }
}

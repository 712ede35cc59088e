/*
 * Lets the player choose how a blacksmith item list is ordered, then hands the sorted list back.
 * Open copies the incoming list and resets the direction. ClickSortTab and the two direction
 * buttons only record choices in m_nSortType and m_nAscendingType. ClickClose applies those
 * choices through _CheckSortType, sends the list out with the "SetUIRefreshList" message and hides
 * the popup. Each sort method is a List.Sort comparator that walks the same keys in a different
 * priority, with the first character of the item name as the final tie-break, and BaseSorting
 * sorts a caller's list in place by the index-first order without showing the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UIBlackSmith_Sort : MonoBehaviour
{
    public UIButton uiButtonASC;
    public UIButton uiButtonDESC;

    /// <summary>
    /// Direction indicator sprites; OnClickAsce and OnClickDesc each leave exactly one of the two
    /// active.
    /// </summary>
    public UISprite uiSprietAsc;
    public UISprite uiSprietDesc;

    /// <summary>
    /// 0 keeps each comparator's default order, in which every key except the name puts larger
    /// values first. 1 swaps the two items at the start of each comparison, which reverses those
    /// keys. Awake and every Open reset it to 0.
    /// </summary>
    private int m_nAscendingType;


    /// <summary>
    /// Index of the chosen sort, 0 to 5, read by _CheckSortType and OnEnable. Only Awake resets it,
    /// so a reopened popup keeps the last tab picked.
    /// </summary>
    private int m_nSortType;

    /*
        0. 최신취득
        1. 전투력
        2. 아이템레벨
        3. 등급
        4. 강동썩올
        5. 아이템 종류
    */

    public List<ItemData> m_list = new List<ItemData>();

    /// <summary>
    /// Restarted from its beginning every time the popup is enabled.
    /// </summary>
    public TweenScale tweenScale;

    /// <summary>
    /// Indexed the same way as m_nSortType: the toggle at position i is on only when i equals
    /// m_nSortType.
    /// </summary>
    public UIToggle[] tabArr;



    /// <summary>
    /// Runs before the first OnEnable, so the first showing starts on sort type 0 in the default
    /// direction.
    /// </summary>
    void Awake()
    {
        m_nSortType = 0;
        m_nAscendingType = 0;
    }

    void OnEnable()
    {
        // Registers the popup with the game menu's popup list each time it is enabled.
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
        
        tweenScale.enabled = true;
        // Rewinds the tween so the opening scale animation plays on every show, not only the
        // first.
        tweenScale.ResetToBeginning();
        // Syncs the tab toggles with the stored sort type so the previously chosen tab appears
        // selected.
        for (int i = 0; i < tabArr.Length; i++)
        {
            if(m_nSortType == i)
                tabArr[i].value = true;
            else
                tabArr[i].value = false;
        }
    }

    /// <summary>
    /// Orders by index first, larger first in the default direction. For example, with a.index 9
    /// and b.index 5, 5.CompareTo(9) is -1, so 9 is placed first.
    /// </summary>
    public void SortBaseTime()
    {
        /*
        정렬 순서
        1. 최신 획득순으로 일단 정렬
        2. 최신 획득순이 동일하다면 -> 아이템 종류순 (무기/방어구/액세서리)
        3. 아이템 종류가 동일하다면 -> 아이템 등급순 (높은것이  먼저)
        4. 등급이 동일하다면 -> 착용가능 직업순 (현재 플레이 직업부터)
        5. 직업이 동일하다면 -> 아이템 전투력순 (높은것이 먼저)
        6. 전투력이 동일하다면 -> 아이템 레벨순 (높은것이 먼저)
        7. 레벨이 같다면 -> 아이템 강동썩올순 (높은것이 먼저)
        8. 강동썩올까지 같으면 이름에 따라 정렬
        */

        m_list.Sort(delegate (ItemData a, ItemData b)
        {
            // In direction 1 the items swap, so every b-versus-a comparison below becomes
            // a-versus-b and those keys flip order.
            if(m_nAscendingType == 1)
            {
                ItemData temp = a;
                a = b;
                b = temp;
            }
            if (b.index.CompareTo(a.index) == 0)
            {
                // Subtypes are ranked by their ConvertItemSubType result, not by the raw sub_type
                // value.
                int nSubA = CommonUtil.ConvertItemSubType(a.sub_type);
                int nSubB = CommonUtil.ConvertItemSubType(b.sub_type);
                if(nSubB.CompareTo(nSubA) == 0)
                {
                    if (b.grade.CompareTo(a.grade) == 0)
                    {
                        if (b.userclass.CompareTo(a.userclass) == 0)
                        {
                            ulong nBPA = CommonUtil.GetItemBattlePoint(a);
                            ulong nBPB = CommonUtil.GetItemBattlePoint(b);
                            if (nBPB.CompareTo(nBPA) == 0)
                            {
                                if (b.itemLevel.CompareTo(a.itemLevel) == 0)
                                {
                                    if(b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) == 0)
                                    {
                                        // Swaps back, so in both directions names are compared
                                        // a-versus-b and the name tie-break stays in ascending
                                        // order of the first character.
                                        if(m_nAscendingType == 1)
                                        {
                                            ItemData temp = a;
                                            a = b;
                                            b = temp;
                                        }
                                        // Only the first character is compared, so names starting
                                        // with the same character compare equal; List.Sort is not
                                        // stable, so such items may land in either order. An empty
                                        // or null name throws here.
                                        return a.item_name[0].CompareTo(b.item_name[0]);
                                    }
                                    else
                                        return b.itemEnchat_Level.CompareTo(a.itemEnchat_Level);
                                }
                                else
                                   return b.itemLevel.CompareTo(a.itemLevel);
                            }
                            else
                                return nBPB.CompareTo(nBPA);
                        }
                        else
                        {
                            // When classes differ, the item matching the player's current class
                            // wins: -1 if it is a, 1 if it is b. Only one of them can match,
                            // because their classes differ. The swap at the top means direction 1
                            // puts that item after the other instead.
                            if (ObjectManager.instance.playerData.charType.byClass == a.userclass)
                                return (-1);
                            if (ObjectManager.instance.playerData.charType.byClass == b.userclass)
                                return (1);
                            else
                                return b.userclass.CompareTo(a.userclass);
                        }
                    }
                    else
                        return b.grade.CompareTo(a.grade);
                }
                else
                    return nSubB.CompareTo(nSubA);   
            }
            else
                return b.index.CompareTo(a.index);
        });
    }

    //아이템 전투력순
    public void SortItemBattlePoint()
    {
        // Battle point from CommonUtil.GetItemBattlePoint is the primary key, larger first by
        // default. Ties fall to subtype, grade, class, item level, enchant level, then name.
        m_list.Sort(delegate (ItemData a, ItemData b)
        {
            if(m_nAscendingType == 1)
            {
                ItemData temp = a;
                a = b;
                b = temp;
            }
            // Both values are computed after any swap, so nBPA always belongs to the current a.
            ulong nBPA = CommonUtil.GetItemBattlePoint(a);
            ulong nBPB = CommonUtil.GetItemBattlePoint(b);
            if (nBPB.CompareTo(nBPA) == 0)
            {
                int nSubA = CommonUtil.ConvertItemSubType(a.sub_type);
                int nSubB = CommonUtil.ConvertItemSubType(b.sub_type);
                if(nSubB.CompareTo(nSubA) == 0)
                {
                    if (b.grade.CompareTo(a.grade) == 0)
                    {
                        if (b.userclass.CompareTo(a.userclass) == 0)
                        {
                            if (b.itemLevel.CompareTo(a.itemLevel) == 0)
                            {
                                if(b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) == 0)
                                {
                                    if(m_nAscendingType == 1)
                                    {
                                        ItemData temp = a;
                                        a = b;
                                        b = temp;
                                    }
                                    return a.item_name[0].CompareTo(b.item_name[0]);
                                }
                                else
                                    return b.itemEnchat_Level.CompareTo(a.itemEnchat_Level);
                            }
                            else
                                return b.itemLevel.CompareTo(a.itemLevel);
                        }
                        else
                        {
                            // Same player-class preference as in SortBaseTime, and the swap in
                            // direction 1 reverses it in the same way.
                            if (ObjectManager.instance.playerData.charType.byClass == a.userclass)
                                return (-1);
                            else if (ObjectManager.instance.playerData.charType.byClass == b.userclass)
                                return (1);
                            else
                                return b.userclass.CompareTo(a.userclass);
                        }
                    }
                    else
                        return b.grade.CompareTo(a.grade);
                }
                else
                    return nSubB.CompareTo(nSubA);
            }
            else
                return nBPB.CompareTo(nBPA);
        });
    }

    //아이템 레벨순
    public void SortItemLevel()
    {
        // Item level first; ties fall to subtype, grade, class, battle point, enchant level, then
        // name.
        m_list.Sort(delegate (ItemData a, ItemData b)
        {
            if(m_nAscendingType == 1)
            {
                ItemData temp = a;
                a = b;
                b = temp;
            }
            if (b.itemLevel.CompareTo(a.itemLevel) == 0)
            {
                int nSubA = CommonUtil.ConvertItemSubType(a.sub_type);
                int nSubB = CommonUtil.ConvertItemSubType(b.sub_type);
                if(nSubB.CompareTo(nSubA) == 0)
                {
                    if (b.grade.CompareTo(a.grade) == 0)
                    {
                        if (b.userclass.CompareTo(a.userclass) == 0)
                        {
                            ulong nBPA = CommonUtil.GetItemBattlePoint(a);
                            ulong nBPB = CommonUtil.GetItemBattlePoint(b);
                            if (nBPB.CompareTo(nBPA) == 0)
                            {
                                if (b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) == 0)
                                {
                                    if(m_nAscendingType == 1)
                                    {
                                        ItemData temp = a;
                                        a = b;
                                        b = temp;
                                    }
                                    return a.item_name[0].CompareTo(b.item_name[0]);
                                }
                                else
                                    return b.itemEnchat_Level.CompareTo(a.itemEnchat_Level);
                            }
                            else
                                return nBPB.CompareTo(nBPA);
                        }
                        else
                        {
                            if (ObjectManager.instance.playerData.charType.byClass == a.userclass)
                                return (-1);
                            if (ObjectManager.instance.playerData.charType.byClass == b.userclass)
                                return (1);
                            else
                                return b.userclass.CompareTo(a.userclass);
                        }
                    }
                    else
                        return b.grade.CompareTo(a.grade);
                }
                else
                    return nSubB.CompareTo(nSubA);
            }
            else
                return b.itemLevel.CompareTo(a.itemLevel);
        });
    }

    //아이템 등급순
    public void SortGrade()
    {
        // Grade first; ties fall to subtype, class, battle point, item level, enchant level, then
        // name.
        m_list.Sort(delegate (ItemData a, ItemData b)
        {
            if(m_nAscendingType == 1)
            {
                ItemData temp = a;
                a = b;
                b = temp;
            }
            if (b.grade.CompareTo(a.grade) == 0)
            {
                int nSubA = CommonUtil.ConvertItemSubType(a.sub_type);
                int nSubB = CommonUtil.ConvertItemSubType(b.sub_type);
                if(nSubB.CompareTo(nSubA) == 0)
                {
                    if (b.userclass.CompareTo(a.userclass) == 0)
                    {
                        ulong nBPA = CommonUtil.GetItemBattlePoint(a);
                        ulong nBPB = CommonUtil.GetItemBattlePoint(b);
                        if (nBPB.CompareTo(nBPA) == 0)
                        {
                            if (b.itemLevel.CompareTo(a.itemLevel) == 0)
                            {
                                if (b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) == 0)
                                {
                                    if(m_nAscendingType == 1)
                                    {
                                        ItemData temp = a;
                                        a = b;
                                        b = temp;
                                    }
                                    return a.item_name[0].CompareTo(b.item_name[0]);
                                }
                                else
                                    return b.itemEnchat_Level.CompareTo(a.itemEnchat_Level);
                            }
                            else
                                return b.itemLevel.CompareTo(a.itemLevel);
                        }
                        else
                            return nBPB.CompareTo(nBPA);
                    }
                    else
                    {
                        if (ObjectManager.instance.playerData.charType.byClass == a.userclass)
                            return (-1);
                        if (ObjectManager.instance.playerData.charType.byClass == b.userclass)
                            return (1);
                        else
                            return b.userclass.CompareTo(a.userclass);
                    }
                }
                else
                    return nSubB.CompareTo(nSubA);
            }
            else
                return b.grade.CompareTo(a.grade);
        });
    }

    //아이템 강화 레벨순
    public void SortItemEnchantLevel()
    {
        // Enchant level first; because it is the primary key, the name tie-break follows item
        // level directly.
        m_list.Sort(delegate (ItemData a, ItemData b)
        {
            if(m_nAscendingType == 1)
            {
                ItemData temp = a;
                a = b;
                b = temp;
            }
            if (b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) == 0)
            {
                int nSubA = CommonUtil.ConvertItemSubType(a.sub_type);
                int nSubB = CommonUtil.ConvertItemSubType(b.sub_type);
                if(nSubB.CompareTo(nSubA) == 0)
                {
                    if (b.grade.CompareTo(a.grade) == 0)
                    {
                        {
                            if (b.userclass.CompareTo(a.userclass) == 0)
                            {
                                ulong nBPA = CommonUtil.GetItemBattlePoint(a);
                                ulong nBPB = CommonUtil.GetItemBattlePoint(b);
                                if (nBPB.CompareTo(nBPA) == 0)
                                {
                                    if (b.itemLevel.CompareTo(a.itemLevel) == 0)
                                    {
                                        if(m_nAscendingType == 1)
                                        {
                                            ItemData temp = a;
                                            a = b;
                                            b = temp;
                                        }
                                        return a.item_name[0].CompareTo(b.item_name[0]);
                                    }
                                    else
                                        return b.itemLevel.CompareTo(a.itemLevel);
                                }
                                else
                                    return nBPB.CompareTo(nBPA);
                            }
                            else
                            {
                                if (ObjectManager.instance.playerData.charType.byClass == a.userclass)
                                    return (-1);
                                if (ObjectManager.instance.playerData.charType.byClass == b.userclass)
                                    return (1);
                                else
                                    return b.userclass.CompareTo(a.userclass);
                            }
                        }
                    }
                    else
                        return b.grade.CompareTo(a.grade);
                }
                else 
                    return nSubB.CompareTo(nSubA);
            }
            else
                return b.itemEnchat_Level.CompareTo(a.itemEnchat_Level);
        });
    }

    //아이템 종류순
    public void SortItemType()
    {
        // Subtype rank from ConvertItemSubType first, then grade, class, battle point, item level,
        // enchant level and name. This is the SortBaseTime chain without the index key.
        m_list.Sort(delegate (ItemData a, ItemData b)
        {
            if(m_nAscendingType == 1)
            {
                ItemData temp = a;
                a = b;
                b = temp;
            }
            int nSubA = CommonUtil.ConvertItemSubType(a.sub_type);
            int nSubB = CommonUtil.ConvertItemSubType(b.sub_type);
            if(nSubB.CompareTo(nSubA) == 0)
            {
                if (b.grade.CompareTo(a.grade) == 0)
                {
                    if (b.userclass.CompareTo(a.userclass) == 0)
                    {
                        ulong nBPA = CommonUtil.GetItemBattlePoint(a);
                        ulong nBPB = CommonUtil.GetItemBattlePoint(b);
                        if (nBPB.CompareTo(nBPA) == 0)
                        {
                            if (b.itemLevel.CompareTo(a.itemLevel) == 0)
                            {
                                if (b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) == 0)
                                {
                                    if(m_nAscendingType == 1)
                                    {
                                        ItemData temp = a;
                                        a = b;
                                        b = temp;
                                    }
                                    return a.item_name[0].CompareTo(b.item_name[0]);
                                }
                                else
                                    return b.itemEnchat_Level.CompareTo(a.itemEnchat_Level);
                            }
                            else
                                return b.itemLevel.CompareTo(a.itemLevel);
                        }
                        else
                            return nBPB.CompareTo(nBPA);
                    }
                    else
                    {
                        if (ObjectManager.instance.playerData.charType.byClass == a.userclass)
                            return (-1);
                        if (ObjectManager.instance.playerData.charType.byClass == b.userclass)
                            return (1);
                        else
                            return b.userclass.CompareTo(a.userclass);
                    }
                }
                else
                    return b.grade.CompareTo(a.grade);
            }
            else
                return nSubB.CompareTo(nSubA);
        });
    }

    /// <summary>
    /// Maps m_nSortType to its sort method. A value outside 0 to 5 matches no case and leaves
    /// m_list in its current order.
    /// </summary>
    private  void _CheckSortType()
    {
        switch(m_nSortType)
        {
            case 0:
                SortBaseTime();
                break;
            case 1:
                SortItemBattlePoint();
                break;
            case 2:
                SortItemLevel();
                break;
            case 3:
                SortGrade();
                break;
            case 4:
                SortItemEnchantLevel();
                break;
            case 5:
                SortItemType();
                break;
        }
    }

    /// <summary>
    /// Selects direction 0, the comparators' default where larger values come first, and shows only
    /// the ascending sprite. Nothing is re-sorted until ClickClose.
    /// </summary>
    public  void OnClickAsce()
    {
        m_nAscendingType = 0;
        uiSprietAsc.gameObject.SetActive(true);
        uiSprietDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Selects direction 1, which reverses every key except the name. Like OnClickAsce, it only
    /// records the choice.
    /// </summary>
    public  void OnClickDesc()
    {
        m_nAscendingType = 1;
        uiSprietAsc.gameObject.SetActive(false);
        uiSprietDesc.gameObject.SetActive(true);
    }

    /// <summary>
    /// The tab's GameObject name must be a plain integer such as "3". int.Parse throws on anything
    /// else, leaving m_nSortType unchanged. The list is not sorted here.
    /// </summary>
    public void ClickSortTab(GameObject goSelect)
    {
        int nSelect = int.Parse(goSelect.name);
        Debug.Log("Tab == "+goSelect.name);
        m_nSortType = nSelect;
        goSelect.GetComponent<UIToggle>().Set(true);
    }

    /// <summary>
    /// Shows the popup and works on a copy of the caller's list, so the caller's list keeps its
    /// order until ClickClose sends the sorted copy back. The direction resets to 0 on every open,
    /// but the sort type does not.
    /// </summary>
    public void Open(List<ItemData> list)
    {
        // If this activates the object, OnEnable runs here and restores the tabs and the tween.
        // OnEnable does not read m_list, so assigning the list afterwards is enough.
        gameObject.SetActive(true);
        m_list = list.ToList();
        OnClickAsce();
    }

    /// <summary>
    /// Applies the recorded sort type and direction only now. Sorting must come before the message,
    /// or the receiver gets the list in its unsorted order.
    /// </summary>
    public  void ClickClose()
    {
        _CheckSortType();
        // The sorted list travels as the only element of the message's argument array.
        CommonUtil.SendMSG("SetUIRefreshList", new object[] { m_list });
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike Open, keeps the caller's list itself, so SortBaseTime reorders it in place. It uses
    /// whatever direction is stored at the time and does not show the popup.
    /// </summary>
    public  void BaseSorting(List<ItemData> list)
    {
        m_list = list;
        SortBaseTime();
    }
}

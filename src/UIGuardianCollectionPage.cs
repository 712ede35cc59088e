/*
 * Pages through the guardian collection table ten rows at a time, using a fixed pool of ten row
 * objects and ten icon objects. Awake builds the pools, works out the page count, and once adds
 * the bonuses of every collection the player has completed into the CollectionStatusLabel fields.
 * SetList refills the pooled rows for the current offset, and ClickOffsetBtn moves that offset.
 * SelectItem expands one row by filling the icon grid with its guardians and moving it below that
 * row. ClearIcon collapses the layout again.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaRex;
using VelveVio;
using System;

/// <summary>
/// Pairs a label with a running total, and chooses how the total is printed.
/// </summary>
[Serializable]
public class CollectionStatusLabel
{
    public UILabel label;
    public int value;
    public NUMBERTYPE numberingType;

    public void textSeting()
    {
        switch (numberingType)
        {
            case NUMBERTYPE.BASE:
                // N0 adds group separators and no decimals, so 1234 prints as "1,234" in cultures
                // that use a comma.
                label.text = string.Format("{0:N0}", value);
                break;
            case NUMBERTYPE.PLUS:
                label.text = string.Format("+ {0:N0}", value);
                break;
            case NUMBERTYPE.CHANCE:
                // CHANCE values are stored as hundredths of a percent. For example, 1250 becomes
                // 12.5 and prints as "12.5%".
                float chance = value * 0.01f;
                label.text = string.Format("{0:0.##}%", chance);
                break;
        }
    }
}

public class UIGuardianCollectionPage : MonoBehaviour
{
    List<XML_GameData_guardian_collection_infoData> dataList;
    public GameObject ListGrid;
    List<UIGuardianCollectionListItem> collectionItemList = new List<UIGuardianCollectionListItem>();
    /// <summary>
    /// Sets both the rows per page and the size of each pool. The same constant is also used as the
    /// count of slots in a collection.
    /// </summary>
    const int MaxItemNum = 10;
    int MaxPageNum;
    public UILabel OffsetLabel;
    public UIGuardianCollectionListItem selectItem;
    public GameObject currIconGrid;
    public List<UIGuardianCollectionIcon> iconList = new List<UIGuardianCollectionIcon>();
    public UIScrollView scrollView;
    public Transform listRoot;

     /// <summary>
     /// Page numbers start at 1. Page n shows table entries 10*(n-1) through 10*(n-1)+9.
     /// </summary>
     public int offset = 1;

    /// <summary>
    /// The names of these fields must match the attr_type strings in the table, because Awake looks
    /// them up by name through reflection.
    /// </summary>
    public CollectionStatusLabel a_physical_dmg;
    public CollectionStatusLabel a_magic_dmg;
    public CollectionStatusLabel a_physical_ac;
    public CollectionStatusLabel a_magic_ac;
    public CollectionStatusLabel a_max_hp;
    public CollectionStatusLabel a_max_mp;

    public CollectionStatusLabel a_physical_dmg_per;
    public CollectionStatusLabel a_magic_dmg_per;
    public CollectionStatusLabel a_physical_ac_per;
    public CollectionStatusLabel a_magic_ac_per;
    public CollectionStatusLabel a_attack_speed;
    public CollectionStatusLabel a_accuracy;

    public CollectionStatusLabel a_move_speed;
    public CollectionStatusLabel a_dodge;
    public CollectionStatusLabel a_critical_prob;
    public CollectionStatusLabel a_dmg_all_per;
    public CollectionStatusLabel a_critical_prob_resist;
    public CollectionStatusLabel a_dmg_all_reduced_per;

    public CollectionStatusLabel a_critical_dmg;
    public CollectionStatusLabel a_hp_recovery;
    public CollectionStatusLabel a_critical_dmg_resist;
    public CollectionStatusLabel a_mp_recovery;

    public CollectionStatusLabel a_skill_cooltime_dec;
    public CollectionStatusLabel a_gold_inc;
    public CollectionStatusLabel a_exp_inc;
    public CollectionStatusLabel a_hp_absorb;
    public CollectionStatusLabel a_mp_absorb;

    void Awake()
    {
        XML_GameData_Table data = (XML_GameData_Table)MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>();
        dataList = data.tabledata[0].guardian_collection_info[0].guardian_collect_info;
        var itemPrefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIGuardianCollectionItem") as GameObject;
        for(int i=0; i< MaxItemNum; i++)
        {
            var obj = GameObject.Instantiate(itemPrefab);
            obj.transform.parent = listRoot;
            // Rows are stacked 70 units apart, so row i sits at y = -70*i. SelectItem and
            // ClearIcon restore this spacing.
            obj.transform.localPosition = new Vector3(0, -70*i);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            UIGuardianCollectionListItem item = obj.GetComponent<UIGuardianCollectionListItem>();
            collectionItemList.Add(item);
        }

        // This is a ceiling division. For example, 23 entries give 2 full pages plus 1 more, which
        // makes 3. An empty table gives 0.
        MaxPageNum = dataList.Count/ MaxItemNum;
        if(dataList.Count% MaxItemNum>0)
        {
            MaxPageNum += 1;
        }

        var iconPrefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIGuardianCollectionIcon") as GameObject;
        for (int i = 0; i < MaxItemNum; i++)
        {
            var obj = GameObject.Instantiate(iconPrefab);
            obj.transform.parent = currIconGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            
            UIGuardianCollectionIcon item = obj.GetComponent<UIGuardianCollectionIcon>();
            iconList.Add(item);
        }
        currIconGrid.GetComponent<UIGrid>().Reposition();

        // Empty slots are counted as well as owned ones, so a count of ten means every slot is
        // either empty or owned, and the collection is complete. Awake runs once per object, so
        // these totals reflect what was owned when the page was first created.
        for(int i = 0; i < dataList.Count; i++)
        {
            int count = 0;
            for (int j = 1; j < 11; j++)
            {
                string key = string.Format("guardian_index_{0:D2}", j);
                int value = (int)dataList[i].GetType().GetField(key).GetValue(dataList[i]);
                if (value != 0)
                {
                    VelveVio.GuardianData getdata = null;
                    if (ObjectManager.instance.playerData.GuardianList.TryGetValue(value, out getdata))
                    {
                        count++;
                    }
                }
                else
                {
                    count++;
                }
            }
            if (count>= MaxItemNum)
            {
                CollectionStatusLabel label = null;
                string attrType = "attr_type_";
                string attrvalue = "attr_value_";
                for (int j = 1; j <= 3; j++)
                {
                    string att = dataList[i].GetType().GetField(attrType + j).GetValue(dataList[i]) as string;
                    int val = (int)dataList[i].GetType().GetField(attrvalue + j).GetValue(dataList[i]);
                    if(att == "a_attack_speed")
                    {
                        Debug.Log("test");
                    }
                    if (!string.IsNullOrEmpty(att) && val != 0)
                    {
                        label = null;
                        // The attribute name is looked up as a public field on this page. The
                        // value is added to that label's total, and the label is refreshed.
                        if (GetType().GetField(att)!=null)
                        {
                            label = GetType().GetField(att).GetValue(this) as CollectionStatusLabel;
                        }
                        if(label!=null)
                        {
                            label.value += val;
                            label.textSeting();
                        }
                        else if(label==null && att=="a_dmg")
                        {
                            a_physical_dmg.value += val;
                            a_physical_dmg.textSeting();
                            a_magic_dmg.value += val;
                            a_magic_dmg.textSeting();
                        }

                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Each enable returns to page 1, hides the icon grid and clears the selection.
    /// </summary>
    private void OnEnable()
    {
        offset = 1;
        SetList();
        OffsetLabel.text = offset + " / " + MaxPageNum;
        ClearIcon();
        SelectItem(null);
    }

    public void SetList()
    {

        int num = 0;
        ClearIcon();
        // The loop covers the current page's slice, cut short at the end of the table. For
        // example, with 23 entries, page 3 fills rows 0 to 2 from entries 20 to 22. The second
        // loop then hides rows 3 to 9.
        for(int i=MaxItemNum*(offset-1); i<dataList.Count && i< ((offset - 1) * MaxItemNum) + MaxItemNum; i++)
        {
            collectionItemList[num].SetData(dataList[i]);
            collectionItemList[num].gameObject.SetActive(true);
            num++;
        }
        for(; num<MaxItemNum; num++)
        {
            collectionItemList[num].gameObject.SetActive(false);
        }

        scrollView.ResetPosition();

    }

    /// <summary>
    /// A name that parses to 0 steps back one page, and any other number steps forward. Both stop
    /// at the first and last page. int.Parse throws if the name is not numeric.
    /// </summary>
    public void ClickOffsetBtn(string name)
    {
        var value = int.Parse(name);
        if(value==0)
        {
            if(offset>1)
            {
                offset -= 1;
                SetList();
            }
        }
        else
        {
            if (offset < MaxPageNum)
            {
                offset += 1;
                SetList();
            }
        }
        OffsetLabel.text = offset + " / " + MaxPageNum;
        SelectItem(null);
    }

    public void SelectItem(UIGuardianCollectionListItem item)
    {
        // Passing null, or the row that is already selected, collapses the selection. The second
        // case acts as a toggle and restores that row's sprite.
        if (item == null || item == selectItem)
        {
            if (item != null )
            {
                item.Deselect();
            }
            selectItem = null;
            ClearIcon();
            return;
        }
        
        if(selectItem!=null && selectItem != item)
        {
            selectItem.Deselect();
        }
        selectItem = item;
        currIconGrid.gameObject.SetActive(true);
        for (int i=1; i < 11; i++)
        {
            string key = string.Format("guardian_index_{0:D2}", i);

            int index = (int)selectItem.collectionData.GetType().GetField(key).GetValue(selectItem.collectionData);
            if (index != 0)
            {
                VelveVio.GuardianData getdata = null;
                // Guardians the player does not own are built from table data, so their icons can
                // still be drawn. The icon then shows its not-owned overlay.
                if(!ObjectManager.instance.playerData.GuardianList.TryGetValue(index, out getdata))
                {
                    XML_Guardian_Table guardianTable = (XML_Guardian_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Guardian_Table>();
                    getdata = new VelveVio.GuardianData();
                    getdata.setTableData(guardianTable.guardian.Find(s => s.index == index));
                }
                iconList[i-1].gameObject.SetActive(true);
                iconList[i-1].SetGuardianData(getdata);
            }
            else
            {
                iconList[i-1].gameObject.SetActive(false);
            }
        }

        // The rows are reset to their base positions, and the icon grid is placed 72 below the
        // selected row. Rows after it move down a further 74. For example, selecting row 2 at
        // y=-140 puts the grid at -212 and row 3 at -284.
        bool onSelect = false;
        for(int i=0; i< MaxItemNum; i++)
        {
            collectionItemList[i].transform.localPosition = new Vector3(0, -70 * i);
            if(collectionItemList[i] == selectItem)
            {
                currIconGrid.transform.localPosition = new Vector3(currIconGrid.transform.localPosition.x, selectItem.transform.localPosition.y - 72);
                onSelect = true;
            }
            else if(onSelect==true)
            {
                collectionItemList[i].transform.localPosition = new Vector3(0, collectionItemList[i].transform.localPosition.y - 74);
            }
        }
    }

    public void ClearIcon()
    {
        currIconGrid.gameObject.SetActive(false);
        for (int i = 0; i < collectionItemList.Count; i++)
        {
            collectionItemList[i].transform.localPosition = new Vector3(0, -70 * i);
        }
    }

    public UIGuardianCollectionListItem GetDefaultList()
    {
        int index = -1;
        UIGuardianCollectionListItem selectitem = null;
        for (int i=0; i< collectionItemList.Count; i++)
        {
            if(index<=collectionItemList[i].clearCount)
            {
                if(!(collectionItemList[i].clearCount == 0 && index ==0))
                {
                    selectitem = collectionItemList[i];
                    index = collectionItemList[i].clearCount;
                }
                
            }
        }
        return selectitem;
    }
}

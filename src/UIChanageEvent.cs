/*
 * Lets the player trade event materials from the inventory for base boxes, and trade held boxes
 * for a special box, by sending a craft request to the server. RefreshItemData copies matching
 * inventory entries into three material lists and one box list, sums their counts and works out
 * how many of each box can be made; OnEnable runs it so the figures are fresh each time the panel
 * opens. ChangeBox reads those cached lists and counts to pick which stacks to spend, so it relies
 * on RefreshItemData having run against the current inventory. A one-second cooldown, counted down
 * in Update, stops repeated clicks from sending repeated requests.
 */
using System.Collections.Generic;
using UnityEngine;
using VelveVio;

public class UIChanageEvent : MonoBehaviour
{
    public GameObject[]                     boxDisableObjs;
    public GameObject                       eventPage;
    public GameObject                       infoPage;
    public UILabel[]                        itemRawCountLabels;

    public int                              changeBaseBoxIndex;
    public int                              changeSpecialBoxIndex;

    /// <summary>
    /// Three lists, one per material slot; slot i holds copies of inventory entries whose index
    /// matches changeEventItemIndex(i+1), spent against material_item_num_0(i+1) of the base craft
    /// row.
    /// </summary>
    private List<List< ItemData> >          item_rawList = new List<List<ItemData>>();
    private List< ItemData >                sendList = new List<ItemData>();
    /// <summary>
    /// Summed itemCount of each slot in item_rawList, rebuilt by RefreshItemData.
    /// </summary>
    private int[]                           totalCount = new int[3];
    private List<ItemData >                 boxItemList = new List<ItemData>();
    private int                             totalBoxCount = 0;

    public UILabel                          baseBoxCountLabel;
    private int                             baseBoxCount = 0;
    public UILabel                          specialBoxCountLabel;
    /// <summary>
    /// Boxes needed per special box, read once in Awake from the special craft row's first material
    /// count; stays 0 if that row is missing.
    /// </summary>
    private int                             specaialBoxRequestNum = 0;
    private int                             specialBoxCount = 0;

    static UIChanageEvent _instance = null;
    public static UIChanageEvent instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Seconds left in the click cooldown; ChangeBox ignores calls while this is above zero.
    /// </summary>
    private float currTime = 0f;

    private void Awake()
    {
        _instance = this;

        // The three slot lists must exist before RefreshItemData and ChangeBox index them by slot.
        for( int i = 0 ; i < 3 ; i++ )
        {
            List<ItemData> data = new List<ItemData>();
            item_rawList.Add( data );

            totalCount[i] = 0;
        }

        LantaRex.XML_Craft_Table craft_table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Craft_Table>() as LantaRex.XML_Craft_Table;
        LantaRex.XML_Craft_Data data2 = craft_table.craft.Find((LantaRex.XML_Craft_Data s) =>
        {
            return s.index == changeSpecialBoxIndex;
        });

        if (data2 != null)
        {
            specaialBoxRequestNum = data2.material_item_num_01;
        }
    }

    private void OnEnable()
    {
        CloseRewardInfo();
        RefreshItemData();
    }

    public void ClickRewardInfo()
    {
        eventPage.SetActive(false);
        infoPage.SetActive(true);
    }

    public void CloseRewardInfo()
    {
        eventPage.SetActive(true);
        infoPage.SetActive(false);
    }

    private void Update()
    {
        if (currTime > 0)
        {
            currTime -= Time.deltaTime;
        }
    }

    public void ChangeBox(string indexname)
    {
        if (currTime > 0)
        {
            return;
        }

        int craftIndex = 0;
        // A name that fails to parse leaves craftIndex at 0, and the method only goes on if some
        // craft row has index 0.
        int.TryParse(indexname, out craftIndex);

        LantaRex.XML_Craft_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Craft_Table>() as LantaRex.XML_Craft_Table;
        LantaRex.XML_Craft_Data data = table.craft.Find((LantaRex.XML_Craft_Data s) =>
        {
            return s.index == craftIndex;
        });

        if (data == null)
        {
            return;
        }

        // Free inventory slots; at least one must remain, otherwise warning 5001 is shown and
        // nothing is sent.
        int verify = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;
        if (verify < 1)
        {
            CommonUtil.OpenWarningMsg(5001);
            return;
        }

        sendList.Clear();

        // At most ten boxes per request, lowered further to what the held materials allow; the
        // value is later cast to byte, and ten fits.
        int createCount = 10;

        if (craftIndex == changeBaseBoxIndex)
        {
            if (createCount > baseBoxCount)
            {
                createCount = baseBoxCount;
            }

            for( int i = 0 ; i < 3 ; ++i )
            {
                string strMaterialItemIndex = "material_item_num_0";
                // Per-box amount of this material, read by reflection from the field
                // material_item_num_01, _02 or _03.
                int matIndex = (int)data.GetType().GetField(strMaterialItemIndex + (i+1)).GetValue(data);

                // A slot with no held stacks adds nothing to the request and does not stop it.
                if( item_rawList[i].Count > 0 )
                {
                    int requestCount = createCount * matIndex;

                    int cnt = requestCount;
                    int total = totalCount[i];
                    int list_cnt = 0;

                    // Takes stacks in list order until the need is met: whole stacks are copied as
                    // they are, and the last one is trimmed to the remainder. For example, a need
                    // of 25 over stacks of 10, 10 and 10 sends 10, 10 and 5.
                    while( cnt > 0 )
                    {
                        // requestCount and total do not change inside the loop, so this works as
                        // an up-front check; a shortfall in any slot leaves the method with
                        // nothing sent and no cooldown set.
                        if (requestCount > total)
                        {
                            return;
                        }

                        if (list_cnt >= item_rawList[i].Count)
                        {
                            return;
                        }

                        if (cnt <= item_rawList[i][list_cnt].itemCount)
                        {
                            ItemData data2 = new ItemData();
                            data2.CopyData(item_rawList[i][list_cnt]);
                            data2.itemCount = cnt;
                            sendList.Add(data2);
                            break;
                        }
                        else
                        {
                            ItemData data2 = new ItemData();
                            data2.CopyData(item_rawList[i][list_cnt]);
                            sendList.Add(data2);
                            cnt -= item_rawList[i][list_cnt].itemCount;
                            ++list_cnt;
                        }
                    }
                }
            }

            
        }
        else
        {
            if (createCount > specialBoxCount)
            {
                createCount = specialBoxCount;
            }

            // With createCount 0 the need is 0, as in the base branch, so the loop is skipped and
            // the packet still goes out with an empty list and a count of 0.
            int requestCount = createCount * specaialBoxRequestNum;

            int cnt = requestCount;
            int total = totalBoxCount;
            int list_cnt = 0;

            // Same stack-by-stack selection as the base branch, this time over the held box
            // stacks.
            while (cnt > 0)
            {
                if (requestCount > total)
                {
                    return;
                }

                if (list_cnt >= boxItemList.Count)
                {
                    return;
                }

                if (cnt <= boxItemList[list_cnt].itemCount)
                {
                    ItemData data2 = new ItemData();
                    data2.CopyData(boxItemList[list_cnt]);
                    data2.itemCount = cnt;
                    sendList.Add(data2);
                    break;
                }
                else
                {
                    ItemData data2 = new ItemData();
                    data2.CopyData(boxItemList[list_cnt]);
                    sendList.Add(data2);
                    cnt -= boxItemList[list_cnt].itemCount;
                    ++list_cnt;
                }
            }
        }

        MiroZa.Network_Send.Instance.C2G_Item_Craft_Create(craftIndex, (byte)createCount, 0, sendList);

        // The cooldown starts only after a request has actually been sent.
        currTime = 1f;
    }

    public void RefreshItemData()
    {
        for( int index = 0 ; index < item_rawList.Count ; ++index )
        {
            item_rawList[index].Clear();
        }

        string strItemIndex = "changeEventItemIndex";

        for (int i = 1; i <= 3; i++)
        {
            string strItemIndex2 = strItemIndex + i;
            // The slot's item index is read by reflection from the gameData fields
            // changeEventItemIndex1 to 3; a value of 0 leaves that slot empty.
            int itemIndex = (int)StarGateManager.instance.gameData.GetType().GetField(strItemIndex2).GetValue(StarGateManager.instance.gameData);

            if (itemIndex == 0)
            {
                continue;
            }

            // Each matching inventory entry becomes its own element, so one kind of item can fill
            // several elements.
            foreach (KeyValuePair<long, ItemData> pair in ObjectManager.instance.playerData.itemList)
            {
                if (pair.Value.index == itemIndex)
                {
                    ItemData copy = new ItemData();
                    copy.CopyData(pair.Value);
                    item_rawList[i-1].Add(copy);
                }
            }
        }

        boxItemList.Clear();

        foreach (KeyValuePair<long, ItemData> pair in ObjectManager.instance.playerData.itemList)
        {
            if(pair.Value.index == StarGateManager.instance.gameData.changeBoxItemIndex)
            {
                ItemData copy = new ItemData();
                copy.CopyData(pair.Value);
                boxItemList.Add(copy);
            }
        }

        for (int index = 0; index < item_rawList.Count; ++index)
        {
            totalCount[index] = 0;
            for (int j = 0; j < item_rawList[index].Count; ++j)
            {
                totalCount[index] += item_rawList[index][j].itemCount;
            }
            itemRawCountLabels[index].text = CommonUtil.ConvertValueStringFormat(totalCount[index], STRINGFORMATTYPE.NUMBERING);
        }

        totalBoxCount = 0;
        for (int i = 0; i < boxItemList.Count; ++i)
        {
            totalBoxCount += boxItemList[i].itemCount;
        }
        

        // Starting ceiling for the minimum below; it stays at this value if every material
        // requirement is 0.
        baseBoxCount = 1000000;

        LantaRex.XML_Craft_Table craft_table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Craft_Table>() as LantaRex.XML_Craft_Table;
        LantaRex.XML_Craft_Data data = craft_table.craft.Find((LantaRex.XML_Craft_Data s) =>
        {
            return s.index == changeBaseBoxIndex;
        });

        // The box counts and both labels change only when the base craft row exists; otherwise
        // they keep their previous values.
        if (data != null)
        {
            string strMaterialItemIndex = "material_item_num_0";
            for (int index = 0; index < 3; ++index)
            {
                int req_index = (int)data.GetType().GetField(strMaterialItemIndex + (index + 1)).GetValue(data);
                if (req_index == 0)
                {
                    continue;
                }

                // Boxes this slot alone can pay for; the smallest across the slots wins. For
                // example, totals of 25 and 7 with requirements of 5 and 2 give 5 and 3, so three
                // base boxes.
                int i = totalCount[index] / req_index;

                if (i < baseBoxCount)
                {
                    baseBoxCount = i;
                }
            }

            baseBoxCountLabel.text = CommonUtil.ConvertValueStringFormat(baseBoxCount, STRINGFORMATTYPE.NUMBERING);
            
            // Integer division drops leftover boxes that fall short of a full request: 7 boxes at
            // 3 per request give 2.
            specialBoxCount = totalBoxCount / specaialBoxRequestNum;
            specialBoxCountLabel.text = "교환 가능한 상자 " + CommonUtil.ConvertValueStringFormat(specialBoxCount, STRINGFORMATTYPE.NUMBERING);
        }

        // Hides the first totalBoxCount entries and shows the rest; with 2 boxes and five objects,
        // entries 0 and 1 are hidden and entries 2 to 4 are shown.
        for (int i = boxDisableObjs.Length - 1; i >= 0; --i)
        {
            if (totalBoxCount >= i+1)
            {
                boxDisableObjs[i].SetActive(false);
            }
            else
            {
                boxDisableObjs[i].SetActive(true);
            }
        }
    }
}

/*
 * Plays the result animation for changing a blacksmith item's options. Awake builds a scrolling
 * column ("reel") of shuffled attribute names under each name slot and creates the result item
 * icon. StartEffect resets the popup, stores the item UID and slot number, and starts the
 * StartSlotChange coroutine. That coroutine shows the item's current options, waits at least
 * loopTime and then until isRecv turns true, and reveals the new options read from the player's
 * item list. SkipDirection stops the coroutine and fills in every option at once. Slot number 0
 * rerolls every option; any other value n targets option index n-1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using LantaRex;
using VelveVio;


public class UIBlackSmith_PopupOptionEffect : MonoBehaviour
{
    /// <summary>
    /// One reel per option index; StartSlotChange and SkipDirection index it from 0 to
    /// GetOptionNum-1, so it needs at least that many entries.
    /// </summary>
    public GameObject[] NameSlots;
    /// <summary>
    /// Polled every frame by StartSlotChange once loopTime has passed; the coroutine sets it back
    /// to false when it proceeds, so it must be set again for each run.
    /// </summary>
    public bool        isRecv;
    /// <summary>
    /// Minimum seconds the reels spin before the coroutine starts checking isRecv, even if the
    /// result is already in.
    /// </summary>
    public float       loopTime;
    public float       TweenLoopTime;
    /// <summary>
    /// Handle of the running StartSlotChange; it is non-null while the animation runs and set to
    /// null when it finishes or is stopped.
    /// </summary>
    public Coroutine   currRoutine;
    /// <summary>
    /// Key into playerData.itemList, read both before and after the result arrives.
    /// </summary>
    private long       itemUID;
    /// <summary>
    /// 0 means all options are rerolled; n means only option index n-1.
    /// </summary>
    private byte       slotNum;

    /// <summary>
    /// Template cloned once per attribute name per reel in Awake; the clone must carry a UILabel
    /// and a TweenPosition.
    /// </summary>
    public GameObject   cashingObj;
    public GameObject   ResultIconSlot;
    public UIItemIcon   ResultItemIcon;
    public UILabel      itemName;
    public GameObject   iconEffectObj;
    public UILabel      TitleLabel;

    public GameObject      confirmBtn;
    /// <summary>
    /// Indexed in parallel with effects and NameSlots; StartEffect indexes effects[i] for every
    /// StatusLabels entry, so effects must be at least as long.
    /// </summary>
    public StatusLabel[]   StatusLabels;
    public ParticleSystem[] effects;
    public TweenScale      resultTweenScale;
    public GameObject      EffectObj;

    /// <summary>
    /// Set in Awake, so the most recently awakened popup is the one returned.
    /// </summary>
    private static UIBlackSmith_PopupOptionEffect _instance = null;
    public static UIBlackSmith_PopupOptionEffect instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance                                        = this;
        // The first combat_point list of the game-data table supplies the attribute names shown on
        // the reels.
        XML_GameData_Table              gamedataTable    = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        List<XML_GameData_CombatRateData> lastCombatInfo = gamedataTable.tabledata[0].status_combat[0].combat_point;
        List<string>                      attrList       = new List<string>();
        for (int i = 0; i < lastCombatInfo.Count; i++)
        {
            attrList.Add(CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(lastCombatInfo[i].attr)));
        }
        // ShuffleStringList changes attrList in place, so each reel reshuffles the previous reel's
        // order and the columns differ.
        for (int j = 0; j < NameSlots.Length; j++)
        {
            ShuffleStringList(attrList);
            for (int i = 0; i < attrList.Count; i++)
            {
                GameObject clone = GameObject.Instantiate(cashingObj);
                clone.transform.parent = NameSlots[j].transform;
                CommonUtil.InitTransform(clone.transform);
                clone.GetComponent<UILabel>().text       = attrList[i];
                // Labels stack 32 units apart; with 5 names their y values are 0, 32, 64, 96 and
                // 128.
                clone.transform.localPosition            = new Vector3(clone.transform.localPosition.x, i * 32, clone.transform.localPosition.z);
                TweenPosition tweenPos                   = clone.GetComponent<TweenPosition>();
                tweenPos.from                            = clone.transform.localPosition;
                // The tween target lies 30 units lower per name; with 5 names the label at y 64
                // moves to 64 - 150 = -86, so the scroll distance grows with the list length.
                tweenPos.to                              = new Vector3(clone.transform.localPosition.x, clone.transform.localPosition.y + (-30) * attrList.Count, clone.transform.localPosition.z);
            }
            // Reels stay hidden until StartSlotChange activates the ones it needs.
            NameSlots[j].gameObject.SetActive(false);
        }
        // One icon is built from the prefab and stored in ResultItemIcon, replacing any reference
        // assigned in the inspector.
        GameObject iconSlot    = ResourceManager.instance.LoadUI("UI/UIItem/UIItemIcon") as GameObject;
        GameObject iconClone   = GameObject.Instantiate(iconSlot);
        iconClone.transform.parent       = ResultIconSlot.transform;
        CommonUtil.InitTransform(iconClone.transform);
        ResultItemIcon                   = iconClone.GetComponent<UIItemIcon>();
    }
    public void StartEffect(long itemUID, byte slotnum)
    {
        // If the popup was inactive, activating it runs OnEnable, which registers it with the game
        // menu.
        gameObject.SetActive(true);
        EffectObj.SetActive(false);
        resultTweenScale.enabled = true;
        resultTweenScale.ResetToBeginning();

        // StopCoroutine with a string only stops coroutines started through the string overload,
        // which is the overload this class uses to start StartSlotChange.
        if (currRoutine != null)
        {
            StopCoroutine("StartSlotChange");
            currRoutine = null;
        }
        this.itemUID = itemUID;
        this.slotNum = slotnum;

        // Clears the reels, name labels and particle effects left over from a previous run.
        for (int i = 0; i < NameSlots.Length; i++)
        {
            NameSlots[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < StatusLabels.Length; i++)
        {
            StatusLabels[i].name.gameObject.SetActive(false);
            effects[i].gameObject.SetActive(false);
        }

        confirmBtn.gameObject.SetActive(false);
        // In-progress title; the coroutine replaces it with the result title once the result
        // arrives.
        TitleLabel.text           = "옵션변경중";
        iconEffectObj.gameObject.SetActive(false);
        currRoutine               = StartCoroutine("StartSlotChange");
    }
    IEnumerator StartSlotChange()
    {
        ItemData sourceData;
        // Reads the item as it stands before the result; its slot type and grade are also used
        // later for the range lookups.
        ObjectManager.instance.playerData.itemList.TryGetValue(itemUID, out sourceData);
        ResultItemIcon.SetItemData(sourceData);
        itemName.text            = sourceData.item_name;
        // The grade decides how many option indices (0 to optionNum-1) the item has.
        int optionNum            = CommonUtil.GetOptionNum(sourceData.grade);
        string attrStr           = "itemAttr_";
        string attrValueStr      = "itemAttrValue_";
        // In all-options mode every reel spins and no status labels are shown yet.
        if(slotNum == 0)
        {
            for (int i = 0; i < optionNum; i++)
            {
                NameSlots[i].gameObject.SetActive(true);
            }
        }
        else
        {
            // Only the target reel spins; the other options keep showing their current attribute,
            // value and range.
            NameSlots[slotNum - 1].gameObject.SetActive(true);

            XML_GameData_Table              gamedataTable    = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            XML_GameData_item_sub_attr_info subattrInfoList = gamedataTable.tabledata[0].item_sub_attr_info[0];
            for (int i = 0; i < optionNum; i++)
            {
                if (i == slotNum - 1)
                {
                    continue;
                }
                else
                {
                    StatusLabels[i].name.gameObject.SetActive(true);
                    // Reflection picks the fields by index, e.g. i = 2 reads itemAttr_2 and
                    // itemAttrValue_2; the casts require them to be byte and int fields.
                    byte          itemAttribute = (byte)sourceData.GetType().GetField(attrStr + i).GetValue(sourceData);
                    int           itemValue     = (int)sourceData.GetType().GetField(attrValueStr + i).GetValue(sourceData);
                    StatusLabels[i].name.text   = CommonUtil.GetAttributeText(itemAttribute);
                    StatusLabels[i].value.text  = CommonUtil.ConvertValueStringFormat(itemValue, CommonUtil.GetAttributeTextFormatType(itemAttribute));

                    for (int j = 0; j < subattrInfoList.item_sub_attr.Count; j++)
                    {
                        // The range comes from the first sub-attribute row whose slot type maps to
                        // the item's slotType and whose attribute index equals this option's
                        // attribute; with no match the name gets no range.
                        if (CommonUtil.CheckEquipSlot(subattrInfoList.item_sub_attr[j].slot_type) == sourceData.slotType && CommonUtil.GetAttributeTextIndex(subattrInfoList.item_sub_attr[j].attr) == itemAttribute)
                        {
                            // The grade-dependent name plus the _min and _max suffixes selects
                            // which fields of the row hold the bounds for this grade.
                            string minStr = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(sourceData.grade) + "_min";
                            string maxStr = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(sourceData.grade) + "_max";
                            StatusLabels[i].name.text += "(" + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(minStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(itemAttribute))
                                                  + " ~ "                                               + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(maxStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(itemAttribute)) + ")";
                            break;
                        }
                    }
                }
            }
        }
        UIBlackSmith.instance.PlayBlackSmithSound("UI_Slot_01");
        // Guarantees the reels spin for at least loopTime seconds.
        yield return new WaitForSeconds(loopTime);

        while(!isRecv)
        {
            yield return null;
        }
        // Reset so the next run waits for a new result.
        isRecv               = false;
        ItemData resultItem;
        // Same UID as before; the entry is now read for its updated options.
        ObjectManager.instance.playerData.itemList.TryGetValue(itemUID, out resultItem);
        TitleLabel.text     = "옵션변경 결과";
        byte attrType          = 0;
        int attrValue          = 0;
        // All-options mode reveals one option every 0.3 seconds, e.g. about 0.9 seconds for three
        // options, each with a particle effect and sound.
        if (slotNum == 0)
        {
            XML_GameData_Table              gamedataTable   = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            XML_GameData_item_sub_attr_info subattrInfoList = gamedataTable.tabledata[0].item_sub_attr_info[0];
            int i = 0;
            while (i < optionNum)
            {
                NameSlots[i].gameObject.SetActive(false);
                StatusLabels[i].name.gameObject.SetActive(true);
                attrType              = (byte)resultItem.GetType().GetField(attrStr + i).GetValue(resultItem);
                attrValue             = (int)resultItem.GetType().GetField(attrValueStr + i).GetValue(resultItem);
                StatusLabels[i].name.text  = CommonUtil.GetAttributeText(attrType);
                StatusLabels[i].value.text = CommonUtil. ConvertValueStringFormat(attrValue, CommonUtil.GetAttributeTextFormatType(attrType));

                for (int j = 0; j < subattrInfoList.item_sub_attr.Count; j++)
                {
                    // The lookup uses sourceData's slot type and grade, read before the result,
                    // not those of resultItem.
                    if (CommonUtil.CheckEquipSlot(subattrInfoList.item_sub_attr[j].slot_type) == sourceData.slotType && CommonUtil.GetAttributeTextIndex(subattrInfoList.item_sub_attr[j].attr) == attrType)
                    {
                        string minStr               = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(sourceData.grade) + "_min";
                        string maxStr               = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(sourceData.grade) + "_max";
                        StatusLabels[i].name.text += "(" + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(minStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(attrType))
                                                     + " ~ "                                               + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(maxStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(attrType)) + ")";
                        break;
                    }
                }
                effects[i].gameObject.SetActive(true);
                effects[i].Stop();
                effects[i].Play();
                UIBlackSmith.instance.PlayBlackSmithSound("UI_Slot_02");
                yield return new WaitForSeconds(0.3f);
                ++i;
            }
        }
        else
        {
            // Single-slot mode hides the reel, shows the new attribute name first and the value
            // 0.5 seconds later.
            int i = slotNum - 1;
            NameSlots[i].gameObject.SetActive(false);
            StatusLabels[i].name.gameObject.SetActive(false);
            StatusLabels[i].value.gameObject.SetActive(false);
            attrType                = (byte)resultItem.GetType().GetField(attrStr + i).GetValue(resultItem);
            StatusLabels[i].name.gameObject.SetActive(true);
            StatusLabels[i].name.text = CommonUtil.GetAttributeText(attrType);
            attrValue                 = (int)resultItem.GetType().GetField(attrValueStr + i).GetValue(resultItem);

            yield return new WaitForSeconds(0.5f);
            StatusLabels[i].value.gameObject.SetActive(true);
            StatusLabels[i].value.text = CommonUtil.ConvertValueStringFormat(attrValue, CommonUtil.GetAttributeTextFormatType(attrType));

            XML_GameData_Table              gamedataTable   = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            XML_GameData_item_sub_attr_info subattrInfoList = gamedataTable.tabledata[0].item_sub_attr_info[0];
            for (int j = 0; j < subattrInfoList.item_sub_attr.Count; j++)
            {
                if (CommonUtil.CheckEquipSlot(subattrInfoList.item_sub_attr[j].slot_type) == sourceData.slotType && CommonUtil.GetAttributeTextIndex(subattrInfoList.item_sub_attr[j].attr) == attrType)
                {
                    string minStr               = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(sourceData.grade) + "_min";
                    string maxStr               = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(sourceData.grade) + "_max";
                    StatusLabels[i].name.text += "(" + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(minStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(attrType))
                                                 + " ~ "                                               + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(maxStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(attrType)) + ")";
                    break;
                }
            }
            effects[i].gameObject.SetActive(true);
            effects[i].Stop();
            effects[i].Play();
            UIBlackSmith.instance.PlayBlackSmithSound("UI_Slot_02");
        }

        // After the reveal, the icon effect shows, and 0.2 seconds later the option-change window
        // is refreshed with the result before the confirm button appears.
        iconEffectObj.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        UIBlackSmith_OptionChange.instance._UISourceItemInfo(resultItem);
        EffectObj.SetActive(true);
        confirmBtn.gameObject.SetActive(true);
        // Cleared so StartEffect and SkipDirection do not try to stop a coroutine that has ended.
        currRoutine              = null;
        yield break;
    }
    /// <summary>
    /// Jumps straight to the final state: it stops the animation and writes every option at once,
    /// with no particles, sounds or delays.
    /// </summary>
    public void SkipDirection()
    {
        if (currRoutine != null)
        {
            StopCoroutine("StartSlotChange");
            currRoutine = null;
        }
        ItemData resultItem;
        // Everything here, including slot type and grade for the range lookup, comes from the
        // item's current entry.
        ObjectManager.instance.playerData.itemList.TryGetValue(itemUID, out resultItem);
        // The option-change window is refreshed before the labels, whereas the coroutine does it
        // at the end.
        UIBlackSmith_OptionChange.instance._UISourceItemInfo(resultItem);
        int optionNum           = CommonUtil.GetOptionNum(resultItem.grade);
        byte attrType           = 0;
        int attrValue           = 0;
        string attrStr = "itemAttr_";
        string attrValueStr = "itemAttrValue_";

        XML_GameData_Table              gamedataTable   = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_item_sub_attr_info subattrInfoList = gamedataTable.tabledata[0].item_sub_attr_info[0];

        // Unlike the coroutine's single-slot path, all options are rewritten and their value
        // labels made visible.
        for (int i = 0; i < optionNum; i++)
        {
            NameSlots[i].gameObject.SetActive(false);
            StatusLabels[i].name.gameObject.SetActive(true);
            StatusLabels[i].value.gameObject.SetActive(true);
            attrType = (byte)resultItem.GetType().GetField(attrStr + i).GetValue(resultItem);
            attrValue = (int)resultItem.GetType().GetField(attrValueStr + i).GetValue(resultItem);

            StatusLabels[i].name.text = CommonUtil.GetAttributeText(attrType);
            StatusLabels[i].value.text = CommonUtil.ConvertValueStringFormat(attrValue, CommonUtil.GetAttributeTextFormatType(attrType));

            for (int j = 0; j < subattrInfoList.item_sub_attr.Count; j++)
            {
                if (CommonUtil.CheckEquipSlot(subattrInfoList.item_sub_attr[j].slot_type) == resultItem.slotType && CommonUtil.GetAttributeTextIndex(subattrInfoList.item_sub_attr[j].attr) == attrType)
                {
                    string minStr = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(resultItem.grade) + "_min";
                    string maxStr = UIBlackSmith_OptionChange.instance.getSubAttrInfoName(resultItem.grade) + "_max";
                    StatusLabels[i].name.text += "(" + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(minStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(attrType))
                                         + " ~ " + CommonUtil.ConvertValueStringFormat(subattrInfoList.item_sub_attr[j].GetType().GetField(maxStr).GetValue(subattrInfoList.item_sub_attr[j]), CommonUtil.GetAttributeTextFormatType(attrType)) + ")";
                    break;
                }
            }
        }
        EffectObj.SetActive(true);
        confirmBtn.gameObject.SetActive(true);
    }
    /// <summary>
    /// Deactivating the object also stops any coroutine running on it.
    /// </summary>
    public void OnClickConfirmBtn()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Makes list.Count swaps between two indices each drawn from 0 to Count-1 (the integer Range
    /// excludes its upper bound); a and b can be equal, making that swap a no-op, and an empty list
    /// is left as is.
    /// </summary>
    public void ShuffleStringList(List<string> list)
    {
        for (var i = 0; i < list.Count; i++)
        {
            var a = UnityEngine.Random.Range(0, list.Count);
            var b = UnityEngine.Random.Range(0, list.Count);

            var temp = list[a];
            list[a] = list[b];
            list[b] = temp;
        }
    }
    /// <summary>
    /// Adds this popup to the game menu's popup list each time it becomes enabled.
    /// </summary>
    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }
}

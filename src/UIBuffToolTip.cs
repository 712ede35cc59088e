/*
 * Shows a tooltip for one buff, taken from either a party buff or an object buff, with its level,
 * attribute lines, extra table text and a remaining-time countdown. Each OpenTooltip overload
 * activates the object, stores one buff source, clears the other and calls setBuffData.
 * setBuffData looks the buff up in the buff table, builds the attribute text from the skill or
 * item tables and restarts a five-second auto-close coroutine. LateUpdate then rewrites the label
 * every frame as the cached attribute text plus the time left, and schedules a one-second close
 * once that time reaches zero. AuraCancel asks the server to remove the last shown buff and hides
 * the tooltip.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIBuffToolTip : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other code reaches the tooltip through the static property even though
    /// Awake hides it straight away.
    /// </summary>
    private static UIBuffToolTip _instance = null;
    public static UIBuffToolTip instance { get { return _instance; } }

    public UILabel title;
    public UILabel infoLabel;
    /// <summary>
    /// Attribute text from the last setBuffData call, kept so LateUpdate can append the countdown
    /// each frame without rebuilding it.
    /// </summary>
    private string attributeText;
    /// <summary>
    /// Reused by LateUpdate, which clears it each frame instead of allocating a new builder.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    /// <summary>
    /// At most one of these two is non-null; LateUpdate reads whichever is set and does nothing
    /// while both are null.
    /// </summary>
    private ObjectData.BuffInfo userBuffData;
    private VelveVio.BuffInfo partyBuffdata;

    /// <summary>
    /// Handle of the pending Close coroutine, stopped before a new one starts so only one close
    /// timer runs.
    /// </summary>
    private Coroutine currRoutine;
    /// <summary>
    /// Position at Awake; Close restores it after an overload has moved the tooltip to an icon.
    /// </summary>
    private Vector3 orgPos;
    public TweenScale tweenScale;
    /// <summary>
    /// Buff index last shown; it decides whether the scale tween replays and is the index
    /// AuraCancel sends.
    /// </summary>
    private int orginIndex;
    /// <summary>
    /// Combined with the table's can_cancel flag, decides whether AuraCancelObj is shown.
    /// </summary>
    private bool isPlayer;
    public GameObject AuraCancelObj;

    void Awake()
    {
        _instance = this;
        // Starts hidden; the tooltip appears only through an OpenTooltip call.
        this.gameObject.SetActive(false);
        orgPos = this.transform.position;
        isPlayer = false;
    }

    public void OpenTooltip(VelveVio.BuffInfo buff)
    {
        this.gameObject.SetActive(true);
        userBuffData = null;
        partyBuffdata = buff;
        isPlayer = false;
        setBuffData(partyBuffdata.buffIndex);
    }
    public void OpenTooltip(VelveVio.BuffInfo buff, Vector3 IconPos)
    {
        this.gameObject.SetActive(true);
        // Moves the tooltip next to the icon; Close puts it back at orgPos.
        this.transform.position = IconPos;
        userBuffData = null;
        partyBuffdata = buff;
        isPlayer = false;
        setBuffData(partyBuffdata.buffIndex);
    }
    /// <summary>
    /// Only this overload can set isPlayer to true; the other overloads reset it to false.
    /// </summary>
    public void OpenTooltip(ObjectData.BuffInfo buff, bool isPlayer = false)
    {
        this.gameObject.SetActive(true);
        userBuffData = buff;
        partyBuffdata = null;
        this.isPlayer = isPlayer;
        setBuffData(userBuffData.buff_index);
    }
    public void OpenTooltip(ObjectData.BuffInfo buff, Vector3 IconPos)
    {
        this.gameObject.SetActive(true);
        this.transform.position = IconPos;
        userBuffData = buff;
        partyBuffdata = null;
        isPlayer = false;
        setBuffData(userBuffData.buff_index);
    }

    private void setBuffData(int buffIndex)
    {
        // Opening again while visible cancels the pending close, so the five-second timer restarts
        // from this call.
        if (currRoutine != null)
            StopCoroutine(currRoutine);

        //if type changes
        if (orginIndex != buffIndex)
        {
            // Replays the pop-in scale tween only when a different buff is shown; reopening the
            // same buff keeps the current scale.
            tweenScale.enabled = true;
            tweenScale.ResetToBeginning();
            orginIndex = buffIndex;
        }

        // Started before the table lookups, so the tooltip still closes after five seconds even
        // when the lookup returns early.
        currRoutine = StartCoroutine("Close", 5f);

        LantaRex.XML_Buff_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Buff_Table>() as LantaRex.XML_Buff_Table;
        LantaRex.XML_Buff tableData = table.buff.Find(s => s.index == buffIndex);
        // A buff missing from the table leaves the title and text of the previous buff on screen.
        if(tableData == null)
            return;
        title.text = tableData.name_string;

        StringBuilder tmp = new StringBuilder();
        int buffLevel = 1;
        // The level comes from whichever source the opening overload stored.
        if (userBuffData == null)
            buffLevel = partyBuffdata.buffLevel;
        else
            buffLevel = userBuffData.buff_level;

        tmp.Append("Lv." + buffLevel + "\n");

        if (tableData.buff_by_type == LantaRex.E_BUFF_TYPE.bbt_skill)
        {
            // Keyed by attribute type, so the base buff and any passive bonus for the same
            // attribute merge into one line.
            Dictionary<string, int> buffList = new Dictionary<string, int>();

            LantaRex.XML_Skill_Table stable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
            LantaRex.XML_Skill skill = stable.skill.Find(s => s.index == tableData.buff_by_index);
            
            if (skill != null)
            {
                LantaRex.XML_Skill_Effect buffEffect = null;

                // No data at the buff's level ends the method early, leaving the previous text and
                // cancel-button state as they were.
                if (skill.getLevelInfo(buffLevel) == null)
                    return;
                // Only the first effect entry is used, and from it the first item of the first
                // non-empty list, checked in this order: buff, party buff, party healing buff,
                // debuff.
                if (skill.getLevelInfo(buffLevel).sk_effect[0].se_buff.Count > 0)
                {
                    buffEffect = skill.getLevelInfo(buffLevel).sk_effect[0].se_buff[0];
                }
                else if (skill.getLevelInfo(buffLevel).sk_effect[0].se_buff_party_object.Count > 0)
                {
                    buffEffect = skill.getLevelInfo(buffLevel).sk_effect[0].se_buff_party_object[0];
                }
                else if (skill.getLevelInfo(buffLevel).sk_effect[0].se_buff_party_object_healing.Count > 0)
                {
                    buffEffect = skill.getLevelInfo(buffLevel).sk_effect[0].se_buff_party_object_healing[0];
                }
                else if (skill.getLevelInfo(buffLevel).sk_effect[0].se_debuff.Count > 0)
                {
                    buffEffect = skill.getLevelInfo(buffLevel).sk_effect[0].se_debuff[0];
                }

                if (buffEffect == null)
                    return;

                // Up to three attribute slots are read; slots with an empty type name are skipped.
                if (!string.IsNullOrEmpty(buffEffect.buff_attr_type_1))
                {
                    buffList.Add(buffEffect.buff_attr_type_1, buffEffect.buff_attr_value_1);
                }
                if (!string.IsNullOrEmpty(buffEffect.buff_attr_type_2))
                {
                    buffList.Add(buffEffect.buff_attr_type_2, buffEffect.buff_attr_value_2);
                }
                if (!string.IsNullOrEmpty(buffEffect.buff_attr_type_3))
                {
                    buffList.Add(buffEffect.buff_attr_type_3, buffEffect.buff_attr_value_3);
                }

                // Passive Skill  1
                if (ObjectManager.instance.playerData.PassiveSkillList.ContainsKey(skill.child_skill_index_1))
                {
                    LantaRex.XML_Skill childSkill = stable.skill.Find(s => s.index == skill.child_skill_index_1);
                    if (childSkill != null)
                    {
                        LantaRex.XML_Level_Info levelData = childSkill.getLevelInfo(ObjectManager.instance.playerData.PassiveSkillList[skill.child_skill_index_1]);

                        if (levelData != null && levelData.sk_passive_effect[0].se_passive.Count > 0)
                        {
                            string type_str = "attr_type_";
                            string value_str = "value_";

                            for (int idx = 0; idx < levelData.sk_passive_effect[0].se_passive.Count; ++idx)
                            {
                                int ordinal_value = 0;

                                // Reads the fields attr_type_1/value_1 and attr_type_2/value_2 by
                                // name through reflection; j stops at 2, and pairs with no type or
                                // a zero value are ignored.
                                for (int j = 1; j < 3; ++j)
                                {
                                    string attr_type = (string)(levelData.sk_passive_effect[0].se_passive[idx].GetType().GetField(type_str + j)).GetValue(levelData.sk_passive_effect[0].se_passive[idx]);
                                    int attr_value = (int)(levelData.sk_passive_effect[0].se_passive[idx].GetType().GetField(value_str + j)).GetValue(levelData.sk_passive_effect[0].se_passive[idx]);

                                    if (string.IsNullOrEmpty(attr_type) || attr_value == 0)
                                        continue;

                                    // Example: the buff gives an attribute 10 and a passive adds 5
                                    // of the same type, so one line shows 15; a type the buff
                                    // lacks becomes a new line.
                                    if (buffList.TryGetValue(attr_type, out ordinal_value) == true)
                                    {
                                        buffList[attr_type] += attr_value;
                                    }
                                    else
                                    {
                                        buffList.Add(attr_type, attr_value);
                                    }
                                }
                            }
                        }
                    }
                }

                // Passive Skill  2
                if (ObjectManager.instance.playerData.PassiveSkillList.ContainsKey(skill.child_skill_index_2))
                {
                    LantaRex.XML_Skill childSkill = stable.skill.Find(s => s.index == skill.child_skill_index_2);
                    if (childSkill != null)
                    {
                        LantaRex.XML_Level_Info levelData = childSkill.getLevelInfo(ObjectManager.instance.playerData.PassiveSkillList[skill.child_skill_index_2]);

                        if (levelData != null && levelData.sk_passive_effect[0].se_passive.Count > 0)
                        {
                            string type_str = "attr_type_";
                            string value_str = "value_";

                            for (int idx = 0; idx < levelData.sk_passive_effect[0].se_passive.Count; ++idx)
                            {
                                int ordinal_value = 0;

                                for (int j = 1; j < 3; ++j)
                                {
                                    string attr_type = (string)(levelData.sk_passive_effect[0].se_passive[idx].GetType().GetField(type_str + j)).GetValue(levelData.sk_passive_effect[0].se_passive[idx]);
                                    int attr_value = (int)(levelData.sk_passive_effect[0].se_passive[idx].GetType().GetField(value_str + j)).GetValue(levelData.sk_passive_effect[0].se_passive[idx]);

                                    if (string.IsNullOrEmpty(attr_type) || attr_value == 0)
                                        continue;

                                    if (buffList.TryGetValue(attr_type, out ordinal_value) == true)
                                    {
                                        buffList[attr_type] += attr_value;
                                    }
                                    else
                                    {
                                        buffList.Add(attr_type, attr_value);
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (KeyValuePair<string, int> kv in buffList)
                {
                    // Each attribute type maps to a text index that supplies both its display name
                    // and the way its value is formatted.
                    byte attributeIndex = CommonUtil.GetAttributeTextIndex(kv.Key);
                    tmp.Append(CommonUtil.GetAttributeText(attributeIndex) + " " + CommonUtil.ConvertValueStringFormat(kv.Value, CommonUtil.GetAttributeTextFormatType(attributeIndex)) + "\n");
                }
            }
        }
        else if (tableData.buff_by_type == LantaRex.E_BUFF_TYPE.bbt_item)
        {
            LantaRex.XML_Item_Table itable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>() as LantaRex.XML_Item_Table;
            LantaRex.XML_Item item = itable.item.Find(s => s.index == tableData.buff_by_index);
            if(item == null)
                return;
            // Item buffs use only the first buff of the first use effect, and their attributes are
            // listed as stored, with no passive bonuses.
            LantaRex.XML_Item_Effect_Buff itemEffect = item.use_effect[0].iut_buff[0];

            if (!string.IsNullOrEmpty(itemEffect.attr_01))
            {
                byte attributeIndex = CommonUtil.GetAttributeTextIndex(itemEffect.attr_01);
                tmp.Append(CommonUtil.GetAttributeText(attributeIndex) + " " + CommonUtil.ConvertValueStringFormat(itemEffect.value_01, CommonUtil.GetAttributeTextFormatType(attributeIndex)) + "\n");
            }
            if (!string.IsNullOrEmpty(itemEffect.attr_02))
            {
                byte attributeIndex = CommonUtil.GetAttributeTextIndex(itemEffect.attr_02);
                tmp.Append(CommonUtil.GetAttributeText(attributeIndex) + " " + CommonUtil.ConvertValueStringFormat(itemEffect.value_02, CommonUtil.GetAttributeTextFormatType(attributeIndex)) + "\n");
            }
            if (!string.IsNullOrEmpty(itemEffect.attr_03))
            {
                byte attributeIndex = CommonUtil.GetAttributeTextIndex(itemEffect.attr_03);
                tmp.Append(CommonUtil.GetAttributeText(attributeIndex) + " " + CommonUtil.ConvertValueStringFormat(itemEffect.value_03, CommonUtil.GetAttributeTextFormatType(attributeIndex)) + "\n");
            }
        }
        // Added for both buff types; the table marks line breaks with #n.
        if (!string.IsNullOrEmpty(tableData.special_tooltip))
        {
            tmp.Append(tableData.special_tooltip.Replace("#n","\n") + "\n");
        }


        infoLabel.text = tmp.ToString();
        // Cached for LateUpdate, which replaces this label text with the same text plus the
        // remaining time.
        attributeText = tmp.ToString();

        // The cancel button appears only for a buff opened as the player's own that the table
        // marks cancellable.
        if (isPlayer == true && tableData.can_cancel == 1)
        {
            AuraCancelObj.SetActive(true);
        }
        else
        {
            AuraCancelObj.SetActive(false);
        }
    }

    void LateUpdate()
    {
        // Runs every frame while active; this class only reads the stored time and never lowers
        // it, so the shown value follows whatever the buff object holds.
        int buffTime = 0;

        if (userBuffData != null)
            buffTime = (int)userBuffData.buff_time;
        else if (partyBuffdata != null)
            buffTime = partyBuffdata.buffTime;
        else
            return;

        builder.Remove(0, builder.Length);
        // Splits seconds into units: 90061 gives 1 day, then 3661 left gives 1 hour, 1 minute and
        // 1 second. Days, hours and minutes are shown only when above zero, while seconds always
        // appear for a non-negative time.
        int Day = buffTime / (60 * 60 * 24);
        int Hour = (buffTime - (Day * 60 * 60 * 24)) / (60 * 60);
        int Min = (buffTime - (Day * 60 * 60 * 24) - (Hour * 60 * 60)) / 60;
        int Sec = buffTime % 60;

        builder.Append(attributeText);
        builder.Append("남은시간: ");

        if (Day > 0)
            builder.Append(Day + "일 ");
        if (Hour > 0)
            builder.Append(Hour + "시 ");
        if (Min > 0)
            builder.Append(Min + "분 ");
        if (Sec >= 0)
            builder.Append(Sec + "초");


        infoLabel.text = builder.ToString();

        // At zero the tooltip gets a one-second close, and clearing both sources makes later
        // frames return early, so the final text stays until it hides.
        if (buffTime <= 0)
        {
            if (currRoutine != null)
            {
                StopCoroutine("Close");
                currRoutine = null;
            }

            currRoutine = StartCoroutine("Close", 1f);

            partyBuffdata = null;
            userBuffData = null;
        }
    }

    /// <summary>
    /// Hides the tooltip after the delay and returns it to its Awake position.
    /// </summary>
    IEnumerator Close(float time = 5f)
    {
        yield return new WaitForSeconds(time);
        this.gameObject.SetActive(false);
        this.transform.position = orgPos;
        currRoutine = null;
    }

    void OnDisable()
    {
        // Drops the shown buff and any pending close whenever the tooltip is hidden, including
        // when Close or AuraCancel hides it.
        userBuffData = null;
        partyBuffdata = null;

        if (currRoutine != null)
            StopCoroutine("Close");
    }

    public void AuraCancel()
    {
        // Cancels the last buff passed to setBuffData, which is the one on screen, then hides at
        // once without waiting for Close.
        MiroZa.Network_Send.Instance.C2g_Etcp_Cancel_Buff(orginIndex);
        this.gameObject.SetActive(false);
    }

}

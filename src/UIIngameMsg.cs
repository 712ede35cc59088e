/*
 * Shows one in-game message at a time, either as a text label or as a boss portrait, and queues
 * the rest. A new message from AddSystemMsg shows at once when the display is empty, or when it is
 * a system message replacing a non-system one; otherwise it goes into ingameMsgList. Update times
 * the shown message and, when it expires, takes the next one from GetMsg. When the queue is empty,
 * assigning null hides both widgets and restarts a coroutine that later adds one random tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UIIngameMsg : MonoBehaviour
{
    private static UIIngameMsg _instance = null;
    public static UIIngameMsg instance
    {
        get
        {
            return _instance;
        }
    }

    public UILabel textLabel;
    public UISprite bossSpr;

    private float currTime;
    private IngameMsgData _currMsg;
    public IngameMsgData currMsg
    {
        get
        {
            return _currMsg;
        }
        set
        {
            _currMsg = value;
            // Assigning null hides both widgets, which also pauses Update's timer, because Update
            // only counts while one of them is active.
            if (_currMsg == null)
            {
                textLabel.gameObject.SetActive(false);
                bossSpr.gameObject.SetActive(false);

                if (null != RandomMsgRoutine)
                {
                    this.StopCoroutine("CoAddRandomMsg");
                }
                // The coroutine is restarted on each null assignment, so its 500-second wait
                // starts again from the moment the display became empty.
                RandomMsgRoutine = this.StartCoroutine("CoAddRandomMsg");
            }
            else
            {
                // An empty or null portrait name selects the text label. Otherwise the label stays
                // hidden, and the text reaches the player only through the chat call below.
                if (string.IsNullOrEmpty(_currMsg.boss_portrait))
                {
                    bossSpr.gameObject.SetActive(false);
                    textLabel.gameObject.SetActive(true);
                    textLabel.text = _currMsg.msg;
                }
                else
                {
                    textLabel.gameObject.SetActive(false);
                    bossSpr.gameObject.SetActive(true);
                    bossSpr.spriteName = _currMsg.boss_portrait;
                    bossSpr.MakePixelPerfect();
                }
                MonoSingleton<ChatManager>.instance.WarnningSystemMsg(_currMsg.msg, true);

                // Resetting the timer gives each new message its full display time.
                currTime = 0;
            }

        }
    }

    public class IngameMsgData
    {
        public bool isSystemMsg;
        public string boss_portrait;
        public string msg;
    }
    public List<IngameMsgData> ingameMsgList = new List<IngameMsgData>();

    void Awake()
    {
        _instance = this;

        // Fills the tip pool with 32 string indexes, from 11001 through 11032, because the upper
        // bound is exclusive.
        for (int i = 11001; i < 11033; ++i)
        {
            randomMsgList.Add(i);
        }
        currMsg = null;
    }


    /// <summary>
    /// Seconds a text message stays up; portrait messages use a fixed 3 seconds instead.
    /// </summary>
    public float maxTime = 10.0f;
    void Update()
    {
        if (textLabel.gameObject.activeSelf)
        {
            currTime += Time.deltaTime;
            if (currTime >= maxTime)
            {
                currMsg = GetMsg();
            }
        }
        else if (bossSpr.gameObject.activeSelf)
        {
            currTime += Time.deltaTime;
            if (currTime >= 3f)
            {
                currMsg = GetMsg();
            }
        }
    }

    List<int> randomMsgList = new List<int>();
    Coroutine RandomMsgRoutine;
    IEnumerator CoAddRandomMsg()
    {
        // 제한을 걸어두지 않으면, 풀링된 HUD가 꺼지지 않아서, 무한대로 증식한다.
        yield return new WaitForSecondsRealtime(500f);

        // Picks one index uniformly from the pool. The coroutine adds a single tip and ends; only
        // the next null assignment of currMsg starts it again.
        int randomIndex = Random.Range(0, randomMsgList.Count);
        LantaRex.XML_SystemString_Table systemStrTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
        LantaRex.XML_SystemString systemStr = systemStrTable.str.Find(s => s.index.Equals(randomMsgList[randomIndex]));
        if(systemStr != null)
		{
            AddSystemMsg("[Tip]" + systemStr.path);
        }
    }


    public void AddSystemMsg(string msg, bool isSystemMsg = false)
    {
        IngameMsgData data = new IngameMsgData();
        data.isSystemMsg = isSystemMsg;
        data.boss_portrait = null;
        data.msg = msg;
        // Example: while a non-system message is showing, a system message replaces it at once,
        // and the replaced message is not put back in the queue. A second system message arriving
        // after that is queued.
        if (_currMsg == null || ((data.isSystemMsg && _currMsg != null) && _currMsg.isSystemMsg == false))
        {
            currMsg = data;
        }
        else
        {
            ingameMsgList.Add(data);
        }
    }


    /// <summary>
    /// Fills the template at string index 12001 with the NPC's name_index, wrapped in brackets and
    /// NGUI colour markup, and attaches the NPC portrait. An index missing from the NPC table adds
    /// nothing.
    /// </summary>
    public void AddSystemMsg(int npc_index)
    {
        LantaRex.XML_Npc_Table npcTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Npc_Table>() as LantaRex.XML_Npc_Table;
        LantaRex.XML_Npc npcData = null;
        if (npcTable.mapNpc.TryGetValue(npc_index, out npcData))
        {
            LantaRex.XML_SystemString_Table systemStrTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
            LantaRex.XML_SystemString messageStr = systemStrTable.str.Find(s => s.index.Equals(12001));

            string npcNameColor = "[FF2424][" + npcData.name_index + "][-]";
            string msg = string.Format(messageStr.path, npcNameColor);
            
            IngameMsgData data = new IngameMsgData();
            data.isSystemMsg = false;
            data.boss_portrait = npcData.portrait;
            data.msg = msg;
            // isSystemMsg is false here, so this reduces to an empty display check. Otherwise the
            // portrait message waits in the queue.
            if (_currMsg == null || (data.isSystemMsg && _currMsg != null) && _currMsg.isSystemMsg == false)
            {
                currMsg = data;
            }
            else
            {
                ingameMsgList.Add(data);
            }
        }
    }

    /// <summary>
    /// Returns and removes the earliest queued system message, else the oldest entry, else null.
    /// Example: [npcA, sysB, sysC] returns sysB and leaves [npcA, sysC].
    /// </summary>
    public IngameMsgData GetMsg()
    {
        IngameMsgData getMsg = null;

        for (int i = 0; i < ingameMsgList.Count; ++i)
        {
            if (ingameMsgList[i].isSystemMsg)
            {
                getMsg = ingameMsgList[i];
                ingameMsgList.RemoveAt(i);

                return getMsg;
            }
        }

        if (ingameMsgList.Count > 0)
        {
            getMsg = ingameMsgList[0];
            ingameMsgList.RemoveAt(0);
            return getMsg;
        }

        return getMsg;
    }
}

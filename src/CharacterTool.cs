/*
 * Sets up a one-player, one-enemy test scene: tables load in a coroutine, LoadPlayer and
 * LoadEnermy build each side under the fixed object IDs -1 and -2, and the
 * RecvLoadingDoneObjectData message marks each model as ready. Once both sides report ready, each
 * animator is pointed at the other, and the camera follows the player. ItemChange and ChangeStatus
 * reapply equipment and stats through ObjectManager. Hit damage is listed in a label, and each hit
 * stays for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LantaRex;

public class CharacterTool : MonoBehaviour
{
    public Text hitLabel;

    public static CharacterTool _instance;
    public GameObject playerObj;
    public GameObject enermyObj;

    public Transform PlayerPos;
    public Transform EnermyPos;

    /// <summary>
    /// Becomes true once RunInit sees the table load finish; LoadPlayer reads tables, so callers
    /// should wait for this flag.
    /// </summary>
    public bool isTableLoad = false;

    /// <summary>
    /// Each flag is reset to false when a model build starts, and only RecvLoadingDoneObjectData
    /// sets it true again, for the matching ID.
    /// </summary>
    private bool playerLoadingComplete = false;
    private bool enermyLoadingComplete = false;

    /// <summary>
    /// Pending damage lines keyed by a running counter, so two hits with the same value stay
    /// separate entries.
    /// </summary>
    Dictionary<int, string> addDamageText = new Dictionary<int, string>();
    private int damageCount = 0;

    private void Awake()
    {
        _instance = this;
        // Registers this object to receive the RecvLoadingDoneObjectData message, which is the
        // only path that sets the loading flags.
        CommonUtil.AddSendMSGObject("RecvLoadingDoneObjectData", gameObject);
    }
    private void OnDestroy()
    {
        CommonUtil.RemoveSendMSGObject("RecvLoadingDoneObjectData", gameObject);
        _instance = null;
    }

    void Start()
    {
        ObjectManager.instance.isSingleMode = true;
        StartCoroutine("RunInit");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    IEnumerator RunInit()
    {
        TableManager.CreateInstance();
        TableManager.instance.StartLoad();
        // Polls once per frame until the table manager reports completion; there is no timeout.
        while (!TableManager.instance.isComplete)
        {
            yield return null;
        }

        isTableLoad = true;
        yield break;
    }

    public void LoadPlayer(XML_ClassData player, XML_ClassData_level_Data level)
    {
        // Drops any earlier player under ID -1, so calling this again replaces the player instead
        // of adding a second one.
        ObjectManager.instance.RemovePlayer(-1);

        PlayerData pd = new PlayerData();
        pd.nPID = -1;
        pd.szName = "Player";
        pd.charType.byRealm = 0;
        pd.charType.byRace = 0;
        pd.charType.byGander = 0;
        pd.charType.byClass = (byte)player._class;
        pd.charType.byShape = 0;


        ObjectManager.instance.AddPlayer(pd.nPID, pd);

        ObjectData od = new ObjectData();
        pd.objectData = od;
        pd.nOID = -1;
        od.status = new CharacterStatus();
        // Player and enemy both start at a fixed 100000 HP, whatever the class or level.
        od.status.max_hp = 100000;
        od.status.cur_hp = 100000;
        od.nOID = -1;
        od.nPID = -1;
        if (level != null)
        {
            od.status.level = level.level;
        }
        else
        {
            od.status.level = 1;
        }
        // Position is stored as integers, with x and z scaled by 10 and y by 100 and the result
        // truncated toward zero; for example (1.25, 0.5, -3.07) becomes (12, 50, -30).
        od.orgPos.setPos((int)(PlayerPos.position.x * 10), (int)(PlayerPos.position.y * 100), (int)(PlayerPos.position.z * 10));
        od.orgPos.setAngle((int)PlayerPos.eulerAngles.y);
        od.orgPos.scale = Vector3.one;
        od.szName = "Player";

        ObjectManager.instance.AddObject(-1, od);

        string filename = string.Empty;
        XML_Char_Table charTable = (XML_Char_Table)TableManager.instance.GetTable<XML_Char_Table>();
        // Takes the path of the first character entry whose class matches; if none matches,
        // filename stays empty and no model is built.
        for (int i = 0; i < charTable.character.Count; i++)
        {
            if (charTable.character[i].class_type == pd.charType.byClass)
            {
                filename = charTable.character[i].path;
                break;
            }
        }

        XML_ClassDataTable classTable = TableManager.instance.GetTable<XML_ClassDataTable>() as XML_ClassDataTable;
        od.runSpeed = classTable.getMoveSpeed_Base(pd.charType.byClass);
        od.walkSpeed = od.runSpeed;
        od.status.attack_speed = 10000;

        // Cleared before the build, so the pair is not bound until the new model reports that it
        // has loaded.
        playerLoadingComplete = false;
        if (!string.IsNullOrEmpty(filename))
        {
            od.MakeGameObject(filename);
        }

        playerObj = od.gameObject;
        ObjectManager.instance.playerData = pd;
    }
    public GameObject LoadEnermy(XML_Npc npc)
    {
        ObjectManager.instance.RemoveObject(-2);

        ObjectData od = null;
        od = new ObjectData();
        od.status = new CharacterStatus();
        od.status.max_hp = 100000;
        od.status.cur_hp = 100000;
        od.nOID = -2;
        od.charID = npc.index;
        od.szName = npc.name;

        od.orgPos.setPos((int)(EnermyPos.position.x * 10), (int)(EnermyPos.position.y * 100), (int)(EnermyPos.position.z * 10));
        od.orgPos.setAngle((int)EnermyPos.eulerAngles.y);
        // Table scale is in hundredths: a scale of 150 becomes 1.5 on every axis.
        od.orgPos.scale = new Vector3(npc.scale / 100.0f, npc.scale / 100.0f, npc.scale / 100.0f);
        od.status.attack_speed = 10000;

        ObjectManager.instance.AddObject(-2, od);

        enermyLoadingComplete = false;
        od.MakeGameObject(npc.path);

        enermyObj = od.gameObject;

        return enermyObj;
    }

    /// <summary>
    /// Receives the object ID of a model that finished loading; IDs other than -1 and -2 set no
    /// flag but still rerun the binding checks and ChangeStatus.
    /// </summary>
    void RecvLoadingDoneObjectData(int OID)
    {
        if(OID == -1)
        {
            playerLoadingComplete = true;
        }
        else if (OID == -2)
        {
            enermyLoadingComplete = true;
        }
        //모델이 준비되었으면 페어들끼리 바인드해준다
        ObjectData od = ObjectManager.instance.GetObject(-1);
        ObjectData Enermy = ObjectManager.instance.GetObject(-2);

        if (playerLoadingComplete)
        {
            if(od != null)
            {
                // The camera follows the player root and looks at a TopSocket child if one is
                // found; the search starts under the model's first child, so the model must have
                // at least one child.
                if(FreeLockGameCamera.instance != null)
                {
                    FreeLockGameCamera.instance.cinemaFreeLook.Follow = od.gameObject.transform;
                    Transform topScoket = CommonUtil.FindChild(od.gameObject.transform.GetChild(0), "TopSocket");
                    if(topScoket != null)
                    {
                        FreeLockGameCamera.instance.cinemaFreeLook.LookAt = topScoket;
                    }
                    
                }
                
            }
        }

        // Binds the pair only when both flags are set, so whichever model loads second triggers
        // it; each animator targets the other object and that object's current position.
        if (playerLoadingComplete && enermyLoadingComplete)
        {
            od.animator._targetData = Enermy;
            od.animator.targetPos = Enermy.gameObject.transform.position;
            Enermy.animator._targetData = od;
            Enermy.animator.targetPos = od.gameObject.transform.position;
        }

        ChangeStatus();
    }

    /// <summary>
    /// Requires both objects -1 and -2 to exist with built models; it rebinds the pair to each
    /// other's current positions.
    /// </summary>
    public void ResetTarget()
    {
        ObjectData od = ObjectManager.instance.GetObject(-1);
        ObjectData Enermy = ObjectManager.instance.GetObject(-2);

        od.animator._targetData = Enermy;
        od.animator.targetPos = Enermy.gameObject.transform.position;
        Enermy.animator._targetData = od;
        Enermy.animator.targetPos = od.gameObject.transform.position;
    }

    /// <summary>
    /// Ignored until the player model has loaded and player data is set.
    /// </summary>
    public void ItemChange(List<ItemData> itemList)
    {
        if(playerLoadingComplete == false)
        {
            return;
        }

        if (ObjectManager.instance.playerData == null)
        {
            return;
        }

        // Replaces the whole equipment set: both lists are emptied and refilled from itemList in
        // order, and each item is then equipped along with the full active list.
        ObjectManager.instance.playerData.itemList.Clear();
        ObjectManager.instance.playerData.activeItemList.Clear();

        for(int i = 0; i < itemList.Count; i++)
        {
            ObjectManager.instance.playerData.itemList.Add(itemList[i].itemUID, itemList[i]);
            ObjectManager.instance.playerData.activeItemList.Add(itemList[i]);
        }

        for (int i = 0; i < ObjectManager.instance.playerData.activeItemList.Count; i++)
        {
            ObjectManager.instance.playerData.activeItemList[i].EquipItem(ObjectManager.instance.playerObject.gameObject, ObjectManager.instance.playerData.activeItemList, true, false);
        }

        ChangeStatus();
    }

    public void ChangeStatus()
    {
        if(ObjectManager.instance.playerData != null)
        {
            PlayerData pd = ObjectManager.instance.playerData;
            ObjectManager.instance.ApplyStatusPlayer(ref pd);
        }

        ObjectData od = ObjectManager.instance.GetObject(-2);
        if (od != null)
        {
            ObjectManager.instance.ApplyStatusMonster(ref od);
        }
    }

    void OnRecvHitDamage(int damage)
    {
        // Starts the coroutine by name, so this string must stay in sync with the method name
        // ShowDamage.
        StartCoroutine("ShowDamage", damage);
    }
    IEnumerator ShowDamage(int damage)
    {
        int count = damageCount++;
        addDamageText.Add(count, damage.ToString());

    
        string textData = string.Empty;
        foreach(var item in addDamageText)
        {
            textData = textData + item.Value + "\n";
        }
       
        hitLabel.text = textData;

        yield return new WaitForSeconds(1.0f);

        // After one second, only this hit's entry is removed and the label is rebuilt from what
        // remains, so overlapping hits disappear one at a time.
        addDamageText.Remove(count);
        textData = string.Empty;
        foreach (var item in addDamageText)
        {
            textData = textData + item.Value + "\n";
        }

        hitLabel.text = textData;
    }

    
}

/*
 * Represents one inventory item and can dress a character model with it. Setting index copies the
 * item's static data from the item table. Server-side values such as UID, count, enchant level and
 * the five attribute pairs are set one by one, or through CopyData. EquipItem starts an
 * asynchronous model load through ResObject: costumes finish in CompleteBody, which rebinds the
 * loaded body, head and hair meshes onto the character's skeleton, and weapons are parented under
 * socket transforms. Both paths end in CompleteWeapon. The callbacks read _loadingRoot,
 * _loadingObject, _charAnimator, _itemList and isUIObject, so EquipItem must set these first, and
 * a second EquipItem call before a load completes overwrites them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;
using VelveVio;

public class ItemData
{
    /// <summary>
    /// Starts at 0, so assigning index = 0 to a fresh instance matches the current value and loads
    /// nothing from the table.
    /// </summary>
    private int _index;
    public string mainTypeStr;
    /// <summary>
    /// Defaults to 1. CompleteWeapon treats 0 as equipped, and the inventory setter removes this
    /// item's spawned weapons whenever 1 is assigned.
    /// </summary>
    private byte _inventory = 1;
    private ushort _slotNum;

    /// <summary>
    /// Five type/value pairs numbered 0 to 4. GetSubOptionType and GetSubOptionValue find them by
    /// field name through reflection, so the names must keep the "itemAttr_N" and "itemAttrValue_N"
    /// pattern.
    /// </summary>
    public byte itemAttr_0;
    public int itemAttrValue_0;

    public byte itemAttr_1;
    public int itemAttrValue_1;

    public byte itemAttr_2;
    public int itemAttrValue_2;

    public byte itemAttr_3;
    public int itemAttrValue_3;

    public byte itemAttr_4;
    public int itemAttrValue_4;
    public int gradeup_item_index;
    public int decomposition_item_index;
    public int decomposition_item_num;
    /// <summary>
    /// Holds the first entry of the table's use_effect list, or null when that list is empty.
    /// </summary>
    public XML_Item_Effect item_Effect;
    public string main_StatType01;
    public string main_StatType02;
    public string main_StatType03;
    public int main_StatValue01;
    public int main_StatValue02;
    public int main_StatValue03;
    public ulong BattlePoint;
    public ushort TargetSlotNumber;
    /// <summary>
    /// Every skinned mesh under the character's animator, inactive ones included, captured in
    /// CompleteBody before the costume meshes arrive. It is used afterwards to show or hide the old
    /// hair and head variants.
    /// </summary>
    private SkinnedMeshRenderer[] _arrBeforeMesh;
    /// <summary>
    /// Temporary "armor" container created for a costume load. CompleteBody moves the parts it
    /// needs out of it and then destroys it.
    /// </summary>
    private GameObject _loadingObject;
    /// <summary>
    /// Character root passed to EquipItem. Both callbacks return early if it has been destroyed
    /// during the load, because Unity compares destroyed objects equal to null.
    /// </summary>
    private GameObject _loadingRoot;
    /// <summary>
    /// Weapon containers created under the sockets by EquipItem. They are destroyed on the next
    /// weapon equip or when inventory is set to 1.
    /// </summary>
    public GameObject _weaponGameObject1;
    public GameObject _weaponGameObject2;
    private CharAnimator _charAnimator;
    public bool isEquip;
    public bool isUIObject;
    public PlayerData playerData;
    /// <summary>
    /// Item list saved by EquipItem so that CompleteWeapon can scan it for equipped items after the
    /// load finishes.
    /// </summary>
    private List<ItemData> _itemList;

    public int index
    {
        get { return _index; }

        set
        {
            // Table data is copied only when the index actually changes. Reassigning the same
            // index therefore keeps the current itemLevel and other values.
            if (_index != value)
            {
                _index = value;

                XML_Item_Table xmlItemTable =
                    TableManager.instance.GetTable<XML_Item_Table>() as XML_Item_Table;

                XML_Item xmlItemData;

                // If the index is missing from the table, _index still changes but every
                // table-derived property keeps its previous value.
                if (xmlItemTable.mapItem.TryGetValue(value, out xmlItemData))
                {
                    mainTypeStr = xmlItemData.main_type;
                    // The inventory tab comes from the main_type string. For example, "ic_Armor"
                    // maps to ARMOR.
                    maintype = _CheckInvenType(xmlItemData);
                    sub_type = xmlItemData.sub_type;
                    item_name = xmlItemData.name;
                    slotType = CommonUtil.CheckEquipSlot(xmlItemData.slot_type);
                    item_explain = xmlItemData.item_explain;
                    user_class = xmlItemData.use_class;
                    userclass = xmlItemData.userclass;
                    path1 = xmlItemData.path1;
                    path2 = xmlItemData.path2;
                    atlas = xmlItemData.atlas;
                    iconeffect = xmlItemData.iconeffect;
                    itemicon = xmlItemData.itemicon;
                    grade = xmlItemData.grade;
                    skillType = xmlItemData.skilltype;
                    maxcombo = xmlItemData.maxcombo;
                    sellPrice = xmlItemData.sell_price;
                    item_levelup_exp = xmlItemData.item_levelup_exp;
                    item_levelup_gold = xmlItemData.item_levelup_gold;
                    maxCount = xmlItemData.nps;
                    trade = xmlItemData.trade;
                    notice = xmlItemData.notice;
                    main_StatType01 = xmlItemData.main_01;
                    main_StatType02 = xmlItemData.main_02;
                    main_StatType03 = xmlItemData.main_03;
                    main_StatValue01 = xmlItemData.value_01;
                    main_StatValue02 = xmlItemData.value_02;
                    main_StatValue03 = xmlItemData.value_03;
                    gradeup_item_index = xmlItemData.gradeup_item_index;
                    transcend_rate = xmlItemData.transcend_prob;
                    signature_up_prob = xmlItemData.signature_skill_up_prob;
                    signature_fail_bonus = xmlItemData.signature_skill_up_fail_bonus;

                    if (xmlItemData.use_effect.Count > 0)
                        item_Effect = xmlItemData.use_effect[0];
                    else
                        item_Effect = null;

                    decomposition_item_index = xmlItemData.decomposition_item_index;
                    decomposition_item_num = xmlItemData.decomposition_item_num;

                    // Each newly loaded index resets the level to 1. CopyData assigns the real
                    // level afterwards.
                    itemLevel = 1;
                }
            }
        }
    }

    public string item_name { get; set; }

    public INVEN_TAB_TYPE maintype { get; set; }

    public ITEM_EQUIP_SLOT slotType { get; set; }

    public string sub_type { get; set; }

    public string item_explain { get; set; }

    public int userclass { get; set; }

    public string user_class { get; set; }

    public string path1 { get; set; }

    public string path2 { get; set; }

    public string atlas { get; set; }

    public byte iconeffect { get; set; }

    public string itemicon { get; set; }

    public int grade { get; set; }

    public int skillType { get; set; }

    public int sellPrice { get; set; }

    public int item_levelup_exp { get; set; }

    public int item_levelup_gold { get; set; }

    public byte trade { get; set; }

    public byte notice { get; set; }

    public int maxCount { get; set; }

    public long itemUID { get; set; }

    public int itemBit { get; set; }

    public int itemCount { get; set; }

    /// <summary>
    /// Setting the value to 1 also destroys both weapon containers. Code that assigns inventory,
    /// including CopyData, can therefore strip weapons already shown on a model.
    /// </summary>
    public byte inventory
    {
        get { return _inventory; }

        set
        {
            _inventory = value;

            // 장비창 이동시 무기 제거.
            if (_inventory == 1)
            {
                if (_weaponGameObject1 != null)
                {
                    GameObject.DestroyImmediate(_weaponGameObject1);
                    _weaponGameObject1 = null;
                }

                if (_weaponGameObject2 != null)
                {
                    GameObject.DestroyImmediate(_weaponGameObject2);
                    _weaponGameObject2 = null;
                }
            }
        }
    }

    public ushort slotNum
    {
        get { return _slotNum; }
        set { _slotNum = value; }
    }

    public int itemData { get; set; }

    public byte itemGrade { get; set; }

    public byte itemLevel { get; set; }

    public byte itemTrans_Count { get; set; }

    public byte itemTrans_Bonus { get; set; }

    public int itemExp { get; set; }

    public byte itemEnchat_Level { get; set; }

    public byte itemProperty_Level { get; set; }

    public int Skill_Index { get; set; }

    public byte Skill_level { get; set; }

    public byte Skill_Bonus { get; set; }

    public long itemSocket_0 { get; set; }

    public long itemSocket_1 { get; set; }

    public long itemSocket_2 { get; set; }

    public long itemSocket_3 { get; set; }

    public long itemSocket_4 { get; set; }

    public long itemSocket_5 { get; set; }

    public int maxcombo { get; set; }
    public int transcend_rate { get; set; }
    public int signature_up_prob { get; set; }
    public int signature_fail_bonus { get; set; }

    public byte itemEnchantMax { get; set; }

    public byte itemLevelMAX { get; set; }

    public bool IsNewItem { get; set; }

    /// <summary>
    /// Maps main_type to a tab with an exact, case-sensitive comparison. Any string not listed,
    /// such as "ic_Costume" with a capital C, falls back to WEAPON.
    /// </summary>
    public INVEN_TAB_TYPE _CheckInvenType(XML_Item xml_item)
    {
        INVEN_TAB_TYPE invenType = INVEN_TAB_TYPE.WEAPON;

        switch (xml_item.main_type)
        {
            case "ic_Weapon":
                invenType = INVEN_TAB_TYPE.WEAPON;
                break;

            case "ic_Armor":
                invenType = INVEN_TAB_TYPE.ARMOR;
                break;

            case "ic_Accessory":
                invenType = INVEN_TAB_TYPE.ACCESSORY;
                break;

            case "ic_general":
                invenType = INVEN_TAB_TYPE.GENERAL;
                break;

            case "ic_costume":
                invenType = INVEN_TAB_TYPE.COSTUME;
                break;

            case "ic_money":
                invenType = INVEN_TAB_TYPE.MONEY;
                break;
        }

        return invenType;
    }

    /// <summary>
    /// Set to true only when a costume load starts, and cleared at the end of CompleteBody. Weapon
    /// loads never touch it.
    /// </summary>
    public bool isRunningLoad { get; set; }

    /// <summary>
    /// Chooses the character's Animator and starts the load for this item. For costumes it loads
    /// path1 into a new container, finished by CompleteBody. For weapons it loads path1 and path2
    /// into socket containers, finished by CompleteWeapon. clearWeapon also empties all three
    /// sockets, and isUI selects the "_High" model and the UI layer.
    /// </summary>
    public void EquipItem(GameObject obj, List<ItemData> itemList, bool clearWeapon = false, bool isUI = false)
    {
        // isUIObject, _loadingRoot and _charAnimator are assigned before the buff check below. An
        // early return still leaves them pointing at this character, while _itemList keeps its old
        // value.
        isUIObject = isUI;

        _loadingRoot = obj;
        _charAnimator = obj.GetComponent<CharAnimator>();

        // When bit 0 of buff_state is set, nothing is loaded and no weapon is removed.
        if (_charAnimator != null && ((_charAnimator.objData.buff_state & 1) > 0))
            return;

        _itemList = itemList;

        Animator _loadingAnimator = null;

        if (_charAnimator != null && _charAnimator.animator != null)
        {
            _loadingAnimator = _charAnimator.animator;
        }
        // 캐릭터가 없는 일반적인 경우
        else
        {
            // Without a CharAnimator, or one with no animator, the first Animator found under obj
            // is used.
            _loadingAnimator = obj.GetComponentInChildren<Animator>();
        }

        // Without any Animator there is no skeleton or socket to attach to, so the method stops.
        if (_loadingAnimator == null)
            return;

        // 아이템 피부 변경
        if (maintype == INVEN_TAB_TYPE.COSTUME)
        {
            // The container is created at the scene root. CompleteBody later moves it onto the
            // character's position and rotation.
            _loadingObject = new GameObject("armor");
            _loadingObject.transform.localPosition = Vector3.zero;
            _loadingObject.transform.localRotation = Quaternion.identity;

            ResObject resObj = _loadingObject.AddComponent<ResObject>();

            isRunningLoad = true;

            // UI previews load a suffixed model. For example, path1 "body01" becomes
            // "body01_High".
            if (isUI)
                resObj.StartLoadModel(path1 + "_High", userclass, false, string.Empty, CompleteBody);
            else
                resObj.StartLoadModel(path1, userclass, false, string.Empty, CompleteBody);
        }
        // 아이템 무기 장착
        else if (maintype == INVEN_TAB_TYPE.WEAPON)
        {
            // Previous weapon containers of this item are destroyed first, so equipping again
            // replaces the models instead of stacking them.
            if (_weaponGameObject1 != null)
            {
                GameObject.DestroyImmediate(_weaponGameObject1);
                _weaponGameObject1 = null;
            }

            if (_weaponGameObject2 != null)
            {
                GameObject.DestroyImmediate(_weaponGameObject2);
                _weaponGameObject2 = null;
            }

            // Also removes the first child of each socket. This clears weapons that other code or
            // other ItemData instances placed there.
            if (clearWeapon == true)
            {
                Transform weaponSlot = null;
                Transform targetWeapon = null;

                weaponSlot = CommonUtil.FindChild(_loadingAnimator.transform, "L_Weapon_soket");

                if (weaponSlot != null)
                {
                    if (weaponSlot.childCount > 0)
                        targetWeapon = weaponSlot.GetChild(0);

                    if (targetWeapon != null)
                    {
                        GameObject.DestroyImmediate(targetWeapon.gameObject);
                        targetWeapon = null;
                    }
                }

                weaponSlot = CommonUtil.FindChild(_loadingAnimator.transform, "R_Weapon_soket");

                if (weaponSlot != null)
                {
                    if (weaponSlot.childCount > 0)
                        targetWeapon = weaponSlot.GetChild(0);

                    if (targetWeapon != null)
                    {
                        GameObject.DestroyImmediate(targetWeapon.gameObject);
                        targetWeapon = null;
                    }
                }

                weaponSlot = CommonUtil.FindChild(_loadingAnimator.transform, "Shield_soket");

                if (weaponSlot != null)
                {
                    if (weaponSlot.childCount > 0)
                        targetWeapon = weaponSlot.GetChild(0);

                    if (targetWeapon != null)
                    {
                        GameObject.DestroyImmediate(targetWeapon.gameObject);
                        targetWeapon = null;
                    }
                }
            }

            // The first weapon goes under L_Weapon_soket when that socket exists, and under
            // R_Weapon_soket otherwise.
            Transform objectRoot = null;

            if (objectRoot == null)
                objectRoot = CommonUtil.FindChild(_loadingAnimator.transform, "L_Weapon_soket");

            if (StarGateManager.instance != null && StarGateManager.instance.isCombatArea == true)
            {
                objectRoot = CommonUtil.FindChild(_loadingAnimator.transform, "L_Weapon_soket");
            }

            if (objectRoot == null)
                objectRoot = CommonUtil.FindChild(_loadingAnimator.transform, "R_Weapon_soket");

            if (objectRoot != null)
            {
                // An empty path1 or the literal "none" means this item has no first weapon model,
                // so no container is created.
                if (!string.IsNullOrEmpty(path1) && path1 != "none")
                {
                    _weaponGameObject1 = new GameObject("weapon1");
                    _weaponGameObject1.transform.parent = objectRoot;
                    _weaponGameObject1.transform.localPosition = Vector3.zero;
                    _weaponGameObject1.transform.localRotation = Quaternion.identity;

                    ResObject resObj1 = _weaponGameObject1.AddComponent<ResObject>();

                    XML_GameData_Table xmlGameData_Table = (TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table);
                    // Looks for the enchant-info entry whose enchant_level equals this item's
                    // itemEnchat_Level, using the first row of the game data table. If none
                    // matches, the weapon loads without an effect path.
                    XML_GameData_item_enchant_infoData enchantData = xmlGameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info.Find(delegate (XML_GameData_item_enchant_infoData s) { return s.enchant_level == itemEnchat_Level; });

                    if (enchantData != null)
                    {
                        // The effect path depends on the class: warrior uses effectpath1, assassin
                        // effectpath4, mage effectpath3 and gunner effectpath5. For any other
                        // userclass the switch starts no load, and the empty container stays under
                        // the socket.
                        switch (userclass)
                        {
                            case (int)USER_CLASS.WARRIOR:
                                resObj1.StartLoadModel(path1, userclass, true, enchantData.effectpath1, CompleteWeapon);
                                break;

                            case (int)USER_CLASS.ASASIN:
                                resObj1.StartLoadModel(path1, userclass, true, enchantData.effectpath4, CompleteWeapon);
                                break;

                            case (int)USER_CLASS.MAGE:
                                resObj1.StartLoadModel(path1, userclass, true, enchantData.effectpath3, CompleteWeapon);
                                break;

                            case (int)USER_CLASS.GUNNER:
                                resObj1.StartLoadModel(path1, userclass, true, enchantData.effectpath5, CompleteWeapon);
                                break;
                        }
                    }
                    else
                    {
                        resObj1.StartLoadModel(path1, userclass, true, string.Empty, CompleteWeapon);
                    }
                }
            }

            objectRoot = null;

            // The second weapon prefers Shield_soket and falls back to R_Weapon_soket.
            if (objectRoot == null)
                objectRoot = CommonUtil.FindChild(_loadingAnimator.transform, "Shield_soket");

            if (objectRoot == null)
                objectRoot = CommonUtil.FindChild(_loadingAnimator.transform, "R_Weapon_soket");

            if (objectRoot != null)
            {
                // As with path1, an empty path2 or "none" skips the second model entirely.
                if (!string.IsNullOrEmpty(path2) && path2 != "none")
                {
                    _weaponGameObject2 = new GameObject("weapon1");
                    _weaponGameObject2.transform.parent = objectRoot;
                    _weaponGameObject2.transform.localPosition = Vector3.zero;
                    _weaponGameObject2.transform.localRotation = Quaternion.identity;

                    ResObject resObj2 = _weaponGameObject2.AddComponent<ResObject>();
                    XML_GameData_Table xmlGameData_Table = (TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table);
                    XML_GameData_item_enchant_infoData enchantData = xmlGameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info.Find(delegate (XML_GameData_item_enchant_infoData s) { return s.enchant_level == itemEnchat_Level; });

                    if (enchantData != null)
                    {

                        // Second-weapon effects differ from the first for two classes: warrior
                        // uses effectpath2 and gunner uses effectpath6. Assassin and mage reuse
                        // effectpath4 and effectpath3.
                        switch (userclass)
                        {
                            case (int)USER_CLASS.WARRIOR:
                                resObj2.StartLoadModel(path2, userclass, true, enchantData.effectpath2, CompleteWeapon);
                                break;

                            case (int)USER_CLASS.ASASIN:
                                resObj2.StartLoadModel(path2, userclass, true, enchantData.effectpath4, CompleteWeapon);
                                break;

                            case (int)USER_CLASS.MAGE:
                                resObj2.StartLoadModel(path2, userclass, true, enchantData.effectpath3, CompleteWeapon);
                                break;

                            case (int)USER_CLASS.GUNNER:
                                resObj2.StartLoadModel(path2, userclass, true, enchantData.effectpath6, CompleteWeapon);
                                break;
                        }
                    }
                    else
                    {
                        resObj2.StartLoadModel(path2, userclass, true, string.Empty, CompleteWeapon);
                    }
                }
            }
        }
    }

    /// <summary>
    /// ResObject calls this when a costume model has finished loading into _loadingObject. It
    /// rebinds the loaded BODY, HEAD and HAIR meshes to the character's bones. It then merges LOD
    /// renderer lists, updates the visibility of the old hair and head meshes from the player's
    /// shape bits, and destroys the replaced parts. It finishes by calling CompleteWeapon.
    /// </summary>
    private void CompleteBody(GameObject obj)
    {
        Transform tm_rootBone = null;

        // The character was destroyed while loading, so only the temporary container is cleaned
        // up.
        if (_loadingRoot == null)
        {
            if (_loadingObject != null)
            {
                GameObject.DestroyImmediate(_loadingObject);
            }
            return;
        }

        CharAnimator charAnimator = _loadingRoot.GetComponent<CharAnimator>();

        Animator _loadingAnimator = null;

        if (charAnimator != null && charAnimator.animator != null)
        {
            _loadingAnimator = charAnimator.animator;
        }
        // 캐릭터가 없는 일반적인 경우
        else
        {
            _loadingAnimator = _loadingRoot.GetComponentInChildren<Animator>();
        }

        if (_loadingAnimator == null)
        {
            if (_loadingObject != null)
            {
                GameObject.DestroyImmediate(_loadingObject);
            }
            return;
        }

        // Passing true includes inactive renderers. Hair and head variants that are currently
        // hidden are still found and can be switched on below.
        _arrBeforeMesh = _loadingAnimator.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        List<GameObject> removeObj = new List<GameObject>();

        // The character's current tagged parts are only collected here. They are destroyed near
        // the end, after the new meshes have been attached.
        FindChildByTag("BODY", _loadingAnimator.transform, ref removeObj);
        FindChildByTag("HEAD", _loadingAnimator.transform, ref removeObj);
        FindChildByTag("HAIR", _loadingAnimator.transform, ref removeObj);

        #region LOD Material 최적화

        // For each LOD level, the renderers of the character's untagged parts are kept and all
        // renderers of the loaded model's matching level are appended. tempLodGroup is read
        // without a null check, so when the character has an LODGroup, the costume model must have
        // one with at least as many levels.
        LODGroup beforeLodGroup = _loadingRoot.GetComponentInChildren<LODGroup>();
        List<Renderer> newRenderer = new List<Renderer>();
        List<LOD> newLod = new List<LOD>();

        if (beforeLodGroup != null)
        {
            LODGroup tempLodGroup = _loadingObject.GetComponentInChildren<LODGroup>();

            for (int i = 0; i < beforeLodGroup.lodCount; i++)
            {
                LOD data = new LOD();
                data.screenRelativeTransitionHeight = beforeLodGroup.GetLODs()[i].screenRelativeTransitionHeight;

                newRenderer.Clear();

                for (int j = 0; j < beforeLodGroup.GetLODs()[i].renderers.Length; j++)
                {
                    if (beforeLodGroup.GetLODs()[i].renderers[j] != null && beforeLodGroup.GetLODs()[i].renderers[j].tag == "Untagged")
                    {
                        newRenderer.Add(beforeLodGroup.GetLODs()[i].renderers[j]);
                        beforeLodGroup.GetLODs()[i].renderers[j] = null;
                    }
                }

                for (int j = 0; j < tempLodGroup.GetLODs()[i].renderers.Length; j++)
                {
                    newRenderer.Add(tempLodGroup.GetLODs()[i].renderers[j]);
                    tempLodGroup.GetLODs()[i].renderers[j] = null;
                }

                data.renderers = newRenderer.ToArray();
                newLod.Add(data);
            }
        }

        #endregion LOD Material 최적화

        // Deoptimizing exposes the bone transforms of both skeletons as GameObjects, which
        // FindChildByName needs to match bones by name.
        AnimatorUtility.DeoptimizeTransformHierarchy(_loadingAnimator.gameObject);

        tm_rootBone = _loadingAnimator.gameObject.transform;

        // The container is unparented and placed on the character. Loaded parts keep their world
        // pose until they are reparented below.
        _loadingObject.transform.parent = null;
        _loadingObject.transform.position = _loadingRoot.transform.position;
        _loadingObject.transform.rotation = _loadingRoot.transform.rotation;
        _loadingObject.transform.localScale = Vector3.one;

        Animator loadingAnimator = _loadingObject.GetComponentInChildren<Animator>();
        if (loadingAnimator != null)
        {
            AnimatorUtility.DeoptimizeTransformHierarchy(loadingAnimator.gameObject);
        }

        SkinnedMeshRenderer[] loadingRenders = _loadingObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        bool isHead = false;
        bool isHair = false;

        // Renderers tagged BODY, HEAD or HAIR are moved onto the character. Any other skinned
        // renderer in the loaded model is destroyed.
        foreach (SkinnedMeshRenderer smr in loadingRenders)
        {
            if (smr.tag == "BODY" || smr.tag == "HEAD" || smr.tag == "HAIR")
            {
                if (smr.tag == "HEAD")
                    isHead = true;

                if (smr.tag == "HAIR")
                    isHair = true;

                Transform[] arrRenderBone = new Transform[smr.bones.Length];

                for (int j = 0; j < smr.bones.Length; j++)
                {
                    string bonename = smr.bones[j].name;
                    // Each bone is matched by name anywhere in the character's hierarchy. An
                    // unmatched bone is logged and left null in the array.
                    arrRenderBone[j] = FindChildByName(bonename, _loadingRoot.transform);

                    if (arrRenderBone[j] == null)
                    {
                        UnityEngine.Debug.Log("Find Not Bone:" + bonename);
                    }
                }

                if (smr.rootBone != null)
                {
                    Transform t = FindChildByName(smr.rootBone.name, _loadingRoot.transform);
                    if (t == null)
                    {
                        UnityEngine.Debug.Log("Find Not Bone:" + smr.rootBone.name);
                    }
                    smr.rootBone = t;
                }

                smr.bones = arrRenderBone;
                // The bounds are recomputed on the shared mesh asset after the bones are swapped.
                smr.sharedMesh.RecalculateBounds();

                // The renderer is parented under the character's Animator object with an identity
                // local transform, so only the bones drive its shape.
                smr.transform.parent = _loadingAnimator.transform;
                smr.transform.localPosition = Vector3.zero;
                smr.transform.localRotation = Quaternion.identity;
                smr.transform.localScale = Vector3.one;
            }
            else
            {
                GameObject.DestroyImmediate(smr.gameObject);
            }
        }

        // The skinned renderers have already left the container. This pass finds tagged objects
        // still inside it and hangs each one on the character transform named like its current
        // parent.
        List<GameObject> animObject = new List<GameObject>();
        FindChildByTag("BODY", _loadingObject.transform, ref animObject);
        FindChildByTag("HEAD", _loadingObject.transform, ref animObject);
        FindChildByTag("HAIR", _loadingObject.transform, ref animObject);

        for (int i = 0; i < animObject.Count; i++)
        {
            Transform transform = FindChildByName(animObject[i].transform.parent.name, _loadingRoot.transform);

            if (transform != null)
            {
                animObject[i].transform.parent = transform;
                animObject[i].transform.localPosition = Vector3.zero;
                animObject[i].transform.localRotation = Quaternion.identity;
                animObject[i].transform.localScale = Vector3.one;
            }
        }

        // 플레이어 일경우 갱신.
        if (playerData == null && _charAnimator != null)
        {
            playerData = _charAnimator.playerData;
        }

        if (playerData != null)
        {
            // byShape packs three values: mtype >> 4 gives hair color, bits 2-3 give head type,
            // and bits 0-1 give head color. For example, 0x36 gives haircolor 3, headtype 1 and
            // headcolor 2.
            int mtype = playerData.charType.byShape;
            int mhaircolor = mtype >> 4;
            int mheadtype = (mtype & 0x0F) >> 2;
            int mheadcolor = mtype & 0x03;

            Color hairColor = CommonUtil.getHairColor(playerData.charType.byClass, mheadcolor, mhaircolor);

            for (int i = 0; i < _arrBeforeMesh.Length; i++)
            {
                // Old hair meshes are hidden when the costume brings its own HEAD or HAIR.
                // Otherwise, the variant whose lowercased name contains "_a", "_b" or "_c" for
                // mheadcolor 0, 1 or 2 is shown and tinted, and the others are hidden. A
                // mheadcolor of 3 leaves them unchanged.
                if (_arrBeforeMesh[i].name.ToLower().Contains("_hair_"))
                {
                    if (isHead)
                    {
                        _arrBeforeMesh[i].gameObject.SetActive(false);
                    }
                    else if (isHair)
                    {
                        _arrBeforeMesh[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (mheadcolor == 0)
                        {
                            if (_arrBeforeMesh[i].name.ToLower().Contains("_a"))
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(true);
                                // Reading .material gives this renderer its own material instance,
                                // so the tint does not change the shared material.
                                _arrBeforeMesh[i].material.SetColor("_Color", hairColor);
                            }
                            else
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(false);
                            }
                        }
                        else if (mheadcolor == 1)
                        {
                            if (_arrBeforeMesh[i].name.ToLower().Contains("_b"))
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(true);
                                _arrBeforeMesh[i].material.SetColor("_Color", hairColor);
                            }
                            else
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(false);
                            }
                        }
                        else if (mheadcolor == 2)
                        {
                            if (_arrBeforeMesh[i].name.ToLower().Contains("_c"))
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(true);
                                _arrBeforeMesh[i].material.SetColor("_Color", hairColor);
                            }
                            else
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else if (_arrBeforeMesh[i].name.ToLower().Contains("_head_"))
                {
                    if (isHead)
                    {
                        _arrBeforeMesh[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (mheadtype == 0)
                        {
                            if (_arrBeforeMesh[i].name.ToLower().Contains("_a"))
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(true);
                            }
                            else
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(false);
                            }
                        }
                        else if (mheadtype == 1)
                        {
                            if (_arrBeforeMesh[i].name.ToLower().Contains("_b"))
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(true);
                            }
                            else
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(false);
                            }
                        }
                        else if (mheadtype == 2)
                        {
                            if (_arrBeforeMesh[i].name.ToLower().Contains("_c"))
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(true);
                            }
                            else
                            {
                                _arrBeforeMesh[i].gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }

        // The previous BODY, HEAD and HAIR objects are removed only now, after the new parts have
        // taken over their bones.
        for (int i = 0; i < removeObj.Count; i++)
        {
            GameObject.DestroyImmediate(removeObj[i].gameObject);
        }

        // Destroying the container also removes anything in the loaded model that was not moved
        // onto the character.
        if (_loadingObject != null)
        {
            GameObject.DestroyImmediate(_loadingObject);
        }

        if (beforeLodGroup != null)
        {
            beforeLodGroup.SetLODs(newLod.ToArray());
        }

        // UI previews move the whole character, including the new parts, onto the UI_Char layer.
        if (isUIObject == true)
        {
            PlayerData.ChangeLayersRecursively(_loadingRoot.transform, "UI_Char");
        }

        isRunningLoad = false;

        // Deactivating and reactivating the root re-enables its components, such as the Animator,
        // on the changed hierarchy.
        _loadingRoot.SetActive(false);
        _loadingRoot.SetActive(true);

        // The costume path also ends in the weapon completion, so the combo and animator refresh
        // run for both item kinds.
        CompleteWeapon(obj);
    }

    /// <summary>
    /// Runs after each weapon load and after every costume completion. For each item in _itemList
    /// with inventory 0, an armor item sets maxComboCount from its maxcombo. SetHash and
    /// charEvent.init also run once for every equipped item. _itemList must be set, because
    /// EquipItem's early returns keep an older list or none.
    /// </summary>
    private void CompleteWeapon(GameObject obj)
    {
        if (_loadingRoot == null)
        {
            return;
        }

        CharAnimator charAnimator = _loadingRoot.GetComponent<CharAnimator>();
        Animator _loadingAnimator = null;

        if (charAnimator != null)
            _loadingAnimator = charAnimator.animator;

        // The layer change is repeated here, so weapon models loaded after a UI equip also end up
        // on UI_Char.
        if (isUIObject == true)
        {
            PlayerData.ChangeLayersRecursively(_loadingRoot.transform, "UI_Char");
        }

        if (_loadingAnimator != null)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].inventory != 0) // equip
                    continue;

                if (_itemList[i].maintype == INVEN_TAB_TYPE.ARMOR)
                {
                    if (_charAnimator != null)
                        _charAnimator.maxComboCount = _itemList[i].maxcombo;
                }

                if (_charAnimator != null)
                {
                    _charAnimator.SetHash();

                    if (_charAnimator.charEvent != null)
                    {
                        _charAnimator.charEvent.init();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Depth-first, pre-order search that includes thisObj itself. It returns the first transform
    /// whose name matches exactly, so duplicate bone names resolve to the one met first.
    /// </summary>
    public static Transform FindChildByName(string name, Transform thisObj)
    {
        if (thisObj.name == name)
            return thisObj.transform;

        Transform obj = null;

        for (int i = 0; i < thisObj.childCount; i++)
        {
            obj = FindChildByName(name, thisObj.GetChild(i));

            if (obj != null)
                return obj;
        }

        return null;
    }

    /// <summary>
    /// Appends every object in the subtree whose tag equals name, including thisObj, in depth-first
    /// order. Existing list entries are kept and duplicates are not filtered.
    /// </summary>
    public static void FindChildByTag(string name, Transform thisObj, ref List<GameObject> list)
    {
        if (thisObj.tag == name)
        {
            list.Add(thisObj.gameObject);
        }

        for (int i = 0; i < thisObj.childCount; i++)
        {
            FindChildByTag(name, thisObj.GetChild(i), ref list);
        }
    }

    /// <summary>
    /// Copies a selected set of values from data. Assigning index first reloads table data when the
    /// index differs, and the later lines then overwrite part of it. Sockets, exp, property level
    /// and weapon objects are not copied. Copying inventory 1 triggers the setter's weapon removal
    /// on this instance.
    /// </summary>
    public void CopyData(ItemData data)
    {
        index = data.index;
        itemUID = data.itemUID;
        grade = data.grade;
        item_name = data.item_name;
        itemCount = data.itemCount;
        inventory = data.inventory;
        slotNum = data.slotNum;
        item_explain = data.item_explain;
        item_Effect = data.item_Effect;

        itemAttr_0 = data.itemAttr_0;
        itemAttr_1 = data.itemAttr_1;
        itemAttr_2 = data.itemAttr_2;
        itemAttr_3 = data.itemAttr_3;
        itemAttr_4 = data.itemAttr_4;

        itemAttrValue_0 = data.itemAttrValue_0;
        itemAttrValue_1 = data.itemAttrValue_1;
        itemAttrValue_2 = data.itemAttrValue_2;
        itemAttrValue_3 = data.itemAttrValue_3;
        itemAttrValue_4 = data.itemAttrValue_4;

        itemLevelMAX = data.itemLevelMAX;
        item_levelup_exp = data.item_levelup_exp;
        itemData = data.itemData;
        itemTrans_Bonus = data.itemTrans_Bonus;
        itemTrans_Count = data.itemTrans_Count;
        itemBit = data.itemBit;
        itemEnchat_Level = data.itemEnchat_Level;
        itemEnchantMax = data.itemEnchantMax;
        itemLevel = data.itemLevel;
        Skill_Index = data.Skill_Index;
        Skill_level = data.Skill_level;
        Skill_Bonus = data.Skill_Bonus;
        skillType = data.skillType;
    }

    /// <summary>
    /// Reads itemAttr_N by reflection for optionNum 0 to 4. Any other number finds no field, and
    /// GetField's null result then throws.
    /// </summary>
    public byte GetSubOptionType(int optionNum)
    {
        string strMemberName = "itemAttr_";
        byte value = 0;

        value = (byte)this.GetType().GetField(strMemberName + optionNum).GetValue(this);

        return value;
    }

    /// <summary>
    /// Same lookup for itemAttrValue_N, returning the stored int for optionNum 0 to 4.
    /// </summary>
    public int GetSubOptionValue(int optionNum)
    {
        string strMemberName = "itemAttrValue_";
        int value = 0;

        value = (int)this.GetType().GetField(strMemberName + optionNum).GetValue(this);

        return value;
    }

    /// <summary>
    /// Builds a fresh instance by setting index, which loads the table data, and then calling
    /// CopyData. Inside CopyData the index is already equal, so no second reload happens. Loaded
    /// models and loading state stay with the original.
    /// </summary>
    public ItemData CreateCloneData()
    {
        ItemData clonedData = new ItemData();

        clonedData.index = this.index;
        clonedData.CopyData(this);

        return clonedData;
    }
}

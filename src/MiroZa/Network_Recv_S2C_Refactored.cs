/*
 * Applies a server packet that changes a single attribute of a game object, then refreshes the UI
 * that shows it. G2C_R_UpdateAttr_Packet reads the object ID, attribute type, value and an extra
 * flag, then finds the object and branches on the attribute. Level, current HP and current MP have
 * their own branches, which fire side effects such as analytics, tutorial guides, menu badges,
 * quests, achievements and floating numbers. Most combat stats are plain field copies done by
 * UpdateObjectStat. HandleLevelUpGuide turns certain levels into guide-accept requests sent back
 * to the server.
 */
using UnityEngine;

namespace MiroZa
{
    public partial class Network_Recv
    {
        /// <summary>
        /// 속성 업데이트 패킷을 처리합니다.
        /// 캐릭터의 능력치(레벨, HP, MP 등)를 업데이트하고 관련 UI를 갱신합니다.
        /// </summary>
        /// <param name="packetData">수신한 패킷 데이터</param>
        public void G2C_R_UpdateAttr_Packet(byte[] packetData)
        {
            // Reset runs before any field is read, so each packet is decoded from its start.
            Reset();
            
            // Fields are taken in packet order: object ID, attribute type as one byte, new value,
            // then nResourceAttr, which is read for every attribute but used only by the
            // current-HP case.
            int nPID = ReadInt32(packetData);
            byte attrType = ReadByte(packetData);
            int nValue = ReadInt32(packetData);
            int nResourceAttr = ReadInt32(packetData);

            // A packet for an object the client does not know is dropped, and no UI refresh
            // happens for it.
            ObjectData objectData = ObjectManager.instance.GetObject(nPID);
            if (objectData == null)
                return;

            // The status block is created on demand, so every branch and UpdateObjectStat can
            // write to it without a null check.
            if (objectData.status == null)
                objectData.status = new CharacterStatus();

            bool bUpdateObjectStat = true;
            // Set only by the level branch and the combat-stat branch, and checked at the end
            // before the player power panel is refreshed.
            bool bRefreshPlayerPower = false;

            switch ((ATTRIBUTE_TYPE)attrType)
            {
                case ATTRIBUTE_TYPE.A_LEVEL:
                    SingularSDK.Event("LevelUp", 
                        "TIME", StarGateManager.instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), 
                        "PID", ObjectManager.instance.playerData.nPID, 
                        "LEVEL", nValue);
                    
                    // LevelUP runs only when the level goes up. For example, a stored level of 9
                    // and a value of 10 calls LevelUP(10). A repeated 10 skips it, and a lower
                    // value is stored without it.
                    if (objectData.status.level < nValue)
                    {
                        objectData.LevelUP(nValue);
                    }
                    objectData.status.level = nValue;

                    // Everything in this block applies only to the local player's own character,
                    // so level changes of other objects do not touch menus, quests or
                    // achievements.
                    if (objectData == ObjectManager.instance.playerData.objectData)
                    {
                        UIGame.instance.SkillCheck(true);
                        
                        // 튜토리얼 가이드
                        HandleLevelUpGuide(nValue);
                        
                        // Levels 10 and 15 each mark a different menu as new. Level 40 is tested
                        // in a separate if, and it marks the battle menu.
                        if (nValue == 10)
                        {
                            UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.TRAINING, true, true);
                        }
                        else if (nValue == 15)
                        {
                            UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.CHALLENGE, true, true);
                        }

                        if (nValue == 40)
                        {
                            UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.BATTLE, true, true);
                        }
                        
                        MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_LEVEL, nValue, 1);
                        MonoSingleton<QuestManager>.instance.levelUP(nValue);
                        
                        if (UIPartyManager.instance != null)
                        {
                            UIPartyManager.instance.OnRecvPartyInfo();
                        }
                    }

                    bRefreshPlayerPower = true;
                    break;

                case ATTRIBUTE_TYPE.A_EXP:
                    objectData.status.exp = nValue;
                    break;

                case ATTRIBUTE_TYPE.A_CUR_HP:
                    // A zero nResourceAttr updates cur_hp and may show the heal text. Any other
                    // value changes only real_hp below, so cur_hp keeps its old value.
                    if (nResourceAttr == 0)
                    {
                        objectData.status.cur_hp = nValue;
                        // Floating text appears only for the local player, and only when HP rose
                        // above the last known real_hp.
                        if (objectData == ObjectManager.instance.playerObject && 
                            objectData.status.real_hp < nValue && UIGame.instance != null)
                        {
                            // When the object has no scene instance, its stored origin position is
                            // used instead.
                            Vector3 pos = (objectData.gameObject != null) ? 
                                objectData.gameObject.transform.position : objectData.orgPos.pos;
                            
                            // The text is lifted above the model. objHeight appears to be in
                            // hundredths, so a height of 200 gives 2.0 - 0.5 = 1.5, the same as
                            // the fallback for a height of zero.
                            if (objectData.objHeight != 0)
                                pos.y += objectData.objHeight * 0.01f - 0.5f;
                            else
                                pos.y += 1.5f;
                            
                            // The shown amount is the gain over the old real_hp. With real_hp at
                            // 80 and a new value of 120, the text shows 40. That is why real_hp is
                            // overwritten only after this call.
                            UIGame.instance.AddText(pos, nValue - objectData.status.real_hp, 2, true, true);
                        }
                    }
                    objectData.status.real_hp = nValue;
                    bUpdateObjectStat = false;
                    break;

                case ATTRIBUTE_TYPE.A_MAX_HP:
                    objectData.status.max_hp = nValue;
                    break;

                case ATTRIBUTE_TYPE.A_CUR_MP:
                    // MP text is shown only for the local player, only when MP fell or stayed the
                    // same, and only while the 8 bit of buff_state is set.
                    if (objectData == ObjectManager.instance.playerObject && 
                        objectData.status.cur_mp >= nValue && 
                        (objectData.buff_state & 8) > 0 && UIGame.instance != null)
                    {
                        Vector3 pos = (objectData.gameObject != null) ? 
                            objectData.gameObject.transform.position : objectData.orgPos.pos;
                        
                        if (objectData.objHeight != 0)
                            pos.y += objectData.objHeight * 0.01f - 0.5f;
                        else
                            pos.y += 1.5f;
                        
                        bool bIsPlayer = (objectData == ObjectManager.instance.playerObject);
                        // The shown amount is the drop. A change from 50 to 30 shows 20.
                        UIGame.instance.AddText(pos, objectData.status.cur_mp - nValue, 10, bIsPlayer, true);
                    }
                    
                    // Current and real MP are always kept equal, unlike HP, which has no
                    // resource-flag split here.
                    objectData.status.cur_mp = nValue;
                    objectData.status.real_mp = nValue;
                    bUpdateObjectStat = false;
                    break;

                case ATTRIBUTE_TYPE.A_MAX_MP:
                    objectData.status.max_mp = nValue;
                    break;

                // 능력치 관련 케이스들
                case ATTRIBUTE_TYPE.A_HP_ABSORB:
                // Each of these cases is copied by UpdateObjectStat. An attribute added to this
                // list must also get a case there, or the packet will only trigger the refreshes.
                case ATTRIBUTE_TYPE.A_MP_ABSORB:
                case ATTRIBUTE_TYPE.A_MOVE_SPEED:
                case ATTRIBUTE_TYPE.A_ATTACK_SPEED:
                case ATTRIBUTE_TYPE.A_PHYSICAL_DMG:
                case ATTRIBUTE_TYPE.A_PHYSICAL_DMG_INC:
                case ATTRIBUTE_TYPE.A_PHYSICAL_DMG_PER:
                case ATTRIBUTE_TYPE.A_MAGIC_DMG:
                case ATTRIBUTE_TYPE.A_MAGIC_DMG_INC:
                case ATTRIBUTE_TYPE.A_MAGIC_DMG_PER:
                case ATTRIBUTE_TYPE.A_PHYSICAL_AC:
                case ATTRIBUTE_TYPE.A_PHYSICAL_AC_INC:
                case ATTRIBUTE_TYPE.A_PHYSICAL_AC_PER:
                case ATTRIBUTE_TYPE.A_MAGIC_AC:
                case ATTRIBUTE_TYPE.A_MAGIC_AC_INC:
                case ATTRIBUTE_TYPE.A_MAGIC_AC_PER:
                case ATTRIBUTE_TYPE.A_DMG_ALL_PER:
                case ATTRIBUTE_TYPE.A_DMG_ALL_REDUCED_PER:
                case ATTRIBUTE_TYPE.A_CRITICAL_PROB:
                case ATTRIBUTE_TYPE.A_CRITICAL_PROB_RESIST:
                case ATTRIBUTE_TYPE.A_CRITICAL_DMG:
                case ATTRIBUTE_TYPE.A_CRITICAL_DMG_RESIST:
                case ATTRIBUTE_TYPE.A_ACCURACY:
                case ATTRIBUTE_TYPE.A_DODGE:
                case ATTRIBUTE_TYPE.A_RECOVERY_HP:
                case ATTRIBUTE_TYPE.A_RECOVERY_MP:
                case ATTRIBUTE_TYPE.A_GOLD_INC:
                case ATTRIBUTE_TYPE.A_EXP_INC:
                case ATTRIBUTE_TYPE.A_SKILL_COOLTIME_DEC:
                case ATTRIBUTE_TYPE.A_PVP_DMG_INC:
                case ATTRIBUTE_TYPE.A_PVP_DMG_DEC:
                    UpdateObjectStat(objectData, (ATTRIBUTE_TYPE)attrType, nValue);
                    
                    // 움직임속도 특별 처리
                    if ((ATTRIBUTE_TYPE)attrType == ATTRIBUTE_TYPE.A_MOVE_SPEED && 
                        objectData.playerData == ObjectManager.instance.playerData)
                    {
                        // For the local player, runSpeed is reset to the class base speed from the
                        // class table. The received move-speed value is stored in status but is
                        // not used to compute runSpeed here.
                        var table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_ClassDataTable>() as LantaRex.XML_ClassDataTable;
                        objectData.runSpeed = table.getMoveSpeed_Base(ObjectManager.instance.playerData.charType.byClass);
                    }
                    
                    bRefreshPlayerPower = true;
                    break;

                case ATTRIBUTE_TYPE.A_TARGET_COUNT_INC:
                    // This value is stored only on objects that carry player data. It does not
                    // trigger a power refresh.
                    if (objectData.playerData != null)
                    {
                        objectData.playerData.target_count_inc = nValue;
                    }
                    break;
            }

            // Attribute types with no case above fall through to here. The object's status UI is
            // still refreshed for them.
            objectData.UIUpdateSTATUS();

            // 플레이어 자신의 데이터 업데이트 시 UI 갱신
            if (objectData.nPID == ObjectManager.instance.playerUID)
            {
                // The power panel is refreshed only after a level change or a combat-stat change.
                // Potions are updated on every attribute packet for the local player.
                if (UIPlayerInfo.instance != null && bRefreshPlayerPower)
                {
                    UIPlayerInfo.instance.OnRecvPlayerPower();
                }

                if (UIGamePad.instance != null)
                {
                    UIGamePad.instance.UpdatePotion();
                }
            }
        }

        /// <summary>
        /// 레벨업 시 튜토리얼 가이드를 처리합니다.
        /// </summary>
        /// <param name="level">현재 레벨</param>
        private void HandleLevelUpGuide(int level)
        {
            // Levels 3, 5, 10 and 15 map to guide IDs 1, 2, 10 and 11. Any other level sends
            // nothing.
            switch (level)
            {
                case 3:
                    Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(1);
                    break;
                case 5:
                    Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(2);
                    break;
                case 10:
                    Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(10);
                    break;
                case 15:
                    Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(11);
                    break;
            }
        }

        /// <summary>
        /// 오브젝트의 능력치 업데이트를 처리합니다.
        /// </summary>
        /// <param name="objectData">대상 오브젝트</param>
        /// <param name="attrType">속성 타입</param>
        /// <param name="value">값</param>
        private void UpdateObjectStat(ObjectData objectData, ATTRIBUTE_TYPE attrType, int value)
        {
            // Each attribute is copied into its matching status field without any conversion. The
            // field names do not always follow the enum, for example A_RECOVERY_HP is stored in
            // hp_recovery. The caller has already made sure status is not null.
            switch (attrType)
            {
                case ATTRIBUTE_TYPE.A_HP_ABSORB:
                    objectData.status.hp_absorb = value;
                    break;
                case ATTRIBUTE_TYPE.A_MP_ABSORB:
                    objectData.status.mp_absorb = value;
                    break;
                // Only the status field is set here. The local player's runSpeed is handled by the
                // caller after this method returns.
                case ATTRIBUTE_TYPE.A_MOVE_SPEED:
                    objectData.status.move_speed = value;
                    break;
                case ATTRIBUTE_TYPE.A_ATTACK_SPEED:
                    objectData.status.attack_speed = value;
                    break;
                case ATTRIBUTE_TYPE.A_PHYSICAL_DMG:
                    objectData.status.physical_dmg = value;
                    break;
                case ATTRIBUTE_TYPE.A_PHYSICAL_DMG_INC:
                    objectData.status.physical_dmg_inc = value;
                    break;
                case ATTRIBUTE_TYPE.A_PHYSICAL_DMG_PER:
                    objectData.status.physical_dmg_per = value;
                    break;
                case ATTRIBUTE_TYPE.A_MAGIC_DMG:
                    objectData.status.magic_dmg = value;
                    break;
                case ATTRIBUTE_TYPE.A_MAGIC_DMG_INC:
                    objectData.status.magic_dmg_inc = value;
                    break;
                case ATTRIBUTE_TYPE.A_MAGIC_DMG_PER:
                    objectData.status.magic_dmg_per = value;
                    break;
                case ATTRIBUTE_TYPE.A_PHYSICAL_AC:
                    objectData.status.physical_ac = value;
                    break;
                case ATTRIBUTE_TYPE.A_PHYSICAL_AC_INC:
                    objectData.status.physical_ac_inc = value;
                    break;
                case ATTRIBUTE_TYPE.A_PHYSICAL_AC_PER:
                    objectData.status.physical_ac_per = value;
                    break;
                case ATTRIBUTE_TYPE.A_MAGIC_AC:
                    objectData.status.magic_ac = value;
                    break;
                case ATTRIBUTE_TYPE.A_MAGIC_AC_INC:
                    objectData.status.magic_ac_inc = value;
                    break;
                case ATTRIBUTE_TYPE.A_MAGIC_AC_PER:
                    objectData.status.magic_ac_per = value;
                    break;
                case ATTRIBUTE_TYPE.A_DMG_ALL_PER:
                    objectData.status.dmg_all_per = value;
                    break;
                case ATTRIBUTE_TYPE.A_DMG_ALL_REDUCED_PER:
                    objectData.status.dmg_all_reduced_per = value;
                    break;
                case ATTRIBUTE_TYPE.A_CRITICAL_PROB:
                    objectData.status.critical_prob = value;
                    break;
                case ATTRIBUTE_TYPE.A_CRITICAL_PROB_RESIST:
                    objectData.status.critical_prob_resist = value;
                    break;
                case ATTRIBUTE_TYPE.A_CRITICAL_DMG:
                    objectData.status.critical_dmg = value;
                    break;
                case ATTRIBUTE_TYPE.A_CRITICAL_DMG_RESIST:
                    objectData.status.critical_dmg_resist = value;
                    break;
                case ATTRIBUTE_TYPE.A_ACCURACY:
                    objectData.status.accuracy = value;
                    break;
                case ATTRIBUTE_TYPE.A_DODGE:
                    objectData.status.dodge = value;
                    break;
                // Recovery stats are the cases whose field names are reversed from the enum names,
                // so look for hp_recovery and mp_recovery in CharacterStatus, not recovery_hp.
                case ATTRIBUTE_TYPE.A_RECOVERY_HP:
                    objectData.status.hp_recovery = value;
                    break;
                case ATTRIBUTE_TYPE.A_RECOVERY_MP:
                    objectData.status.mp_recovery = value;
                    break;
                case ATTRIBUTE_TYPE.A_GOLD_INC:
                    objectData.status.gold_inc = value;
                    break;
                case ATTRIBUTE_TYPE.A_EXP_INC:
                    objectData.status.exp_inc = value;
                    break;
                case ATTRIBUTE_TYPE.A_SKILL_COOLTIME_DEC:
                    objectData.status.skill_cooltime_dec = value;
                    break;
                case ATTRIBUTE_TYPE.A_PVP_DMG_INC:
                    objectData.status.pvp_dmg_inc = value;
                    break;
                // The last case. An attribute type not listed in this switch leaves status
                // unchanged without any error.
                case ATTRIBUTE_TYPE.A_PVP_DMG_DEC:
                    objectData.status.pvp_dmg_dec = value;
                    break;
            }
        }
    }
}

/*
 * Decodes skill, target, attribute and state packets from the game server and applies them to the
 * client's objects and the local player's data. Each handler calls Reset and then reads its fields
 * from packetData with ReadByte, ReadInt32 and ReadLong. The order of those calls is the packet
 * layout, so adding or dropping a read shifts every field after it. The skill packet branches on a
 * leading subtype byte: a few subtypes edit the local skill lists, and every other subtype carries
 * a chain of skill effects that are forwarded to the caster's animator or applied directly. The
 * target, attribute and state handlers look objects up through ObjectManager and write into their
 * animator, status and visibility fields, with serverState holding the last state the server sent.
 */
using System.Collections.Generic;
using UnityEngine;
using VelveVio;
using MiroZa;
using LantaRex;
using UnityEngine.UI;

namespace MiroZa
{
public partial class Network_Recv
{

    //@ S->C SP_EXECUTE (D)
    public void G2C_R_Sp_Execute_Packet(byte[] packetData)
    {
        // Reset comes before any read, as in every handler here; the subtype byte read next
        // chooses the case, and each case reads only the fields its subtype carries.
        Reset();

        byte nType = ReadByte(packetData);

        // Subtypes 6, 7, 8, 9, 11 and 12 edit the local player's skills. Any other byte value,
        // including 2, falls to default and is parsed as a skill execution with an effect list.
        switch(nType)
        {
            case 7:
                {
                    // Subtype 7 carries a skill index (Int32) and a level (byte). The skill is
                    // updated to that level, and OnRecvSkillInfo listeners receive the index that
                    // changed.
                    int skill_index = ReadInt32(packetData);
                    byte level = ReadByte(packetData);

                    ObjectManager.instance.playerData.UpdateMySkill(skill_index, level, 0);
                    CommonUtil.SendMSG("OnRecvSkillInfo", skill_index);
                }
                break;
            case 9://트레이닝 스킬 변경 
                {
                    // Subtype 9 has the same layout and update as subtype 7. It also reports a
                    // SkillUp analytics event and feeds the skill-level-up achievement check.
                    int skill_index = ReadInt32(packetData);
                    byte level = ReadByte(packetData);

                    ObjectManager.instance.playerData.UpdateMySkill(skill_index, level, 0);
                    CommonUtil.SendMSG("OnRecvSkillInfo", skill_index);

                    // The event is stamped with StarGateManager.systemTime formatted as
                    // year/month/day and 24-hour time, followed by the player's nPID and the skill
                    // index.
                    SingularSDK.Event("SkillUp", "TIME", StarGateManager.instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), "PID", ObjectManager.instance.playerData.nPID, "SKILL", skill_index);

                    // This lookup runs after UpdateMySkill, so it tests the list as already
                    // updated. A skill present in ActiveSkillList counts toward the achievement
                    // with argument 1, and any other skill counts with argument 2.
                    PlayerData.ActiveSkillInfo skillInfo = null;
                    // 스킬 레벨업
                    if (ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(skill_index, out skillInfo))
                    {
                        MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP, 1, 1);
                    }
                    else
                    {
                        MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP, 2, 1);
                    }

                }
                break;
            // @ 보유스킬목록 조회
            case 6:
                {
                    // Subtype 6 is one entry of the owned-skill list. Each packet appends a single
                    // skill through AddToMySkillList rather than UpdateMySkill, and the log prints
                    // the active-list size after the add.
                    int skill_index = ReadInt32(packetData);
                    byte level = ReadByte(packetData);

                    ObjectManager.instance.playerData.AddToMySkillList(skill_index, level, 0);
                    Debug.Log("MY Skill = " + skill_index.ToString() + "   Count = " + ObjectManager.instance.playerData.ActiveSkillList.Count.ToString());
                }
                break;
            // Subtype 12 carries no fields after the subtype byte; it only triggers
            // StarGateManager.LoadUsedSkill.
            case 12:
                {
                    //퀵슬롯사용스킬 리스트.
                    StarGateManager.LoadUsedSkill();
                }
                break;

            case 11: // @ 스킬 획득 /보상.
                {

                    // Subtype 11 carries only a skill index. The level given to the skill comes
                    // from the skill table row's _default value, not from the packet.
                    int skill_index = ReadInt32(packetData);

                
                    LantaRex.XML_Skill_Table tb = (LantaRex.XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
                    LantaRex.XML_Skill infoSkill  = tb.skill.Find(_ => _.index == skill_index);

                    // A _default of 2 gives level 1 and a _default of 4 gives level 0. Any other
                    // value leaves the skill list untouched, but warning 5205 and the
                    // OnRecvSkillInfo notice are still sent. Example: a row with _default 3
                    // changes no data but still shows the message.
                    if(infoSkill._default == 2)
                    {
                        ObjectManager.instance.playerData.UpdateMySkill(skill_index, 1, 0);
                    }
                    else if (infoSkill._default == 4)
                    {
                        ObjectManager.instance.playerData.UpdateMySkill(skill_index, 0, 0);
                    }

                    CommonUtil.OpenWarningMsg(5205);
                    CommonUtil.SendMSG("OnRecvSkillInfo", skill_index);
                }
                break;
            case 8:
                {
                    // Subtype 8 removes one skill by index. The active list is checked first, and
                    // if it held the skill the game pad is told about that index. Otherwise the
                    // passive list is checked. An index found in neither list is ignored.
                    int nSkillIndex = ReadInt32(packetData);      
                    PlayerData.ActiveSkillInfo skillInfo = null;
                    int skillIndex = 0;
                    if (ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(nSkillIndex, out skillInfo))
                    {
                        ObjectManager.instance.playerData.ActiveSkillList.Remove(nSkillIndex);
                        if (UIGamePad.instance != null)
                            UIGamePad.instance.OnRecvSkillInfo(nSkillIndex);

                    }
                    else if (ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(nSkillIndex, out skillIndex))
                    {
                        ObjectManager.instance.playerData.PassiveSkillList.Remove(nSkillIndex);
                    }
                    break;
                }
            default:
                {

                    // Every other subtype is a skill execution. The header holds skill index,
                    // level, caster (owner) id and main target id. A chain of effect records
                    // follows, each introduced by a type byte.
                    int skill_Index = ReadInt32(packetData);
                    byte level = ReadByte(packetData);
                    int owner = ReadInt32(packetData);
                    int target = ReadInt32(packetData);

                    // The effect chain ends at type byte 255. The next type byte is read at the
                    // bottom of the loop, so each case must consume exactly its own payload.
                    // Otherwise the next type is taken from the middle of data.
                    byte event_type = ReadByte(packetData);
                    ObjectData targetData = null;
                    // The caster is looked up once and may be null. Effects are still parsed so
                    // the stream stays aligned, but those routed through the caster's animator are
                    // dropped, and damage takes a separate path.
                    ObjectData ownerData = ObjectManager.instance.GetObject(owner);

                    while (event_type != 255)
                    {
                        switch ((SKILL_EFFECT)event_type)
                        {
                            case SKILL_EFFECT.SE_AIRBORNE: //@ 에어본 피격
                                {
                                    // Airborne payload: a count byte, then count pairs of target
                                    // id and time, both Int32. The map goes to the caster's
                                    // animator with effect kind 2; knock-down below has the same
                                    // layout and passes kind 1. A repeated id within one record
                                    // makes Dictionary.Add throw.
                                    byte count = ReadByte(packetData);
                                    int id;
                                    int time;
                                    Dictionary<int, CharAnimator.SkillEffectInfo> skillEffectInfos = new Dictionary<int, CharAnimator.SkillEffectInfo>();
                                    for (int i = 0; i < count; ++i)
                                    {
                                        id = ReadInt32(packetData);
                                        time = ReadInt32(packetData);
                                        CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
                                        info.target = id;
                                        info.time = time;
                                        skillEffectInfos.Add(id, info);
                                    }
                                    // 계산
                                    if (ownerData != null && ownerData.animator != null)
                                        ownerData.animator.skillEffect.AddSkillEffect(skill_Index, level, owner, target, 2, skillEffectInfos);


                                }
                                break;
                            case SKILL_EFFECT.SE_KNOCK_DOWN: //@ 넉다운 피격
                                {
                                    byte count = ReadByte(packetData);
                                    int id;
                                    int time;
                                    Dictionary<int, CharAnimator.SkillEffectInfo> skillEffectInfos = new Dictionary<int, CharAnimator.SkillEffectInfo>();
                                    for (int i = 0; i < count; ++i)
                                    {
                                        id = ReadInt32(packetData);
                                        time = ReadInt32(packetData);
                                        CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
                                        info.target = id;
                                        info.time = time;
                                        skillEffectInfos.Add(id, info);
                                    }
                                    // 계산
                                    if (ownerData != null && ownerData.animator != null)
                                        ownerData.animator.skillEffect.AddSkillEffect(skill_Index, level, owner, target, 1, skillEffectInfos);


                                }
                                break;
                            // Both damage kinds share one payload: a count byte of groups, each
                            // group being an entry-count byte followed by that many entries. Each
                            // entry has eight Int32 fields: target, flag, damage, real damage,
                            // remaining HP, HP absorbed, MP absorbed and reflection. Example: a
                            // count of 1 with one group of 2 entries consumes 1 + 1 + 2 × 32 = 66
                            // bytes before the next type byte.
                            case SKILL_EFFECT.SE_DAMAGE:    //@ 데미지
                            case SKILL_EFFECT.SE_DAMAGE_LINK:   //@ 데미지 링크
                                {

                                    if (ownerData == ObjectManager.instance.playerObject)
                                    {
                                        Debug.Log("테스트");
                                    }
                                    byte count = ReadByte(packetData);
                                    for (int i = 0; i < count; ++i)
                                    {
                                        // Despite its name, effectType is the number of entries in
                                        // this group. A fresh map is built per group, so
                                        // AddSkillEffect or ApplyDamage runs once per group, not
                                        // once per effect record.
                                        byte effectType = ReadByte(packetData);
                                        int id = 0;
                                        int damageFlag = 0;
                                        int damage = 0;
                                        int realDamage = 0;
                                        int HP_target = 0;
                                        int Absorb_HP = 0;
                                        int Absorb_MP = 0;
                                        int ReflectionDamage = 0;
                                        Dictionary<int, CharAnimator.SkillEffectInfo> skillEffectInfos = new Dictionary<int, CharAnimator.SkillEffectInfo>();
                                        for (int j = 0; j < effectType; ++j)
                                        {
                                            id = ReadInt32(packetData);
                                            damageFlag = ReadInt32(packetData);
                                            damage = ReadInt32(packetData);
                                            realDamage = ReadInt32(packetData);
                                            HP_target = ReadInt32(packetData);
                                            Absorb_HP = ReadInt32(packetData);
                                            Absorb_MP = ReadInt32(packetData);
                                            ReflectionDamage = ReadInt32(packetData);


                                            CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
                                            info.target = id;
                                            info.damageFlag = damageFlag;
                                            info.damage = damage;
                                            info.realDamage = realDamage;
                                            info.HP_target = HP_target;
                                            info.Absorb_HP = Absorb_HP;
                                            info.Absorb_MP = Absorb_MP;
											info.ReflectionDamage = ReflectionDamage;
                                            skillEffectInfos.Add(id, info);

                                            // A target reported at zero HP whose flag lacks bit
                                            // value 16 is only logged. Bit value 16 marks the
                                            // finishing hit, as the branch below shows.
                                            if (info.HP_target == 0)
                                            {
                                                if ((damageFlag & 16) == 0)
                                                { 
                                                    Debug.Log("막타가 아닌데 죽었네.");
                                                }
                                            }

                                            // For a finishing hit the flag and the skill index are
                                            // stored on the target's animator as finishDamageFlag
                                            // and finishSkill. Targets with no object or no
                                            // animator are skipped here.
                                            targetData = ObjectManager.instance.GetObject(id);
                                            if (targetData != null)
                                            {
                                                if ((damageFlag & 16) > 0 && targetData.animator != null)
                                                {// 마지막에 죽이는 타격
                                                    targetData.animator.finishDamageFlag = damageFlag;
                                                    targetData.animator.finishSkill = skill_Index;
                                                }
                                            }

                                            // Each damage entry aimed at the local player's object
                                            // raises rageCurrent by 8 when the class byte is 0 and
                                            // by 6 for any other class. Example: a class-1 player
                                            // hit by three entries in this packet gains 18.
                                            if (ObjectManager.instance.playerData != null && id == ObjectManager.instance.playerData.nOID)
                                            {
                                                if (ObjectManager.instance.playerData.charType.byClass == 0)
                                                {
                                                    ObjectManager.instance.playerData.rageCurrent = (ObjectManager.instance.playerData.rageCurrent + 8);
                                                }
                                                else if (ObjectManager.instance.playerData.charType.byClass == 0)
                                                {
                                                    ObjectManager.instance.playerData.rageCurrent = (ObjectManager.instance.playerData.rageCurrent + 6);
                                                }
                                                else
                                                {
                                                    ObjectManager.instance.playerData.rageCurrent = (ObjectManager.instance.playerData.rageCurrent + 6);
                                                }
                                            }
                                        }


                                        // When the caster has an animator, the group is queued as
                                        // a skill effect of this event_type. Otherwise the damage
                                        // goes straight to CharAnimator.SkillEventInfo.ApplyDamage
                                        // with the skill's table row, and is skipped when the
                                        // skill index has no row.
                                        if (ownerData != null && ownerData.animator != null)
                                        {

                                            ownerData.animator.skillEffect.AddSkillEffect(skill_Index, level, owner, target, event_type, skillEffectInfos);
                                        }
                                        else
                                        {
                                            LantaRex.XML_Skill_Table tb  = (LantaRex.XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
                                            LantaRex.XML_Skill infoSkill = tb.skill.Find(_ => _.index == skill_Index);
                                            if (infoSkill!=null) 
                                            {
                                                CharAnimator.SkillEventInfo.ApplyDamage(skill_Index, level, owner, target, event_type, skillEffectInfos, 0, 1, infoSkill, Network_Send.Instance.singleMode, 0);
                                            }
                                        }
                                    }
                                }
                                break;
                            // Revival and linked stun read no payload here, so the next byte in
                            // the packet is already the following effect type.
                            case SKILL_EFFECT.SE_REVIVAL: //@ 부활
                                {
                                }
                                break;
                            case SKILL_EFFECT.SE_STUN:    //@ 기절
                                {
                                    // Stun payload: a count byte, then pairs of target id and
                                    // duration, both Int32. The stun is applied per target right
                                    // away, not through the caster, so it works without a caster.
                                    // Targets whose GState has bit value 1 set, the bit the state
                                    // packet marks as death, are not stunned.
                                    byte count = ReadByte(packetData);
                                    int id;
                                    int time;
                                    for (int i = 0; i < count; ++i)
                                    {
                                        id = ReadInt32(packetData);
                                        time = ReadInt32(packetData);

                                        // 계산
                                        ObjectData targetObj = ObjectManager.instance.GetObject(id);
                                        if (targetObj != null && targetObj.animator != null && ((targetObj.GState & 1L) == 0))
                                            targetObj.animator.Stun(time);

                                    }
                                }
                                break;
                            case SKILL_EFFECT.SE_LINK_STUN: //@ 연결 기절
                                {

                                }
                                break;
                            case SKILL_EFFECT.SE_BUFF:  //@ 버프
                                {
                                    // 상대 키값, 버프 인덱스, 지속시간, 레벨, 플래그
                                    int buff_index;

                                    // Buff payload: a count byte, then entries of target id, buff
                                    // index and duration (Int32 each) plus level and flag (a byte
                                    // each), 14 bytes per entry. A flag of 0 marks a failed
                                    // application; only entries with a non-zero flag are collected
                                    // for the caster.
                                    byte count = ReadByte(packetData);
                                    int id;
                                    int time;
                                    byte buffLevel;
                                    byte flag;
                                    Dictionary<int, CharAnimator.SkillEffectInfo> skillEffectInfos = new Dictionary<int, CharAnimator.SkillEffectInfo>();
                                    for (int i = 0; i < count; ++i)
                                    {
                                        id = ReadInt32(packetData);
                                        buff_index = ReadInt32(packetData);
                                        time = ReadInt32(packetData);
                                        buffLevel = ReadByte(packetData);
                                        flag = ReadByte(packetData);

                                        if (flag == 0)  //@ 실패.
                                        {
                                            // A failed buff is reported only when the local
                                            // player's object cast it and the buff row's
                                            // buff_by_type is 0. The message is system string
                                            // 20074, formatted with the skill's name_string as its
                                            // single argument. If that string id is missing,
                                            // nothing is shown.
                                            if (ownerData != null && ownerData.nOID == ObjectManager.instance.playerObject.nOID)
                                            {
                                                LantaRex.XML_Buff_Table tb = (LantaRex.XML_Buff_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>();
                                                LantaRex.XML_Buff buffinfo = tb.buff.Find(_ => _.buff_index == buff_index);
                                                if (buffinfo.buff_by_type == 0)
                                                {
                                                    LantaRex.XML_Skill_Table tb2 = (LantaRex.XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
                                                    LantaRex.XML_Skill infoSkill = tb2.skill.Find(_ => _.index == skill_Index);


                                                    //#44793 : C3 %1 저항실패

                                                    LantaRex.XML_SystemString_Table sysTb = (LantaRex.XML_SystemString_Table)MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>();
                                                    LantaRex.XML_SystemString systemString = null;
                                                    if (sysTb.mapStr.TryGetValue(20074, out systemString))
                                                    {
                                                        if (UIIngameMsg.instance != null)
                                                            UIIngameMsg.instance.AddSystemMsg(string.Format(systemString.path, infoSkill.name_string), false);
                                                    }

                                                }
                                            }
                                        }
                                        else
                                        {
                                            CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
                                            info.target = id;
                                            info.buff_index = buff_index;
                                            info.buff_time = time;
                                            info.buff_level = buffLevel;
                                            info.buff_flag = flag;
                                            skillEffectInfos.Add(id, info);
                                        }
                                    }
                                    // All collected entries go to the caster in one AddSkillEffect
                                    // call after the loop. If every entry failed, the call still
                                    // happens with an empty map.
                                    if (ownerData != null && ownerData.animator != null)
                                        ownerData.animator.skillEffect.AddSkillEffect(skill_Index, level, owner, target, event_type, skillEffectInfos);
                                }
                                break;
                            case SKILL_EFFECT.SE_AGGRO_RESET: //@ 어그로 리셋
                                {
                                    // The target ids are read only to move past them, so the next
                                    // effect type byte lines up.
                                    byte count = ReadByte(packetData);
                                    int id;
                                    for (int i = 0; i < count; ++i)
                                    {
                                        id = ReadInt32(packetData);
                                    }
                                }
                                break;
                            case SKILL_EFFECT.SE_CANCEL_CASTING:  //@ 캐스팅 캔슬
                                {
                                    // Cancel casting: a count byte, then target ids. Each target
                                    // that has an animator has its current skill stopped.
                                    byte count = ReadByte(packetData);
                                    int id;
                                    for (int i = 0; i < count; ++i)
                                    {
                                        id = ReadInt32(packetData);
                                        ObjectData targetObj = ObjectManager.instance.GetObject(id);

                                        if (targetObj != null && targetObj.animator != null)
                                        {
                                            targetObj.animator.StopSkill();
                                        }
                                    }
                                }
                                break;
                            case SKILL_EFFECT.SE_CANCEL_BUFF:  //@ 버프 해제
                                {
                                    // Cancel buff: a count byte, then target ids. Every target
                                    // that is found has its buffs cleared and the cancel effect
                                    // prefab shown, even without an animator. The fourth AddText
                                    // argument is true only for the local player's object.
                                    byte count = ReadByte(packetData);
                                    for (int i = 0; i < count; ++i)
                                    {
                                        int id = ReadInt32(packetData);
                                        ObjectData targetObj = ObjectManager.instance.GetObject(id);
                                        if (targetObj != null)
                                        {
                                            targetObj.ClearBuff();
                                            ObjectManager.instance.ShowEffectTarget(targetObj, "Assets/Design/Fx/Prefabs/Guardian_debuff_Eff/G_Gardenia_debuff_cancel_eff");
                                            if (targetObj.animator == null)
                                                continue;
                                            if (targetObj == ObjectManager.instance.playerObject)
                                            {
                                                // The text is shown only for targets whose animator
                                                // is loaded.
                                                UIGame.instance.AddText(targetObj.animator.gameObject.transform.position, 1, 12, true, true);
                                            }
                                            else
                                            {
                                                UIGame.instance.AddText(targetObj.animator.gameObject.transform.position, 1, 12, false, true);
                                            }
                                        }
                                    }
                                }
                                break;

                            // An unknown effect type ends the whole handler, not just the loop.
                            // Remaining bytes stay unread, and the facing and OnSkill step after
                            // the loop is skipped.
                            default: return;
                        }

                        event_type = ReadByte(packetData);
                    }

                    // Only subtype 2 replays the cast on a caster other than the local player. It
                    // also requires the caster object, playerData and the caster's animator to
                    // exist. The caster is turned toward the header's main target, and OnSkill
                    // starts the skill with 1.0f.
                    ObjectData obj = ObjectManager.instance.GetObject(owner);
                    if (nType == 2 && obj != null && ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.nOID != owner && obj.animator != null)
                    {
                        if (obj.isNPC)
                        {
                            UnityEngine.Debug.Log(obj.szName + "  :  Excute == " + skill_Index.ToString());
                        }
                        // The header's target id replaces whatever target the target-sync packet
                        // last set on this animator.
                        obj.animator._targetData = ObjectManager.instance.GetObject(target);
                        Vector3 ownerPos = obj.animator._transform.position;
                        Vector3 lookPos = ownerPos;
                        if (obj.animator._targetData != null && obj.animator._targetData.gameObject != null)
                        {
                            lookPos = obj.animator._targetData.gameObject.transform.position;
                        }

                        // The direction is flattened to the horizontal plane, so the caster turns
                        // only about the vertical axis. Example: a caster at (0,0,0) and a target
                        // at (3,5,4) give lookDir (3,0,4), normalised to (0.6,0,0.8). That is a
                        // yaw of about 36.87°, stored in orgPos as 36 after the int cast
                        // truncates.
                        Vector3 lookDir = new Vector3(lookPos.x - ownerPos.x, 0, lookPos.z - ownerPos.z);

                        obj.animator.gameObject.transform.rotation = Quaternion.LookRotation(lookDir.normalized, Vector3.up);
                        obj.orgPos.setAngle((int)Quaternion.LookRotation(lookDir.normalized, Vector3.up).eulerAngles.y, obj);
                        obj.animator.OnSkill(skill_Index, 1.0f);
                    }
                }
            break;
        }

    }

    //@ 타겟 동기화
    public void G2C_R_Target_Packet(byte[] packetData)
    {
        // Target sync: the object id, then the target id. Only objects with playerData and an
        // animator take the new target. The raw id is stored even when GetObject finds no object
        // for it, in which case _targetData becomes null.
        Reset();
        
        int nCID     = ReadInt32(packetData);        //@ 캐릭터 ID
        int nTargetID    = ReadInt32(packetData);        //@ 캐릭터 ID
        ObjectData objData = ObjectManager.instance.GetObject(nCID);
        if(objData != null && objData.playerData != null && objData.animator != null)
        {
            objData.animator.targetDataID = nTargetID;
            objData.animator._targetData = ObjectManager.instance.GetObject(nTargetID);
        }

    }

    //@ 캐릭터 풀스탯 정보
    public void G2C_R_Attribute_Packet(byte[] packetData)
    {
        // Full attribute snapshot for the local player. The layout is fixed: 1 byte, 36 Int32, 14
        // bytes, 14 Int32, 3 bytes and 2 Int32, 226 bytes in all. Every field is read before
        // anything is stored.
        Reset();

        byte adminType              = ReadByte(packetData);        //@ 관리자 타입
        int nLvl = ReadInt32(packetData);              //@ 레밸
        int nExp                    = ReadInt32(packetData);              //@ 경험치 포인트
        int nHp                     = ReadInt32(packetData);              //@ Hp
        int nMaxHp                  = ReadInt32(packetData);              //@ Hp
        int nMp                     = ReadInt32(packetData);              //@ Mp
        int nMaxMp                  = ReadInt32(packetData);              //@ Mp
        int hp_absorb               = ReadInt32(packetData);              //@ Hp
        int mp_absorb               = ReadInt32(packetData);              //@ Mp 
        int move_speed              = ReadInt32(packetData);              //@ 이동속도
        int attack_speed            = ReadInt32(packetData);              //@ 공격속도
        int physical_dmg            = ReadInt32(packetData);              //@ 물리공격력
        int physical_dmg_inc        = ReadInt32(packetData);              //@ 물리공격력
        int physical_dmg_per        = ReadInt32(packetData);              //@ 물리공격력
        int magic_dmg               = ReadInt32(packetData);              //@ 마법공격력
        int magic_dmg_inc           = ReadInt32(packetData);              //@ 마법공격력
        int magic_dmg_per           = ReadInt32(packetData);              //@ 마법공격력

        int physical_ac             = ReadInt32(packetData);              //@ 물리방어력
        int physical_ac_inc         = ReadInt32(packetData);              //@ 물리방어력
        int physical_ac_per         = ReadInt32(packetData);              //@ 물리방어력
        int magic_ac                = ReadInt32(packetData);              //@ 마법방어력
        int magic_ac_inc            = ReadInt32(packetData);              //@ 마법방어력
        int magic_ac_per            = ReadInt32(packetData);              //@ 마법방어력
        int dmg_all_per             = ReadInt32(packetData);              //@ 전체 데미지
        int dmg_all_reduced_per     = ReadInt32(packetData);              //@ 전체 데미지 감소

        int critical_prob           = ReadInt32(packetData);              //@ 크리티컬 확률
        int critical_prob_resist    = ReadInt32(packetData);              //@ 크리티컬 확률저항
        int critical_dmg            = ReadInt32(packetData);              //@ 치명상 확률
        int critical_dmg_resist     = ReadInt32(packetData);              //@ 치명상 확률저항
        int accuracy                = ReadInt32(packetData);              //@ 명중율
        int dodge                   = ReadInt32(packetData);              //@ 회피율
        int hp_recovery             = ReadInt32(packetData);              //@ Hp 재생
        int mp_recovery             = ReadInt32(packetData);              //@ Mp 재생
        int gold_inc                = ReadInt32(packetData);              //@ 골드증가
        int exp_inc                 = ReadInt32(packetData);              //@ 경험치증가
        int skill_cooltime_dec      = ReadInt32(packetData);              //@ 스킬사용시간 감소
        int skill_point             = ReadInt32(packetData);              //@ 스킬포인트

        // The gold, exp, daily and item dungeons each send a pair of counters, the entrance count
        // and then the reset count. The item pair is stored in the equip_dungeon status fields.
        byte goldRemainCount        = ReadByte(packetData);                //@ 골드던전 입장 횟수
        byte goldRemainCountInit    = ReadByte(packetData);                //@ 골드던전 입장 초기화 횟수
        byte expRemainCount         = ReadByte(packetData);                //@ 경험치 던전 입장 횟수           
        byte expRemainCountInit     = ReadByte(packetData);                //@ 경험치 던전 입장 초기화 횟수    
        byte dayRemainCount         = ReadByte(packetData);                //@ 데일리 던전 입장 횟수           
        byte dayRemainCountInit     = ReadByte(packetData);                //@ 데일리 던전 입장 초기화 횟수    
        byte itemRemainCount        = ReadByte(packetData);                //@ 아이템 던전 입장 횟수           
        byte itemRemainCountInit    = ReadByte(packetData);                //@ 아이템 던전 입장 초기화 횟수
        
        byte raidRemainCount        = ReadByte(packetData);                //@ 레이드 입장 횟수

        byte towerRemainCount        = ReadByte(packetData);                //@ 무한의 탑 입장 횟수
        byte honorRemainCount        = ReadByte(packetData);                //@ 무한의 명예의 탑 입장 횟수
        // The PVP count is read between the honor and shadow counts but stored later. Only the
        // read order has to match the packet.
        byte pvpRemainCount = ReadByte(packetData);                //@ PVP입장 횟수
        byte shadowDungeonCount      = ReadByte(packetData);                //@ 그림자 채널 입장 횟수
        byte eliteDungeonCount       = ReadByte(packetData);                //@ 엘리트 몬스터 채널 입장 횟수

        int nTowerFloor = ReadInt32(packetData);                    //@ 무한의 탑에서 마지막으로 갔었던 층수
        int nHonorFloor = ReadInt32(packetData);                    //@ 명예의 탑에서 마지막으로 갔었던 층수

        int nPVPScore = ReadInt32(packetData);          //@ PVP 점수
        int nPVPDailyScore = ReadInt32(packetData);     //@ 일일 PVP 점수
        int nPVPRank = ReadInt32(packetData);           //@ 랭크
        // nPVPRankHighest is stored as pvp_rank_total_count.
        int nPVPRankHighest = ReadInt32(packetData);    //@ 전체 순위
        int nPVPTier = ReadInt32(packetData);                           //@ 티어 정보


        int nPVPWin = ReadInt32(packetData);                            //@ 승
        int nPvpDraw = ReadInt32(packetData);                       //@ 무
        int nPvpLose = ReadInt32(packetData);                       //@ 패
        int nPvpStraightVictory = ReadInt32(packetData);                            //@ 연승


        int nPvpRewardTier = ReadInt32(packetData);                       //@ 보상받은 최곡 티어


        int achievement_levet = ReadInt32(packetData);                            //att 업적 레벨
        int achievement_exp = ReadInt32(packetData);                            //att 업적 경험치

        byte achievement_reward_daily_all_receive = ReadByte(packetData);                  //att 일일 모두 보상 수령 유무
        byte achievement_reward_weekly_all_receive = ReadByte(packetData);                     //att 주간 모두 보상 수령 유무
        byte achievement_reward_monthly_all_receive = ReadByte(packetData);                    //att 월간 모두 보상 수령 유무

        int nPvpDamageUp = ReadInt32(packetData);                       //@ DamageUp %
        int nPvpDamageDown = ReadInt32(packetData);                       //@ DamageDown %

        // Admin type and achievement progress are written to playerData before the object lookup,
        // so they update even when the local player's object is missing.
        ObjectManager.instance.playerData.adminType = (AdminType)adminType;
        ObjectManager.instance.playerData.achievement_level = achievement_levet;
        ObjectManager.instance.playerData.achievement_exp = achievement_exp;

        ObjectManager.instance.playerData.achievement_reward_daily_all_receive = achievement_reward_daily_all_receive;
        ObjectManager.instance.playerData.achievement_reward_weekly_all_receive = achievement_reward_weekly_all_receive;
        ObjectManager.instance.playerData.achievement_reward_monthly_all_receive = achievement_reward_monthly_all_receive;

        // Status fields are written only when the local player's object exists, and a missing
        // CharacterStatus is created first. Without the object the rest of the snapshot is
        // dropped, OnRecvPlayerPower is not sent and isStartPacketRecv is left unchanged.
        ObjectData objData = ObjectManager.instance.GetObject(ObjectManager.instance.playerData.nOID);
        if (objData != null)
        {
            if (objData.status == null)
            {
                objData.status = new CharacterStatus();
            }
            objData.status.level = nLvl;
            objData.status.exp = nExp;
            // The cur_ and real_ HP and MP fields both take the server value, so they agree after
            // this packet.
            objData.status.cur_hp = nHp;
            objData.status.real_hp = nHp;
            objData.status.cur_mp = nMp;
            objData.status.real_mp = nMp;
            objData.status.hp_absorb = hp_absorb;
            objData.status.mp_absorb = mp_absorb;
            objData.status.max_hp = nMaxHp;
            objData.status.max_mp = nMaxMp;
            objData.status.move_speed = move_speed;
            objData.status.attack_speed = attack_speed;

            objData.status.physical_dmg = physical_dmg;
            objData.status.physical_dmg_inc = physical_dmg_inc;
            objData.status.physical_dmg_per = physical_dmg_per;
            objData.status.magic_dmg = magic_dmg;
            objData.status.magic_dmg_inc = magic_dmg_inc;
            objData.status.magic_dmg_per = magic_dmg_per;

            objData.status.physical_ac = physical_ac;
            objData.status.physical_ac_inc = physical_ac_inc;
            objData.status.physical_ac_per = physical_ac_per;
            objData.status.magic_ac = magic_ac;
            objData.status.magic_ac_inc = magic_ac_inc;
            objData.status.magic_ac_per = magic_ac_per;

            objData.status.dmg_all_per = dmg_all_per;
            objData.status.dmg_all_reduced_per = dmg_all_reduced_per;


            objData.status.critical_prob = critical_prob;
            objData.status.critical_prob_resist = critical_prob_resist;
            objData.status.critical_dmg = critical_dmg;
            objData.status.critical_dmg_resist = critical_dmg_resist;
            objData.status.accuracy = accuracy;
            objData.status.dodge = dodge;
            objData.status.hp_recovery = hp_recovery;
            objData.status.mp_recovery = mp_recovery;
            objData.status.gold_inc = gold_inc;
            objData.status.exp_inc = exp_inc;
            objData.status.skill_cooltime_dec = skill_cooltime_dec;
            objData.status.skill_point = skill_point;

            objData.status.gold_dungeon_entrance_times = goldRemainCount;
            objData.status.gold_dungeon_entrance_init = goldRemainCountInit;
            objData.status.exp_dungeon_entrance_times = expRemainCount;
            objData.status.exp_dungeon_entrance_init = expRemainCountInit;
            objData.status.day_dungeon_entrance_times = dayRemainCount;
            objData.status.day_dungeon_entrance_init = dayRemainCountInit;
            objData.status.equip_dungeon_entrance_times = itemRemainCount;
            objData.status.equip_dungeon_entrance_init = itemRemainCountInit;
            objData.status.raid_dungeon_entrance_times = raidRemainCount;

            objData.status.infinity_tower_dungeon_entrance_times = towerRemainCount;
            objData.status.infinity_honor_dungeon_entrance_times = honorRemainCount;
            objData.status.shadow_dungeon_entrance_times = shadowDungeonCount;
            objData.status.elite_dungeon_entrance_times = eliteDungeonCount;

            objData.status.infinity_tower_floor = nTowerFloor;
            objData.status.infinity_honor_floor = nHonorFloor;

            objData.status.pvp_dungeon_entrance_times = pvpRemainCount;

            objData.status.pvp_score = nPVPScore;
            objData.status.pvp_daily_score = nPVPDailyScore;
            objData.status.pvp_rank = nPVPRank;
            objData.status.pvp_rank_total_count = nPVPRankHighest;
            objData.status.pvp_tier = nPVPTier;


            objData.status.pvp_win = nPVPWin;
            objData.status.pvp_draw = nPvpDraw;
            objData.status.pvp_lose = nPvpLose;
            objData.status.pvp_straight_victory = nPvpStraightVictory;

            objData.status.pvp_reward_tier = nPvpRewardTier;
            objData.status.pvp_dmg_inc = nPvpDamageUp;
            objData.status.pvp_dmg_dec = nPvpDamageDown;

            if (move_speed == 0)
            {
                move_speed = 10000;
            }
            // runSpeed comes from the class table's base move speed for the local class byte, not
            // from the move_speed field in the packet.
            LantaRex.XML_ClassDataTable tb = (LantaRex.XML_ClassDataTable)MonoSingleton<TableManager>.instance.GetTable<XML_ClassDataTable>();
            objData.runSpeed = tb.getMoveSpeed_Base(ObjectManager.instance.playerData.charType.byClass);
            // OnRecvPlayerPower is sent and isStartPacketRecv is raised only after the status has
            // been filled.
            CommonUtil.SendMSG("OnRecvPlayerPower");
            StarGateManager.instance.isStartPacketRecv = true;
        }

    }

    //@ 캐릭터 상태 변환
    public void G2C_R_Gstate_Packet(byte[] packetData)
    {

        Reset();

        // State change layout: the object id (Int32), two bytes, the 64-bit state and the killer's
        // id (Int32). Nothing below branches on the two bytes; they are read so the state field
        // lines up.
        int nOID         = ReadInt32(packetData);         //@ 대상 ID
        int isOwner         = ReadByte(packetData);         //@ 바뀌는 캐릭터가 본인인지
        int avatarType      = ReadByte(packetData);         //@ 아바타 타입, 0 이면 본인.1 아바타, 2 가디언, 3 아바타,가디언 둘다.
        long nState         = ReadLong(packetData);         //@ 상태
        int deathOID        = ReadInt32(packetData);         //@ 죽였을때 공격자


        ObjectData objData = ObjectManager.instance.GetObject(nOID);
    
        if (objData != null)
        {

            if (objData != null && objData.animator != null)
            {
                // For any object other than the local player, state bit value 4194304 (bit 22)
                // hides it. Its CharEvents is marked hidden, its CharacterController is disabled,
                // its weapon objects are deactivated and its guardian's CharEvents is hidden. A
                // state without that bit sets each of these back.
                if(objData != ObjectManager.instance.playerObject)
                {
                    if ((nState & 4194304L) > 0)
                    {
                        if (objData.animator.charEvent != null)
                        {
                            objData.animator.charEvent.isHide = true;
                        }

                        CharacterController controller = objData.animator.GetComponent<CharacterController>();
                        if (controller != null)
                        {
                            controller.enabled = false;
                        }
                        if (objData.playerData != null)
                        {
                            // The weapon is the first item in activeItemList whose maintype is
                            // WEAPON, and each of its weapon GameObjects that exists is toggled.
                            ItemData item = objData.playerData.activeItemList.Find(s => s.maintype == VelveVio.INVEN_TAB_TYPE.WEAPON);
                            if (item != null)
                            {
                                if (item._weaponGameObject1 != null)
                                {
                                    item._weaponGameObject1.SetActive(false);
                                }
                                if (item._weaponGameObject2 != null)
                                {
                                    item._weaponGameObject2.SetActive(false);
                                }
                            }

                            if (objData.playerData.guardianObject != null)
                            {
                                CharEvents charEvent = objData.playerData.guardianObject.GetComponentInChildren<CharEvents>();
                                if (charEvent != null)
                                {
                                    charEvent.isHide = true;
                                }
                            }

                        }
                    }
                    else
                    {
                        if (objData.animator.charEvent != null)
                        {
                            objData.animator.charEvent.isHide = false;
                            CharacterController controller = objData.animator.GetComponent<CharacterController>();
                            if (controller != null)
                            {
                                controller.enabled = true;
                            }
                        }
                        if (objData.playerData != null)
                        {                      
                            ItemData item = objData.playerData.activeItemList.Find(s => s.maintype == VelveVio.INVEN_TAB_TYPE.WEAPON);
                            if (item != null)
                            {
                                if (item._weaponGameObject1 != null)
                                {
                                    item._weaponGameObject1.SetActive(true);
                                }
                                if (item._weaponGameObject2 != null)
                                {
                                    item._weaponGameObject2.SetActive(true);
                                }
                            }

                            if (objData.playerData.guardianObject != null)
                            {
                                CharEvents charEvent = objData.playerData.guardianObject.GetComponentInChildren<CharEvents>();
                                if (charEvent != null)
                                {
                                    charEvent.isHide = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For the local player, hiding only changes the GM status label and only for
                    // A_GM or higher. The player's own model is left visible.
                    if (objData.playerData != null && objData.playerData.adminType >= AdminType.A_GM)
                    {
                        if ((nState & 4194304L) > 0)
                        {
                            if (UIGame.instance != null)
                                UIGame.instance.GmLabel.text = "GM 투명상태";
                        }
                        else
                        {
                            if (UIGame.instance != null)
                                UIGame.instance.GmLabel.text = "GM 일반상태";
                        }
                    }
                }
            }




            // Whenever bit value 1 is set, the killer's id is stored in killMeID. The serverState
            // check catches only the change into death, so a repeated dead state does not report
            // the kill again.
            if ((nState & 1L) > 0) //@ 사망
            {
                objData.killMeID = deathOID;
                if ((objData.serverState & 1L) == 0)
                {//서버상 죽지 않았던 놈이 죽었다느건.. 들어왔는데 죽어있을 때..

                    // 나를 죽이고 있는 놈이면 소환한 주체를 죽인다.
                    ObjectData deathObj = ObjectManager.instance.GetObject(objData.killMeID);
                    if (deathObj != null)
                    {
                        // 소환한 놈이 있다.
                        if (deathObj.ownerID != 0)
                        {
                            // 소환한 놈이 나라면..
                            if (deathObj.ownerID == ObjectManager.instance.playerData.nOID)
                            {
                                //me
                                MonoSingleton<ChatManager>.instance.SendChat(5, "RAID_KILL " + objData.charID + " " + ObjectManager.instance.playerData.nOID, 0);
                            }
                            else if (objData.killMeID == ObjectManager.instance.playerData.nOID)// 내가 직접 죽였어..
                            {
                                MonoSingleton<ChatManager>.instance.SendChat(5, "RAID_KILL " + objData.charID + " " + ObjectManager.instance.playerData.nOID, 0);
                            }
                        }
                        else
                        { // 소환한 놈이 없다..
                          // 내가 죽였으면..
                            if (objData.killMeID == ObjectManager.instance.playerData.nOID)
                            {
                                MonoSingleton<ChatManager>.instance.SendChat(5, "RAID_KILL " + objData.charID + " " + ObjectManager.instance.playerData.nOID, 0);
                            }
                        }
                    }
                }
            }
            else
            {
                // GState only takes states without the death bit, so a dead object keeps the last
                // GState it had while alive.
                objData.GState = nState;
            }

            if(deathOID == 0)
            {
                objData.waitState = 0;
            }
            // waitState and serverState both end as nState. serverState must be written after the
            // death check above, because that check compares against the previous value to find
            // the change into death.
            objData.waitState = nState;
            objData.serverState = nState;
        }
    }

}
}

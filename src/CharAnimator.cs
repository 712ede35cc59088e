/*
 * Ties one character's Animator to its ObjectData and PlayerData, and drives its animation,
 * movement, targeting and skill use on the client. Each Update writes movement, combo, death and
 * combat-area state into Animator parameters whose hashes sit in animatorHash. Update also runs
 * the death and revival transitions. Player input enters through Move, OnAttack, OnSkill and the
 * auto-attack loop, which start attacks as coroutines started by name (RunDashAttack, RunDash,
 * RunNormalSkill, RunSkill). Those names are kept in runningAttckList, so StopSkill can halt the
 * whole chain at once and new attacks wait until the list is empty. Skill results arrive as
 * SkillEffectInfo tables that the nested SkillEventInfo applies to HP, MP, buffs and stun, either
 * at once or spread over the motion's hit events. Positions are clamped to the NavMesh through
 * MovePos, while MoveToTarget walks NavMesh paths for quest, item and NPC travel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LantaRex;
using System.Linq;
using VelveVio;
using MiroZa;
using UnityEngine.AI;

public partial class CharAnimator : ResObject
{
    #region Var

    public GameObject bulletEffect;
    /// <summary>
    /// Backing field of charEvent. It is public, so code that writes it directly skips the
    /// AfterImageComponent refresh that the property setter does.
    /// </summary>
    public CharEvents _charEvent = null;
    /// <summary>
    /// Handle of the RunHide coroutine started on death. While it is non-null, Update does not
    /// start a second fade, and revival stops it and sets it back to null.
    /// </summary>
    private Coroutine _hideEffect = null;

    /// <summary>
    /// Fetched in Start. Disabled when the character dies and enabled again on revival.
    /// </summary>
    private CharacterController _charController = null;

    /// <summary>
    /// Set in Awake to the first Animator found on a child object, skipping any Animator on this
    /// object itself. Update, RunSkill and most animation calls return early or skip work when it
    /// is null.
    /// </summary>
    public Animator animator { get; set; }

    /// <summary>
    /// Child camera found in Awake and switched off in Start. It is only exposed read-only through
    /// characterCamera.
    /// </summary>
    private Camera _characterCamera = null;

    /// <summary>
    /// Slot numbers into animatorHash, with MOTION_COUNT only sizing the array. SetHash fills a
    /// slot when the Animator has a parameter of the matching name. A slot stays 0 otherwise, and
    /// most code tests a slot for 0 before touching the animator.
    /// </summary>
    private enum E_MOTION
    {
        IDLE_STATE = 0,
        MOVE_STATE = 1,
        MOVE_PARAM = 2,
        MOVE_SPEED_PARAM = 3,
        IDLE_WEIGHT_PARAM = 4,
        IDLE_EMOTION = 5,
        COMBO_PARAM = 6,
        DEAD_STATE = 7,
        IS_COMBAT_AREA = 8,
        MOTION_COUNT = 9
    }

    /// <summary>
    /// Animator parameter name hashes indexed by E_MOTION. Cleared in Awake and rebuilt by SetHash
    /// whenever the animator changes.
    /// </summary>
    private int[] animatorHash = new int[(int)E_MOTION.MOTION_COUNT];

    public int finishDamageFlag=0;
    public int finishSkill = 0;

    /// <summary>
    /// Index of the next unfired entry in _hitEventTime. CheckHitTime advances it by at most one
    /// per call, so two hit moments passed in the same frame fire on two consecutive calls.
    /// SetEventTime resets it and the camera and sound cursors to 0 for each skill.
    /// </summary>
    private int _hitEventCount = 0;
    private int _cameraEventCount = 0;
    private int _soundEventCount = 0;
    /// <summary>
    /// Hit moments of the running skill motion in seconds. SetEventTime parses them from the
    /// skill's comma-separated list scaled by 0.0001, so "5000,8000" becomes 0.5 and 0.8. It is
    /// null when that list starts with "0".
    /// </summary>
    public float[] _hitEventTime;
    /// <summary>
    /// Moment 0.2 s before the first hit, clamped at 0, when CheckHitTime calls CheckHit once. With
    /// a first hit at 0.5 it is 0.3, and with a first hit at 0.1 it is 0. _isCheckHit arms it and
    /// is cleared once it fires.
    /// </summary>
    private float _checkHitEventTime;
    private float[] _cameraEventTime;
    private float[] _soundEventTime;
    /// <summary>
    /// Sound ids matching _soundEventTime entry by entry. CheckHitTime only plays a sound while
    /// this array still has an id at the current cursor.
    /// </summary>
    private int[] _soundEventNum;
    private bool _isCheckHit = false;

    /// <summary>
    /// Camera zoom request of the running skill, scaled from table integers in SetEventTime. A
    /// start time of 0 means no zoom or a zoom already sent, because CheckHitTime zeroes it after
    /// calling StartCameraJoom.
    /// </summary>
    private float _joomStartTime = 0f;
    private float _joomRate = 0f;
    private float _joomSpeed = 0f;
    private float _joomStayTime = 0f;

    /// <summary>
    /// Map blackout. _blackStartTime is the motion time that starts it (0 when none is pending),
    /// _blackStayTime its length, and _blackTime the countdown that LateUpdate runs down before
    /// calling SetBlack(false).
    /// </summary>
    private float _blackStartTime = 0f;
    private float _blackStayTime = 0f;
    private float _blackTime = 0f;
    private GameObject _mapObj = null;

    private MotionEventState _motionEventState = null;
    /// <summary>
    /// Skill id whose motion RunSkill is playing, 0 between skills. It is copied into any
    /// motionEventState assigned while the skill runs.
    /// </summary>
    private int _runningSkillNum = 0;

    /// <summary>
    /// Rim settings read from the first renderer in Awake. The mesh branch of RunRimEffect and
    /// OnDisable write them back onto materials after a hit flash.
    /// </summary>
    private Color _rimColor = Color.black;
    private float _rimValue = 3f;
    /// <summary>
    /// Each distinct material of the skinned renderers, gathered in Awake. colorByMaterial keeps
    /// each material's colour from that moment, so ResetColor and the red pulse can return to it.
    /// </summary>
    public HashSet<Material> materials = new HashSet<Material>();
    public Dictionary<Material, Color> colorByMaterial = new Dictionary<Material, Color>();

    /// <summary>
    /// Network movers found in parent objects in Awake. A non-null networkObjectPC marks a
    /// player-controlled character, and Update chooses where movement state comes from by which of
    /// the two is present.
    /// </summary>
    public MiroZa.NetworkObjectNPC networkObject { get; set; }
    public MiroZa.NetworkObjectPC networkObjectPC { get; set; }
    public PlayerData playerData { get; set; }
    public ObjectData objData { get; set; }

    /// <summary>
    /// Setting the event component also re-reads the AfterImageComponent under this object. This
    /// keeps isFeverMode and the fever coroutine working on the component that exists now.
    /// </summary>
    public CharEvents charEvent
    {
        get
        {
            return _charEvent;
        }
        set
        {
            _charEvent = value;
            motionBlur = GetComponentInChildren<AfterImageComponent>();
        }
    }

    public Camera characterCamera
    {
        get
        {
            return _characterCamera;
        }
    }

    public int hitEventCount
    {
        get { return _hitEventCount; }
    }

    /// <summary>
    /// Set by the SafeZone trigger callbacks and cleared in Awake. Attacks, counter targets and
    /// target checks all refuse a character that has it set.
    /// </summary>
    public bool isSafeZone { get; set; }
    /// <summary>
    /// The setter stamps the running skill number into the new state, so a state assigned in the
    /// middle of a skill motion knows which skill it belongs to.
    /// </summary>
    public MotionEventState motionEventState
    {
        get
        {
            return _motionEventState;
        }
        set
        {
            _motionEventState = value;
            if (_motionEventState != null)
            {
                _motionEventState.skillNum = _runningSkillNum;
            }
        }
    }

    private Transform HitTr = null;
    /// <summary>
    /// Looks up the child "Hit_Eff" lazily and caches it. While the lookup fails, every read tries
    /// again. Before Awake has set _transform the lookup is skipped and the result is null.
    /// </summary>
    public Transform _HitTr
    {
        get
        {
            if (HitTr == null)
            {
                if (_transform != null)
                {
                    HitTr = CommonUtil.FindChild(_transform, "Hit_Eff");
                }
            }
            return HitTr;
        }
        set
        {
            HitTr = value;
        }
    }

    private Transform TopSocketTr = null;
    /// <summary>
    /// Same lazy lookup as _HitTr, for the child "TopSocket", but without the _transform check.
    /// </summary>
    public Transform _TopSocketTr
    {
        get
        {
            if (TopSocketTr == null)
            {
                TopSocketTr = CommonUtil.FindChild(_transform, "TopSocket");
            }
            return TopSocketTr;
        }
        set
        {
            TopSocketTr = value;
        }
    }


    /// <summary>
    /// Cached transform, assigned at the end of Awake. MovePos, the coroutines and most distance
    /// checks read it.
    /// </summary>
    public Transform _transform;
    /// <summary>
    /// Whether the character counts as moving this frame. Update recomputes it from the network
    /// mover or from _isRunning, and uses it to push the local player forward.
    /// </summary>
    private bool _isMove = false;
    private bool _isRunning = false;
    /// <summary>
    /// Changing from true to false resets networkObjectPC. Coroutines that only want to hold the
    /// flag off write _isRunning directly, which avoids that reset.
    /// </summary>
    public bool isRunning
    {
        get
        {
            return _isRunning;
        }
        set
        {
            if ((value == false) &&
                (_isRunning == true) &&
                (networkObjectPC != null))
            {
                networkObjectPC.Reset();
            }

            _isRunning = value;
        }
    }

    /// <summary>
    /// Index into CollectItemManager's item arrays for the current gather, or -1 when the gather is
    /// not tied to a listed item.
    /// </summary>
    private int _collectItem = -1;

    /// <summary>
    /// Position in playerData.normalAttackList for the next normal attack. RunNormalSkill advances
    /// it and wraps it to 0. It is reset only when a skill motion ends normally, so a motion cut
    /// short for a combo keeps the sequence going.
    /// </summary>
    private int _comboCount = 0;
    public int maxComboCount = 6;
    public int[] MaxComboCount = new int[] { 3, 3, 3, 3 };
    /// <summary>
    /// Set when attack input arrives while an attack is running. RunSkill clears it early in a
    /// motion (before 25% for normal attacks) and ends the motion at 90% when it survives. Update
    /// clears it once no attack is running.
    /// </summary>
    private bool _isCombo = false;
    private bool _isActiveAuto = false;
    /// <summary>
    /// Every write resets the auto-target filter. Switching on also drops the current and counter
    /// targets, so auto play chooses a fresh target. SetAutoAttack writes the field directly and
    /// skips this reset.
    /// </summary>
    public bool isActiveAuto
    {
        get
        {
            return _isActiveAuto;
        }
        set
        {
            _autoTargetMonster = 0;
            _isActiveAuto = value;
            if (_isActiveAuto)
            {
                if (_targetData != null)
                {
                    _targetData = null;
                    _counterTargetData = null;
                }
            }
        }
    }

    /// <summary>
    /// Idle timers. _idleTime counts idle seconds, _emtionTime is the next random threshold of 2.5
    /// to 3.5 s, and _idle_emotion marks the blend phase of the idle-weight path in Update.
    /// </summary>
    private bool _idle_emotion = false;
    private float _idleTime = 0f;
    private float _emtionTime = 0f;

    /// <summary>
    /// Cleared here only by RunSkill. Idle emotions count up only while it is true, and HitAni
    /// plays the Hit state only while it is true.
    /// </summary>
    public bool isIdleState = false;
    /// <summary>
    /// When true, the next hit cancels the running skill through HitAni and clears the flag.
    /// </summary>
    public bool isCastingSkill = false;

    /// <summary>
    /// Zeroed by Update whenever the automatic target is dropped.
    /// </summary>
    public int targetDataID = 0;

    /// <summary>
    /// Last stick input passed to Move, stored even when Move rejects the input. RunDash and
    /// RunSkill abort their chase when it is non-zero. While the pad is disabled, Update shows the
    /// player as moving based on it.
    /// </summary>
    Vector2 _padDir = Vector2.zero;

    //2015-12-21 Add:Auto Attack 
    public Vector2 padDir
    {
        get
        {
            return _padDir;
        }
    }

    /// <summary>
    /// Stick direction rotated by the camera's yaw. RunAutoAttack treats a non-zero value as manual
    /// control, and pauses itself and resets its leash point.
    /// </summary>
    private Vector3 _moveDir = Vector3.zero;

    private ObjectData targetData;
    /// <summary>
    /// Reading returns the user-selected target while one is set and alive, otherwise the automatic
    /// target. Writing sets only the automatic one, so assigning null while a user selection is
    /// live still leaves the getter returning that selection. Writing null also clears objData's
    /// player-versus-monster battle flag.
    /// </summary>
    public ObjectData _targetData
    {
        get
        {
            if (userSelectTargetData != null)
            {
                return userSelectTargetData;
            }
            return targetData;
        }
        set
        {
            targetData = value;
            if (targetData == null)
            {
                if (objData.isPlayerVsMonsterBattle == true)
                {
                    objData.isPlayerVsMonsterBattle = false;
                }
            }
        }
    }

    private ObjectData _counterTargetData;
    /// <summary>
    /// Reading forgets the stored attacker and returns null when this character is in PLAYER_READY
    /// state, or when the attacker is dead, in PLAYER_READY state, or inside a safe zone. Otherwise
    /// the stored value is returned unchanged.
    /// </summary>
    public ObjectData counterTargetData
    {
        get
        {
            if (_counterTargetData != null)
            {
                if ((objData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                {
                    _counterTargetData = null;
                    return _counterTargetData;
                }

                if ((_counterTargetData.GState & EntityState.ENTITY_STATE_DEAD) > 0)
                {
                    _counterTargetData = null;
                    return _counterTargetData;
                }

                if ((_counterTargetData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                {
                    _counterTargetData = null;
                    return _counterTargetData;
                }

                if (_counterTargetData.animator != null && _counterTargetData.animator.isSafeZone)
                {
                    _counterTargetData = null;
                    return _counterTargetData;
                }

            }
            return _counterTargetData;
        }
        set
        {
            _counterTargetData = value;
        }
    }

    private ObjectData _userSelectTargetData;
    /// <summary>
    /// The getter forgets a selection that has died or lost its game object. The setter, given a
    /// living object, also makes it the automatic target and sends a target packet with mode 1 and
    /// the object's nOID.
    /// </summary>
    public ObjectData userSelectTargetData
    {
        get
        {
            if (_userSelectTargetData != null)
            {
                if ((_userSelectTargetData.GState & EntityState.ENTITY_STATE_DEAD) > 0 || _userSelectTargetData.gameObject == null)
                {
                    _userSelectTargetData = null;
                    return _userSelectTargetData;
                }
            }

            return _userSelectTargetData;
        }
        set
        {
            _userSelectTargetData = value;

            if (_userSelectTargetData != null)
            {
                if ((_userSelectTargetData.GState & EntityState.ENTITY_STATE_DEAD) == 0)
                {
                    _targetData = _userSelectTargetData;
                    MiroZa.Network_Send.Instance.C2G_Target_Packet(1, _userSelectTargetData.nOID);
                }
            }
        }
    }

    private float _feverModeTime = 0f;

    /// <summary>
    /// True while RunNormalSkill runs. OnSkill uses it to let the local player's skill interrupt a
    /// normal attack instead of being ignored.
    /// </summary>
    private bool _isNormalAttack = false;
    public bool isNormalAttack
    {
        get { return _isNormalAttack; }
        set { _isNormalAttack = value; }
    }

    public bool IsRunningDash = false;

    /// <summary>
    /// True while any attack coroutine is listed in runningAttckList.
    /// </summary>
    public bool IsRunningAttack { get { return runningAttckList.Count > 0; } }

    /// <summary>
    /// Handle of the RunAutoAttack coroutine. OnRunAutoAttack starts or stops the coroutine so this
    /// handle matches the auto flag on every Update.
    /// </summary>
    Coroutine runAutoAttack;

    /// <summary>
    /// Filter value passed to GetNearObject when an automatic target is picked. Reset to 0 whenever
    /// isActiveAuto is written.
    /// </summary>
    private int _autoTargetMonster = 0;
    /// <summary>
    /// Last known target position. setTargetPos and RunSkill's chase update it.
    /// </summary>
    public Vector3 targetPos = Vector3.zero;
    AfterImageComponent motionBlur = null;
    /// <summary>
    /// runningFeverMode holds the RunFeverMode coroutine while fever lasts. finishFeverMode is the
    /// flag that coroutine polls to know when to end.
    /// </summary>
    private Coroutine runningFeverMode;
    private bool finishFeverMode = false;

    /// <summary>
    /// Non-null while a stun runs. Move, OnAttack and the local player's OnSkill refuse input
    /// during that time.
    /// </summary>
    public Coroutine runStunCoroutine = null;
    private GameObject stunEffect = null;
    /// <summary>
    /// Running airborne or knockdown coroutine. A new one of either kind is ignored while it is
    /// set, and HitAni does not play Hit during it.
    /// </summary>
    private Coroutine abNormal = null;
    /// <summary>
    /// Knockdown length in seconds, stored by KnockDown for RunKnockDown to read.
    /// </summary>
    private float knockdownTime;

    /// <summary>
    /// Stop distance of the current dash in world units. RunDash overwrites it with the skill's
    /// attack_distance times 0.1, and it keeps the previous skill's value when the table has no row
    /// for the skill.
    /// </summary>
    private float _attackRange = 2f;
    /// <summary>
    /// A dash that started farther away than this switches to a straight burst at _dashMoveSpeed
    /// once it comes within this range.
    /// </summary>
    private float _dashRange = 5f;
    private float _dashMoveSpeed = 10f;

    /// <summary>
    /// Set only when MoveToTarget reaches a destination marked isFinish. AutoAttackCombackStartPos
    /// waits on it.
    /// </summary>
    public bool IsArriveAtTarget;
    /// <summary>
    /// True while MoveToTarget walks. Update forces the IsMove parameter on while it is set, and
    /// StopMoveTarget checks it before stopping anything.
    /// </summary>
    public bool runningAutoMove = false;
    /// <summary>
    /// Whether the current MoveToTarget leg ends at the final destination rather than at a portal.
    /// IsPossibleTeleport reads it.
    /// </summary>
    private bool _isLastPos = false;
    /// <summary>
    /// Names of the running attack coroutines, spelled exactly as passed to StartCoroutine, so
    /// StopSkill can stop them by name. A non-empty list means an attack is in progress, and new
    /// attacks, auto skills and MoveToTarget wait for it to empty.
    /// </summary>
    private List<string> runningAttckList = new List<string>();

    /// <summary>
    /// RunSkill sets it to false for the local player while a skill motion plays, and StopSkill or
    /// the end of the motion sets it back to true. While it is false, Move ignores the stick, and
    /// Update shows walking only while the stick is held.
    /// </summary>
    private bool _isUsePad = true;
    public bool isUsePad
    {
        get { return _isUsePad; }
        set { _isUsePad = value; }
    }

    private Coroutine _rushCoroutine;
    private Coroutine _backStepCoroutine;
    /// <summary>
    /// Leash centre for auto attack. It is recorded when auto starts and again whenever the player
    /// steers, and RunAutoAttack walks back to it.
    /// </summary>
    private Vector3 _autoStartPos = Vector3.zero;
    /// <summary>
    /// Distance used by the next back step, stored by RunBackStep before its coroutine starts.
    /// </summary>
    public float backStepDist = 0f;

    /// <summary>
    /// Keeps the effect tables the server reports for this character's skills until the motion's
    /// hit events spend them. Tables are keyed by skill id, then effect type, then target OID.
    /// Multi-hit results go to effectList and single-mode results to effectSingleList.
    /// </summary>
    public class SkillEventInfo
    {
        /// <summary>
        /// Identity of the skill whose motion is playing. AddSkillEffect compares an incoming skill
        /// id with skillIndex to choose between storing results and applying them at once.
        /// </summary>
        public int skillIndex = 0;
        private XML_Skill skillInfo = null;
        public byte step = 0;
        public int OID = 0;
        public int OID_Target = 0;
        private Dictionary<int, Dictionary<byte, Dictionary<int, SkillEffectInfo>>> effectList = new Dictionary<int, Dictionary<byte, Dictionary<int, SkillEffectInfo>>>();
        private Dictionary<int, Dictionary<byte, Dictionary<int, SkillEffectInfo>>> effectSingleList = new Dictionary<int, Dictionary<byte, Dictionary<int, SkillEffectInfo>>>();

        /// <summary>
        /// Forgets the running skill's identity but leaves the stored effect tables alone.
        /// </summary>
        public void ClearSkill()
        {
            skillIndex = 0;
            skillInfo = null;
            step = 0;
            OID = 0;
            OID_Target = 0;
        }

        /// <summary>
        /// Any effects still stored for this skill are first applied in full with count 0 of 1,
        /// then dropped, so results left from an earlier cast of the same skill are not lost.
        /// Pending single-mode results for it are discarded without being applied.
        /// </summary>
        public void ResetSkill(XML_Skill skill, int objectOID)
        {
            ClearSkill();
            if (effectList.ContainsKey(skill.index))
            {
                foreach (var info in effectList[skill.index])
                {
                    ApplySkillEffect(skill.index, 0, objectOID, 0, info.Key, info.Value, 0, 1, skill);
                }
                effectList.Remove(skill.index);
            }

            if (effectSingleList.ContainsKey(skill.index))
            {
                effectSingleList.Remove(skill.index);
            }

            skillIndex = skill.index;
            skillInfo = skill;
            OID = objectOID;
        }

        public void ClearSkillHit(int skillIndex)
        {
            if (effectList.ContainsKey(skillIndex))
            {
                effectList.Remove(skillIndex);
            }

            if (effectSingleList.ContainsKey(skillIndex))
            {
                effectSingleList.Remove(skillIndex);
            }
        }

        /// <summary>
        /// Results are applied at once, in full, with the skill row looked up from the table, when
        /// the skill differs from the running one or when the caster object has an animator but no
        /// motionEventState. Otherwise they are stored for ApplyHit, and a later table of the same
        /// type replaces an earlier one. For example, while skill 10 plays, damage reported for
        /// skill 12 lands immediately.
        /// </summary>
        public void AddSkillEffect(int skillID, byte s, int o, int ot, byte type, Dictionary<int, SkillEffectInfo> info, bool isSingle = false)
        {
            var obj = ObjectManager.instance.GetObject(o);
            if (skillID != skillIndex ||
               (obj != null &&
               obj.animator != null &&
               obj.animator.motionEventState == null))
            {
                var table = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
                XML_Skill data = table.skill.Find(x => x.index == skillID);
                ApplySkillEffect(skillID, s, o, ot, type, info, 0, 1, data, isSingle);
            }
            else
            {
                // Recorded so that ApplyHit passes the latest reported values to ApplySkillEffect.
                step = s;
                OID_Target = ot;

                if (isSingle == false)
                {

                    Dictionary<byte, Dictionary<int, SkillEffectInfo>> dicType = null;
                    if (effectList.TryGetValue(skillID, out dicType) == false)
                    {
                        dicType = new Dictionary<byte, Dictionary<int, SkillEffectInfo>>();
                        effectList.Add(skillID, dicType);
                    }
                    if (dicType.ContainsKey(type))
                    {
                        dicType.Remove(type);
                    }
                    dicType.Add(type, info);
                }
                else
                {
                    Dictionary<byte, Dictionary<int, SkillEffectInfo>> dicType = null;
                    if (effectSingleList.TryGetValue(skillID, out dicType) == false)
                    {
                        dicType = new Dictionary<byte, Dictionary<int, SkillEffectInfo>>();
                        effectSingleList.Add(skillID, dicType);
                    }
                    if (dicType.ContainsKey(type))
                    {
                        dicType.Remove(type);
                    }
                    dicType.Add(type, info);
                }
            }
        }

        /// <summary>
        /// Applies one hit's share of an effect table, as count out of totalCount. Shares use
        /// integer division: a damage of 100 over a totalCount of 3 gives 33 per call, 99 in total.
        /// damageInfo.count becomes totalCount minus count, so the last call (count 2 of 3) reports
        /// 1, which HitAni and the chain effect below treat as the final hit.
        /// </summary>
        public static void ApplyDamage(int skillID, byte s, int o, int ot, byte type, Dictionary<int, SkillEffectInfo> info, int count, int totalCount, XML_Skill skillData, bool isSingle = false, int attackerID = 0)
        {
            switch (type)
            {
                case (byte)SKILL_EFFECT.SE_DAMAGE_LINK:
                case (byte)SKILL_EFFECT.SE_DAMAGE:
                    {
                        ObjectData findObj = null;

                        // Skill 1066 on its final hit spawns one chain effect and adds the hit
                        // socket of every target that still has an animator.
                        if (skillID == 1066 && (count == totalCount - 1))
                        {
                            GameObject chainEffect = null;
                            string chainEffectPath = "Assets/Design/Fx/Prefabs/Mage_Eff/Mage_chain_eff.prefab";
                            chainEffect = MonoSingleton<EffectPool>.instance.LoadEffect(chainEffectPath);

                            if (chainEffect != null)
                            {
                                var chainEffectPlay = chainEffect.GetComponent<ChainEffectPlay>();
                                chainEffect.GetComponent<AutoDestroy>().Reset();
                                chainEffect.SetActive(true);

                                foreach (var item in info)
                                {
                                    findObj = ObjectManager.instance.GetObject(item.Key);
                                    if (findObj == null) continue;
                                    if (findObj.gameObject == null) continue;
                                    if (findObj.animator == null) continue;

                                    Transform hitTr = findObj.animator._HitTr;

                                    if (hitTr != null)
                                    {
                                        chainEffectPlay.AddTarget(hitTr);
                                    }
                                }
                            }
                        }

                        // The o argument is looked up as the attacker. It receives reflected
                        // damage and absorbed HP and MP, and it is recorded in each DamageInfo.
                        ObjectData attackerObj = ObjectManager.instance.GetObject(o);
                        List<int> listFinishID = new List<int>();
                        foreach (var item in info)
                        {
                            findObj = ObjectManager.instance.GetObject(item.Key);
                            if (findObj == null)
                                continue;

                            // HP and MP arithmetic runs here only when ObjectManager is not in
                            // single mode.
                            if (ObjectManager.instance.isSingleMode == false)
                            {
                                if (findObj.nPID == ObjectManager.instance.playerData.nPID)
                                {
                                    // The local player being invincible in single mode ends the
                                    // whole call with return, so targets later in the table are
                                    // skipped too.
                                    if (isSingle == true && ObjectManager.instance.invinMode == true)
                                    {
                                        return;
                                    }

                                    // A single-mode hit on the transformed local player removes
                                    // only the first entry of its buff list, then stops.
                                    if (((findObj.buff_state & BuffType.Debuff_Transform) > 0) && isSingle == true)
                                    {
                                        foreach (var info_ in findObj.getBuffList)
                                        {
                                            findObj.RemoveBuff(info_.Key);
                                            break;
                                        }
                                    }
                                }

                                findObj.status.cur_hp -= item.Value.damage / totalCount;
                                if (attackerObj != null)
                                {
                                    if (item.Value.ReflectionDamage > 0)
                                    {
                                        attackerObj.status.cur_hp -= item.Value.ReflectionDamage / totalCount;
                                    }

                                    if (item.Value.Absorb_HP > 0)
                                    {
                                        attackerObj.status.cur_hp += item.Value.Absorb_HP / totalCount;
                                        // Absorbed HP and MP are capped at the attacker's maximum.
                                        if (attackerObj.status.cur_hp >= attackerObj.status.max_hp)
                                        {
                                            attackerObj.status.cur_hp = attackerObj.status.max_hp;
                                        }
                                    }
                                    if (item.Value.Absorb_MP > 0)
                                    {
                                        attackerObj.status.cur_mp += item.Value.Absorb_MP / totalCount;
                                        if (attackerObj.status.cur_mp >= attackerObj.status.max_mp)
                                        {
                                            attackerObj.status.cur_mp = attackerObj.status.max_mp;
                                        }
                                    }
                                }
                            }

                            // Floors at 0 so a hit larger than the remaining HP or MP never leaves
                            // a negative value.
                            if (findObj.status.cur_hp < 0)
                            {
                                findObj.status.cur_hp = 0;
                            }

                            if (findObj.status.cur_mp < 0)
                            {
                                findObj.status.cur_mp = 0;
                            }

                            ObjectData.DamageInfo damageInfo = new ObjectData.DamageInfo();
                            damageInfo.damage = item.Value.damage / totalCount;
                            damageInfo.skill = skillData;
                            damageInfo.target = item.Key;
                            damageInfo.attacker = o;
                            damageInfo.Absorb_HP = item.Value.Absorb_HP / totalCount;
                            damageInfo.Absorb_MP = item.Value.Absorb_MP / totalCount;
                            damageInfo.ReflectionDamage = item.Value.ReflectionDamage / totalCount;
                            damageInfo.count = totalCount - count;
                            damageInfo.flag = item.Value.damageFlag;
                            damageInfo.attackerData = attackerObj;

                            // In single mode, death is decided here from HP alone. Each target
                            // that reaches 0 is marked dead, its pending death flag is cleared, it
                            // gets its Damage call and it is queued for removal from the table.
                            if (isSingle == true)
                            {
                                if (findObj.status.cur_hp <= 0)
                                {
                                    if ((findObj.GState & EntityState.ENTITY_STATE_DEAD) == 0)
                                    {
                                        // The death message or the dungeon callbacks are sent only
                                        // on the transition, not when the target was already dead.
                                        if (findObj.nPID == ObjectManager.instance.playerUID)
                                        {
                                            CommonUtil.SendMSG("OnRecvPlayerDead");
                                        }
                                        else
                                        {
                                            if (DungeonBase.instance != null)
                                            {
                                                DungeonBase.instance.OnRecvMonsterDead(item.Key);
                                                DungeonBase.instance.OnRecvMonsterDead();
                                            }
                                        }
                                    }

                                    findObj.GState |= EntityState.ENTITY_STATE_DEAD;
                                    findObj.waitState &= ~EntityState.ENTITY_STATE_DEAD;
                                    findObj.Damage(damageInfo);
                                    listFinishID.Add(item.Key);
                                }
                            }
                            else
                            {
                                // Online, death comes from the server through waitState. A pending
                                // death not yet shown is promoted into GState, the local player
                                // loses its rage and gets the revival window, and a monster leaves
                                // player-versus-monster battle.
                                if (((findObj.waitState & EntityState.ENTITY_STATE_DEAD) > 0) &&
                                    ((findObj.GState & EntityState.ENTITY_STATE_DEAD) == 0))
                                {
                                    if (ObjectManager.instance.playerObject == findObj)
                                    {
                                        ObjectManager.instance.playerData.rageCurrent = 0;
                                        UIGameMenu.instance.openRevival();
                                    }
                                    else
                                    {
                                        if (findObj.isMonster == true && findObj.isPlayerVsMonsterBattle == true)
                                        {
                                            findObj.isPlayerVsMonsterBattle = false;
                                        }
                                    }

                                    findObj.GState = findObj.waitState;
                                    findObj.waitState &= ~EntityState.ENTITY_STATE_DEAD;
                                    listFinishID.Add(item.Key);
                                    findObj.Damage(damageInfo);
                                }
                            }

                            // Living targets get their Damage call here. Targets that died above
                            // already got theirs.
                            if ((findObj.GState & EntityState.ENTITY_STATE_DEAD) == 0)
                            {
                                findObj.Damage(damageInfo);
                            }

                            //find player check
                            if (attackerObj != null &&
                                attackerObj.nPID != 0)
                            {
                                // When another player hits the local player while auto and
                                // counter-attack are on, that attacker becomes the counter target
                                // unless one is already set. Any hit on the local player from an
                                // attacker with a non-zero nPID adds its class's hit rage.
                                if (findObj == ObjectManager.instance.playerObject)
                                {
                                    if (attackerObj.isMonster == false)
                                    {
                                        if ((ObjectManager.instance.playerObject.animator != null) &&
                                            (ObjectManager.instance.playerObject.playerData.CounterAttack == 1) &&
                                            (ObjectManager.instance.playerObject.animator.isActiveAuto))
                                        {
                                            if (ObjectManager.instance.playerObject.animator.counterTargetData == null)
                                            {
                                                ObjectManager.instance.playerObject.animator.counterTargetData = attackerObj;
                                            }
                                        }
                                    }

                                    if (StarGateManager.instance != null)
                                    {
                                        findObj.playerData.rageCurrent += StarGateManager.instance.gameData.class_HitRageList[(int)findObj.playerData.charType.byClass];
                                    }
                                }
                            }
                        }

                        // Dead targets are removed only after the loop, because removing during
                        // foreach would break the enumerator. Later ApplyHit calls on the same
                        // stored table then skip them.
                        for (int iLoop = 0; iLoop < listFinishID.Count; ++iLoop)
                        {
                            info.Remove(listFinishID[iLoop]);
                        }
                    }
                    break;
                case (byte)SKILL_EFFECT.SE_BUFF:
                    {
                        ObjectData yourObjectData = null;
                        foreach (var item in info)
                        {
                            yourObjectData = ObjectManager.instance.GetObject(item.Key);
                            if (yourObjectData == null)
                                continue;

                            // Single mode also passes the caster and the skill id to AddBuff.
                            if (isSingle == true)
                            {
                                var attackerData = ObjectManager.instance.GetObject(o);
                                yourObjectData.AddBuff(item.Value.buff_index, item.Value.buff_time, item.Value.buff_level, item.Value.buff_flag, item.Value.skEffct, attackerData, skillID);
                            }
                            else
                            {
                                yourObjectData.AddBuff(item.Value.buff_index, item.Value.buff_time, item.Value.buff_level, item.Value.buff_flag, item.Value.skEffct);
                            }
                        }
                    }
                    break;
                case (byte)SKILL_EFFECT.SE_STUN:
                    {
                        if (isSingle == true)
                        {
                            // Stun is applied only in single mode and only once, on the final
                            // share. Dead targets and the invincible local player are skipped.
                            if (count == totalCount - 1)
                            {
                                ObjectData moonObj = null;
                                foreach (var item in info)
                                {
                                    moonObj = ObjectManager.instance.GetObject(item.Key);
                                    if (moonObj == null)
                                        continue;

                                    if ((moonObj.GState & EntityState.ENTITY_STATE_DEAD) > 0)
                                        continue;

                                    if (moonObj.nPID == ObjectManager.instance.playerData.nPID)
                                    {
                                        if (ObjectManager.instance.invinMode == true)
                                            continue;
                                    }
                                    // stunTime is in milliseconds and Stun scales it by 0.001.
                                    moonObj.animator.Stun(item.Value.stunTime);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Forwards to ApplyDamage, with this info's OID as attackerID.
        /// </summary>
        public void ApplySkillEffect(int skillID, byte s, int o, int ot, byte type, Dictionary<int, SkillEffectInfo> info, int count, int totalCount, XML_Skill skillData, bool isSingle = false)
        {
            ApplyDamage(skillID, s, o, ot, type, info, count, totalCount,skillData, isSingle, OID);
        }

        /// <summary>
        /// Spends one hit of the stored results for the given skill: each stored effect type is
        /// applied with count and totalCount. The stored skill row is used, not one looked up by
        /// the skill argument. It returns false when nothing is stored for that skill.
        /// </summary>
        public bool ApplyHit(int count, int totalCount, bool isSingle = false, int skill = 0)
        {
            if (isSingle == true)
            {
                if (effectSingleList.Count == 0)
                    return false;

                Dictionary<byte, Dictionary<int, SkillEffectInfo>> eSingle;
                if (effectSingleList.TryGetValue(skill, out eSingle))
                {
                    var iter = eSingle.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        ApplySkillEffect(skill, step, OID, OID_Target, iter.Current.Key, iter.Current.Value, count, totalCount, skillInfo, true);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (effectList.Count == 0)
                    return false;

                Dictionary<byte, Dictionary<int, SkillEffectInfo>> e;
                if (effectList.TryGetValue(skill, out e))
                {
                    var iter = e.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        ApplySkillEffect(skill, step, OID, OID_Target, iter.Current.Key, iter.Current.Value, count, totalCount, skillInfo, false);
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class SkillEffectInfo
    {
        public byte type = 0;
        public int target = 0;
        public int time = 0;
        public int damage = 0;
        public int realDamage = 0;

        public int HP_target;     //받는 자의 남은 HP

        public int Absorb_HP;     //흡수한 HP
        public int Absorb_MP;     //흡수한 MP
        public int ReflectionDamage;     //반사 데미지

        /// <summary>
        /// Stun length in milliseconds.
        /// </summary>
        public int stunTime;
        /// <summary>
        /// Buff parameters passed straight to AddBuff by ApplyDamage.
        /// </summary>
        public int buff_index;
        public int buff_time;
        public byte buff_level;
        public byte buff_flag;
        public int damageFlag;
        public XML_Skill_Effect skEffct;
    }

    /// <summary>
    /// Pending and running skill results of this character, fed by ApplyHit calls from the motion
    /// events.
    /// </summary>
    public SkillEventInfo skillEffect = new SkillEventInfo();
    /// <summary>
    /// Skill id to the target OID chosen when the skill was cast, with 0 when there was none.
    /// SendHitCheck briefly switches the server target to it before executing the skill.
    /// </summary>
    public Dictionary<int, int> skillTarget = new Dictionary<int, int>();

    /// <summary>
    /// Travel request for MoveToTarget, created with ScriptableObject.CreateInstance. isFinish
    /// false means pos is a portal on the way and not the final destination, so arrival does not
    /// set IsArriveAtTarget.
    /// </summary>
    public class moveInfo : ScriptableObject
    {
        public int mapID = 0;
        public int charID = 0;
        public int itemID = 0;
        public Vector3 pos = Vector3.zero;
        public bool isFinish = true;
    }

    /// <summary>
    /// Corners of the last path MoveToTarget computed, without the final corner.
    /// </summary>
    private List<Vector3> pathList = new List<Vector3>();
    #endregion

    #region Func

    /// <summary>
    /// Clears every slot, then fills the hashes for the parameter names this Animator has. Without
    /// an animator, every slot stays 0.
    /// </summary>
    public void SetHash()
    {
        for (int iLoop = 0; iLoop < (int)E_MOTION.MOTION_COUNT; ++iLoop)
        {
            animatorHash[iLoop] = 0;
        }
        if (animator != null)
        {
            for (int iLoop = 0; iLoop < animator.parameters.Length; ++iLoop)
            {
                // Checked in its own if, outside the else chain that follows, so it cannot block
                // the other names.
                if (animator.parameters[iLoop].name == "IsMove")
                {
                    animatorHash[(int)E_MOTION.MOVE_PARAM] = animator.parameters[iLoop].nameHash;
                }

                if (animator.parameters[iLoop].name == "move_speed")
                {
                    animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM] = animator.parameters[iLoop].nameHash;
                }
                else if (animator.parameters[iLoop].name == "idle_emotion")
                {
                    animatorHash[(int)E_MOTION.IDLE_EMOTION] = animator.parameters[iLoop].nameHash;
                }
                else if (animator.parameters[iLoop].name == "IsCombo")
                {
                    animatorHash[(int)E_MOTION.COMBO_PARAM] = animator.parameters[iLoop].nameHash;
                }
                else if (animator.parameters[iLoop].name == "IsDead")
                {
                    animatorHash[(int)E_MOTION.DEAD_STATE] = animator.parameters[iLoop].nameHash;
                }
                else if (animator.parameters[iLoop].name == "IsCombatArea")
                {
                    animatorHash[(int)E_MOTION.IS_COMBAT_AREA] = animator.parameters[iLoop].nameHash;
                }
            }
        }
    }

    /// <summary>
    /// Order matters: the animator has to be found before SetHash, and _transform is cached last,
    /// so nothing in here may rely on it.
    /// </summary>
    void Awake()
    {
        for (int iLoop = 0; iLoop < (int)E_MOTION.MOTION_COUNT; ++iLoop)
        {
            animatorHash[iLoop] = 0;
        }

        Animator[] animators = GetComponentsInChildren<Animator>();
        for (int iLoop = 0; iLoop < animators.Length; ++iLoop)
        {
            if (animators[iLoop].gameObject != this.gameObject)
            {
                animator = animators[iLoop];
                break;
            }
        }

        SetHash();

        networkObject = GetComponentInParent<MiroZa.NetworkObjectNPC>();
        networkObjectPC = GetComponentInParent<MiroZa.NetworkObjectPC>();

        _characterCamera = this.GetComponentInChildren<Camera>();

        // Only the first renderer's rim is read, because the loop breaks after one item. The
        // MeshRenderer branch runs only when there is no SkinnedMeshRenderer at all.
        var renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderers != null && renderers.Length > 0)
        {
            foreach (var item in renderers)
            {
                if (item.material.HasProperty("_Rim") == true)
                {
                    _rimValue = item.material.GetFloat("_Rim");
                    _rimColor = item.material.GetColor("_RimColor");
                }
                break;
            }
        }
        else
        {
            var meshRenderer = GetComponentsInChildren<MeshRenderer>();

            foreach (var item in meshRenderer)
            {
                if (item.material.HasProperty("_Rim") == true)
                {
                    _rimValue = item.material.GetFloat("_Rim");
                    _rimColor = item.material.GetColor("_RimColor");
                }
                break;
            }
        }

        // Read again here. The charEvent setter reads it once more whenever the event component
        // changes.
        motionBlur = GetComponentInChildren<AfterImageComponent>();

        //2015-12-31 Add:Tint and HideByShader
        foreach (SkinnedMeshRenderer skinnedMeshRenderer in renderers)
        {
            // Renderer.materials gives this renderer's own material instances, so colour changes
            // made later do not reach other characters that share the source materials.
            for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
            {
                if (skinnedMeshRenderer.materials[i] != null)
                {
                    if (!materials.Contains(skinnedMeshRenderer.materials[i]))
                    {
                        materials.Add(skinnedMeshRenderer.materials[i]);
                    }
                }
            }
        }

        // Runs once, so the stored colours are the ones at spawn. The HashSet makes sure each
        // material is added only once, which keeps Add from throwing on a duplicate key.
        foreach (Material item in materials)
        {
            Color orgColor = new Color(item.color.r, item.color.g, item.color.b, item.color.a);
            colorByMaterial.Add(item, orgColor);
        }

        isSafeZone = false;

        // Cached here so later code can use _transform. Nothing earlier in Awake reads it.
        _transform = transform;
    }

    void SetAnimator()
    {
    }

    /// <summary>
    /// Hides any child camera until something enables it, and picks up the CharacterController that
    /// death and revival toggle.
    /// </summary>
    void Start()
    {
        if (_characterCamera != null)
        {
            _characterCamera.gameObject.SetActive(false);
        }

        _charController = this.GetComponent<CharacterController>();

        StartCoroutine("RunRimEffectAppear");
    }

    /// <summary>
    /// Per-frame loop: stops when there is no objData or no active animator, then ticks timers,
    /// checks targets, handles death and revival, and pushes movement, idle and combo state into
    /// the Animator.
    /// </summary>
    void Update()
    {
        if (objData == null)
            return;

        if (animator == null)
            return;

        if (animator.gameObject.activeSelf == false)
            return;

        //2017-10-10 Add:Minus skill cooltime
        if (playerData != null)
        {
            if (ObjectManager.instance.playerData == playerData)
            {
                playerData.UpdateSkillCoolTime();
            }

            objData.UpdateBuffTime();

            // Drops an automatic target that was destroyed, died or is farther than 10 units away.
            // Assigning null does not clear a user selection, which the getter keeps returning.
            if (_targetData != null)
            {
                if (_targetData.gameObject == null)
                {
                    _targetData = null;
                    targetDataID = 0;
                }
                else if ((_targetData.GState & EntityState.ENTITY_STATE_DEAD) > 0)
                {
                    _targetData = null;
                    targetDataID = 0;
                }
                else
                {
                    if (Vector3.Distance(_targetData.gameObject.transform.position, _transform.position) > 10)
                    {
                        _targetData = null;
                        targetDataID = 0;
                    }
                }
            }

            // Sets IsCombatArea to 0 only when StarGateManager exists and reports a non-combat
            // area, and to 1 in every other case.
            if (animatorHash[(int)E_MOTION.IS_COMBAT_AREA] != 0)
            {
                if (StarGateManager.instance != null && StarGateManager.instance.isCombatArea == false)
                {
                    animator.SetFloat(animatorHash[(int)E_MOTION.IS_COMBAT_AREA], 0f);
                }
                else
                {
                    animator.SetFloat(animatorHash[(int)E_MOTION.IS_COMBAT_AREA], 1f);
                }
            }
        }
        else
        {
            objData.UpdateBuffTime();
        }

        if (objData != null)
        {
            // The death transition runs once: when GState says dead, no death is still pending in
            // waitState, and the IsDead parameter is not yet true.
            if (((objData.GState & EntityState.ENTITY_STATE_DEAD) > 0) &&
                ((objData.waitState & EntityState.ENTITY_STATE_DEAD) == 0))
            {
                StopFeverMode();
                if (animator.GetBool(animatorHash[(int)E_MOTION.DEAD_STATE]) == false)
                {
                    objData.isPlayerVsMonsterBattle = false;
                    animator.SetBool(animatorHash[(int)E_MOTION.DEAD_STATE], true);
                    EffectClear();

                    // A kill of an object with a negative nOID always counts for quests and
                    // achievements. Other kills count only when this player or an object owned by
                    // this player landed the killing blow.
                    if (objData.nOID < 0)
                    {
                        MonoSingleton<QuestManager>.instance.killMonster(objData.charID);

                        MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.NPC_KILL, objData.charID);
                        if (objData.isMonster)
                        {
                            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.NPC_ALL_KILL, objData.MonsterType + 1);
                        }
                    }
                    else
                    {
                        if (objData.killMeID == ObjectManager.instance.playerData.objectData.nOID)
                        {
                            MonoSingleton<QuestManager>.instance.killMonster(objData.charID);

                            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.NPC_KILL, objData.charID);
                            if (objData.isMonster)
                            {
                                MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.NPC_ALL_KILL, objData.MonsterType + 1);
                            }
                        }
                        else
                        {
                            ObjectData killObject = ObjectManager.instance.GetObject(objData.killMeID);
                            if (killObject != null && killObject.ownerID == ObjectManager.instance.playerData.objectData.nOID)
                            {
                                MonoSingleton<QuestManager>.instance.killMonster(objData.charID);

                                MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.NPC_KILL, objData.charID);
                                if (objData.isMonster)
                                {
                                    MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.NPC_ALL_KILL, objData.MonsterType + 1);
                                }
                            }
                        }
                    }

                    // The local player stops targeting this character once it dies.
                    if (ObjectManager.instance.playerData.objectData.animator._targetData == objData)
                    {
                        ObjectManager.instance.playerData.objectData.animator._targetData = null;
                    }

                    if (_charController != null)
                    {
                        _charController.enabled = false;
                    }

                    // When the local player dies, any auto walk is stopped, auto play is switched
                    // off through its UI button, and the quest system is told.
                    if (objData.nPID == ObjectManager.instance.playerUID)
                    {
                        StopMoveTarget();

                        if (_isActiveAuto == true)
                        {
                            UIGame.instance.ClickAutoBtn();
                        }
                        //2016-01-15 Add:Quest killPlayer
                        MonoSingleton<QuestManager>.instance.killPlayer();
                    }

                    // Only non-player, non-object characters disappear. When the finishing skill's
                    // _default is above 1 and the NPC has a crush effect, that effect spawns and
                    // the renderers hide at once. Otherwise RunHide fades the body after the death
                    // motion ends.
                    if ((objData.nPID == 0) && (objData.isObject == false))
                    {
                        bool isFinishFlagSkill = false;

                        //2016-02-05 Modify:Skill multihit check
                        var skillTable = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
                        // Looks up the skill recorded in finishSkill to decide between the crush
                        // effect and the fade.
                        var skillData = skillTable.skill.Find(s => s.index == finishSkill);
                        if (skillData != null)
                        {
                            if (skillData._default > 1)
                            {
                                isFinishFlagSkill = true;
                            }
                        }

                        string effectPath = string.Empty;

                        if (objData != null)
                        {
                            XML_Npc_Table tableNpc = (XML_Npc_Table)TableManager.instance.GetTable<XML_Npc_Table>();
                            XML_Npc data = tableNpc.npc.Find(s => s.index == objData.charID);
                            if (data != null)
                            {
                                if (string.IsNullOrEmpty(data.crush_effect) == false)
                                {
                                    effectPath = "Assets/Design/Fx/Prefabs/Hit_Eff/" + data.crush_effect + ".prefab";
                                }
                            }
                        }

                        if ((isFinishFlagSkill == true) && (charEvent != null) && (string.IsNullOrEmpty(effectPath) == false))
                        {
                            charEvent.CreateEffectObj(effectPath, false, null, 0f);
                            for (int iLoop = 0; iLoop < charEvent.rendererList.Count; ++iLoop)
                            {
                                charEvent.rendererList[iLoop].enabled = false;
                            }
                        }
                        else
                        {
                            if (_hideEffect == null)
                            {
                                _hideEffect = StartCoroutine("RunHide");
                            }
                        }
                    }
                }
            }
            else if ((animatorHash[(int)E_MOTION.DEAD_STATE] != 0) &&
                (animator.GetBool(animatorHash[(int)E_MOTION.DEAD_STATE]) == true))
            {
                StartCoroutine("RunRimEffectAppear");

                // Revival: the IsDead parameter is still true but the state no longer says dead.
                // The parameter is cleared, the top socket and controller are restored, any
                // pending fade is stopped and its hide value reset, and RevivalPlayer refills HP
                // and MP.
                animator.SetBool(animatorHash[(int)E_MOTION.DEAD_STATE], false);

                if (TopSocket.activeSelf == false)
                {
                    TopSocket.SetActive(true);
                }

                if (_charController != null)
                {
                    _charController.enabled = true;
                }

                if (_hideEffect != null)
                {
                    StopCoroutine("RunHide");
                    _hideEffect = null;
                }

                if (charEvent != null)
                {
                    var it = charEvent.rimEffectList.GetEnumerator();
                    it = charEvent.rimEffectList.GetEnumerator();
                    while (it.MoveNext())
                    {
                        it.Current.Value.material.SetFloat("_HideValue", 0f);
                    }
                }

                RevivalPlayer();
            }
        }

        // Starts or stops the auto-attack coroutine on every frame so it follows the auto flag.
        // This also restarts it after model changes have stopped it.
        OnRunAutoAttack(_isActiveAuto);

        // Characters that are not player-controlled take movement from their network mover or from
        // _isRunning. move_speed is 0 for pad movement and 1 for waypoint movement, read from the
        // low byte of moveFlag.
        if (networkObjectPC == null)
        {
            if (networkObject != null)
            {
                _isMove = networkObject.isRunning();
            }
            else
            {
                _isMove = _isRunning;
            }
            if (animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM] != 0)
            {
                if (_isMove)
                {
                    if (networkObject != null)
                    {
                        if (((ushort)networkObject.moveFlag & 0x00FF) == (byte)MOVE_FLAG.MF_PADMOVE)
                        {
                            animator.SetFloat(animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM], 0f);
                        }
                        else if (((ushort)networkObject.moveFlag & 0x00FF) == (byte)MOVE_FLAG.MF_WAYMOVE)
                        {
                            animator.SetFloat(animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM], 1f);
                        }
                    }
                }
                else
                {
                    animator.SetFloat(animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM], 0f);
                }
            }
        }
        else
        {
            _isMove = _isRunning;
        }

        // With the pad enabled, IsMove follows the movement state, and auto walking forces it on.
        // With the pad disabled because a skill is playing, the player-controlled character shows
        // walking only while the stick is held, and _isMove is cleared so no forward step is taken
        // below.
        if (_isUsePad == true)
        {
            if (animatorHash[(int)E_MOTION.MOVE_PARAM] != 0)
            {
                if (runningAutoMove == true)
                {
                    animator.SetBool(animatorHash[(int)E_MOTION.MOVE_PARAM], true);
                }
                else
                {
                    animator.SetBool(animatorHash[(int)E_MOTION.MOVE_PARAM], _isMove);
                }
            }
        }
        else
        {
            if (networkObjectPC != null)
            {
                if (_padDir != Vector2.zero)
                {
                    animator.SetBool(animatorHash[(int)E_MOTION.MOVE_PARAM], true);
                }
                else
                {
                    animator.SetBool(animatorHash[(int)E_MOTION.MOVE_PARAM], false);
                }
            }
            else
            {
                animator.SetBool(animatorHash[(int)E_MOTION.MOVE_PARAM], _isMove);
            }

            _isMove = false;
        }

        if (_isMove)
        {
            //2015-12-15 Add:Default run speed
            if (animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM] != 0)
            {
                if (networkObject != null)
                {
                    if (((ushort)networkObject.moveFlag & 0x00FF) == (byte)MOVE_FLAG.MF_PADMOVE)
                    {
                        animator.SetFloat(animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM], 0f);
                    }
                    else if (((ushort)networkObject.moveFlag & 0x00FF) == (byte)MOVE_FLAG.MF_WAYMOVE)
                    {
                        animator.SetFloat(animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM], 1f);
                    }
                }
                else
                {
                    animator.SetFloat(animatorHash[(int)E_MOTION.MOVE_SPEED_PARAM], 1f);
                }
            }

            if (objData != null &&
                objData.nPID == ObjectManager.instance.playerUID &&
                (_isMove == true))
            {
                // The local player walks along its flattened facing. For example, runSpeed 5,
                // moveSpeed 1.2 and a 0.02 s frame give a step of 0.12 units, which MovePos then
                // keeps on the NavMesh.
                Vector3 forward = new Vector3(_transform.forward.x, 0, _transform.forward.z).normalized;

                Vector3 pos = forward * Time.deltaTime * objData.runSpeed * objData.moveSpeed;

                MovePos(_transform.position + pos);
            }
        }
        else
        {
            // Idle emotion for non-NPCs. After a random 2.5 to 3.5 s of idling the trigger fires,
            // and the threshold grows by another random 2.5 to 3.5 s. A first threshold of 3.0
            // fires at 3.0 s and the next fires between 5.5 and 6.5 s.
            if (objData.isNPC == false)
            {
                if (animatorHash[(int)E_MOTION.IDLE_EMOTION] != 0)
                {
                    if (isIdleState == true)
                    {
                        if (_emtionTime == 0f)
                        {
                            _emtionTime = UnityEngine.Random.Range(2.5f, 3.5f);
                        }
                        _idleTime += Time.deltaTime;
                        if (_idleTime > _emtionTime)
                        {
                            animator.SetTrigger(animatorHash[(int)E_MOTION.IDLE_EMOTION]);
                            _emtionTime += UnityEngine.Random.Range(2.5f, 3.5f);
                        }
                    }
                    else
                    {
                        _emtionTime = 0f;
                        _idleTime = 0f;
                    }
                }
            }

            // Idle-weight blend. It counts toward a random threshold, then plays the idle state
            // from the start and ramps the weight up at twice the elapsed time, reaching 1 after
            // 0.5 s. After 3 s it goes back to counting, with the weight easing down by one per
            // second.
            if (animatorHash[(int)E_MOTION.IDLE_WEIGHT_PARAM] != 0)
            {
                if (isIdleState == true)
                {
                    if (_idle_emotion == true)
                    {
                        _idleTime += Time.deltaTime;

                        float weight = _idleTime * 2;
                        if (weight > 1)
                        {
                            weight = 1;
                        }
                        animator.SetFloat(animatorHash[(int)E_MOTION.IDLE_WEIGHT_PARAM], weight);
                        if (_idleTime > 3)
                        {
                            _idleTime = 0f;
                            _emtionTime = UnityEngine.Random.Range(2.5f, 3.5f);
                            _idle_emotion = false;
                        }
                    }
                    else
                    {
                        if (_emtionTime == 0f)
                        {
                            _emtionTime = UnityEngine.Random.Range(2.5f, 3.5f);
                        }
                        _idleTime += Time.deltaTime;

                        float weight = animator.GetFloat(animatorHash[(int)E_MOTION.IDLE_WEIGHT_PARAM]);
                        if (weight > 0f)
                        {
                            weight -= Time.deltaTime;
                        }
                        if (weight < 0f)
                        {
                            weight = 0;
                        }
                        animator.SetFloat(animatorHash[(int)E_MOTION.IDLE_WEIGHT_PARAM], weight);
                        if (_idleTime > _emtionTime)
                        {
                            _idle_emotion = true;
                            animator.Play("idle.Bugbear_Idle", 0, 0f);
                            _idleTime = 0f;
                        }
                    }
                }
                else
                {
                    _idleTime = 0f;
                    _idle_emotion = false;
                    animator.SetFloat(animatorHash[(int)E_MOTION.IDLE_WEIGHT_PARAM], 0);
                }
            }
        }

        // Drops combo input once no attack remains to chain into.
        if (_isCombo)
        {
            if (runningAttckList.Count == 0)
            {
                _isCombo = false;
            }
        }

        if (animatorHash[(int)E_MOTION.COMBO_PARAM] != 0)
        {
            animator.SetBool(animatorHash[(int)E_MOTION.COMBO_PARAM], _isCombo);
        }
    }
    
    /// <summary>
    /// Runs the blackout countdown that CheckHitTime started and restores the map when it reaches
    /// zero.
    /// </summary>
    void LateUpdate()
    {
        if (_blackTime > 0)
        {
            _blackTime -= Time.deltaTime;
            if (_blackTime <= 0)
            {
                SetBlack(false);
            }
        }
    }

    /// <summary>
    /// Fires the running skill's timed events against the motion time passed in. It does at most
    /// one hit, one camera shake and one sound per call, plus the pre-hit CheckHit, the blackout
    /// and the zoom once their start time is reached.
    /// </summary>
    void CheckHitTime(float time, int skillNum)
    {
        if (_hitEventTime != null)
        {
            if (_hitEventCount < _hitEventTime.Length &&
                time >= _hitEventTime[_hitEventCount])
            {
                CharEvents charEvents = GetComponentInChildren<CharEvents>();
                charEvents.RunHit(skillNum);
                _hitEventCount++;
            }

            if (_isCheckHit == true && time >= _checkHitEventTime)
            {
                CharEvents charEvents = GetComponentInChildren<CharEvents>();
                charEvents.CheckHit(skillNum);
                _isCheckHit = false;
            }
        }

        if (_cameraEventTime != null)
        {
            if (_cameraEventCount < _cameraEventTime.Length &&
                    time >= _cameraEventTime[_cameraEventCount])
            {
                CharEvents charEvents = GetComponentInChildren<CharEvents>();
                charEvents.CameraShake(skillNum);
                _cameraEventCount++;
            }
        }

        // A start time of 0 means no blackout is set. It is zeroed once fired, so the blackout
        // starts only once per skill.
        if (_blackStartTime != 0)
        {
            if (time >= _blackStartTime)
            {
                _blackTime = _blackStayTime;
                _blackStartTime = 0f;
                SetBlack(true);
            }
        }

        if (_soundEventTime != null)
        {
            if (_soundEventCount < _soundEventTime.Length &&
                time >= _soundEventTime[_soundEventCount] &&
                _soundEventNum.Length > _soundEventCount)
            {
                CharEvents charEvents = GetComponentInChildren<CharEvents>();
                charEvents.RunSound(_soundEventNum[_soundEventCount]);
                _soundEventCount++;
            }
        }

        if (_joomStartTime != 0)
        {
            if (time >= _joomStartTime)
            {
                UIGamePad.instance.StartCameraJoom(_joomRate, _joomSpeed, _joomStayTime);
                _joomStartTime = 0f;
            }
        }
    }


    /// <summary>
    /// Keeps the last "MAP" object found. GameObject.Find only returns active objects, so after the
    /// map has been hidden the cached reference is the one used to show it again.
    /// </summary>
    private void SetBlack(bool isBlack)
    {
        GameObject findMap = GameObject.Find("MAP");
        if (findMap != null)
        {
            _mapObj = findMap;
        }

        _mapObj.SetActive(!isBlack);
    }

    /// <summary>
    /// Cancels attacks, clears buffs, refills HP and MP to their maximum, and spawns the
    /// resurrection effect through the child CharEvents.
    /// </summary>
    void RevivalPlayer()
    {
        StopSkill();

        objData.ClearBuff();

        objData.status.cur_hp = objData.status.max_hp;
        objData.status.cur_mp = objData.status.max_mp;

        string effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/Resurrection_eff.prefab";

        CharEvents charEvents = GetComponentInChildren<CharEvents>();
        charEvents.CreateEffectObj(effectPath, false, null, 0f);
    }

    /// <summary>
    /// Stick input. The raw direction is stored first. Input is then rejected, with running
    /// cleared, when the pad is disabled, the character is dead or about to die, or it is stunned.
    /// </summary>
    public void Move(Vector2 dir)
    {
        _padDir = dir;

        if (_isUsePad == false)
        {
            _moveDir = Vector3.zero;
            isRunning = false;
            return;
        }

        if (objData != null)
        {
            if (((objData.GState & EntityState.ENTITY_STATE_DEAD) > 0) ||
                ((objData.waitState & EntityState.ENTITY_STATE_DEAD) > 0))
            {
                _moveDir = Vector3.zero;
                isRunning = false;
                return;
            }
        }

        if (runStunCoroutine != null)
        {
            _moveDir = Vector3.zero;
            isRunning = false;
            return;
        }

        if (Camera.main != null)
        {
            _moveDir = Vector3.zero;

            // Rotates the stick into camera space, so pushing up moves away from the camera
            // whatever its yaw.
            _moveDir = Quaternion.AngleAxis(Camera.main.transform.rotation.eulerAngles.y, Vector3.up) * new Vector3(dir.x, 0, dir.y);
        }

        if (dir != Vector2.zero)
        {
            StopMoveTarget();
            isRunning = true;
            // Any stick input cancels an auto walk, turns the character to face the stick, and
            // sets running, which Update turns into forward movement.
            _transform.localRotation = Quaternion.LookRotation(_moveDir);

            // Only for the local player: the stick starts auto zoom, zooming in unless the stick
            // points up, and stops any running quest flow.
            if (ObjectManager.instance.playerData.nPID == playerData.nPID)
            {
                bool isEnableZoomIn = false;
                if (dir.y > 0)
                {
                    isEnableZoomIn = false;
                }
                else
                {
                    isEnableZoomIn = true;
                }

                UIGamePad.instance.StartAutoZoom(isEnableZoomIn);

                StopQuest();
            }
        }
        else
        {
            isRunning = false;
        }
    }

    /// <summary>
    /// Moves toward pos without leaving the NavMesh. If a NavMesh raycast is stopped by an edge,
    /// the goal becomes the hit point pushed 0.05 units along the edge normal. The goal is then
    /// snapped to the nearest NavMesh point within 1 unit, and the position is left unchanged when
    /// there is none.
    /// </summary>
    public CollisionFlags MovePos(Vector3 pos)
    {
        CollisionFlags collisionFlags = CollisionFlags.None;

        Vector3 targetPos = pos;
        NavMeshHit hit;
        if (NavMesh.Raycast(_transform.position, pos, out hit, NavMesh.AllAreas))
        {
            if (hit.normal != Vector3.zero)
            {
                targetPos = hit.position + (hit.normal * 0.05f);
            }
        }

        if (NavMesh.SamplePosition(targetPos, out hit, 1.0f, NavMesh.AllAreas))
        {
            _transform.position = hit.position;
        }
        return collisionFlags;
    }

    /// <summary>
    /// Blends into the idle state on layer 0 over 0.1 s.
    /// </summary>
    public virtual void OnIdle()
    {
        animator.CrossFade("idle", 0.1f, 0);
    }

    /// <summary>
    /// Fever mode is considered active exactly while the afterimage component is playing.
    /// </summary>
    public bool isFeverMode
    {
        get
        {
            if (motionBlur != null)
            {
                return motionBlur.isPlaying;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Before auto attack starts, PK mode is switched off on the server if it is on, so auto play
    /// begins without PK.
    /// </summary>
    public void OnRunAutoAttack(bool isActive)
    {
        if (isActive == true)
        {
            if (runAutoAttack == null)
            {
                if ((playerData.Pk_mode_type_flag & ((int)PK_MODE_TYPE.PMTF_ON)) > 0)
                {
                    int pkFlag = playerData.Pk_mode_type_flag;

                    pkFlag &= ~(((int)PK_MODE_TYPE.PMTF_ON));

                    MiroZa.Network_Send.Instance.C2G_PK_Mode_Type_flag(pkFlag);
                }

                runAutoAttack = StartCoroutine("RunAutoAttack");
            }
        }
        else
        {
            if (runAutoAttack != null)
            {
                StopCoroutine("RunAutoAttack");
                runAutoAttack = null;
            }
        }
    }

    /// <summary>
    /// Auto-play loop that runs once per frame until stopped. It pauses while the player steers,
    /// walks back to the start point when led too far, picks a target, and either casts the first
    /// ready equipped skill or falls back to a normal attack.
    /// </summary>
    IEnumerator RunAutoAttack()
    {
        if (objData == null)
        {
            yield break;
        }

        float waitTime = 0f;

        _autoStartPos = _transform.position;

        while (true)
        {
            if (_moveDir != Vector3.zero)
            {
                waitTime = 0f;
                StopSkill();
                _autoStartPos = _transform.position;
                yield return null;
                continue;
            }

            // Leash outside instance dungeons: with no stun or transform and no user selection,
            // moving farther than AutoAttackRangeLimit from the start point runs the walk back and
            // waits for it to finish.
            if (ObjectManager.instance.isInstancePlay == false)     //skip instance dungeon
            {
                if ((objData.buff_state & BuffType.Stun) == 0 &&
                    (objData.buff_state & BuffType.Debuff_Transform) == 0 &&
                    userSelectTargetData == null &&
                    Vector3.Distance(_autoStartPos, _transform.position) > StarGateManager.instance.gameData.AutoAttackRangeLimit)
                {
                    yield return StartCoroutine("AutoAttackCombackStartPos", _autoStartPos);
                }
            }

            CheckTarget();

            // With no target, waiting time builds up. After 3 s the character turns toward the
            // start point and runs back to it at runSpeed until within 0.5 units.
            if (_targetData == null)
            {
                _isRunning = false;

                waitTime += Time.deltaTime;
                if (waitTime > 3f)
                {
                    Vector3 dir = new Vector3(_autoStartPos.x - _transform.position.x, 0, _autoStartPos.z - _transform.position.z);
                    _transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);

                    if (0.5f < Vector3.Distance(_transform.position, _autoStartPos))
                    {
                        animator.SetBool("IsMove", true);
                        animator.Play("run");

                        CollisionFlags ret = MovePos(_transform.position + _transform.forward.normalized * Time.deltaTime * objData.runSpeed);
                        if (ret != 0)
                        {
                            waitTime = 0f;
                        }
                        yield return null;
                        continue;
                    }
                    else
                    {
                        waitTime = 0f;
                    }
                }

                yield return null;
                continue;
            }

            waitTime = 0f;
            #region Auto Skill Run

            int skillNum = 0;

            var iter = ObjectManager.instance.playerData.ActiveSkillList.GetEnumerator();
            int nMyMp = ObjectManager.instance.playerData.objectData.status.cur_mp;
            int nMyHp = ObjectManager.instance.playerData.objectData.status.cur_hp;
            bool isSkillCheck = false;
            int skillPagenum = 0;
            int skillSlotNum = 0;

            // Auto skills are skipped while cursed, in guardian form or transformed, which leaves
            // only normal attacks.
            if (((objData.buff_state & BuffType.Curse) == 0) &&
                ((objData.buff_state & BuffType.Guardian) == 0) &&
                ((objData.buff_state & BuffType.Debuff_Transform) == 0))
            {
                while (iter.MoveNext())
                {
                    isSkillCheck = false;
                    // A skill is usable only if it is in UseSkillList. Slots 0 to 2 sit on pad
                    // page 0 and later slots on page 1, so slot 4 is page 1 and pad button "05".
                    for (int i = 0; i < ObjectManager.instance.playerData.UseSkillList.Length; i++)
                    {
                        if (ObjectManager.instance.playerData.UseSkillList[i] == iter.Current.Key)
                        {
                            if (i <= 2)
                            {
                                skillPagenum = 0;
                            }
                            else
                            {
                                skillPagenum = 1;
                            }
                            skillSlotNum = i;
                            isSkillCheck = true;
                            break;
                        }
                    }
                    if (isSkillCheck == false)
                    {
                        continue;
                    }


                    if (iter.Current.Value.isActiveSkill == false)
                        continue;

                    // The first skill in ActiveSkillList order that is off cooldown and affordable
                    // in both MP and HP wins.
                    if (iter.Current.Value.time <= 0)
                    {
                        if (nMyMp >= iter.Current.Value.mp_spend)
                        {
                            if (nMyHp >= iter.Current.Value.hp_spend)
                            {
                                skillNum = iter.Current.Key;
                                break;
                            }
                        }
                    }

                    isSkillCheck = false;
                }
            }

            if (skillNum == 0)
            {
                OnAttack(true);
            }
            else
            {
                // A new skill starts only between attacks. If it sits on the other page, the pad
                // flips page and the button click is queued; otherwise the button is clicked now.
                // The loop then waits until every attack coroutine has finished.
                if (runningAttckList.Count == 0)
                {
                    if (UIGamePad.instance.currSkillPage != skillPagenum)
                    {
                        UIGamePad.instance.OnRevcSkillRotation(new Vector2(0, 100));
                        UIGamePad.instance.autoClickBtnList.Add("0" + (skillSlotNum + 1));
                    }
                    else
                    {
                        UIGamePad.instance.ClickPadButton("0" + (skillSlotNum + 1));
                    }
                    StartCoroutine("RunDashSkill", skillNum);
                    while (runningAttckList.Count > 0)
                    {
                        yield return null;
                    }
                }
            }
            #endregion

            yield return null;
        }
    }

    /// <summary>
    /// Entry point for a normal attack. It refuses dead characters, safe zones, targets it may not
    /// attack and stuns. It starts a new attack only when none is running; otherwise it just
    /// records combo input.
    /// </summary>
    public void OnAttack(bool isAuto = false)
    {
        if (objData != null)
        {
            if (((objData.GState & EntityState.ENTITY_STATE_DEAD) > 0) ||
                ((objData.GState & EntityState.ENTITY_STATE_SAFEZONE) > 0))
            {
                return;
            }
        }

        if (isSafeZone == true)
        {
            _targetData = null;
            _userSelectTargetData = null;
            ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20043);
            return;
        }

        // The local player may not attack players below PkLimitLevel, or party members unless
        // party PK is enabled, or anyone standing in a safe zone.
        if (_targetData != null && objData.nOID == ObjectManager.instance.playerObject.nOID)
        {
            if ((_targetData.isMonster == false) && (_targetData.nPID > 0))
            {
                if (_targetData.status.level < StarGateManager.instance.gameData.PkLimitLevel)
                {
                    ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20032);
                    _targetData = null;
                    _userSelectTargetData = null;
                    return;
                }
            }

            //check party mamber
            if (objData.playerData != null)
            {
                if (objData.playerData.List_PartyMembers.Count > 0)
                {
                    var partyMember = objData.playerData.List_PartyMembers.Find(s => (s.Member_PID == _targetData.nPID));
                    if (partyMember != null)
                    {
                        if ((objData.playerData.Pk_mode_type_flag & ((int)PK_MODE_TYPE.PMTF_PARTY)) == 0)
                        {
                            ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20044);
                            if (isActiveAuto)
                            {
                                _targetData = null;
                            }
                            return;
                        }
                    }
                }
            }

            if (_targetData != null &&
                _targetData.animator.isSafeZone == true)
            {
                ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20045);
                return;
            }
        }

        if (runStunCoroutine != null)
        {
            return;
        }

        if (runningAttckList.Count == 0)
        {
            if (isAuto == true)
            {
                UIGamePad.instance.ClickPadButton("00");
            }

            _isCombo = false;

            // Attacking while running skips the dash and swings at once. Clearing isRunning
            // through the property also resets networkObjectPC.
            if (isRunning == true)
            {
                isRunning = false;

                StartCoroutine("RunNormalSkill");
            }
            else
            {
                // From standstill, the character first dashes to attack range.
                StartCoroutine("RunDashAttack");
            }

        }
        else
        {
            _isCombo = true;
        }
    }

    /// <summary>
    /// Chooses _targetData. Priority: the counter target while auto counter is on, then the user
    /// selection. Everything is cleared while stunned. Online, targets that died, are farther than
    /// 30 units, are protected party members, stand in a safe zone or are in PLAYER_READY state are
    /// dropped, and the nearest object within 30 units is taken instead.
    /// </summary>
    void CheckTarget()
    {
        if (isActiveAuto == true)
        {
            if ((playerData.CounterAttack == 1) && (counterTargetData != null))
            {
                _targetData = counterTargetData;
            }
        }

        if (userSelectTargetData != null)
        {
            _targetData = userSelectTargetData;
        }

        if ((objData.buff_state & BuffType.Stun) > 0)
        {
            counterTargetData = null;
            userSelectTargetData = null;
            _targetData = null;
        }

        if (Network_Send.Instance.singleMode == false)
        {
            if (_targetData != null)
            {
                if ((_targetData.GState & EntityState.ENTITY_STATE_DEAD) > 0)
                {
                    _userSelectTargetData = null;
                    _targetData = null;
                }
                else if (_targetData.gameObject != null &&
                    Vector3.Distance(_targetData.gameObject.transform.position, _transform.position) > 30f)
                {
                    _userSelectTargetData = null;
                    _targetData = null;
                }
                else if ((objData.playerData.CheckPartyMember(_targetData.nPID) == true) &&
                    ((objData.playerData.Pk_mode_type_flag & ((int)PK_MODE_TYPE.PMTF_PARTY)) == 0))
                {
                    _userSelectTargetData = null;
                    _targetData = null;
                }
                else if (_targetData.animator != null && _targetData.animator.isSafeZone == true)
                {
                    _userSelectTargetData = null;
                    _targetData = null;
                }
                else if ((_targetData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                {
                    _userSelectTargetData = null;
                    _targetData = null;
                }
                else if (((_targetData.nPID != 0) && (_targetData.isMonster == false)))
                {
                    if ((objData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                    {
                        _userSelectTargetData = null;
                        _targetData = null;
                    }
                }
            }

            if (_targetData == null)
            {
                _targetData = ObjectManager.instance.GetNearObject(objData.nOID, 30.0f, _autoTargetMonster);
            }
        }
        else
        {
            if (_targetData != null)
            {
                if ((_targetData.GState & EntityState.ENTITY_STATE_DEAD) > 0)
                {
                    _targetData = null;
                }
                else if (_targetData.gameObject == null)
                {
                    _targetData = null;
                }

                if (_targetData != null &&
                    _targetData.animator != null &&
                    _targetData.animator.isSafeZone == true)
                {
                    _targetData = null;
                }
            }

            if (_targetData == null)
            {
                _targetData = ObjectManager.instance.GetNearObject(objData.nOID, float.MaxValue, _autoTargetMonster);
            }
        }

        // Targeting a monster switches the local player's PK mode off on the server.
        if (_targetData != null &&
            _targetData.isMonster == true &&
            playerData == ObjectManager.instance.playerData)
        {
            if ((playerData.Pk_mode_type_flag & ((int)PK_MODE_TYPE.PMTF_ON)) > 0)
            {
                int pkFlag = playerData.Pk_mode_type_flag;

                pkFlag &= ~(((int)PK_MODE_TYPE.PMTF_ON));

                MiroZa.Network_Send.Instance.C2G_PK_Mode_Type_flag(pkFlag);
            }
        }
    }

    /// <summary>
    /// A normal attack from standstill. It dashes into range using the skill at the current combo
    /// slot, or the guardian transform skill, then runs RunNormalSkill, which picks the skill again
    /// and advances the combo.
    /// </summary>
    private IEnumerator RunDashAttack()
    {
        runningAttckList.Add("RunDashAttack");

        int skillID = playerData.normalAttackList[_comboCount];

        if ((objData.buff_state & BuffType.Guardian) > 0)
        {
            skillID = playerData.guardianData.skill_index_by_transform;
        }

        // Waiting on the nested coroutine keeps this one listed in runningAttckList for the whole
        // dash and swing.
        yield return StartCoroutine("RunDash", skillID);

        if (networkObjectPC != null)
        {
            networkObjectPC.Reset();
        }

        yield return StartCoroutine("RunNormalSkill");

        runningAttckList.Remove("RunDashAttack");

        yield break;
    }

    /// <summary>
    /// Auto-attack path for a chosen skill: dash into range, reset the network mover, then play the
    /// skill.
    /// </summary>
    private IEnumerator RunDashSkill(int skillID)
    {
        runningAttckList.Add("RunDashSkill");

        yield return StartCoroutine("RunDash", skillID);

        if (networkObjectPC != null)
        {
            networkObjectPC.Reset();
        }
        yield return StartCoroutine("RunSkill", skillID);

        runningAttckList.Remove("RunDashSkill");

        yield break;
    }

    /// <summary>
    /// Closes in on the target until within the skill's attack range, which is attack_distance
    /// times 0.1. A skill with attack_distance 0 skips the approach. Lost targets and stick input
    /// abort the dash through StopSkill, which also stops the coroutines that started it.
    /// </summary>
    private IEnumerator RunDash(int skillID)
    {
        runningAttckList.Add("RunDash");

        CheckTarget();

        if (_targetData == null ||
            _targetData.animator == null)
        {
            runningAttckList.Remove("RunDash");
            yield break;
        }

        Vector3 targetPos = _targetData.animator._transform.position;
        Vector3 dir = new Vector3(_targetData.gameObject.transform.position.x - _transform.position.x, 0f, _targetData.gameObject.transform.position.z - _transform.position.z);
        _transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);

        float dist = 0;

        float startDist = Vector3.Distance(_transform.position, targetPos);
        dist = Vector3.Distance(_transform.position, targetPos);

        var skillTable = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        var currentSkill = skillTable.skill.Find(s => s.index == skillID);
        if (currentSkill != null)
        {
            _attackRange = currentSkill.attack_distance * 0.1f;
        }

        while (dist > _attackRange && _attackRange > 0)
        {
            if (_targetData == null)
            {
                runningAttckList.Remove("RunDash");

                StopSkill();
                yield break;
            }

            if (_targetData.gameObject == null)
            {
                runningAttckList.Remove("RunDash");

                StopSkill();
                yield break;
            }

            targetPos = _targetData.gameObject.transform.position;

            if (_padDir != Vector2.zero)
            {
                runningAttckList.Remove("RunDash");

                StopSkill();
                yield break;
            }

            _isRunning = false;
            animator.SetBool("IsMove", true);
            animator.Play("run");

            Vector3 moveSpeed = Vector3.zero;

            // A dash that started beyond 5 units finishes with a straight burst at 10 units per
            // second once within 5. Starting 12 units away with a range of 2, the character walks
            // the path down to 5 units, then bursts the last 3.
            if (dist < _dashRange && startDist > _dashRange)
            {
                moveSpeed = (_transform.forward.normalized * Time.deltaTime * _dashMoveSpeed);
            }
            else
            {
                // Otherwise it follows a NavMesh path: the goal is snapped within 2 units, the
                // character turns toward the first path leg, and it steps runSpeed per second
                // along its facing.
                NavMeshPath path = new NavMeshPath();
                NavMeshHit hit;
                hit = new NavMeshHit();
                if (NavMesh.SamplePosition(targetPos, out hit, 2.0f, NavMesh.AllAreas))
                {
                    targetPos = hit.position;
                }

                if (NavMesh.CalculatePath(_transform.position, targetPos, NavMesh.AllAreas, path))
                {
                    //회전처리
                    if (path.corners.Length == 1)
                    {
                        Vector3 dir2 = new Vector3(path.corners[0].x - _transform.position.x, 0f, path.corners[0].z - _transform.position.z).normalized;
                        _transform.rotation = Quaternion.LookRotation(dir2);
                    }
                    else
                    {
                        Vector3 dir2 = new Vector3(path.corners[1].x - path.corners[0].x, 0f, path.corners[1].z - path.corners[0].z).normalized;
                        _transform.rotation = Quaternion.LookRotation(dir2);
                    }
                    moveSpeed = (_transform.forward.normalized * Time.deltaTime * objData.runSpeed);
                }
            }

            CollisionFlags ret = MovePos(_transform.position + moveSpeed);
            if (ret != 0)
            {
                runningAttckList.Remove("RunDash");
                yield break;
            }

            dist = Vector3.Distance(_transform.position, targetPos);

            yield return null;

            // Targets are re-checked after each step, so the dash can switch to a nearer or
            // counter target on the way.
            CheckTarget();
        }

        runningAttckList.Remove("RunDash");

        yield break;
    }

    /// <summary>
    /// Plays the next normal attack in the combo. The index advances and wraps to 0, so with three
    /// attacks successive calls use slots 0, 1, 2, 0. In guardian form, a non-zero transform skill
    /// replaces the attack.
    /// </summary>
    private IEnumerator RunNormalSkill()
    {
        _isNormalAttack = true;
        runningAttckList.Add("RunNormalSkill");

        if (playerData == null)
            yield break;

        int skillID = playerData.normalAttackList[_comboCount];
        _comboCount++;

        if (_comboCount >= playerData.normalAttackList.Count)
        {
            _comboCount = 0;
        }

        if (playerData != null)
        {
            if ((objData.buff_state & BuffType.Guardian) > 0)
            {
                if (playerData.guardianData.skill_index_by_transform != 0)
                {
                    skillID = playerData.guardianData.skill_index_by_transform;
                }
            }
        }

        yield return StartCoroutine("RunSkill", skillID);

        runningAttckList.Remove("RunNormalSkill");

        _isNormalAttack = false;

        yield break;
    }

    /// <summary>
    /// Plays one skill from start to finish. For the local player it first checks the rules, picks
    /// and chases a target, starts the cooldown and sends the cast. Then it plays the motion, on
    /// the guardian's animator for guardian skills, and stays in the loop until the Animator leaves
    /// the motion or a combo cuts it.
    /// </summary>
    private IEnumerator RunSkill(int skillID)
    {
        // These early returns happen before the name is added to runningAttckList, so they leave
        // no entry behind.
        if (gameObject.activeSelf == false)
        {
            yield break;
        }

        if (animator == null)
        {
            yield break;
        }

        if (animator.gameObject.activeInHierarchy == false)
        {
            yield break;
        }

        bool isSelf = false;

        if (objData.nPID == ObjectManager.instance.playerUID)
        {
            isSelf = true;
        }

        runningAttckList.Add("RunSkill");

        LantaRex.XML_Skill_Table skillTable = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        LantaRex.XML_Skill currentSkill = skillTable.skill.Find(s => s.index == skillID);

        // A curse blocks every skill except guardian skills and those whose _default is 1.
        if ((objData.buff_state & BuffType.Curse) > 0 &&
            (currentSkill.guardian_skill == 0) &&
            (currentSkill._default != 1))
        {
            StopSkill();
            yield break;
        }


        if (isSelf == true)
        {
            int motion_type = (int)SKILL_TARGET_TYPE.TARGET_CHASE;

            // A skill whose _default is 3 spends all rage before its own rage gain is added.
            if (currentSkill._default == 3)
            {
                if (ObjectManager.instance.playerData != null)
                {
                    ObjectManager.instance.playerData.rageCurrent = 0;
                }
            }

            if (ObjectManager.instance.playerData != null)
            {
                ObjectManager.instance.playerData.rageCurrent += currentSkill.get_rage;
            }

            motion_type = currentSkill.target_type;

            // Stick control and running are held off while the skill plays. StopSkill or the end
            // of the motion gives the stick back.
            _isUsePad = false;
            _isRunning = false;

            if (((userSelectTargetData == null) && (currentSkill.guardian_skill == (byte)SKILL_GUARDIAN.GUARDIAN_RELATED)))
            {
                StopSkill();
                yield break;
            }

            // A skill counts as targeted when the first buff, debuff, damage or summon entry of
            // its first level has a target-type effect. Only the first entry of each list is
            // checked.
            bool isTagetSkill = false;

            if (currentSkill.level_info[0].level[0].sk_effect[0].se_buff.Count > 0)
            {
                if (currentSkill.level_info[0].level[0].sk_effect[0].se_buff[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_buff[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_circle ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_buff[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_coordinate_circle)
                {
                    isTagetSkill = true;
                }
            }

            if (currentSkill.level_info[0].level[0].sk_effect[0].se_debuff.Count > 0)
            {
                if (currentSkill.level_info[0].level[0].sk_effect[0].se_debuff[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_debuff[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_circle ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_debuff[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_coordinate_circle)
                {
                    isTagetSkill = true;
                }
            }

            if (currentSkill.level_info[0].level[0].sk_effect[0].se_damage.Count > 0)
            {
                if (currentSkill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_circle ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_coordinate_circle)
                {
                    isTagetSkill = true;
                }
            }

            if (currentSkill.level_info[0].level[0].sk_effect[0].se_summon_object.Count > 0)
            {
                if (currentSkill.level_info[0].level[0].sk_effect[0].se_summon_object[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_summon_object[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_circle ||
                    currentSkill.level_info[0].level[0].sk_effect[0].se_summon_object[0].skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target_coordinate_circle)
                {
                    isTagetSkill = true;
                }
            }

            // Targeted skills aim along the stick, if held, at the nearest object within 30 units
            // in that direction. Without the stick, or when nothing lies that way, the normal
            // target choice is used, and with no target at all the cast is cancelled with a system
            // chat line.
            if (isTagetSkill == true)
            {
                if (_padDir != Vector2.zero)
                {
                    Vector3 vPad = Quaternion.AngleAxis(Camera.main.transform.rotation.eulerAngles.y, Vector3.up) * new Vector3(_padDir.x, 0, _padDir.y);

                    _targetData = ObjectManager.instance.GetForwardNearObject(vPad, objData.nOID, 30.0f);
                    if (_targetData == null)
                    {
                        CheckTarget();
                    }
                }
                else
                {
                    CheckTarget();
                }

                if (_targetData == null)
                {
                    ChatManager.instance.RecvChat(6, "System", "대상이 없습니다.", false);
                    StopSkill();
                    yield break;
                }

                if (_targetData != null)
                {
                    if ((_targetData.GState & EntityState.ENTITY_STATE_DEAD) > 0)
                    {
                        _targetData = null;
                        _userSelectTargetData = null;
                        StopSkill();
                        yield break;
                    }

                    if (_targetData.animator != null &&
                        _targetData.animator.isSafeZone == true)
                    {
                        _targetData = null;
                        _userSelectTargetData = null;
                        StopSkill();
                        ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20045);
                        yield break;
                    }

                    // Casting at another player needs the local player at or above PkLimitLevel,
                    // turns PK mode on when it is off, and fails when either side is below that
                    // level or in PLAYER_READY state. Casting at a non-player turns PK mode off.
                    if ((objData.nOID == ObjectManager.instance.playerObject.nOID))
                    {
                        if ((_targetData.isMonster == false) &&
                            (_targetData.nPID != 0))
                        {
                            if (objData.status.level >= StarGateManager.instance.gameData.PkLimitLevel)
                            {
                                if ((playerData.Pk_mode_type_flag & ((int)PK_MODE_TYPE.PMTF_ON)) == 0)
                                {
                                    int pkFlag = playerData.Pk_mode_type_flag;

                                    pkFlag |= (((int)PK_MODE_TYPE.PMTF_ON));

                                    MiroZa.Network_Send.Instance.C2G_PK_Mode_Type_flag(pkFlag);
                                }
                            }
                            else
                            {
                                StopSkill();

                                userSelectTargetData = null;
                                _targetData = null;

                                ChatManager.instance.WarnningSystemMsg(ChatManager.MSG_ID.MSG_5203);
                                yield break;
                            }

                            if (_targetData.status.level < StarGateManager.instance.gameData.PkLimitLevel)
                            {
                                StopSkill();

                                userSelectTargetData = null;
                                _targetData = null;

                                ChatManager.instance.WarnningSystemMsg(ChatManager.MSG_ID.MSG_20032);
                                yield break;
                            }

                            if ((objData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                            {
                                StopSkill();

                                userSelectTargetData = null;
                                _targetData = null;

                                ChatManager.instance.WarnningSystemMsg(ChatManager.MSG_ID.MSG_20065);
                                yield break;
                            }

                            if ((_targetData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                            {
                                StopSkill();

                                userSelectTargetData = null;
                                _targetData = null;

                                ChatManager.instance.WarnningSystemMsg(ChatManager.MSG_ID.MSG_20066);
                                yield break;
                            }
                        }
                        else
                        {
                            if ((objData.playerData.Pk_mode_type_flag & ((int)PK_MODE_TYPE.PMTF_ON)) > 0)
                            {
                                int pkFlag = objData.playerData.Pk_mode_type_flag;

                                pkFlag &= ~(((int)PK_MODE_TYPE.PMTF_ON));

                                MiroZa.Network_Send.Instance.C2G_PK_Mode_Type_flag(pkFlag);
                            }
                        }

                        if ((_targetData.isMonster == false) && (_targetData.nPID > 0))
                        {
                            if (_targetData.status.level < StarGateManager.instance.gameData.PkLimitLevel)
                            {
                                ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20032);
                                _targetData = null;
                                _userSelectTargetData = null;
                                StopSkill();
                                yield break;
                            }
                        }

                        //check party mamber
                        if (objData.playerData != null)
                        {
                            if (objData.playerData.List_PartyMembers.Count > 0)
                            {
                                var partyMember = objData.playerData.List_PartyMembers.Find(s => (s.Member_PID == _targetData.nPID));
                                if (partyMember != null)
                                {
                                    if ((objData.playerData.Pk_mode_type_flag & ((int)PK_MODE_TYPE.PMTF_PARTY)) == 0)
                                    {
                                        ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20044);
                                        if (isActiveAuto)
                                        {
                                            _targetData = null;
                                            _userSelectTargetData = null;
                                        }
                                        StopSkill();
                                        yield break;
                                    }
                                }
                            }
                        }

                        if (_targetData.animator.isSafeZone == true)
                        {
                            ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20045);
                            StopSkill();
                            yield break;
                        }
                    }
                }
            }

            // Only the player-controlled character chases, sends target packets and starts
            // cooldowns here.
            if (networkObjectPC != null)
            {
                if (_targetData != null && _targetData.gameObject != null)
                {
                    targetPos = _targetData.gameObject.transform.position;

                    if (motion_type == (int)SKILL_TARGET_TYPE.TARGET_CHASE)
                    {
                        if ((_targetData.nPID != 0) &&
                            (_targetData.isMonster == false))
                        {
                            if ((objData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                            {
                                ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20065);

                                _targetData = null;
                                counterTargetData = null;
                                userSelectTargetData = null;

                                StopSkill();
                                yield break;
                            }

                            if ((_targetData.GState & EntityState.ENTITY_STATE_PLAYER_READY) > 0)
                            {
                                ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20066);

                                _targetData = null;
                                counterTargetData = null;
                                userSelectTargetData = null;

                                StopSkill();
                                yield break;
                            }
                        }

                        if (_targetData.animator != null &&
                            (_targetData.animator.isSafeZone == true))
                        {
                            ChatManager.instance.SendSystemMsg(ChatManager.MSG_ID.MSG_20045);
                            StopSkill();
                            yield break;
                        }

                        // Chase loop for TARGET_CHASE skills, until the target is within
                        // attack_distance times 0.1. Holding the stick from the start does not
                        // abort it, but releasing the stick and pushing it again does.
                        if (currentSkill.attack_distance > 0)
                        {
                            NavMeshPath path = new NavMeshPath();
                            bool isPadZeroCheck = false;
                            while (targetPos != Vector3.zero && Vector3.Distance(targetPos, _transform.position) > (currentSkill.attack_distance * 0.1f))
                            {
                                if (_padDir == Vector2.zero)
                                {
                                    isPadZeroCheck = true;
                                }
                                else if (isPadZeroCheck)
                                {
                                    runningAttckList.Remove("RunSkill");

                                    StopSkill();
                                    yield break;
                                }

                                if (_targetData != null)
                                {
                                    if (_targetData.gameObject == null)
                                    {
                                        _targetData = null;
                                        break;
                                    }
                                    else
                                    {
                                        targetPos = _targetData.gameObject.transform.position;
                                    }
                                }
                                else
                                {
                                    break;
                                }

                                _isMove = true;
                                animator.SetBool("IsMove", _isMove);
                                animator.Play("run");

                                NavMeshHit hit;
                                hit = new NavMeshHit();
                                if (NavMesh.SamplePosition(targetPos, out hit, 2.0f, NavMesh.AllAreas))
                                {
                                    targetPos = hit.position;
                                }

                                if (NavMesh.CalculatePath(_transform.position, targetPos, NavMesh.AllAreas, path))
                                {
                                    //회전처리
                                    if (path.corners.Length == 1)
                                    {
                                        Vector3 dir2 = new Vector3(path.corners[0].x - _transform.position.x, 0f, path.corners[0].z - _transform.position.z).normalized;
                                        _transform.rotation = Quaternion.LookRotation(dir2);
                                    }
                                    else
                                    {
                                        Vector3 dir2 = new Vector3(path.corners[1].x - path.corners[0].x, 0f, path.corners[1].z - path.corners[0].z).normalized;
                                        _transform.rotation = Quaternion.LookRotation(dir2);
                                    }

                                    // Each chase step covers runSpeed times moveSpeed per second
                                    // along the first path leg, kept on the NavMesh by MovePos.
                                    Vector3 pos = _transform.forward.normalized * Time.deltaTime * objData.runSpeed * objData.moveSpeed;
                                    MovePos(_transform.position + pos);
                                }
                                yield return null;
                            }
                        }
                    }

                    if (_targetData != null && _targetData.gameObject == null)
                    {
                        _targetData = null;
                    }

                    //target turn
                    if (motion_type > 0)
                    {
                        if (_targetData != null)
                        {
                            targetPos = _targetData.gameObject.transform.position;
                            Vector3 dir = new Vector3(targetPos.x - _transform.position.x, 0, targetPos.z - _transform.position.z);
                            _transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
                        }
                    }

                    // The server is told the final target, or mode 0 when there is none.
                    if (_targetData != null)
                    {
                        MiroZa.Network_Send.Instance.C2G_Target_Packet(1, _targetData.nOID);
                    }
                    else
                    {
                        MiroZa.Network_Send.Instance.C2G_Target_Packet(0, 0);
                    }
                }
                else
                {
                    MiroZa.Network_Send.Instance.C2G_Target_Packet(0, 0);
                }

                PlayerData.ActiveSkillInfo skillInfo;
                if (ObjectManager.instance.playerData.ActiveSkillList.TryGetValue(skillID, out skillInfo))
                {
                    // Starts the cooldown reduced by skill_cooltime_dec in ten-thousandths. A
                    // coolTime of 10 with a reduction of 2500 gives 7.5.
                    skillInfo.time = skillInfo.coolTime - (skillInfo.coolTime * (objData.status.skill_cooltime_dec / 10000f));
                }

                // Remembers this cast's target for SendHitCheck, with 0 when there is none,
                // replacing any earlier entry.
                if (skillTarget.ContainsKey(skillID) == false)
                {
                    if (_targetData == null)
                    {
                        skillTarget.Add(skillID, 0);
                    }
                    else
                    {
                        skillTarget.Add(skillID, _targetData.nOID);
                    }
                }
                else
                {
                    if (_targetData == null)
                    {
                        skillTarget[skillID] = 0;
                    }
                    else
                    {
                        skillTarget[skillID] = _targetData.nOID;
                    }
                }
                networkObjectPC.OnSkill(skillID, 1f);
            }

            if (_charEvent != null)
            {
                _charEvent.currentSkill = currentSkill;
            }

            isIdleState = false;
        }

        // Before the motion starts, the range indicator is shown for NPCs and the local player
        // when the skill asks for it.
        if (_targetData != null && _targetData.gameObject != null)
        {
            targetPos = _targetData.gameObject.transform.position;
        }

        if (objData.nPID == 0 || isSelf == true)
        {
            if ((_targetData != null) && (currentSkill.Skill_ShowRange == 1))
            {
                if (_charEvent != null)
                {
                    _charEvent.ShowAttackRange(skillID, _targetData.gameObject.transform);
                }
            }
        }

        Animator curAni = animator;

        PlayerData player = ObjectManager.instance.GetPlayer(objData.nPID);
        //guardian skill
        if (player != null)
        {
            // A guardian skill starts the guardian global cooldown and plays on the guardian's
            // animator instead of this one.
            if (player.guardianObject != null && (currentSkill.guardian_skill != 0))
            {
                player.currGuardianGlobalCoolTime = StarGateManager.instance.gameData.maxGuardianGlobalCoolTime;

                if (TutorialManager.instance != null)       //2017-11-14 Add: Tutorial Mode
                {
                    CommonUtil.SendMSG("OnRecvGuardianRunSkill");
                }

                curAni = player.guardianObject.GetComponentInChildren<Animator>();
            }
        }

        //2017-12-22 Modify:skill motion play delay fix
        while (curAni.IsInTransition(0) && curAni.gameObject.activeInHierarchy == true)
        {
            // Waits until any layer-0 transition has finished, so the Play below is not overridden
            // by a transition still in progress.
            yield return null;
        }

        // Event times are loaded before the motion starts, and the running skill number is set so
        // CheckHitTime and motionEventState see this skill.
        SetEventTime(currentSkill);
        int preMotion = Animator.StringToHash(currentSkill.motionname + "_pre");
        _runningSkillNum = skillID;

        // A "_pre" state plays first when the Animator has one. Otherwise the main motion plays
        // directly, and in single mode the local player's MP cost is paid here, floored at 0.
        if (curAni.HasState(0, preMotion))
        {
            curAni.Play(preMotion, 0, 0f);
        }
        else
        {
            if (isSelf == true &&
                Network_Send.Instance.singleMode == true &&
                currentSkill.guardian_skill == 0)
            {
                PlayerData.ActiveSkillInfo skillInfo;
                if (playerData.ActiveSkillList.TryGetValue(currentSkill.index, out skillInfo))
                {
                    objData.status.cur_mp -= skillInfo.mp_spend;
                    if (objData.status.cur_mp < 0)
                    {
                        objData.status.cur_mp = 0;
                    }
                }
            }

            curAni.Play(currentSkill.motionname, 0, 0f);
        }

        // Flushes any results still pending from an earlier cast of this skill and marks this
        // skill as the running one for AddSkillEffect.
        skillEffect.ResetSkill(currentSkill, objData.nOID);

        bool stop = false;
        float motionNormalTime = 0f;

        // Each frame running is held off, then the loop checks whether the animator is gone or
        // inactive, whether the motion is still in its _pre or _cast part, or whether the main
        // motion is current or about to be. The loop ends once none of these holds.
        do
        {
            _isRunning = false;

            yield return null;

            _isRunning = false;

            if (curAni == null)
            {
                break;
            }
            else
            {
                if (curAni.gameObject.activeInHierarchy == false)
                {
                    break;
                }
            }

            AnimatorStateInfo currentState = curAni.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo nextState = curAni.GetNextAnimatorStateInfo(0);

            if (currentState.IsName(currentSkill.motionname + "_pre"))
            {
                continue;
            }
            else if (currentState.IsName(currentSkill.motionname + "_cast"))
            {
                continue;
            }
            else
            {
                stop = true;

                if (currentState.IsName(currentSkill.motionname))
                {
                    stop = false;
                    motionNormalTime = currentState.normalizedTime;
                    if (isSelf == true)
                    {
                        // Combo input during a normal attack (_default 1) counts only after 25% of
                        // the motion. Any other skill drops combo input.
                        if (currentSkill._default == 1)
                        {
                            //<25% stop combo
                            if (currentState.normalizedTime < 0.25f)
                            {
                                _isCombo = false;
                            }
                        }
                        else
                        {
                            _isCombo = false;
                        }
                    }
                }

                if (nextState.IsName(currentSkill.motionname))
                {
                    stop = false;
                    motionNormalTime = nextState.normalizedTime;
                    if (isSelf == true)
                    {
                        if (currentSkill._default == 1)
                        {
                            //<25% stop combo
                            if (nextState.normalizedTime < 0.25f)
                            {
                                _isCombo = false;
                            }
                        }
                        else
                        {
                            _isCombo = false;
                        }
                    }
                }

                if (isSelf == true)
                {
                    if (animatorHash[(int)E_MOTION.COMBO_PARAM] != 0)
                    {
                        curAni.SetBool(animatorHash[(int)E_MOTION.COMBO_PARAM], _isCombo);
                    }

                    // A combo that survives to 90% of the motion ends the skill early through
                    // StopSkill. _comboCount is left as it is, so the next normal attack continues
                    // the sequence instead of restarting it.
                    if (_isCombo == true && motionNormalTime >= 0.9f)
                    {
                        _isCombo = false;

                        runningAttckList.Remove("RunSkill");
                        _runningSkillNum = 0;

                        StopSkill();

                        if (_charEvent != null)
                        {
                            _charEvent.currentSkill = null;
                        }

                        skillEffect.ClearSkill();
                        yield break;
                    }
                }
            }
        } while (stop == false);

        skillEffect.ClearSkill();

        if (isSelf == true)
        {
            if (animatorHash[(int)E_MOTION.COMBO_PARAM] != 0)
            {
                if (curAni != null && curAni.gameObject.activeInHierarchy == true)
                {
                    curAni.SetBool(animatorHash[(int)E_MOTION.COMBO_PARAM], false);
                }
            }

            // A motion that ends without a combo resets the normal-attack sequence and gives the
            // stick back.
            _comboCount = 0;

            _isUsePad = true;
        }

        if (_charEvent != null)
        {
            _charEvent.currentSkill = null;
        }
        runningAttckList.Remove("RunSkill");
        _runningSkillNum = 0;
        yield break;
    }

    public void ClearExitSkill(int index)
    {
        skillEffect.ClearSkillHit(index);
        skillEffect.ClearSkill();
    }

    /// <summary>
    /// Ends every attack coroutine by name. StopCoroutine(string) stops every coroutine of that
    /// name on this component, including the one that called StopSkill. It then clears the list and
    /// the attack flags, returns the stick, and sets animator speed back to 1.
    /// </summary>
    public void StopSkill()
    {
        skillEffect.ClearSkill();
        for (int iLoop = 0; iLoop < runningAttckList.Count; ++iLoop)
        {
            StopCoroutine(runningAttckList[iLoop]);
        }
        runningAttckList.Clear();
        _isNormalAttack = false;
        _isCombo = false;
        _isUsePad = true;

        if (animator != null)
        {
            animator.speed = 1.0f;
        }
    }

    /// <summary>
    /// Stops the afterimage and zeroes the stored fever time. Called when the character dies.
    /// </summary>
    private void StopFeverMode()
    {
        _feverModeTime = 0f;
        if (motionBlur != null)
        {
            motionBlur.Stop();
        }
    }

    /// <summary>
    /// Fever look: every renderer colour is stored, then turned black, and the rims glow a pinkish
    /// colour. This holds until finishFeverMode is set, then colours and rims are restored from the
    /// stored and original values. The time only controls the afterimage.
    /// </summary>
    IEnumerator RunFeverMode(float time)
    {
        _feverModeTime = time;
        motionBlur.Play(_feverModeTime, 0.05f, 0.5f);

        Dictionary<Renderer, Color> orgColor = new Dictionary<Renderer, Color>();
        if (charEvent != null)
        {
            for (int iLoop = 0; iLoop < charEvent.rendererList.Count; ++iLoop)
            {
                orgColor.Add(charEvent.rendererList[iLoop], charEvent.rendererList[iLoop].material.color);
                charEvent.rendererList[iLoop].material.color = Color.black;
            }

            var it = charEvent.rimEffectList.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Key.SetFloat("_Rim", 3f);
                it.Current.Key.SetColor("_RimColor", new Color(1f, 0.52f, 0.52f));
            }
        }

        while (finishFeverMode == false)
        {
            yield return null;
        }

        motionBlur.Stop();

        if (charEvent != null)
        {
            for (int iLoop = 0; iLoop < charEvent.rendererList.Count; ++iLoop)
            {
                charEvent.rendererList[iLoop].material.color = orgColor[charEvent.rendererList[iLoop]];
            }

            var it = charEvent.rimEffectList.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Key.SetFloat("_Rim", it.Current.Value.orgRimPower);
                it.Current.Key.SetColor("_RimColor", it.Current.Value.orgRimColor);
            }
        }

        runningFeverMode = null;
        yield break;
    }

    /// <summary>
    /// Skill request. Other characters' skills interrupt whatever they are doing. The local player
    /// is refused while stunned, and interrupts a normal attack or uses a guardian skill. A skill
    /// that would not interrupt is ignored while any attack is still listed.
    /// </summary>
    public void OnSkill(int skillID, float speed, int skll_slotnum = 0)
    {
        if (this.gameObject == null)
        {
            return;
        }

        if (this.gameObject.activeSelf == false)
        {
            return;
        }

        if (objData == null)
        {
            return;
        }

        if ((objData.GState & EntityState.ENTITY_STATE_SAFEZONE) > 0)
        {
            return;
        }

        var skillTable = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        var currentSkill = skillTable.skill.Find(s => s.index == skillID);

        if (currentSkill == null)
        {
            return;
        }

        if (objData.nPID != ObjectManager.instance.playerUID)
        {
            StopSkill();
        }
        else
        {
            if (runStunCoroutine != null)
            {
                return;
            }

            if (_isNormalAttack == true ||
                currentSkill.guardian_skill != 0)
            {
                StopSkill();
            }
        }

        if (runningAttckList.Count == 0)
        {
            StartCoroutine("RunSkill", skillID);
        }
    }

    /// <summary>
    /// Stops movement by feeding a zero stick through Move.
    /// </summary>
    void StopRun()
    {
        Move(Vector2.zero);
    }

    #region Hit Effect
    /// <summary>
    /// Hit reaction. It plays Hit when idle and not in a transition, or cancels the running skill
    /// when it is mid-cast, but never during airborne or knockdown. Then it spawns the skill's hit
    /// effects, plays sounds, and flashes the rim when damage is above 0.
    /// </summary>
    public void HitAni(ObjectData.DamageInfo damageInfo, bool isElement)
    {
        if (this.gameObject.activeSelf == false)
        {
            return;
        }

        if ((animator != null) &&
            (animator.gameObject.activeInHierarchy == true) &&
            (abNormal == null))
        {
            if (isIdleState == true && (animator.IsInTransition(0) == false))
            {
                animator.CrossFade("Hit", 0.0f, 0);
            }
            else if (isCastingSkill == true)
            {
                isCastingSkill = false;
                StopSkill();
                animator.CrossFade("Hit", 0.0f, 0);
            }
        }

        if (damageInfo.skill == null)
        {
            return;
        }

        string bodyEffectPath = string.Empty;
        string hitEffectPath = string.Empty;

        if (string.IsNullOrEmpty(damageInfo.skill.hiteffectPath1) == false)
        {
            bodyEffectPath = "Assets/Design/Fx/Prefabs/Hit_Eff/" + damageInfo.skill.hiteffectPath1 + ".prefab";
        }

        if (string.IsNullOrEmpty(damageInfo.skill.hiteffectPath2) == false)
        {
            hitEffectPath = "Assets/Design/Fx/Prefabs/Hit_Eff/" + damageInfo.skill.hiteffectPath2 + ".prefab";
        }

        bool isGrow = false;
        string attackedEffectPath = string.Empty;

        // An elemental hit replaces the body effect with the element effect and plays the element
        // sound. Other hits play the NPC's hit sound and voice and pick its attacked effect by the
        // skill's attacked_effect value: 1, 2 and 4 pick effects 2, 3 and 4, and any other value
        // picks effect 1.
        if (isElement)
        {
            bodyEffectPath = "Assets/Design/Fx/Prefabs/Hit_Eff/" + damageInfo.skill.elementhiteffectPath + ".prefab";

            if (SoundManager.instance != null)
            {
                SoundManager.instance.RunSound(damageInfo.skill.elementhiteffectSound, _transform.position);
            }
        }
        else
        {
            if ((SoundManager.instance != null) && (objData != null))
            {
                XML_Npc_Table tableNpc = (XML_Npc_Table)TableManager.instance.GetTable<XML_Npc_Table>();
                XML_Npc data = tableNpc.npc.Find(s => s.index == objData.charID);
                if (data != null)
                {
                    SoundManager.instance.RunSound(data.Hit_sound, _transform.position);
                    SoundManager.instance.RunSound(data.Hit_voice, _transform.position);

                    if (damageInfo.skill.attacked_effect == 1)
                    {
                        attackedEffectPath = data.attacked_effect_2;
                    }
                    else if (damageInfo.skill.attacked_effect == 2)
                    {
                        attackedEffectPath = data.attacked_effect_3;
                    }
                    else if (damageInfo.skill.attacked_effect == 4)
                    {
                        attackedEffectPath = data.attacked_effect_4;
                    }
                    else
                    {
                        attackedEffectPath = data.attacked_effect_1;
                    }
                }
            }
        }

        if (charEvent != null)
        {
            Transform hitTr = _HitTr;
            if (hitTr != null)
            {
                hitTr.gameObject.SetActive(true);
            }

            ObjectData attacker = ObjectManager.instance.GetObject(damageInfo.attacker);
            if (attacker != null)
            {
                Vector3 angle = attacker.gameObject.transform.localRotation.eulerAngles;

                if (string.IsNullOrEmpty(bodyEffectPath) == false)
                {
                    // Skill 1067 shows its body effect only on the final share (DamageInfo.count
                    // 1). The effect is placed one unit in front of the hit socket, turned around,
                    // and detached so it stays in the world as the character moves.
                    if (damageInfo.skill.index == 1067)
                    {
                        //Check:BombArrow hidden multihit
                        if (damageInfo.count == 1)
                        {
                            var go = charEvent.CreateEffectObj(bodyEffectPath, true, _HitTr, angle.y);
                            if (go != null)
                            {
                                go.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                                go.transform.localPosition = new Vector3(0, 0, 1);
                                go.transform.parent = null;
                                go.transform.localScale = Vector3.one;
                            }
                        }
                    }
                    else
                    {
                        charEvent.CreateEffectObj(bodyEffectPath, true, _HitTr, angle.y);
                    }
                    
                }

                if (string.IsNullOrEmpty(hitEffectPath) == false)
                {
                    charEvent.CreateEffectObj(hitEffectPath, true, _TopSocketTr, angle.y);
                }

                if (string.IsNullOrEmpty(attackedEffectPath) == false)
                {
                    charEvent.CreateEffectObj("Assets/Design/Fx/Prefabs/Hit_Eff/" + attackedEffectPath + ".prefab", isGrow, _HitTr, angle.y);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(bodyEffectPath) == false)
                {
                    charEvent.CreateEffectObj(bodyEffectPath, isGrow, _HitTr);
                }

                if (string.IsNullOrEmpty(hitEffectPath) == false)
                {
                    charEvent.CreateEffectObj(hitEffectPath, isGrow, _TopSocketTr);
                }

                if (string.IsNullOrEmpty(attackedEffectPath) == false)
                {
                    charEvent.CreateEffectObj("Assets/Design/Fx/Prefabs/Hit_Eff/" + attackedEffectPath + ".prefab", isGrow, _HitTr);
                }
            }
        }

        if (damageInfo.damage > 0)
        {
            StartRimEffect();
        }
    }

    /// <summary>
    /// Starts the hit flash. Fever mode skips it.
    /// </summary>
    public void StartRimEffect()
    {
        StartCoroutine(RunRimEffect());
    }

    /// <summary>
    /// Hit flash lasting 0.25 s. The value is 1 minus tan(sin(pi t/T) times pi/2), capped at 0.99,
    /// so it starts near 0.99, drops to about -1 at a quarter of the time, plunges near the middle
    /// and ends near 0.99. With charEvent the value goes into each rim material's _Hit and is set
    /// back to 0 at the end.
    /// </summary>
    IEnumerator RunRimEffect()
    {
        if (isFeverMode == true)
        {
            yield break;
        }

        if (charEvent != null)
        {
            Color damagedRimColor = Color.grey;

            var it = charEvent.rimEffectList.GetEnumerator();
            float hitTotalTime = 0.25f;
            float hitTime = 0;
            float hitValue = 0f;
            float smoothValue = 0;
            while (hitTime < hitTotalTime)
            {
                hitTime += Time.deltaTime;

                if (hitTime > hitTotalTime)
                {
                    hitTime = hitTotalTime;
                }

                smoothValue = Mathf.Sin(hitTime / hitTotalTime * Mathf.PI);
                hitValue = 1f - Mathf.Tan(smoothValue * Mathf.PI * 0.5f);
                hitValue = Mathf.Min(0.99f, hitValue);

                while (it.MoveNext())
                {
                    it.Current.Key.SetFloat("_Hit", hitValue);
                }
                yield return null;
            }

            it = charEvent.rimEffectList.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Key.SetFloat("_Hit", 0f);
            }
        }
        else
        {
            // Without charEvent, the flash writes _Rim and a grey _RimColor on the skinned
            // materials. At the end it writes back the stored rim values, which the loop over
            // MeshRenderers re-reads from their materials.
            Color damagedRimColor = Color.grey;
            SkinnedMeshRenderer[] skinmeshes = GetComponentsInChildren<SkinnedMeshRenderer>();
            MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();

            float hitTotalTime = 0.25f;
            float hitTime = 0;
            float hitValue = 0f;
            float smoothValue = 0;
            while (hitTime < hitTotalTime)
            {
                hitTime += Time.deltaTime;

                if (hitTime > hitTotalTime)
                {
                    hitTime = hitTotalTime;
                }

                smoothValue = Mathf.Sin(hitTime / hitTotalTime * Mathf.PI);
                hitValue = 1f - Mathf.Tan(smoothValue * Mathf.PI * 0.5f);
                hitValue = Mathf.Min(0.99f, hitValue);

                foreach (SkinnedMeshRenderer skinmesh in skinmeshes)
                {
                    for (int iLoop = 0; iLoop < skinmesh.materials.Length; ++iLoop)
                    {
                        if (skinmesh.materials[iLoop] != null)
                        {
                            if (skinmesh.materials[iLoop].HasProperty("_Rim") == true)
                            {
                                skinmesh.materials[iLoop].SetFloat("_Rim", hitValue);
                                skinmesh.materials[iLoop].SetColor("_RimColor", damagedRimColor);
                            }
                        }
                    }
                }

                foreach (MeshRenderer mesh in meshes)
                {
                    if (mesh == null)
                    {
                        continue;
                    }

                    if (mesh.material.HasProperty("_Rim") == true)
                    {
                        _rimValue = mesh.material.GetFloat("_Rim");
                        _rimColor = mesh.material.GetColor("_RimColor");
                    }
                }

                yield return null;
            }

            foreach (SkinnedMeshRenderer skinmesh in skinmeshes)
            {
                for (int iLoop = 0; iLoop < skinmesh.materials.Length; ++iLoop)
                {
                    if (skinmesh.materials[iLoop] != null)
                    {
                        if (skinmesh.materials[iLoop].HasProperty("_Rim") == true)
                        {
                            skinmesh.materials[iLoop].SetFloat("_Rim", _rimValue);
                            skinmesh.materials[iLoop].SetColor("_RimColor", _rimColor);
                        }
                    }
                }
            }

            foreach (MeshRenderer mesh in meshes)
            {
                if (mesh == null)
                {
                    continue;
                }

                if (mesh.material.HasProperty("_Rim") == true)
                {
                    _rimValue = mesh.material.GetFloat("_Rim");
                    _rimColor = mesh.material.GetColor("_RimColor");
                }
            }
        }
    }

    IEnumerator RunRimEffectAppear()
    {
        yield break;
    }

    /// <summary>
    /// Fades the body out through the shader's _HideValue.
    /// </summary>
    public void StartHide()
    {   
        StartCoroutine("RunHideEffect");
    }

    public void StartShow()
    {
        StartCoroutine("RunShowEffect");
    }

    /// <summary>
    /// Raises _HideValue from 0 to 1 over one second and then pins it at 1. It uses the rim
    /// materials of charEvent when present, otherwise every skinned material.
    /// </summary>
    protected virtual IEnumerator RunHideEffect()
    {
        if (charEvent != null)
        {
            float showTime = 0f;
            float _hideValue = 0f;

            var it = charEvent.rimEffectList.GetEnumerator();

            while (showTime < 1f)
            {
                _hideValue = showTime;

                it = charEvent.rimEffectList.GetEnumerator();
                while (it.MoveNext())
                {
                    it.Current.Value.material.SetFloat("_HideValue", _hideValue);
                }

                showTime += Time.deltaTime;
                yield return null;
            }

            it = charEvent.rimEffectList.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Value.material.SetFloat("_HideValue", 1f);
            }
        }
        else
        {
            float showTime = 0f;

            SkinnedMeshRenderer[] skinmeshes = GetComponentsInChildren<SkinnedMeshRenderer>();

            float _hideValue = 0f;

            while (showTime < 1f)
            {
                _hideValue = showTime;

                foreach (SkinnedMeshRenderer skinmesh in skinmeshes)
                {
                    for (int iLoop = 0; iLoop < skinmesh.materials.Length; ++iLoop)
                    {
                        if (skinmesh.materials[iLoop] != null)
                        {
                            skinmesh.materials[iLoop].SetFloat("_HideValue", _hideValue);
                        }
                    }
                }

                showTime += Time.deltaTime;
                yield return null;
            }

            foreach (SkinnedMeshRenderer skinmesh in skinmeshes)
            {
                for (int iLoop = 0; iLoop < skinmesh.materials.Length; ++iLoop)
                {
                    if (skinmesh.materials[iLoop] != null)
                    {
                        skinmesh.materials[iLoop].SetFloat("_HideValue", 1f);
                    }
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Mirror of RunHideEffect: lowers _HideValue from 1 to 0 over one second and then pins it at
    /// 0.
    /// </summary>
    protected virtual IEnumerator RunShowEffect()
    {
        if (charEvent != null)
        {
            float showTime = 1f;
            float _hideValue = 1f;

            var it = charEvent.rimEffectList.GetEnumerator();

            while (showTime > 0f)
            {
                _hideValue = showTime;

                it = charEvent.rimEffectList.GetEnumerator();
                while (it.MoveNext())
                {
                    it.Current.Value.material.SetFloat("_HideValue", _hideValue);
                }

                showTime -= Time.deltaTime;
                yield return null;
            }

            it = charEvent.rimEffectList.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Value.material.SetFloat("_HideValue", 0f);
            }
        }
        else
        {
            float showTime = 1f;

            SkinnedMeshRenderer[] skinmeshes = GetComponentsInChildren<SkinnedMeshRenderer>();

            float _hideValue = 1f;

            while (showTime > 0f)
            {
                _hideValue = showTime;

                foreach (SkinnedMeshRenderer skinmesh in skinmeshes)
                {
                    for (int iLoop = 0; iLoop < skinmesh.materials.Length; ++iLoop)
                    {
                        if (skinmesh.materials[iLoop] != null)
                        {
                            skinmesh.materials[iLoop].SetFloat("_HideValue", _hideValue);
                        }
                    }
                }

                showTime -= Time.deltaTime;
                yield return null;
            }

            foreach (SkinnedMeshRenderer skinmesh in skinmeshes)
            {
                for (int iLoop = 0; iLoop < skinmesh.materials.Length; ++iLoop)
                {
                    if (skinmesh.materials[iLoop] != null)
                    {
                        skinmesh.materials[iLoop].SetFloat("_HideValue", 0f);
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Waits one frame so the death state is current, then waits until its normalized time reaches
    /// 1, meaning the death motion has played once. Then it fades out and clears _hideEffect.
    /// </summary>
    protected virtual IEnumerator RunHide()
    {
        yield return null;

        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return null;
        }

        yield return StartCoroutine("RunHideEffect");

        _hideEffect = null;

        yield break;
    }


    #endregion

    /// <summary>
    /// Stun time arrives in milliseconds: 1500 stuns for 1.5 s. A new stun replaces a running one
    /// and destroys its effect. It also stops movement and attacks first.
    /// </summary>
    public void Stun(float fTime)
    {
        if (runStunCoroutine != null)
        {
            StopCoroutine(runStunCoroutine);
            Destroy(stunEffect);
            runStunCoroutine = null;
        }
        StopRun();
        StopSkill();

        runStunCoroutine = StartCoroutine("RunStun", (fTime * 0.001f));
    }

    /// <summary>
    /// Plays Stun and attaches the stun effect to the top socket. It counts down, ending early if
    /// the character dies, then destroys the effect, returns to idle and clears runStunCoroutine so
    /// input is accepted again.
    /// </summary>
    protected IEnumerator RunStun(float fTime)
    {
        if (animator != null)
        {
            animator.CrossFade("Stun", 0f);
        }

        float totalTime = fTime;

        string effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/stun_eff.prefab";

        Transform root = null;
        if (TopSocket != null)
        {
            root = TopSocket.transform;
        }

        if (charEvent != null)
        {
            stunEffect = charEvent.CreateEffectObj(effectPath, false, root);

            while (totalTime > 0f)
            {
                totalTime -= Time.deltaTime;
                if ((objData.GState & EntityState.ENTITY_STATE_DEAD) > 0)
                {
                    break;
                }
                yield return null;
            }

            Destroy(stunEffect);
        }

        if (animator != null)
        {
            animator.CrossFade("idle", 0f);
        }

        runStunCoroutine = null;
        yield break;
    }

    /// <summary>
    /// Time in milliseconds. With reset, a running airborne or knockdown is replaced; without it,
    /// the call is ignored while one runs.
    /// </summary>
    public void Airborne(float fTime, bool reset = false)
    {
        if (reset && abNormal != null)
        {
            StopCoroutine(abNormal);
            abNormal = null;
        }

        if (abNormal == null)
        {
            StopRun();

            abNormal = StartCoroutine(RunAirborne(fTime * 0.001f));
        }
    }

    /// <summary>
    /// Standup, or idle when the Animator has no standup state, starts 1.1 s before the given
    /// length. 3000 ms gives 1.9 s in the air.
    /// </summary>
    protected IEnumerator RunAirborne(float fTime)
    {

        if (animator != null)
        {
            animator.CrossFade("airborne", 0f, 0, 0f);
        }

        yield return new WaitForSeconds(fTime - 1.1f);
        int stand = Animator.StringToHash("Base Layer.standup");
        if (animator.HasState(0, stand))
        {
            if (animator != null)
            {
                animator.CrossFade("standup", 0f);
            }
        }
        else
        {
            if (animator != null)
            {
                animator.CrossFade("idle", 0f);
            }
        }
        abNormal = null;

        yield break;
    }

    /// <summary>
    /// Stores the length in seconds for RunKnockDown, which reads the field rather than its own
    /// argument. 2500 ms gives 1.5 s down before standup, since one second is taken off.
    /// </summary>
    public void KnockDown(float fTime)
    {
        if (abNormal == null)
        {
            StopRun();
            knockdownTime = fTime * 0.001f;
            abNormal = StartCoroutine(RunKnockDown(fTime));
        }
    }

    protected IEnumerator RunKnockDown(float fTime)
    {
        if (animator != null)
        {
            animator.CrossFade("knockdown", 0f);
        }

        yield return new WaitForSeconds(knockdownTime - 1f);

        int stand = Animator.StringToHash("Base Layer.standup");
        if (animator.HasState(0, stand))
        {
            if (animator != null)
            {
                animator.CrossFade("standup", 0f);
            }
        }
        else
        {
            if (animator != null)
            {
                animator.CrossFade("idle", 0f);
            }
        }
        abNormal = null;
        yield break;
    }

    /// <summary>
    /// Loads the skill's timed events: hit, pre-hit check, camera shake, sound, zoom and blackout.
    /// Times are scaled by 0.0001 and zoom speed by 0.01. It also resets the event cursors and
    /// clears objData's target list.
    /// </summary>
    private void SetEventTime(XML_Skill skill)
    {
        if (skill == null)
        {
            return;
        }

        string[] hitEvents = skill.motionhittime.Split(',');
        _hitEventTime = null;
        if (hitEvents.Length > 0)
        {
            if (hitEvents[0] != "0")
            {
                _hitEventTime = ChangeStringToFloat(hitEvents);

                _checkHitEventTime = Mathf.Max(0, _hitEventTime[0] - 0.2f);
                _isCheckHit = true;
            }
        }

        // A camera list that is a single 0 means no camera events.
        string[] cameraEvents = skill.motioncameratime.Split(',');
        if (cameraEvents.Length > 0)
        {
            _cameraEventTime = ChangeStringToFloat(cameraEvents);
            if (_cameraEventTime.Length == 1 && _cameraEventTime[0] == 0)
            {
                _cameraEventTime = null;
            }
        }
        else
        {
            _cameraEventTime = null;
        }

        if (string.IsNullOrEmpty(skill.motionsoundtime) == false &&
            string.IsNullOrEmpty(skill.motionsoundnum) == false)
        {
            string[] soundEvents = skill.motionsoundtime.Split(',');
            string[] soundNum = skill.motionsoundnum.Split(',');
            if (soundEvents.Length > 0)
            {
                _soundEventTime = ChangeStringToFloat(soundEvents);
                // Sound ids are parsed alongside the times. CheckHitTime only plays entries that
                // have both a time and an id.
                _soundEventNum = new int[soundNum.Length];

                for (int iLoop = 0; iLoop < soundNum.Length; ++iLoop)
                {
                    _soundEventNum[iLoop] = int.Parse(soundNum[iLoop]);
                }

                if (_soundEventTime.Length == 1 && _soundEventTime[0] == 0)
                {
                    _soundEventTime = null;
                }
            }
            else
            {
                _soundEventTime = null;
                _soundEventNum = null;
            }
        }
        else
        {
            _soundEventTime = null;
            _soundEventNum = null;
        }

        _joomStartTime = skill.motionjoomtime * 0.0001f;
        _joomRate = skill.motionjoomrate * 0.0001f;
        _joomSpeed = skill.motionjoomspeed * 0.01f;
        _joomStayTime = skill.motionjoomstaytime * 0.0001f;
        _blackStartTime = skill.motionblacktime * 0.0001f;
        _blackStayTime = skill.motionblackstaytime * 0.0001f;

        _hitEventCount = 0;
        _cameraEventCount = 0;
        _soundEventCount = 0;

        objData.targetList.Clear();
    }

    /// <summary>
    /// Parses each entry as a float and scales it by 0.0001, so "2500" becomes 0.25.
    /// </summary>
    private float[] ChangeStringToFloat(string[] events)
    {
        float[] values = new float[events.Length];

        for (int iLoop = 0; iLoop < events.Length; ++iLoop)
        {
            values[iLoop] = float.Parse(events[iLoop]) * 0.0001f;
        }

        return values;
    }

    public bool isMoveTarget
    {
        get
        {
            return runningAutoMove;
        }
    }

    /// <summary>
    /// Stops an auto walk and, if the quest manager's running task is this character's task,
    /// releases it there.
    /// </summary>
    public void StopMoveTarget()
    {
        if (runningAutoMove == true)
        {
            StopCoroutine("MoveToTarget");
            runningAutoMove = false;

            if (MonoSingleton<QuestManager>.instance.runningPlayerTask == runQuestTask)
            {
                MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
            }
        }
    }

    /// <summary>
    /// Walks to a gather item. On another map it heads for one of two fixed coordinates, depending
    /// on whether the current map id is 1, marked not final. On this map it asks CollectItemManager
    /// for the item's position and returns without moving when the item number is -1. It returns
    /// that item number, or -1 when no manager exists.
    /// </summary>
    public int MoveItem(int itemID, int mapID)
    {
        int itemNum = -1;

        StopMoveTarget();

        moveInfo info = moveInfo.CreateInstance<moveInfo>();
        info.mapID = mapID;
        info.itemID = itemID;

        //2015-12-23 Add:유료던전은 다른맵을 이동한 경우 
        if (playerData.nMapID != info.mapID)
        {
            if (playerData.nMapID == 1)
            {
                info.pos = new Vector3(80, 10.38f, 20.0f);
            }
            else
            {
                info.pos = new Vector3(126.15f, 15.206f, 107.62f);
            }
            info.isFinish = false;
        }
        else
        {
            if (MonoSingleton<CollectItemManager>.isInstance != null)
            {
                info.pos = MonoSingleton<CollectItemManager>.instance.getItemPos(out itemNum, itemID);
                if (itemNum == -1)
                {
                    return itemNum;
                }
            }
        }

        StartCoroutine("MoveToTarget", info);

        return itemNum;
    }

    /// <summary>
    /// These three build a quest task and queue it in QuestManager instead of moving directly.
    /// </summary>
    public void MoveNpcTask(int npcNum, int mapID)
    {
        var task = QuestManager.QuestTaskBase.CreateTask(new XML_Quest2_Task_Info {
                                                                                    map_id = mapID,
                                                                                    task_type = E_TASK_TYPE2.npc_talk,
                                                                                    npc = npcNum});
        QuestManager.instance.AddTask(task);
    }

    public void MovePosTask(Vector3 pos, int mapID)
    {
        var task = QuestManager.QuestTaskBase.CreateTask(new XML_Quest2_Task_Info {
                                                                                    map_id = mapID,
                                                                                    task_type = E_TASK_TYPE2.pc_movepos,
                                                                                    pos_x = pos.x,
                                                                                    pos_y = pos.y,
                                                                                    pos_z = pos.z });
        QuestManager.instance.AddTask(task);
    }

    public void MoveMapTask(int mapID)
    {
        var task = QuestManager.QuestTaskBase.CreateTask(new XML_Quest2_Task_Info {
                                                                                    map_id = mapID,
                                                                                    task_type = E_TASK_TYPE2.pc_movement });
        QuestManager.instance.AddTask(task);
    }

    /// <summary>
    /// Walks to an NPC. A mapID of -1 takes the NPC's map from the NPC table. Another map sends the
    /// character to the portal that leads there, marked not final. It returns false, having already
    /// stopped any previous walk, when no portal or spawn position is found.
    /// </summary>
    public bool MoveNPC(int npcNum, int mapID = -1, int areaNum = 0)
    {
        StopMoveTarget();

        XML_Npc_Table tableNpc = (XML_Npc_Table)TableManager.instance.GetTable<XML_Npc_Table>();
        XML_Npc data = tableNpc.npc.Find(s => s.index == npcNum);

        moveInfo info = moveInfo.CreateInstance<moveInfo>();
        if (mapID == -1)
        {
            if (data != null)
            {
                info.mapID = data.map_id;
            }
        }
        else
        {
            info.mapID = mapID;
        }

        info.charID = npcNum;

        if (playerData.nMapID != info.mapID)
        {
            if (GetTeleportPos(info.mapID, out info.pos) == false)
            {
                return false;
            }
            info.isFinish = false;
        }
        else
        {
            if (GetNpcPos(info.mapID, info.charID, out info.pos, areaNum) == false)
            {
                Debug.Log("Find not NPC:" + info.charID.ToString());
                return false;
            }
        }


        StartCoroutine("MoveToTarget", info);
        return true;
    }

    /// <summary>
    /// Depth-first search of the portal table, used to check that endMap can be reached from
    /// nextMap. It never steps straight back to the map it came from, and searches each map once.
    /// </summary>
    bool FindMap(int currMap, int nextMap, int endMap, HashSet<int> visited = null)
    {
        if (nextMap == endMap)
        {
            return true;
        }

        if (visited == null)
        {
            visited = new HashSet<int>();
        }
        // The visited set stops the search from looping through cycles of portals, even ones
        // longer than a single step back.
        if (!visited.Add(nextMap))
        {
            return false;
        }

        XML_Portal_Table table = (XML_Portal_Table)TableManager.instance.GetTable<XML_Portal_Table>();
        XML_Portal data = table.portal.Find(s => s.map == nextMap);

        if (data == null)
        {
            return false;
        }

        // Only the first portal_info entry of a map is searched. For maps 1 to 2 to 3, FindMap(1,
        // 2, 3) skips the portal back to 1, follows the one to 3, and returns true.
        for (int iLoop = 0; iLoop < data.portal_info[0].portal_data.Count; ++iLoop)
        {
            if (currMap != data.portal_info[0].portal_data[iLoop].map)
            {
                if (FindMap(data.map, data.portal_info[0].portal_data[iLoop].map, endMap, visited))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Finds the portal of the current map that leads to mapID, directly or through other maps,
    /// and gives its position at the character's height. It returns false when no portal of this
    /// map reaches mapID.
    /// </summary>
    public bool GetTeleportPos(int mapID, out Vector3 pos)
    {
        pos = Vector3.zero;

        XML_Portal_Table table = (XML_Portal_Table)TableManager.instance.GetTable<XML_Portal_Table>();
        XML_Portal data = table.portal.Find(s => s.map == playerData.nMapID);

        if (data == null)
        {
            return false;
        }

        // The first portal in table order that reaches mapID is used, not necessarily the one with
        // the fewest hops.
        for (int iLoop = 0; iLoop < data.portal_info[0].portal_data.Count; ++iLoop)
        {
            var portalData = data.portal_info[0].portal_data[iLoop];
            if (FindMap(data.map, portalData.map, mapID))
            {
                pos = new Vector3(portalData.pos_x, _transform.position.y, portalData.pos_z);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Finds where an NPC stands on mapID from its respawn area: the centre of the rectangle or
    /// circle, scaled by 0.1 into world units, at the character's height. areaNum 0 takes the
    /// NPC's first area, another value the area with that number. It returns false when the map
    /// has no such NPC.
    /// </summary>
    public bool GetNpcPos(int mapID, int npcID, out Vector3 pos, int areaNum = 0)
    {
        pos = Vector3.zero;

        XML_Respawn_Table respawnTable = (XML_Respawn_Table)TableManager.instance.GetTable<XML_Respawn_Table>();
        var mapData = respawnTable.respawn.Find(s => s.map == mapID);

        if (mapData == null)
        {
            return false;
        }

        var respNpc = mapData.resp.Find(s => s.npc == npcID && (areaNum == 0 || s.area_num == areaNum));

        if (respNpc == null)
        {
            return false;
        }

        pos.y = _transform.position.y;
        if (respNpc.resp_type == "respt_rectangle")
        {
            // A rectangle with left 100, right 300, bottom 50 and top 150 gives x (100+100)*0.1 =
            // 20 and z (50+50)*0.1 = 10.
            pos.x = (respNpc.left + ((respNpc.right - respNpc.left) / 2)) * 0.1f;
            pos.z = (respNpc.bottom + ((respNpc.top - respNpc.bottom) / 2)) * 0.1f;
        }
        else if (respNpc.resp_type == "respt_circle")
        {
            pos.x = respNpc.circle_pos_x * 0.1f;
            pos.z = respNpc.circle_pos_y * 0.1f;
        }

        return true;
    }

    /// <summary>
    /// Walks to a point. On another map the character heads for the connecting portal instead. If
    /// none is found, the position stays zero and MoveToTarget ends without moving.
    /// </summary>
    public void MoveToPos(Vector3 targetPos, int mapID)
    {
        StopMoveTarget();

        moveInfo info = moveInfo.CreateInstance<moveInfo>();
        info.mapID = mapID;
        if (playerData.nMapID != info.mapID)
        {
            GetTeleportPos(mapID, out info.pos);
            info.isFinish = false;
        }
        else
        {
            info.isFinish = true;
            info.pos = targetPos;
        }

        StartCoroutine("MoveToTarget", info);
    }

    public void StartMoveToTarget(CharAnimator.moveInfo info)
    {
        StopMoveTarget();

        StartCoroutine("MoveToTarget", info);
    }

    /// <summary>
    /// Teleporting is refused only while an auto walk is on its final leg.
    /// </summary>
    public bool IsPossibleTeleport
    {
        get
        {
            if (runningAutoMove == true)
            {
                if (_isLastPos == true)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Walks until within 2 units of info.pos. It pauses while stunned, transformed or attacking.
    /// Only characters without an NPC network mover are moved here; a zero target position ends the
    /// walk at once.
    /// </summary>
    public IEnumerator MoveToTarget(moveInfo info)
    {
        if (objData == null)
        {
            yield break;
        }

        runningAutoMove = true;
        IsArriveAtTarget = false;

        Vector3 targetPos = info.pos;

        while (targetPos != Vector3.zero &&
            Vector3.Distance(targetPos, _transform.position) > 2f)
        {
            if (((objData.buff_state & BuffType.Stun) > 0) ||
                ((objData.buff_state & BuffType.Debuff_Transform) > 0))
            {
                yield return null;
                continue;
            }
            else if (runningAttckList.Count > 0)
            {
                yield return null;
                continue;
            }

            _isMove = true;
            animator.SetBool("IsMove", _isMove);

            if (info.isFinish == true)
            {
                _isLastPos = true;
            }
            else
            {
                _isLastPos = false;
            }

            // Each frame the path is recomputed from the current position to the snapped goal, and
            // the character advances along its corners by one frame's distance.
            if (networkObject == null)
            {
                pathList.Clear();
                NavMeshPath path = new NavMeshPath();

                NavMeshQueryFilter filter = new NavMeshQueryFilter();
                filter.areaMask = NavMesh.AllAreas;
                filter.agentTypeID = NavMesh.GetSettingsByIndex(0).agentTypeID;

                NavMeshHit hit;
                hit = new NavMeshHit();
                if (NavMesh.SamplePosition(targetPos, out hit, 2.0f, NavMesh.AllAreas))
                {
                    targetPos = hit.position;
                }
                if (NavMesh.CalculatePath(_transform.position, targetPos, NavMesh.AllAreas, path))
                {
                    if (path.corners.Length > 1)
                    {
                        for (int iLoop = 0; iLoop < (path.corners.Length - 1); ++iLoop)
                        {
                            pathList.Add(path.corners[iLoop]);
                        }

                        if (path.status != NavMeshPathStatus.PathInvalid)
                        {
                            Vector3 pts = path.corners[0];
                            // Spends this frame's distance along the corners. With 0.12 to spend
                            // and a first leg of 0.1, the first Lerp clamps to the second corner
                            // and 0.02 remains for the next leg. On a next leg of 4 units that
                            // lands 0.5% along it, then the loop stops.
                            float remainDist = objData.runSpeed * objData.moveSpeed * Time.deltaTime;
                            float segDist = 0;
                            Vector3 dir = (path.corners[1] - path.corners[0]).normalized;
                            if (remainDist > 0)
                            {
                                for (int iLoop = 0; iLoop < path.corners.Length - 1; ++iLoop)
                                {
                                    segDist = (path.corners[iLoop + 1] - path.corners[iLoop]).magnitude;
                                    if (segDist == 0)
                                    {
                                        continue;
                                    }
                                    pts = Vector3.Lerp(path.corners[iLoop], path.corners[iLoop + 1], remainDist / segDist);
                                    dir = (path.corners[iLoop + 1] - path.corners[iLoop]).normalized;
                                    if (segDist > remainDist)
                                    {
                                        break;
                                    }
                                    remainDist -= segDist;

                                }
                            }
                            _transform.position = pts;

                            dir = new Vector3(dir.x, 0, dir.z);

                            if (dir != Vector3.zero)
                            {
                                // Turns toward the current leg at up to 360 degrees per second, on
                                // the horizontal plane only.
                                _transform.rotation = Quaternion.RotateTowards(_transform.rotation, Quaternion.LookRotation(dir.normalized), 360 * Time.deltaTime);
                            }
                        }
                    }
                }
            }
            yield return null;
        }

        // Only a final leg counts as arrival. A portal leg just ends the walk.
        if (info.isFinish == true)
        {
            IsArriveAtTarget = true;
        }

        runningAutoMove = false;
        yield break;
    }

    /// <summary>
    /// Rush and back step run as named coroutines, so EndRush and EndBackStep can stop them early.
    /// </summary>
    public void RunRush(float rushTime)
    {
        _rushCoroutine = StartCoroutine("RunningRush", rushTime);
    }

    public void RunBackStep(float rushTime, float dist)
    {
        backStepDist = dist;
        _backStepCoroutine = StartCoroutine("RunningBackStep", rushTime);
    }

    public void EndRush()
    {
        if (_rushCoroutine != null)
        {
            StopCoroutine("RunningRush");
            _rushCoroutine = null;
        }
    }

    public void EndBackStep()
    {
        if (_backStepCoroutine != null)
        {
            StopCoroutine("RunningBackStep");
            _backStepCoroutine = null;
        }
    }

    /// <summary>
    /// Slides straight back by backStepDist, clipped at the NavMesh edge. The Lerp factor
    /// playTime/rushTime falls from 1 to 0, so with rushTime 0.4, after 0.1 s the character is a
    /// quarter of the way.
    /// </summary>
    private IEnumerator RunningBackStep(float rushTime)
    {
        float playTime = rushTime;
        Vector3 endPos = Vector3.zero;
        Vector3 startPos = _transform.position;

        endPos = _transform.position + (-_transform.forward * backStepDist);

        NavMeshHit hit;
        if (NavMesh.Raycast(_transform.position, endPos, out hit, NavMesh.AllAreas))
        {
            endPos = hit.position;
        }

        while (playTime > 0f)
        {
            MovePos(Vector3.Lerp(endPos, startPos, playTime / rushTime));
            playTime -= Time.deltaTime;
            yield return null;
        }

        MovePos(endPos);
        _backStepCoroutine = null;
        yield break;
    }

    /// <summary>
    /// Slides toward the target over rushTime, using orgPos when the target has no game object. The
    /// character first snaps onto the NavMesh. A clear line stops it 0.5 units short of the target,
    /// the two 0.25 sizes added. A blocked line stops it at the NavMesh edge.
    /// </summary>
    private IEnumerator RunningRush(float rushTime)
    {
        float playTime = rushTime;
        if (_targetData == null)
        {
            _rushCoroutine = null;
            yield break;
        }

        Vector3 endPos = Vector3.zero;

        MovePos(_transform.position);
        Vector3 startPos = _transform.position;

        float ownTrunkSize = 0.25f;
        float targetTrunkSize = 0.25f;
        if (_targetData.gameObject == null)
        {
            endPos = _targetData.orgPos.pos;
        }
        else
        {
            endPos = _targetData.gameObject.transform.position;
        }

        NavMeshHit hit;
        if (NavMesh.Raycast(_transform.position, endPos, out hit, NavMesh.AllAreas))
        {
            endPos = hit.position;
        }
        else
        {
            endPos += (_transform.position - endPos).normalized * (targetTrunkSize + ownTrunkSize);
        }

        while (playTime > 0f)
        {
            MovePos(Vector3.Lerp(endPos, startPos, playTime / rushTime));
            playTime -= Time.deltaTime;
            yield return null;
        }

        MovePos(endPos);
        _rushCoroutine = null;
        yield break;
    }

    /// <summary>
    /// Puts each collected material back to the colour stored in Awake.
    /// </summary>
    public void ResetColor()
    {
        foreach (Material item in materials)
        {
            Color orgColor;
            if (colorByMaterial.TryGetValue(item, out orgColor) == true)
            {
                item.color = orgColor;
            }
        }
    }

    public Coroutine RunChangeColor_Red()
    {
        return StartCoroutine("RunningChangeColor_Red");
    }

    public void StopChangeColor_Red()
    {
        StopCoroutine("RunningChangeColor_Red");
        ResetColor();
    }

    /// <summary>
    /// Pulses all collected materials toward red until stopped. Time runs at double speed through
    /// PingPong, so the colour is fully red every half second and back to the original every
    /// second. StopChangeColor_Red restores the colours.
    /// </summary>
    private IEnumerator RunningChangeColor_Red()
    {
        float runningTime = 0f;

        float t = 0f;

        var iter = materials.GetEnumerator();

        while (true)
        {
            runningTime += Time.deltaTime * 2f;
            t = Mathf.PingPong(runningTime, 1);

            iter = materials.GetEnumerator();
            while (iter.MoveNext())
            {
                Color orgColor;
                if (colorByMaterial.TryGetValue(iter.Current, out orgColor) == true)
                {
                    iter.Current.SetColor("_Color", Color.Lerp(orgColor, Color.red, t));
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Places a player-controlled character 2 units from its target, on the side where it already
    /// stands, snapped to the NavMesh within 1 unit.
    /// </summary>
    public void TeleportTarget(float dist)
    {
        if (networkObjectPC != null && _targetData != null)
        {
            Vector3 diff = (_transform.position - _targetData.gameObject.transform.position).normalized;
            diff.y = 0;
            diff.Normalize();

            NavMeshHit hit;
            if (NavMesh.SamplePosition(_targetData.gameObject.transform.position + (diff * 2f), out hit, 1.0f, NavMesh.AllAreas))
            {
                _transform.position = hit.position;
            }
        }
    }

    public void setTargetPos()
    {
        if (_targetData == null)
            return;

        if (_targetData.gameObject == null)
            return;

        targetPos = _targetData.gameObject.transform.position;
    }

    /// <summary>
    /// Like the ResetSkill call in RunSkill: flushes pending results of this skill and marks it
    /// running without playing a motion.
    /// </summary>
    public void ResetSkillEffect(int skillIndex)
    {
        XML_Skill_Table skillTable = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        XML_Skill skillData = skillTable.skill.Find(s => s.index == skillIndex);

        if (skillData != null)
        {
            skillEffect.ResetSkill(skillData, objData.nOID);
        }
    }

    /// <summary>
    /// Hit request from a motion event. In single mode the hit resolves locally. Online, the local
    /// player briefly points the server at the target stored for this skill, sends the skill
    /// execute packet, restores the previous target, and then runs the local hit. Non-networked
    /// characters without PlayerData resolve locally.
    /// </summary>
    public void SendHitCheck(int skillIndex)
    {
        if ((Network_Send.Instance.singleMode == true) ||
            (ObjectManager.instance.isSingleMode == true))
        {
            CharEvents charEvents = gameObject.GetComponentInChildren<CharEvents>();
            if (charEvents != null)
            {
                charEvents.RunHitSingleMode(skillIndex);
            }
        }
        else
        {
            CharEvents charEvents = gameObject.GetComponentInChildren<CharEvents>();
            if (playerData != null)
            {
                if (ObjectManager.instance.playerData != null)
                {

                    if (ObjectManager.instance.playerData == playerData)
                    {
                        int myOID = Network_Send.Instance.preTargetOID;
                        int mySkillOID = 0;

                        if (skillTarget.TryGetValue(skillIndex, out mySkillOID) == true)
                        {
                            Network_Send.Instance.C2G_Target_Packet(1, mySkillOID);
                        }

                        Network_Send.Instance.C2G_Sp_Execute_Packet(skillIndex);

                        Network_Send.Instance.C2G_Target_Packet(1, myOID);

                        if (charEvents != null)
                        {
                            charEvents.RunHitSingleMode(skillIndex);
                        }
                    }
                }
            }
            else
            {
                if ((objData.isNetworkObject == false) &&
                    (charEvents != null))
                {
                    charEvents.RunHitSingleMode(skillIndex);
                }
            }
        }
    }

    /// <summary>
    /// Forwards to skillEffect.ApplyHit.
    /// </summary>
    public bool ApplyHit(int count, int totalCount, bool isSingle = false, int skill = 0)
    {
        return skillEffect.ApplyHit(count, totalCount, isSingle,skill);
    }



    #region Quest Run

    #region Property
    /// <summary>
    /// Quest flow driven by this character. Only one of quest run, accept and complete runs at a
    /// time, because each start calls StopQuest first. A task may run beside them.
    /// </summary>
    private QuestManager.QuestData _runQuest = null;
    public QuestManager.QuestData runQuest
    {
        get
        {
            return _runQuest;
        }
        set
        {
            _runQuest = value;
        }
    }

    private QuestManager.QuestTaskBase _runQuestTask = null;
    public QuestManager.QuestTaskBase runQuestTask
    {
        get
        {
            return _runQuestTask;
        }
        set
        {
            _runQuestTask = value;
        }
    }

    private QuestManager.QuestData runQuestAccept = null;
    private QuestManager.QuestData runQuestComplete = null;
    #endregion

    #region Common Function

    /// <summary>
    /// Stops every kind of quest coroutine that is running, telling the task to stop and clearing
    /// QuestManager's started quest.
    /// </summary>
    public void StopQuest()
    {
        if (runQuestTask != null)
        {
            runQuestTask.StopTask();
            StopCoroutine("RunTaskCoroutine");
            runQuestTask = null;
        }

        if (runQuest != null)
        {
            QuestManager.instance.startQuest = null;
            StopCoroutine("RunQuestCoroutine");
            runQuest = null;
        }

        if (runQuestAccept != null)
        {
            StopCoroutine("RunQuestAcceptCoroutine");
            runQuestAccept = null;
        }

        if (runQuestComplete != null)
        {
            StopCoroutine("RunQuestCompleteCoroutine");
            runQuestComplete = null;
        }
    }

    #endregion

    #region Quest Run
    public void RunningQuest(QuestManager.QuestData quest)
    {
        StopQuest();

        runQuest = quest;
        StartCoroutine("RunQuestCoroutine", quest);
    }

    /// <summary>
    /// Relays the quest's own enumerator step by step so the waits it yields still work, then
    /// clears the running quest.
    /// </summary>
    private IEnumerator RunQuestCoroutine(QuestManager.QuestData quest)
    {
        var iter = quest.RunQuest();
        while (iter.MoveNext())
        {
            yield return iter.Current;
        }

        runQuest = null;
        QuestManager.instance.startQuest = null;

        yield break;
    }
    #endregion

    #region Quest Task
    /// <summary>
    /// Replaces only the running task, leaving a quest, accept or complete flow running.
    /// </summary>
    public void RunningQuestTask(QuestManager.QuestTaskBase task)
    {
        if (runQuestTask != null)
        {
            runQuestTask.StopTask();
            StopCoroutine("RunTaskCoroutine");
            runQuestTask = null;
        }

        runQuestTask = task;
        task.OnStart();
        StartCoroutine("RunTaskCoroutine", task);
    }

    private IEnumerator RunTaskCoroutine(QuestManager.QuestTaskBase task)
    {
        var iter = task.RunTask();
        while (iter.MoveNext())
        {
            yield return iter.Current;
        }

        runQuestTask = null;

        yield break;
    }
    #endregion

    #region Quest Accept
    public void RunningQuestAccept(QuestManager.QuestData quest)
    {
        StopQuest();

        runQuestAccept = quest;
        StartCoroutine("RunQuestAcceptCoroutine", quest);
    }

    /// <summary>
    /// After the accept flow, the first connection shows an event popup under the game menu once
    /// and then clears the first-connect flag.
    /// </summary>
    private IEnumerator RunQuestAcceptCoroutine(QuestManager.QuestData quest)
    {
        var iter = quest.RunAccept();
        while (iter.MoveNext())
        {
            yield return iter.Current;
        }

        runQuestAccept = null;

        if (StarGateManager.instance.isFirstConnect == true)
        {
            if (UIGameMenu.instance != null)
            {
                GameObject goPopup = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIOpenEvent_Pakage") as GameObject;
                goPopup = Instantiate(goPopup) as GameObject;
                goPopup.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
                goPopup.transform.localScale = new Vector3(0.9f, 0.9f, 0);
                goPopup.transform.localPosition = Vector3.zero;
                StarGateManager.instance.isFirstConnect = false;
            }
        }

        yield break;
    }
    #endregion

    #region Quest Complete
    public void RunningQuestComplete(QuestManager.QuestData quest)
    {
        StopQuest();

        runQuestComplete = quest;
        StartCoroutine("RunQuestCompleteCoroutine", quest);
    }

    private IEnumerator RunQuestCompleteCoroutine(QuestManager.QuestData quest)
    {
        var iter = quest.RunComplete();
        while (iter.MoveNext())
        {
            yield return iter.Current;
        }

        runQuestComplete = null;

        yield break;
    }
    #endregion

    #endregion

    /// <summary>
    /// Sets the auto flag directly, without the target reset done by isActiveAuto. Turning it on
    /// records the leash centre, and the UI indicator follows the flag.
    /// </summary>
    public void SetAutoAttack(bool active)
    {
        _isActiveAuto = active;
        if (active)
        {
            _autoStartPos = _transform.position;
        }

        if (UIGame.instance != null)
        {
            UIGame.instance.autoOn.SetActive(active);
        }
    }


    /// <summary>
    /// Begins gathering: attacks stop, the item index is remembered, the local player tells the
    /// server the gather has started, and the collect motion plays.
    /// </summary>
    public void CollectItem(int itemIndex)
    {
        StopSkill();
        _collectItem = itemIndex;

        if (playerData == ObjectManager.instance.playerData)
        {
            Network_Send.Instance.C2G_PcMove_Stop_Packet(_transform.position, _transform.eulerAngles.y, MOVE_FLAG.MF_COLLECT_START);
        }

        if (animator != null && animator.gameObject.activeInHierarchy == true)
        {
            animator.Play("collect");
        }
    }

    /// <summary>
    /// Ends gathering. A remembered item is hidden and credited to quests by its item number;
    /// otherwise QuestManager's generic finish runs.
    /// </summary>
    public void CollectComplete()
    {
        if (playerData == ObjectManager.instance.playerData)
        {
            Network_Send.Instance.C2G_PcMove_Stop_Packet(_transform.position, _transform.eulerAngles.y, MOVE_FLAG.MF_COLLECT_END);
        }

        if (animator != null && animator.gameObject.activeInHierarchy == true)
        {
            animator.CrossFade("idle", 0.1f);
        }

        if (_collectItem >= 0)
        {
            MonoSingleton<CollectItemManager>.instance.arrItems[_collectItem].SetActive(false);
            MonoSingleton<QuestManager>.instance.itemCollect(MonoSingleton<CollectItemManager>.instance.arrItemInfo[_collectItem].itemNum);
        }
        else
        {
            MonoSingleton<QuestManager>.instance.collectFinish();
        }
    }

    /// <summary>
    /// Stops quest flow and attacks, and writes the stored rim values back onto every skinned
    /// material so a hit flash cut short does not stay visible.
    /// </summary>
    public void OnDisable()
    {
        StopQuest();

        StopSkill();

        //2015-12-05 Add:Reset rimvalue
        SkinnedMeshRenderer[] skinnedMeshRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer != null && skinnedMeshRenderer.Length > 0)
        {
            foreach (SkinnedMeshRenderer item in skinnedMeshRenderer)
            {
                if (item.material.HasProperty("_Rim") == true)
                {
                    item.material.SetFloat("_Rim", _rimValue);
                    item.material.SetColor("_RimColor", _rimColor);
                }
            }
        }
    }

    public void OnDestroy()
    {
        StopQuest();

        StopSkill();

        StopAllCoroutines();
    }



    #region Buff Effect
    private GameObject _TopSocket;

    /// <summary>
    /// Looks up "TopSocket" under the animator and caches it. While it is not found, this object is
    /// returned and the lookup is tried again on the next read.
    /// </summary>
    public GameObject TopSocket
    {
        get
        {
            if (_TopSocket == null)
            {
                Transform tf = null;
                if (animator != null)
                {
                    tf = CommonUtil.FindChild(animator.transform, "TopSocket");
                }
                if (tf != null)
                {
                    _TopSocket = tf.gameObject;
                }
                else
                {
                    return gameObject;
                }
            }
            return _TopSocket;
        }
    }

    /// <summary>
    /// Called on death: clears buffs and hides the top socket. Revival shows the socket again.
    /// </summary>
    public void EffectClear()
    {
        objData.ClearBuff();

        if (TopSocket != null)
        {
            TopSocket.SetActive(false);
        }
    }


    /// <summary>
    /// The transform debuff swaps in a fixed guardian prefab. Without the guardian buff the player
    /// model comes back; otherwise the guardian form is applied.
    /// </summary>
    public void StartChangeDebuff()
    {
        if ((objData.buff_state & BuffType.Debuff_Transform) > 0)
        {
            StartCoroutine("RunChangeGuardian", "Assets/Design/Char/Guardian/Prefabs/Guardian_Goat");
        }
        else if ((objData.buff_state & BuffType.Guardian) == 0)
        {
            StartCoroutine("RunChangePlayer");
        }
        else
        {
            StartChangeGuardian();
        }
    }

    public void StartChangeGuardian()
    {
        if ((objData.buff_state & BuffType.Guardian) > 0)
        {
            XML_Guardian_Table guardianTable = (XML_Guardian_Table)TableManager.instance.GetTable<XML_Guardian_Table>();
            XML_Guardian guardianData = guardianTable.guardian.Find(s => s.index == playerData.guardian_Index);

            StartCoroutine("RunChangeGuardian", guardianData.path);
        }
        else if ((objData.buff_state & BuffType.Debuff_Transform) == 0)
        {
            StartCoroutine("RunChangePlayer");
        }
    }

    /// <summary>
    /// Swaps the body for a guardian or debuff model a frame later. It stops attacks, stops the
    /// guardian's AI and spawns transform effects detached from it and the player, destroys the
    /// guardian object and rebuilds the model from path. Stopping auto attack here lets Update
    /// restart it next frame with a fresh start point.
    /// </summary>
    IEnumerator RunChangeGuardian(string path)
    {
        yield return null;

        if (playerData == null)
        {
            yield break;
        }

        StopSkill();

        GameObject effectObj = null;
        if (playerData.guardianObject != null)
        {
            GuardianAI ai = playerData.guardianObject.GetComponent<GuardianAI>();
            if (ai != null)
            {
                yield return null;
                ai.StopAttckMotion();
                ai.enabled = false;

                if (charEvent != null)
                {
                    effectObj = charEvent.CreateEffectObj("Assets/Design/Fx/Prefabs/Scene_Fx/Transform_Eff.prefab", false, ai.transform);
                    effectObj.transform.parent = null;
                }
            }
        }

        if (charEvent != null)
        {
            effectObj = charEvent.CreateEffectObj("Assets/Design/Fx/Prefabs/Scene_Fx/Transform_Eff02.prefab", false, _transform);
            effectObj.transform.parent = null;
        }

        if (playerData.guardianObject != null)
        {
            Destroy(playerData.guardianObject);
        }

        objData.MakeModel(path, true);

        if (runAutoAttack != null)
        {
            StopCoroutine("RunAutoAttack");
            runAutoAttack = null;
        }
    }

    /// <summary>
    /// Restores the player's own body: spawns the transform effect, rebuilds the model from
    /// bodyFilePath, summons the guardian again when one is assigned, and stops auto attack for
    /// Update to restart.
    /// </summary>
    IEnumerator RunChangePlayer()
    {
        yield return null;

        if (playerData == null || animator == null)
        {
            yield break;
        }

        StopSkill();


        GameObject effectObj = charEvent.CreateEffectObj("Assets/Design/Fx/Prefabs/Scene_Fx/Transform_Eff.prefab", false, _transform);
        effectObj.transform.parent = null;


        objData.MakeModel(objData.bodyFilePath, false);

        if (playerData.guardian_Index != 0)
        {
            playerData.MakeGuardian();
        }

        if (runAutoAttack != null)
        {
            StopCoroutine("RunAutoAttack");
            runAutoAttack = null;
        }
    }

    public void StartChange(string path)
    {
        StartCoroutine("StartChangeModel", path);
    }

    public void FinishChange()
    {
        StartCoroutine("FinishChangeModel");
    }

    private IEnumerator StartChangeModel(string path)
    {
        objData.LoadingStart(path);
        yield break;
    }

    private IEnumerator FinishChangeModel()
    {
        yield break;
    }
    #endregion

    public void MakeGuardianSummonEffect()
    {
        GuardianAI ai = playerData.guardianObject.GetComponent<GuardianAI>();
        if (ai != null)
        {
            ai.MakeGuardianSummonEffect();
        }
    }

    /// <summary>
    /// Attaches an effect loaded from path plus ".prefab". socketType 0 parents it to this object,
    /// 1 to the hit socket, and any other value to the top socket, and its local transform is reset
    /// afterwards.
    /// </summary>
    public void MakeEffect(string path, byte socketType = 0)
    {
        GameObject go = MonoSingleton<ResourceManager>.instance.LoadEffect(path + ".prefab") as GameObject;

        if (go != null)
        {
            go = Instantiate(go) as GameObject;
            if (socketType == 0)
            {
                go.transform.parent = transform;
            }
            else if (socketType == 1)
            {
                go.transform.parent = _HitTr;
            }
            else
            {
                go.transform.parent = _TopSocketTr;
            }

            CommonUtil.InitTransform(go.transform);
        }
    }

    /// <summary>
    /// Starts fever once: a 60 s afterimage that lasts until FinishFeverMode raises the flag
    /// RunFeverMode waits on.
    /// </summary>
    public void StartFeverMode()
    {
        if (runningFeverMode == null)
        {
            finishFeverMode = false;
            runningFeverMode = StartCoroutine("RunFeverMode", 60f);
        }
    }

    public void FinishFeverMode()
    {
        if (runningFeverMode != null)
        {
            finishFeverMode = true;
        }
    }

    /// <summary>
    /// Entering a SafeZone layer trigger marks the safe zone. For the local player it also tints
    /// the map name and switches auto off.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "SafeZone")
        {
            if (objData.nOID == ObjectManager.instance.playerObject.nOID)
            {
                UIGame.instance.mapName.color = new Color32((byte)175, (byte)255, (byte)247, (byte)255);
                UIGame.instance.SetAutoBtn(false);
            }
            isSafeZone = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "SafeZone")
        {
            if (ObjectManager.instance.playerObject != null && objData.nOID == ObjectManager.instance.playerObject.nOID)
            {
                UIGame.instance.mapName.color = new Color32((byte)255, (byte)59, (byte)59, (byte)255);
            }
            isSafeZone = false;
        }
    }

    /// <summary>
    /// Walk back to the auto-attack start point: attacks and targets are dropped, a warning is
    /// shown and a move task is queued. It waits until arrival or until no auto walk is running,
    /// then stops the walk and turns the auto button back on.
    /// </summary>
    IEnumerator AutoAttackCombackStartPos(Vector3 autoStartPos)
    {
        StopSkill();
        _targetData = null;
        counterTargetData = null;
        ChatManager.instance.WarnningSystemMsg(ChatManager.MSG_ID.MSG_20063);

        MovePosTask(autoStartPos, playerData.nMapID);

        while (IsArriveAtTarget == false)
        {
            if (runningAutoMove == false)
                break;

            yield return null;
        }
        StopMoveTarget();

        if (UIGame.instance != null)
        {
            UIGame.instance.SetAutoBtn(true);
        }
    }
    #endregion
}

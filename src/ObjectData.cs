/*
 * Holds the client-side state of one world object (player, NPC, monster or plain object): its IDs,
 * movement speeds, status, state bits and buffs, plus the Unity GameObject and model that show it.
 * Creation goes MakeGameObject, then MakeModel and LoadingStart, then CompleteGameObject. That
 * last step takes a pooled or freshly loaded model and applies appearance, equipment, camera
 * target, buff effects and pending server state. Buffs live in a dictionary keyed by buff index:
 * AddBuff and RemoveBuff keep the attributes, effects and the buff_state bit mask in step.
 * UpdateBuffTime is the per-frame tick that counts buffs down and, in single mode, regenerates HP
 * and MP.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using LantaRex;
using MiroZa;
using UnityEngine.UI;

public class ObjectData
{
	/// <summary>
	/// OID
	/// </summary>
	private int _nOID = 0;
	public int nOID
    {
		set
        {
			_nOID = value;
			if (_nOID == -2)
            {
				Debug.Log("fldkshfklhds");
            }
        }
		get
        {
			return _nOID;
        }
    }
	/// <summary>
	/// 플레이어 ID
	/// </summary>
	public int nPID { set; get; }
	/// <summary>
	/// Setting the owner ID also resolves the owner object through ObjectManager once, at set time.
	/// ownerObjData keeps whatever that lookup returned, including null, until ownerID is set
	/// again.
	/// </summary>
	public int ownerID
    {
		set
        {
			_ownerID = value;
			ownerObjData = ObjectManager.instance.GetObject(_ownerID);
		}
		get
        {
			return _ownerID;
        }
    }
	public ObjectData ownerObjData;

	private int _ownerID = 0;
	/// <summary>
	/// 킬러 ID
	/// </summary>
	public int killMeID { set; get; }
	/// <summary>
	/// 캐릭터 인덱스
	/// </summary>
	public int charID { set; get; }
	/// <summary>
	/// NPC 이름
	/// </summary>
	public string szName { set; get; }


	/// <summary>
	/// 걷는 모션 속도
	/// </summary>
	private float _walkBaseSpeed = 1.0f;
	public float walkSpeed {
		set
        {
            _walkBaseSpeed = value;
        }
		get
        {
			return _walkBaseSpeed;
        }
    }

	/// <summary>
	/// 뛰는 모션 속도
	/// </summary>
	private float _runBaseSpeed = 1.0f;
	public float runSpeed
    {
		set
        {
            _runBaseSpeed = value;
        }
		get
        {
			return _runBaseSpeed;
        }
    }
	/// <summary>
	/// 캐릭터 이동속도
	/// </summary>
	public float moveSpeed
	{
		get
		{
			if (status != null)
            {
				return status.move_speed * 0.0001f;
            }
			return 1.0f;
		}
	}
	/// <summary>
	/// GState
	/// </summary>
	private long _GState = 0;
	/// <summary>
	/// Bit 1 of the state is the flag the log text reports as dead or alive. Logging happens only
	/// when this object is the local player, which requires ObjectManager.instance.playerObject to
	/// be set before any assignment.
	/// </summary>
	public long GState
	{
		set
		{
			_GState = value;
			if (nOID == ObjectManager.instance.playerObject.nOID )
			{
				if ((_GState & 1) > 0)
                {
					Debug.Log("State: 죽었다");
                }
				else
                {
					Debug.Log("State: 살았다");
                }
            }
		}
		get
		{
			return _GState;
		}
	}
	/// <summary>
	/// 서버응답 기다리고 있는 GState
	/// </summary>
	public long waitState { set; get; }
	/// <summary>
	/// 서버에서 응답온 GState
	/// </summary>
	public long serverState { set; get; }

	public bool IsDontDead { get; set; } = false;
	public bool isBossMonster { set; get; } = false;
	public byte MonsterType { get; set; } = 0;
	/// <summary>
	/// NPC인가?
	/// </summary>
	public bool isNPC { set; get; }
	/// <summary>
	/// Object인가?
	/// </summary>
	public bool isObject { set; get; }
	/// <summary>
	/// 몬스터인가?
	/// </summary>
	public bool isMonster { set; get; }
	/// <summary>
	/// 길드원인가?
	/// </summary>
	public bool isPlayerFriendMember { set; get; }
	/// <summary>
	/// 플레이어 비젼과 파티원인가?
	/// </summary>
	public bool isPlayerPartyMember { set; get; }
	/// <summary>
	/// 플레이어와 전투 중인가?
	/// </summary>
	private bool _isPlayerVsMonsterBattle = false;
	/// <summary>
	/// Turning battle on for an object with no HP left is refused. It sets the cool time to 10, and
	/// that setter, seeing a value of 5 or more, writes false back here. The nested false write
	/// changes nothing else, so the recursion stops there.
	/// </summary>
	public bool isPlayerVsMonsterBattle
	{
		set
        {
			_isPlayerVsMonsterBattle = value;
			if (_isPlayerVsMonsterBattle)
			{
				if(status.cur_hp <= 0)
                {
					_isPlayerVsMonsterBattle = false;
					gageBarCoolTime = 10f;
				}
				else
				gageBarCoolTime = 0.0f;
			}
		}
		get
        {
			return _isPlayerVsMonsterBattle;
        }
    }
	/// <summary>
	/// 네트워크 오브젝트
	/// </summary>
	public bool isNetworkObject { set; get; }
	/// <summary>
	/// 히트 체크가 되어 있는 캐릭터인가?
	/// </summary>
	public bool isCheckHit { set; get; }

	/// <summary>
	/// 캐릭터 스텟 정보
	/// </summary>
	CharacterStatus _status = new CharacterStatus();
	public CharacterStatus status
    {
		set
        {
			_status = value;
		}
		get
        {
			return _status;
        }
    }
	public int objHeight { set; get; }
	public GameObject gageBar { set; get; }
	public CameraController.GageInfo gageInfo { set; get; }
	/// <summary>
	/// 체력바가 어두워지는 시간
	/// </summary>
	private float _gageBarCoolTime = 0.0f;
	/// <summary>
	/// Any value of 5 or more ends the player-versus-monster battle flag. This is how the health
	/// gauge drops out of battle mode once its timer runs long enough.
	/// </summary>
	public float gageBarCoolTime
	{
		set
        {
			_gageBarCoolTime = value;
            if (_gageBarCoolTime >= 5)
            {
				isPlayerVsMonsterBattle = false;
            }
        }
		get
        {
			return _gageBarCoolTime;
        }
    }

	public bool IsShowGage { set; get; } = false;

	public GameObject objectPosUI { set; get; } = null;

	/// <summary>
	/// 원소 속성의 탄알 이펙트 활성화
	/// </summary>
	public bool _useElementBullet = false;
	/// <summary>
	/// When turned off, the bullet effect is hidden only if the animator and its effect both exist.
	/// </summary>
	public bool useElementBullet
	{
		set
		{
			_useElementBullet = value;
			if (_useElementBullet)
			{
				animator.bulletEffect.SetActive(true);
			}
			else
			{
				if (animator != null && animator.bulletEffect != null)
				{
					animator.bulletEffect.SetActive(false);
				}
			}
		}
		get
        {
			return _useElementBullet;
        }
    }
	/// <summary>
	/// 로딩 완료 체크
	/// </summary>
	public bool isLoadingComplete = false;							
	/// <summary>
	/// 로딩 시작 체크
	/// </summary>
	private bool isStartLoading = false;
	/// <summary>
	/// Set while a model change runs through animator.StartChange. CompleteGameObject then skips
	/// player appearance and equipment setup and clears the flag again.
	/// </summary>
	private bool isChangeEffect = false;
	/// <summary>
	/// 배포 파일 경로
	/// </summary>
	public string bodyFilePath = "";
	/// <summary>
	/// 처음 좌표
	/// </summary>
	private sPosInfo _orgPos = new sPosInfo();
	public sPosInfo orgPos
    {
		get
        {
			return _orgPos;
        }
    }
	/// <summary>
	/// 상태 정보
	/// </summary>
	private sStateInfo _stateInfo = new sStateInfo();
	public sStateInfo state
    {
		get
        {
			return _stateInfo;
        }
    }
	public List<int> targetID = new List<int>();
	public List<DamageInfo> targetList = new List<DamageInfo>();
	/// <summary>
	/// 캐릭터 게임 오브젝트
	/// </summary>
	public GameObject gameObject { set; get; }
	/// <summary>
	/// 캐릭터 애니메이션 관련 정보
	/// </summary>
	public CharAnimator animator { set; get; }
	/// <summary>
	/// 네트워크 오브젝트
	/// </summary>
	public NetworkObjectNPC networkObject { set; get; }

	/// <summary>
	/// 플레이어 정보
	/// </summary>
	private PlayerData _playerData = null;
	/// <summary>
	/// Lazy lookup: a zero player ID returns null without caching. Otherwise the player is fetched
	/// from ObjectManager and kept once found. A null result is looked up again on the next access.
	/// </summary>
	public PlayerData playerData
    {
		set
        {
            _playerData = value;
        }
		get
        {
			if (_playerData == null)
            {
				if (nPID == 0)
                {
					return null;
                }
				_playerData = ObjectManager.instance.GetPlayer(nPID);
            }
			return _playerData;
        }
    }
	/// <summary>
	/// Holds the index of the running guard buff, and goes back to 0 when that buff is removed.
	/// </summary>
	public int runningSpecial_effect = 0;
	private int _buff_state = 0;
	/// <summary>
	/// Per-buff runtime record. Its buff_index setter pulls the table row, the effect instances and
	/// the flags, so buff_index must be assigned before the effects are used.
	/// </summary>
	public class BuffInfo
	{
		public int _buff_index;
		private float _buff_time = 0;
		public byte buff_level = 0;
		public byte buff_flag = 0;
		public GameObject buff_effect = null;
		public GameObject buff_effect2 = null;
		public string buff_efect_path;
		public string buff_efect2_path;
		public string buff_icon;
		public E_BUFF_DIRECTION_TYPE buff_direction = E_BUFF_DIRECTION_TYPE.none;
		public Coroutine runDirection = null;
		public bool isDebuff = false;
		public XML_Skill_Effect buff_Info;
		public int save;
		public int special_effect;
		/// <summary>
		/// Starts at 1 so the first UpdateBuffTime tick for a new buff fires at once instead of
		/// after a full second.
		/// </summary>
		public float playTime = 1.0f;
		/// <summary>
		/// Attribute name to value applied each tick in single mode. It is built from the skill
		/// effect's attributes plus matching passive skill bonuses.
		/// </summary>
		public Dictionary<string, int> attrList = new Dictionary<string, int>();
		/// <summary>
		/// Reloads table data only when the index actually changes; an index of 0 stores the value
		/// and loads nothing. A prefab name of "none" means no effect, so that effect stays null
		/// while its path is still recorded for reloading after a model swap.
		/// </summary>
		public int buff_index
        {
			set
            {
				if (_buff_index != value)
                {
					_buff_index = value;
					if (_buff_index != 0)
					{
						XML_Buff_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>() as XML_Buff_Table;
						XML_Buff tabledata = null;
						tabledata = table.buff.Find((XML_Buff s) => s.index == _buff_index);
						if (tabledata != null)
						{
							buff_icon = tabledata.buff_icon;
							buff_efect_path = tabledata.effectPrefab1;
							buff_efect2_path = tabledata.effectPrefab2;
							if (tabledata.effectPrefab1 != "none")
								buff_effect = MonoSingleton<EffectPool>.instance.LoadEffect(tabledata.effectPrefab1 + ".prefab");
							if (tabledata.effectPrefab2 != "none")
								buff_effect2 = MonoSingleton<EffectPool>.instance.LoadEffect(tabledata.effectPrefab2 + ".prefab");
							save = tabledata.save;
							buff_direction = tabledata.buff_direction;
							special_effect = tabledata.special_effect;
                        }
					}
				}
            }
			get
            {
				return _buff_index;
            }
        }
		public float buff_time
        {
			set
            {
				_buff_time = value;
            }
			get
            {
				return _buff_time;
            }
        }
	}
	/// <summary>
	/// Bit mask of the active special effects: 1 guard, 2 auto, 4 debuff, 8 stun, as set in
	/// AddBuff. For the local player, the setter drives auto-play and the joystick. Bit 4 locks
	/// both off. Bit 2 without bit 4 forces auto on, sends the PK mode flag and disables the stick.
	/// With neither bit, the stick comes back and auto follows the UI auto button. For example, 2
	/// forces auto and sends 7, while 6 keeps everything locked.
	/// </summary>
	public int buff_state
	{
		set
        {
			_buff_state = value;
			if (nOID == ObjectManager.instance.playerObject.nOID)
			{
				if ((_buff_state & 4) > 0)
                {
					animator.isActiveAuto = false;
					if (UIGameStick.instance != null)
                    {
						UIGameStick.instance.enabled = false;
                    }
				}
				else
                {
					if ((_buff_state & 2) == 0)
                    {
						if (UIGameStick.instance != null)
						{
							UIGameStick.instance.enabled = true;
						}

						if (!UIGame.instance.autoOn.activeSelf)
						{
							animator.isActiveAuto = false;
						}
						else
						{
							animator.isActiveAuto = true;
						}
					}
					
				}
				if ((_buff_state & 2) > 0)
				{
					if (animator  != null && (_buff_state & 4) == 0)
                    {
						animator.isActiveAuto = true;
						// The three flag bits combine to 1 | 2 | 4 = 7 before being sent.
						int flag = 0;
						flag |= 1;
						flag |= 2;
						flag |= 4;

						Network_Send.Instance.C2G_PK_Mode_Type_flag(flag);

						if (UIGameStick.instance != null)
						{
							UIGameStick.instance.enabled = false;
						}
					}
				}
				else
                {
					if (!UIGame.instance.autoOn.activeSelf)
					{
						animator.isActiveAuto = false;
					}
					if ((_buff_state & 4) == 0)
					{
						if (UIGameStick.instance != null)
						{
							UIGameStick.instance.enabled = true;
						}
					}
					
				}
			}
		}
		get
        {
			return _buff_state;
        }
    }
	/// <summary>
	/// Exposes the live dictionary, not a copy. Callers that change it bypass the effect and
	/// attribute cleanup in RemoveBuff.
	/// </summary>
	public Dictionary<int, BuffInfo> getBuffList
    {
		get
        {
			return _buffList;
        }
    }
	Dictionary<int, BuffInfo> _buffList = new Dictionary<int, BuffInfo>();

	/// <summary>
	/// Removes every buff whose save value is not 1, and keeps saved buffs. Keys are collected
	/// first because RemoveBuff changes the dictionary, which would break the running enumeration.
	/// </summary>
	public void ClearBuff()
    {
		List<int> removeList = new List<int>();
		foreach (KeyValuePair<int, BuffInfo> data in _buffList)
        {
			if (data.Value.save != 1)
            {
				removeList.Add(data.Key);
            }
        }
		for (int i = 0; i < removeList.Count; i++)
        {
			RemoveBuff(removeList[i]);
        }
		// Writing 0 runs the buff_state setter, so the local player's stick and auto mode are
		// reset by the same rules.
		buff_state = 0;
    }

	/// <summary>
	/// Per-frame buff tick. While a buff has time left, playTime gathers delta time. Each time it
	/// reaches one second, single mode applies the attribute list once, and buff_time drops by the
	/// elapsed playTime. For example, buff_time 10 with frames of 0.02s falls to 8.98 on the first
	/// tick. Buffs at zero or below are gathered for removal, but this method removes them only in
	/// single mode.
	/// </summary>
	public void UpdateBuffTime()
    {
		List<int> removeList = null;
		using (Dictionary<int, BuffInfo>.Enumerator it = _buffList.GetEnumerator())
		{
			while (it.MoveNext())
			{
				// The expiry test reads buff_time before this frame's subtraction, so a buff that
				// reaches zero here is collected on the next call.
				if (it.Current.Value.buff_time > 0)
				{
					it.Current.Value.playTime += Time.deltaTime;
				}
				if (it.Current.Value.buff_time <= 0)
				{
					if (removeList == null)
					{
						removeList = new List<int>();
					}
					removeList.Add(it.Current.Key);
				}
				else
				{
					if (it.Current.Value.buff_effect != null)
					{
						// The buff effect is shown or hidden to follow whether the model is active
						// in the hierarchy. While no model is loaded, the effect is hidden.
						if (animator != null && animator.animator != null && animator.animator.gameObject.activeInHierarchy)
						{
							it.Current.Value.buff_effect.SetActive(true);
						}
						else
						{
							it.Current.Value.buff_effect.SetActive(false);
						}
					}
				}
				if (it.Current.Value.playTime >= 1f)
                {
					// Attributes are applied locally only in single mode.
					if (Network_Send.Instance.singleMode || ObjectManager.instance.isSingleMode)
					{
						using (Dictionary<string, int>.Enumerator attrListit = it.Current.Value.attrList.GetEnumerator())
							while (attrListit.MoveNext())
							{
								CommonUtil.AddAttribute(this, attrListit.Current.Key, attrListit.Current.Value);
							}
					}
					it.Current.Value.buff_time = it.Current.Value.buff_time - it.Current.Value.playTime;
					it.Current.Value.playTime = 0;
				}
				
			}
		}
		// Removal waits until the enumerator is disposed, because RemoveBuff deletes dictionary
		// entries.
		if (Network_Send.Instance.singleMode || ObjectManager.instance.isSingleMode)
		{
			if (removeList != null)
			{
				for (int i = 0; i < removeList.Count; i++)
				{
					RemoveBuff(removeList[i]);
				}
			}
			// Every 5 seconds in single mode, HP and MP each regenerate by their recovery amounts,
			// capped at their maximums. Leaving single mode resets the timer.
			singleTimer += Time.deltaTime;
			if (singleTimer >= 5)
			{
				// recoveryHP is the amount shown as floating text: the missing HP, capped at
				// hp_recovery and never below 0. A full-health player gets 0, so no text appears.
				int recoveryHP = status.max_hp - status.cur_hp;
				if (recoveryHP > status.hp_recovery)
					recoveryHP = status.hp_recovery;
				if (recoveryHP < 0)
					recoveryHP = 0;
				status.cur_hp += status.hp_recovery;
				if (status.cur_hp > status.max_hp)
				{
					status.cur_hp = status.max_hp;
				}

				status.cur_mp += status.mp_recovery;
				if (status.cur_mp > status.max_mp)
				{
					status.cur_mp = status.max_mp;
				}
				singleTimer = 0;

				if (nOID == ObjectManager.instance.playerObject.nOID && recoveryHP > 0)
				{
					Vector3 pos;
					if (gameObject != null)
						pos = gameObject.transform.position;
					else
						pos = orgPos.pos;
					// The text rises above the object. With objHeight 200 the offset is 200 × 0.01
					// − 0.5 = 1.5, the same as the default used when no height is set.
					if (objHeight != 0)
					{
						pos.y += (objHeight) * 0.01f - 0.5f;
					}
					else
					{
						pos.y += 1.5f;
					}
					UIGame.instance.AddText(pos, recoveryHP, 2, true, true);
				}
			}
		}
		else
        {
			singleTimer = 0f;
        }
    }

	private float singleTimer = 0f;
	/// <summary>
	/// Set true on every add and every removal of a buff.
	/// </summary>
	public bool isChangeBuff = true;
	/// <summary>
	/// index : 버프 인덱스
	/// time : 버프 유지 시간
	/// level : 버프 레벨
	/// </summary>
	/// <param name="index"></param>
	/// <param name="time"></param>
	public void AddBuff(int index, int time, byte level, byte flag=0, XML_Skill_Effect effect = null, ObjectData attacker = null, int skillID = 0)
	{
		int buffTimer = 0;
		if (attacker != null && attacker.playerData != null)
		{
			using (Dictionary<int, int>.Enumerator it = attacker.playerData.PassiveSkillList.GetEnumerator())
			{
				XML_Skill_Table SkillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
				XML_Skill _skilldata = null;
				XML_Level_Info levelInfo = null;
				while (it.MoveNext())
				{
					_skilldata = SkillTable.skill.Find((XML_Skill skill) => skill.index == it.Current.Key);
					if (_skilldata != null)
					{
						if (_skilldata.parent_skill_index == skillID)
                        {
							levelInfo = _skilldata.getLevelInfo(it.Current.Value);
							if (levelInfo != null && levelInfo.sk_passive_effect.Count > 0)
							{
								for (int i = 0; i < levelInfo.sk_passive_effect[0].se_passive.Count; i++)
								{
									buffTimer += (levelInfo.sk_passive_effect[0].se_passive[i].buff_time);
								}
							}
						}
					}
					

				}
			}
		}
		XML_Buff_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>() as XML_Buff_Table;
		XML_Buff tabledata = null;
		tabledata = table.buff.Find((XML_Buff s) => s.index == index);
		if (tabledata == null)
        {
			return;
        }
		//이미 버프가 들어 있으면...
		BuffInfo info;
		if (_buffList.TryGetValue(index, out info))
		{
			info.buff_time = time + buffTimer;
			info.buff_level = level;
			info.buff_flag = flag;
		}
		else
		{
			info = new BuffInfo();
			info.buff_Info = effect;
			info.buff_index = index;
			info.buff_time = time + buffTimer;
			info.buff_level = level;
			// When the attacker has player data, effect must be non-null, since its three
			// attribute slots are read directly. Passive skills tied to skillID then add their
			// values onto matching attribute names, or add new names.
			if (attacker != null && attacker.playerData != null)
			{
				if (!string.IsNullOrEmpty(effect.buff_attr_type_1))
                {
					info.attrList.Add(effect.buff_attr_type_1, effect.buff_attr_value_1);
				}
				if (!string.IsNullOrEmpty(effect.buff_attr_type_2))
				{
					info.attrList.Add(effect.buff_attr_type_2, effect.buff_attr_value_2);
				}
				if (!string.IsNullOrEmpty(effect.buff_attr_type_3))
				{
					info.attrList.Add(effect.buff_attr_type_3, effect.buff_attr_value_3);
				}

				using (Dictionary<int, int>.Enumerator it = attacker.playerData.PassiveSkillList.GetEnumerator())
					{
					XML_Skill_Table SkillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
					XML_Skill _skilldata = null;
					XML_Level_Info levelInfo = null;
					int orgValue = 0;
					while (it.MoveNext())
					{
						_skilldata = SkillTable.skill.Find((XML_Skill skill) => skill.index == it.Current.Key);
						if (_skilldata != null)
						{
							if (_skilldata.parent_skill_index == skillID)
							{
								levelInfo = _skilldata.getLevelInfo(it.Current.Value);
								if (levelInfo != null && levelInfo.sk_passive_effect.Count > 0)
								{
									for (int i = 0; i < levelInfo.sk_passive_effect[0].se_passive.Count; i++)
									{
										if (!string.IsNullOrEmpty(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_1))
										{
											if(info.attrList.ContainsKey(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_1))
                                            {
												orgValue = info.attrList[levelInfo.sk_passive_effect[0].se_passive[i].attr_type_1];
												info.attrList[levelInfo.sk_passive_effect[0].se_passive[i].attr_type_1] = orgValue + levelInfo.sk_passive_effect[0].se_passive[i].value_1;
											}
											else
											{
												info.attrList.Add(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_1, levelInfo.sk_passive_effect[0].se_passive[i].value_1);
											}
											
										}
										if (!string.IsNullOrEmpty(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_2))
										{
											if (info.attrList.ContainsKey(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_2))
											{
												orgValue = info.attrList[levelInfo.sk_passive_effect[0].se_passive[i].attr_type_2];
												info.attrList[levelInfo.sk_passive_effect[0].se_passive[i].attr_type_2] = orgValue + levelInfo.sk_passive_effect[0].se_passive[i].value_2;
											}
											else
											{
												info.attrList.Add(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_2, levelInfo.sk_passive_effect[0].se_passive[i].value_2);
											}
											
										}
										if (!string.IsNullOrEmpty(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_3))
										{
											if (info.attrList.ContainsKey(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_3))
											{
												orgValue = info.attrList[levelInfo.sk_passive_effect[0].se_passive[i].attr_type_3];
												info.attrList[levelInfo.sk_passive_effect[0].se_passive[i].attr_type_3] = orgValue + levelInfo.sk_passive_effect[0].se_passive[i].value_3;
											}
											else
											{
												info.attrList.Add(levelInfo.sk_passive_effect[0].se_passive[i].attr_type_3, levelInfo.sk_passive_effect[0].se_passive[i].value_3);
											}
											
										}
									}
								}
							}
						}
					}
				}
			}
			// The test is a substring match, so a property such as "pt_debuff" also marks the buff
			// as a debuff.
			if(tabledata.property.Contains("debuff"))
            {
				info.isDebuff = true;
            }
			else
            {
				info.isDebuff = false;
            }
			info.buff_flag = flag;
			if (gameObject != null)
			{
				if (info.buff_effect != null)
				{
					// The effect is parented to the root with zeroed local transform so it follows
					// the object. The second effect goes under the animator's top socket when an
					// animator exists, and keeps its current parent otherwise.
					info.buff_effect.transform.parent = gameObject.transform;
					info.buff_effect.transform.localPosition = Vector3.zero;
					info.buff_effect.transform.localRotation = Quaternion.identity;
					info.buff_effect.transform.localScale = Vector3.one;
				}
				if (info.buff_effect2 != null)
				{
					if (animator != null)
					{
						info.buff_effect2.transform.parent = animator._TopSocketTr;
					}
					info.buff_effect2.transform.localPosition = Vector3.zero;
					info.buff_effect2.transform.localRotation = Quaternion.identity;
					info.buff_effect2.transform.localScale = Vector3.one;
				}
			}
			switch (info.buff_direction)
			{
				case E_BUFF_DIRECTION_TYPE.bd_color_red:
					if (animator != null)
					{
						info.runDirection = animator.RunChangeColor_Red();
					}
					break;
			}
			_buffList.Add(index, info);

			isChangeBuff = true;
			// For the local player, a party-type debuff whose source type is 0 posts the source
			// skill's description as a red system warning in chat.
			if (nOID == ObjectManager.instance.playerObject.nOID)
			{
				if (tabledata.property.Contains("pt_debuff"))
				{
					if (tabledata.buff_by_type == 0)
					{
						XML_Skill_Table table1 = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
						XML_Skill findSkill = table1.skill.Find((XML_Skill s) => s.index == tabledata.buff_by_index);
						if (findSkill != null)
						{
							if (!String.IsNullOrEmpty(findSkill.skill_desc))
							{
								MonoSingleton<ChatManager>.instance.WarnningSystemMsg("[FF2424][System] " + findSkill.skill_desc + "[-]");
							}
						}
					}
				}
			}
			switch (tabledata.special_effect)
			{
				case (int)E_BUFF_SPECIAL_EFFECT.sp_guard:
					{
						// Guard sets bit 1 and records this buff index. The guardian change plays
						// only for players with a nonzero guardian index.
						buff_state = (buff_state | 1);
						runningSpecial_effect = index;
						if (playerData != null)
						{
							if (playerData.guardian_Index != 0)
							{
								animator.StartChangeGuardian();
							}
						}
						if (nOID == ObjectManager.instance.playerObject.nOID)
						{
							UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
						}
					}
					break;
				// Auto sets bit 2 only for the local player. Floating text type 11 is shown for
				// any target, with the fourth argument telling whether it is the local player.
				case (int)E_BUFF_SPECIAL_EFFECT.sp_auto:
					if (nOID == ObjectManager.instance.playerObject.nOID)
					{
						buff_state = (buff_state | 2);
						UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
						UIGame.instance.AddText(animator.gameObject.transform.position, 1, 11, true, true);
					}
					else
						UIGame.instance.AddText(animator.gameObject.transform.position, 1, 11, false, true);
					break;
				case (int)E_BUFF_SPECIAL_EFFECT.sp_debuff:
					{
						// The debuff bit 4 and its visual change apply only to objects with player
						// data.
						if (playerData != null)
						{
							buff_state = (buff_state | 4);
							animator.StartChangeDebuff();
							if (nOID == ObjectManager.instance.playerObject.nOID)
							{
								UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
							}
						}
					}
					break;
				case (int)E_BUFF_SPECIAL_EFFECT.sp_stan:
					if (nOID == ObjectManager.instance.playerObject.nOID)
					{
						buff_state = (buff_state | 8);
						UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
						UIGame.instance.AddText(animator.gameObject.transform.position, 1, 13, true, true);
					}
					else
						UIGame.instance.AddText(animator.gameObject.transform.position, 1, 13, false, true);
					break;
				case (int)E_BUFF_SPECIAL_EFFECT.sp_feverMode:
					if (animator)
						animator.StartFeverMode();

					break;
			}
		}

		if (gameObject != null)
        {
			if (!string.IsNullOrEmpty(tabledata.start_effect_prefab) && tabledata.start_effect_prefab != "none")
			{
				if (animator != null)
				{

					animator.MakeEffect(tabledata.start_effect_prefab);

				}
			}
		}
	}

	/// <summary>
	/// Undoes a buff: reverts the attributes listed on buff_Info, releases both effect instances
	/// through their AutoDestroy component, stops the red colour direction, clears the
	/// special-effect bit, then drops the entry. An unknown index does nothing.
	/// </summary>
	public void RemoveBuff(int index)
	{
		//없으면 처리 하지않는다.
		BuffInfo info;
		if (_buffList.TryGetValue(index, out info))
		{
			if (info.buff_Info != null)
			{
				if (!string.IsNullOrEmpty(info.buff_Info.buff_attr_type_1))
				{
					CommonUtil.RemoveAttribute(this, info.buff_Info.buff_attr_type_1, info.buff_Info.buff_attr_value_1);
				}
				if (!string.IsNullOrEmpty(info.buff_Info.buff_attr_type_2))
				{
					CommonUtil.RemoveAttribute(this, info.buff_Info.buff_attr_type_2, info.buff_Info.buff_attr_value_2);
				}
				if (!string.IsNullOrEmpty(info.buff_Info.buff_attr_type_3))
				{
					CommonUtil.RemoveAttribute(this, info.buff_Info.buff_attr_type_3, info.buff_Info.buff_attr_value_3);
				}
			}
			if (info.buff_effect != null)
            {
				var AD = info.buff_effect.GetComponent<AutoDestroy>();
				AD.DestroyThis();
			}
			if (info.buff_effect2 != null)
			{
				var AD = info.buff_effect2.GetComponent<AutoDestroy>();
				AD.DestroyThis();
			}
			switch (info.buff_direction)
			{
				case E_BUFF_DIRECTION_TYPE.bd_color_red:
					if (animator != null)
					{
						if (info.runDirection != null)
						{
							animator.StopChangeColor_Red();
							info.runDirection = null;
						}
					}
					break;
			}
			XML_Buff_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>() as XML_Buff_Table;
			XML_Buff tabledata = null;
			tabledata = table.buff.Find((XML_Buff s) => s.index == index);
			switch (tabledata.special_effect)
			{
				case (int)E_BUFF_SPECIAL_EFFECT.sp_guard:
					{
						runningSpecial_effect = 0;
						if (playerData != null)
						{
							if (animator != null)
							{
								// For guard, bit 1 is cleared only when both player data and an
								// animator exist.
								buff_state = (buff_state & ~1);
								animator.StartChangeGuardian();
							}
						}
						if (nOID == ObjectManager.instance.playerObject.nOID)
						{
							if (UIDebuffWarnning.instance != null)
							{
								UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
							}
						}
					}
					break;
				case (int)E_BUFF_SPECIAL_EFFECT.sp_auto:
					if (nOID == ObjectManager.instance.playerObject.nOID)
					{
						buff_state = (buff_state & ~2);
						if (UIDebuffWarnning.instance != null)
						{
							UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
						}
					}
					break;
				case (int)E_BUFF_SPECIAL_EFFECT.sp_debuff:
					{
						if (playerData != null)
						{
							buff_state = (buff_state & ~4);
							animator.StartChangeDebuff();
						}
						if (nOID == ObjectManager.instance.playerObject.nOID)
                        {
							if (UIDebuffWarnning.instance != null)
							{
								UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
							}
						}
					}
					break;
				case (int)E_BUFF_SPECIAL_EFFECT.sp_stan:
					if (nOID == ObjectManager.instance.playerObject.nOID)
					{
						buff_state = (buff_state & ~8);
						if (UIDebuffWarnning.instance != null)
						{
							UIDebuffWarnning.instance.currBuffIndex = info.buff_index;
						}
					}
					break;
				case (int)E_BUFF_SPECIAL_EFFECT.sp_feverMode:
					if (animator)
						animator.FinishFeverMode();

					break;
			}
			_buffList.Remove(index);
			isChangeBuff = true;
		}
	}

	/// <summary>
	/// 아무것도 없는 캐릭터오브젝트를 생성
	/// </summary>
	public void MakeGameObject()
	{
		isLoadingComplete = false;
		gameObject = new GameObject(szName);
		gameObject.transform.localPosition = orgPos.pos;
		gameObject.transform.localRotation = orgPos.rot;
		if (nPID != 0)
		{
			PlayerData player = ObjectManager.instance.GetPlayer(nPID);
			if (player != null)
			{
				if (player.isMyPlayer)
				{
					if (WorldManager.instance == null)
					{
						NetworkObjectPC network = gameObject.AddComponent<NetworkObjectPC>();
					}
				}
				else
				{
					if (WorldManager.instance == null)
					{
						NetworkObjectOPC network = gameObject.AddComponent<NetworkObjectOPC>();
						networkObject = gameObject.GetComponent<NetworkObjectNPC>();
						networkObject.objData = this;
					}
				}
			}
		}
		else
		{
			if (WorldManager.instance == null && nOID > 0)
			{
				NetworkObjectNPC network = gameObject.AddComponent<NetworkObjectNPC>();
				networkObject = gameObject.GetComponent<NetworkObjectNPC>();
				networkObject.objData = this;
			}
			gameObject.transform.localScale = orgPos.scale;
		}
		if (!isObject)
		{
			// Non-object characters get a capsule controller: centre 0.8 and height 1.6 span 0 to
			// 1.6 above the root, with radius 0.25.
			CharacterController cc = gameObject.AddComponent<CharacterController>();
			if (cc != null)
			{
				cc.center = new Vector3(0, 0.8f, 0);
				cc.radius = 0.25f;
				cc.height = 1.6f;
			}
		}
		animator = gameObject.AddComponent<CharAnimator>();
		animator.objData = this;
		animator.playerData = playerData;
		animator.MovePos(gameObject.transform.position);
	}

	/// <summary>
	/// path에 캐릭터를 지정하여 오브젝트를 만름
	/// </summary>
	/// <param name="path"></param>
	/// <param name="player"></param>
	public void MakeGameObject(string path, PlayerData player = null)
	{
		// Needs the root object and animator from MakeGameObject before the model can be loaded
		// under them.
		MakeGameObject();
		this.bodyFilePath = path;
		MakeModel();
	}


	/// <summary>
	/// 캐릭터 오브젝트에 path에 해당하는 캐릭터를 생성
	/// </summary>
	/// <param name="path"></param>
	public void MakeBody(string path)
	{
		this.bodyFilePath = path;
		MakeModel();
	}
	/// <summary>
	/// 지정된 경로에 있는 모델로 생성 이건 조심히 호출 하자..
	/// </summary>
	public void MakeModel()
	{
		MakeModel(bodyFilePath);
	}
	/// <summary>
	/// 모델 교체
	/// </summary>
	/// <param name="path"></param>
	public void MakeModel(string path, bool isEffect = false)
	{
		if (animator.animator != null)
		{
			animator.animator.transform.parent = null;
			UnityEngine.Object.DestroyImmediate(animator.animator.gameObject);
			animator.animator = null;
		}
		isLoadingComplete = false;
		isStartLoading = false;

		if (isEffect)
        {
			isChangeEffect = isEffect;
			animator.StartChange(path);
        }
		else
        {
			LoadingStart(path);
        }
	}

	/// <summary>
	/// Takes a ready instance from ObjectManager's pool for this path when one exists, removes it
	/// from the pool and completes synchronously. Otherwise it starts an asynchronous load through
	/// a ResObject that calls CompleteGameObject later. isStartLoading blocks a second request
	/// while that load is pending.
	/// </summary>
	public void LoadingStart(string path)
    {
		if (isStartLoading)
			return;
		GameObject obj = null;
		List<ObjectManager.GameObjectInfo> list;
		if (ObjectManager.instance != null && ObjectManager.instance.gameObjectPool.TryGetValue(path, out list))
		{
			if (list.Count > 0)
			{
				obj = list[0].obj;
				list.RemoveAt(0);
			}
		}



		if (obj != null)
		{
			obj.transform.parent = gameObject.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			// The root takes the model's layer so both share the same layer.
			gameObject.layer = obj.layer;
            CompleteGameObject(obj);
        }
		else
		{
			isStartLoading = true;
			ResObject ro = gameObject.AddComponent<ResObject>();
			ro.obj = this;
			ro.StartLoad(path, CompleteGameObject);
		}
	}
	/// <summary>
	/// 캐릭터 로딩이 완료 되었을 때 반응 함수
	/// </summary>
	private void CompleteGameObject(GameObject obj)
	{
		animator.animator = obj.GetComponent<Animator>();
		if (animator.animator != null)
		{
			// Negative OIDs keep animating even when off-screen.
			if (nOID < 0)
			{
				animator.animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			}
			animator.animator.transform.localPosition = new Vector3(0f, -0.1f, 0f);
			animator.SetHash();
		}
		HeadLookController hlc = gameObject.GetComponentInChildren<HeadLookController>();
		if (hlc != null)
		{
			hlc.enabled = false;
		}

		NetworkObjectPC np = gameObject.GetComponent<NetworkObjectPC>();
		if (np != null)
		{
			np.Reset();
		}
		CharEvents evt = gameObject.GetComponentInChildren<CharEvents>();
		if (evt != null)
		{
			evt.TurnOnMesh();
			animator.charEvent = evt;
			evt.init();
			evt.nOID = nOID;
		}

		if (playerData != null && isChangeEffect == false)
		{
			// The shape byte packs hair in the high bits, head in bits 2–3 and colour in bits 0–1.
			// For example 38 gives hair 38 >> 4 = 2, head (38 & 15) >> 2 = 1 and colour 38 & 3 =
			// 2.
			int type = playerData.charType.byShape;
			int hair = type >> 4;
			int head = (type & 15) >> 2;
			int color = (type & 3);
			Color color1 = CommonUtil.getHairColor(playerData.charType.byClass, color, hair);
			SkinnedMeshRenderer[] list = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

			bool isModelHead = false;
			bool isModelHair = false;
			// Stops at the first mesh tagged HEAD or HAIR, so at most one of the two flags ends up
			// true, whichever tag comes first.
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i].tag == "HEAD" || list[i].tag == "HAIR")
				{
					if (list[i].tag == "HEAD")
					{
						isModelHead = true;
						break;
					}
					else if (list[i].tag == "HAIR")
					{
						isModelHair = true;
						break;
					}
				}
			}
			// Meshes named "_hair_" are all hidden when the model has its own head or hair.
			// Otherwise only the variant whose name holds "_a", "_b" or "_c" for colour 0, 1 or 2
			// is shown and tinted. Colour 3 leaves them unchanged. "_head_" meshes follow the same
			// letter rule using the head index.
			for (int i = 0; i < list.Length; i++)
			{

				if (list[i].name.ToLower().Contains("_hair_"))
				{
					if (isModelHead == true)
					{
						list[i].gameObject.SetActive(false);
					}
					else
					{
						if (isModelHair == true)
						{
							list[i].gameObject.SetActive(false);
						}
						else
						{
							if (color == 0)
							{
								if (list[i].name.ToLower().Contains("_a"))
								{
									list[i].gameObject.SetActive(true);
									list[i].material.SetColor("_Color", color1);
								}
								else
								{
									list[i].gameObject.SetActive(false);
								}
							}
							else if (color == 1)
							{
								if (list[i].name.ToLower().Contains("_b"))
								{
									list[i].gameObject.SetActive(true);
									list[i].material.SetColor("_Color", color1);
								}
								else
								{
									list[i].gameObject.SetActive(false);
								}
							}
							else if (color == 2)
							{
								if (list[i].name.ToLower().Contains("_c"))
								{
									list[i].gameObject.SetActive(true);
									list[i].material.SetColor("_Color", color1);
								}
								else
								{
									list[i].gameObject.SetActive(false);
								}
							}
						}
					}

				}
				else if (list[i].name.ToLower().Contains("_head_"))
				{
					if (isModelHead == true)
					{
						// 데이터가 헤드면?
						list[i].gameObject.SetActive(false);
					}
					else
					{
						if (head == 0)
						{
							if (list[i].name.ToLower().Contains("_a"))
							{
								list[i].gameObject.SetActive(true);
							}
							else
							{
								list[i].gameObject.SetActive(false);
							}
						}
						else if (head == 1)
						{
							if (list[i].name.ToLower().Contains("_b"))
							{
								list[i].gameObject.SetActive(true);
							}
							else
							{
								list[i].gameObject.SetActive(false);
							}
						}
						else if (head == 2)
						{
							if (list[i].name.ToLower().Contains("_c"))
							{
								list[i].gameObject.SetActive(true);
							}
							else
							{
								list[i].gameObject.SetActive(false);
							}
						}
					}
				}


			}


			if (animator.animator != null)
			{
				// IsCombatArea is 0 only when a StarGateManager exists and reports a non-combat
				// area; without one it is 1.
				if (StarGateManager.instance != null && StarGateManager.instance.isCombatArea == false)
				{
					animator.animator.SetFloat("IsCombatArea", 0.0f);
				}
				else
				{
					animator.animator.SetFloat("IsCombatArea", 1.0f);
				}
			}

			playerData.objectData = this;
			animator.playerData = playerData;
			// Only items not yet equipped are attached, so a reload does not equip twice.
			for (int i = 0; i < playerData.activeItemList.Count; i++)
			{
                if(playerData.activeItemList[i].isEquip == false)
                {
					playerData.activeItemList[i].EquipItem(gameObject, playerData.activeItemList);
				}
				
			}
			if (playerData.isMyPlayer && nPID == ObjectManager.instance.playerUID)
			{
				CommonUtil.SendMSG("RecvLoadingDonePlayer");
			}
		}


		if (nOID == ObjectManager.instance.playerData.nOID)
		{
			if (FreeLockGameCamera.instance != null)
			{
				Transform tr = CommonUtil.FindChild(obj.transform, "TopSocket");
				if (tr != null)
				{
					FreeLockGameCamera.instance.cinemaFreeLook.LookAt = tr;
				}
			}
			
		}


		// ObjectData is not a MonoBehaviour, so ObjectManager hosts the coroutine that sets
		// isLoadingComplete.
		ObjectManager.instance.StartCoroutine(WaitComplete());

		CommonUtil.SendMSGObject("RecvLoadingDoneObjectData", nOID);
		if (isChangeEffect)
        {
			isChangeEffect = false;
        }
		animator.FinishChange();


		// Buff effects are loaded again for the new model and attached to it, since they were
		// parented under the destroyed one. Old instances that still exist are released first.
		foreach (KeyValuePair<int, BuffInfo> item in getBuffList)
		{
			if (item.Value.buff_effect != null)
			{
				var AD = item.Value.buff_effect.GetComponent<AutoDestroy>();
				AD.DestroyThis();
			}
			if (item.Value.buff_effect2 != null)
			{
				var AD = item.Value.buff_effect2.GetComponent<AutoDestroy>();
				AD.DestroyThis();
			}
			if (item.Value.buff_efect_path != "none")
			{
				item.Value.buff_effect = MonoSingleton<EffectPool>.instance.LoadEffect(item.Value.buff_efect_path + ".prefab");
				if (item.Value.buff_effect != null && animator != null)
				{
					item.Value.buff_effect.transform.parent = animator.gameObject.transform;
					item.Value.buff_effect.transform.localPosition = Vector3.zero;
					item.Value.buff_effect.transform.localRotation = Quaternion.identity;
					item.Value.buff_effect.transform.localScale = Vector3.one;
				}
			}

			if (item.Value.buff_efect2_path != "none")
			{
				item.Value.buff_effect2 = MonoSingleton<EffectPool>.instance.LoadEffect(item.Value.buff_efect2_path + ".prefab");
				if (item.Value.buff_effect2 != null && animator != null)
				{
					item.Value.buff_effect2.transform.parent = animator._TopSocketTr;
					item.Value.buff_effect2.transform.localPosition = Vector3.zero;
					item.Value.buff_effect2.transform.localRotation = Quaternion.identity;
					item.Value.buff_effect2.transform.localScale = Vector3.one;
				}
			}
		}

		// If the server reported the dead bit while the model was loading, the stored server state
		// is applied now, unless the object is already marked dead.
		if ((GState & 1) == 0)
		{
			if ((serverState & 1) > 0)
            {
				GState = serverState;
			}
		}
	}


	/// <summary>
	/// 캐릭터가 키타고 또는 다른 형식으로 입력한게 완료 되지 않앗을 대기
	/// </summary>
	/// <returns></returns>
	IEnumerator WaitComplete()
	{
		bool itemComplate = false;
		while (itemComplate == false)
		{
			itemComplate = true;
			if(playerData != null)
			{
				for (int i = 0; i < playerData.activeItemList.Count; i++)
				{
					if (playerData.activeItemList[i].isRunningLoad == true)
					{
						itemComplate = false;
						break;
					}
				}
			}
			yield return null;
		}
		isLoadingComplete = true;
	}
	
	public class DamageInfo
	{
		public int target;
		public XML_Skill skill;
		public int damage;
		public int flag;
		public int attacker;
		public int Absorb_HP;
		public int Absorb_MP;
		public int ReflectionDamage;
		public int count = 0;
		public ObjectData attackerData;
	}
	/// <summary>
	/// 데미지를 입는다.
	/// </summary>
	/// <param name="value"></param>
	public void Damage(DamageInfo damageInfo, bool isElement=false)
	{
		if (this.gameObject == null || !this.gameObject.activeSelf)
		{
			return;
		}

		if (animator != null)
		{
			animator.HitAni(damageInfo, isElement);
			if (animator.objData.isMonster && !animator.objData.isPlayerVsMonsterBattle && damageInfo.attacker == ObjectManager.instance.playerData.nOID )
			{
				if (animator.objData.status.cur_hp > 0)
				{
					animator.objData.isPlayerVsMonsterBattle = true;
				}
				else
                {
					animator.objData.isPlayerVsMonsterBattle = false;
				}
			}

			if (UIGame.instance != null)
			{
				UIGame.instance.ShowDamage(this.gameObject.transform.position, damageInfo);
			}
			else
			{
				if (ObjectManager.instance.isSingleMode)
				{
					CommonUtil.SendMSG("OnRecvHitDamage", damageInfo.damage);
				}
			}
		}

	}
	/// <summary>
	/// 장착된 무기를 없앤다.
	/// </summary>
	/// <param name="isShow"></param>
	public void ShowWeapon(bool isShow)
	{
		// Toggles weapon objects only for items whose inventory value is 0.
		if (playerData == null)
			return;
		foreach (var element in playerData.itemList)
		{
			if (element.Value.inventory != 0)
				continue;
			if (element.Value._weaponGameObject1 != null)
				element.Value._weaponGameObject1.SetActive(isShow);
			if (element.Value._weaponGameObject2 != null)
				element.Value._weaponGameObject2.SetActive(isShow);
		}
	}

	/// <summary>
	/// 레벨업. 플레이어만 한다.
	/// </summary>
	/// <param name="level"></param>
	public void LevelUP(int level)
	{
		// Plays the level-up effect on any object with character events, but shows the level-up UI
		// only when the player ID is the local player's.
		if (gameObject == null)
			return;

		string prefabName = "Assets/Design/Fx/Prefabs/Scene_Fx/Levelup_eff.prefab";
		CharEvents evt = gameObject.GetComponentInChildren<CharEvents>();
		if (evt != null)
		{
			evt.CreateEffectObj(prefabName, false);
		}

		if (nPID == ObjectManager.instance.playerUID)
		{
			UIGame.instance.ShowLevelUP(level);
		}
	}

	public void UIUpdateSTATUS()
    {
		// Refreshes the status panel only while the inventory UI exists and is active.
		if (UIGameMenu.instance.GetUIInventory() != null)
		{
			if (UIGameMenu.instance.GetUIInventory().gameObject.activeSelf)
			{
				UIGameMenu.instance.GetUIInventory()._uiStatus.UIUpdateStatus();
			}
		}
		
	}

	public class sPosInfo
	{
		Vector3 _pos;

		public Vector3 pos
		{
			set
			{
				_pos = value;
			}
			get
			{
				return _pos;
			}
		}
		Vector3 _scale;
		public Vector3 scale
        {
			set
            {
				_scale = value;
            }
			get
            {
				return _scale;
            }
        }

		/// <summary>
		/// Server coordinates are scaled as x and z × 0.1 and y × 0.01, so (125, 150, 40) becomes
		/// (12.5, 1.5, 4.0).
		/// </summary>
		public void setPos(int x, int y, int z)
		{
			_pos = new Vector3(x * 0.1f, y * 0.01f, z * 0.1f);
		}

		public void nextPos(ObjectData data, int x, int y, int z, ushort dir, MOVE_FLAG flag = MOVE_FLAG.MF_RUN)
		{
			_pos = new Vector3(x * 0.1f, y * 0.01f, z * 0.1f);
			if (data.networkObject != null)
			{
				data.networkObject.moveFlag = flag;
				data.networkObject.NextMovePos(_pos, (float)dir);
			}
		}

		/// <summary>
		/// Like the other overload, but with a speed. Dash always moves at 10 whatever the given
		/// speed, and the collect start and end flags also drive the collection animations.
		/// </summary>
		public void nextPos(ObjectData data, int x, int y, int z, ushort dir, float fSpeed, MOVE_FLAG flag = MOVE_FLAG.MF_RUN)
		{
			_pos = new Vector3(x * 0.1f, y * 0.01f, z * 0.1f);
			if (data.networkObject != null)
			{
				data.networkObject.moveFlag = flag;
				if (flag == MOVE_FLAG.MF_DASH)
					data.networkObject.NextMovePos(_pos, (float)dir, 10f);
				else
					data.networkObject.NextMovePos(_pos, (float)dir, fSpeed);
				if (flag == MOVE_FLAG.MF_COLLECT_START)
				{
					data.animator.CollectItem(-1);
				}
				else if (flag == MOVE_FLAG.MF_COLLECT_END)
				{
					data.animator.CollectComplete();
				}
			}
		}

		Quaternion _rot;

		public Quaternion rot
		{
			set
			{
				_rot = value;
			}
			get
			{
				return _rot;
			}
		}

		/// <summary>
		/// Turns dir degrees about the up axis, and also sets the network object's target end angle
		/// when one is given.
		/// </summary>
		public void setAngle(int dir, ObjectData data=null)
		{
			_rot = Quaternion.AngleAxis(dir, Vector3.up);
			if (data != null && data.networkObject != null)
			{
				data.networkObject.moveData._endAngle = dir;
			}
		}
	}

	public class sStateInfo
	{
		public bool _isDead;
	}
}

/*
 * Drives a monster or companion character as a coroutine loop. Start fills the character's
 * ObjectData with stats and a skill list from the game tables, then StratAI launches Running. Each
 * frame Running finds the nearest target, walks to it, and casts a skill once inside attackRange.
 * Movement hands over between a NavMeshAgent while moving and a carving NavMeshObstacle while
 * standing, through Move and Stop. Skills live in three parallel lists (definition, remaining
 * cooldown, cast count) that Update ticks and Running reads and trims. A character that strays
 * beyond its chase range walks back to its spawn point; once bit 0 of its GState is set, the loop
 * ends, waits three seconds and removes the object from ObjectManager.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class MonsterAI : MonoBehaviour
{
	// 몬스터인지 아닌지 판단(Guardin은 몬스터X)
	public bool isMonster = true;

	// 타겟을 찾는 범위
	public float sightRange = 10f;

	// 달리는 가까운 위치에 도착한것을 판단 할 거리.
	public float attackRange = 2f;

	// 타겟을 놓치면 이동하는 좌표
	private Vector3 _respPos = Vector3.zero;
	/// <summary>
	/// Distance from the spawn point beyond which Running abandons targets and walks home; this
	/// default is replaced by the NPC table's chase_range when a row matches.
	/// </summary>
	private float _chase_range = 20000f;
	/// <summary>
	/// Vector3.zero means no destination is set; RunMoveTarget and GetState test for that value,
	/// and reaching attack range resets it to zero.
	/// </summary>
	private Vector3 _destination = Vector3.zero;

	// 동행NPC 아이템을 먹으면 ID.
	public int[] arrNPCID = new int[5];

	// 외부에서 관리하는 관리자 오브젝트
	public ObjectData master;

	// 몬스터 이동속도 (서버정보)
	private float move_speed = 1f;

	/// <summary>
	/// Receives the attack target and skill calls; its IsRunningAttack and runStunCoroutine gate
	/// RunAttack and Running.
	/// </summary>
	private CharAnimator _charAnimator;

	public bool isPlaying;

	// 이동
	private Coroutine _runMoveRespawn;
	/// <summary>
	/// Handles of started coroutines, set back to null by each coroutine when it finishes and by
	/// OnDisable; Running polls _runAttack for null to know an attack has ended.
	/// </summary>
	private Coroutine _runMoveTarget;
	protected Coroutine _runAttack;

	/// <summary>
	/// _skillList, _skillCoolTime and _skillRunningCount are parallel: index i in each describes
	/// the same skill, so every Add and RemoveAt is done on all three together.
	/// </summary>
	private List<LantaRex.XML_Npc_Skill_Info> _skillList = new List<LantaRex.XML_Npc_Skill_Info>();
	/// <summary>
	/// Remaining cooldown in seconds per skill; Update lowers it by Time.deltaTime, and a skill is
	/// castable once it is at or below zero.
	/// </summary>
	private List<float> _skillCoolTime = new List<float>();
	/// <summary>
	/// How many times each skill has been cast, compared against the skill's exetime limit.
	/// </summary>
	private List<int> _skillRunningCount = new List<int>();

	protected ObjectData _objectData;
	public ObjectData objectData
	{
		get { return _objectData; }
		set { _objectData = value; }
	}

	protected ObjectData _target;
	public ObjectData target { 
		get { return _target; }
		set { _target = value; }
	}

	public Vector3 destination
	{
		get { return _destination; }
		set { _destination = value; }
	}


	public float moveSpeed
	{
		get { return move_speed; }
		set { move_speed = value; }
	}

	public List<LantaRex.XML_Npc_Skill_Info> skillList
	{
		get { return _skillList; }
	}

	/// <summary>
	/// Added in Start if missing and left disabled until Move or RunMoveTarget enables it.
	/// </summary>
	NavMeshAgent _agent;
	public int npcID;
	float _destoyTime = 0;
    /// <summary>
    /// Carving obstacle that Stop enables while the character stands still, so other agents path
    /// around it.
    /// </summary>
    protected NavMeshObstacle _obstacle;
	/// <summary>
	/// Shared by every MonsterAI instance; Start takes the next value as nOID for each character
	/// that builds its own ObjectData, e.g. three such monsters get 0, 1 and 2.
	/// </summary>
	public static int monsterCount = 0;

    /// <summary>
    /// isStart marks that Start has run and reset that OnDisable has run since, so OnEnable
    /// restarts the AI only for a re-enabled object; runningAI is true while Running loops.
    /// </summary>
    bool isStart = false;
    bool runningAI = false;
    bool reset = false;

	/// <summary>
	/// Index of the skill RunAttack casts; Running sets it to the chosen skill, or to -1 when none
	/// qualifies.
	/// </summary>
	int _runSkillIndex;

	// Use this for initialization
	void Start()
	{
		isStart = true;
		_agent = GetComponent<NavMeshAgent>();
		if (_agent == null)
		{
			_agent = gameObject.AddComponent<NavMeshAgent>();
		}

		// The agent stays off until the character moves; Move enables it and Stop disables it
		// again.
		_agent.enabled = false;

        _obstacle = gameObject.GetComponent<NavMeshObstacle>();
        if (_obstacle == null)
        {
            _obstacle = gameObject.AddComponent<NavMeshObstacle>();
        }

        // While the obstacle is enabled, carving cuts this capsule out of the NavMesh, so other
        // agents route around a standing character.
        _obstacle.carving = true;
        _obstacle.shape = NavMeshObstacleShape.Capsule;

        _charAnimator = GetComponent<CharAnimator>();

        // The position at Start is the spawn point used by the leash checks in Running,
        // RunMoveTarget and RunMoveRespawn.
        _respPos = transform.position;

        // Without ObjectData supplied from outside, the character builds and registers its own;
        // otherwise the supplied data is linked to this object and filled in below.
        if (_objectData == null)
        {
            // 서버를 이용한다면 서버 쪽에서 관리하는 MonsterData에 접근
            ObjectData objData = new ObjectData();
            objData.isMonster = true;
            objData.gameObject = gameObject;
            objData.animator = _charAnimator;
            _charAnimator.objData = objData;
            _objectData = objData;
            objData.status = new CharacterStatus();

            objData.nOID = monsterCount++;

            // Stored as integers, with x and z in tenths and y in hundredths, e.g. (1.23, 0.5,
            // -3.0) becomes (12, 50, -30); the casts truncate toward zero.
            objData.orgPos.setPos((int)(_respPos.x * 10f), (int)(_respPos.y * 100f), (int)(_respPos.z * 10f));
            objData.orgPos.setAngle((int)transform.eulerAngles.y, null);
            objData.szName = "NPC";

            // 애니메이션이벤트 연결
            CharEvents charEvents = GetComponentInChildren<CharEvents>();
            if (charEvents != null)
            {
                charEvents.nOID = objData.nOID;
            }

            // ObjectManager의 List에 추가
            ObjectManager.instance.AddObject(objData.nOID, objData);

			// Linear search for the row whose index equals charID; with no match, the default
			// ranges and speed stay and the skill list remains empty.
			LantaRex.XML_Npc_Table table = (LantaRex.XML_Npc_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Npc_Table>();
            for (int i=0; i < table.npc.Count; i++)
            {
                if (table.npc[i].index == objData.charID)
                {
                    // Table distances and speed are stored in tenths, e.g. an aggro_radius of 80
                    // gives a sightRange of 8.
                    _chase_range = table.npc[i].chase_range * 0.1f;
                    attackRange = table.npc[i].attack_range * 0.1f;
                    sightRange = table.npc[i].aggro_radius * 0.1f;

                    move_speed = table.npc[i].move_speed_base_run * 0.1f;
                    objData.objHeight = (int)(table.npc[i].dmguiheight);
                    objData.szName = table.npc[i].name_index;
                    objData.status.level = table.npc[i].level;

                    // scale is a percentage, e.g. 150 gives 1.5; the obstacle size is its inverse
                    // (about 0.67), so the obstacle's local size shrinks by the factor the
                    // object's scale grows.
                    float scale = table.npc[i].scale * 0.01f;
                    objData.orgPos.scale = new Vector3(scale, scale, scale);

                    if (_obstacle != null)
                    {
                        _obstacle.size = new Vector3(1 / scale, 1 / scale, 1 / scale);
                    }

                    // Only a boss value of 2 sets the boss flag; any other value clears it.
                    if (table.npc[i].boss == 2)
                        objData.isBossMonster = true;
                    else
                        objData.isBossMonster = false;

                    objData.status.attack_type = table.npc[i].attack_type;
                    objData.status.physical_dmg = table.npc[i].physical_dmg;
                    objData.status.physical_dmg_per = 0;
                    objData.status.physical_ac = table.npc[i].physical_ac;
                    objData.status.physical_ac_per = 0;
                    objData.status.magic_dmg = table.npc[i].magic_dmg;
                    objData.status.magic_dmg_per = 0;
                    objData.status.magic_ac = table.npc[i].magic_ac;
                    objData.status.magic_ac_per = 0;
                    objData.status.critical_dmg = table.npc[i].critical_dmg;
                    objData.status.critical_dmg_resist = 0;
                    objData.status.critical_prob = table.npc[i].critical_prob;
                    objData.status.critical_prob_per = 0;
                    objData.status.critical_prob_resist = 0;
                    objData.status.critical_prob_resist_per = 0;
                    objData.status.dodge = table.npc[i].dodge;
                    objData.status.dodge_per = 0;
                    objData.status.accuracy = table.npc[i].accuracy;
                    objData.status.accuracy_per = 0;
                    objData.status.max_hp = table.npc[i].max_hp;
                    objData.status.cur_hp = objData.status.max_hp;
                    // 10000 is the neutral rate: MoveStateMachine divides status.move_speed by
                    // 10000, so this plays the move animation at speed 1.
                    objData.status.attack_speed = 10000;
                    objData.status.move_speed = 10000;
					// Every skill of every skill group is flattened into one list, each with
					// cooldown 0 so it is castable at once and a cast count of 0.
					for (int j=0; j<table.npc[i].skill_list.Count; j++)
					{
						for (int k=0; k<table.npc[i].skill_list[j].skill.Count; k++)
						{
							_skillList.Add(table.npc[i].skill_list[j].skill[k]);
							_skillCoolTime.Add(0f);
							_skillRunningCount.Add(0);
						}
					}
                    
                    // Stops at the first matching row, so a duplicate index later in the table is
                    // ignored.
                    break;
                }
            }
        }
        else
        {
            // Links the externally supplied data to this GameObject and animator instead of
            // building new data.
            _objectData.isMonster = true;
            _objectData.gameObject = gameObject;
            _objectData.animator = _charAnimator;
            _charAnimator.objData = _objectData;

            LantaRex.XML_Npc_Table table = (LantaRex.XML_Npc_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Npc_Table>();

            // Unlike the branch above, this path also applies the table scale to the transform's
            // localScale.
            LantaRex.XML_Npc find = table.npc.Find(s => s.index == _objectData.charID);
            if(find != null)
            {
                // Like the other ranges, chase_range is scaled by the 0.1 factor.
                _chase_range = find.chase_range * 0.1f;
                attackRange = find.attack_range * 0.1f;
                sightRange = find.aggro_radius * 0.1f;
                _objectData.szName = find.name_index;
                _objectData.status.level = find.level;

                float scale = find.scale * 0.01f;
               

                _objectData.orgPos.scale = new Vector3(scale, scale, scale);

                if (_objectData.gameObject != null)
                {
                    _objectData.gameObject.transform.localScale = new Vector3(scale, scale, scale);
                }

                if (_obstacle != null)
                {
                    _obstacle.size = new Vector3(1 / scale, 1 / scale, 1 / scale);
                }

                attackRange = find.attack_range * 0.1f;
                move_speed = find.move_speed_base_run * 0.1f;
                _objectData.objHeight = (int)(find.dmguiheight);
                _objectData.status.physical_dmg = find.physical_dmg;
                _objectData.status.physical_dmg_per = 0;
                _objectData.status.physical_ac = find.physical_ac;
                _objectData.status.physical_ac_per = 0;
                _objectData.status.magic_dmg = find.magic_dmg;
                _objectData.status.magic_dmg_per = 0;
                _objectData.status.magic_ac = find.magic_ac;
                _objectData.status.magic_ac_per = 0;
                _objectData.status.critical_dmg = find.critical_dmg;
                _objectData.status.critical_dmg_resist = 0;
                _objectData.status.critical_prob = find.critical_prob;
                _objectData.status.critical_prob_per = 0;
                _objectData.status.critical_prob_resist = 0;
                _objectData.status.critical_prob_resist_per = 0;
                _objectData.status.dodge = find.dodge;
                _objectData.status.dodge_per = 0;
                _objectData.status.accuracy = find.accuracy;
                _objectData.status.accuracy_per = 0;
                _objectData.status.max_hp = find.max_hp;
                _objectData.status.cur_hp = _objectData.status.max_hp;
                _objectData.status.attack_speed = 10000;
                _objectData.status.move_speed = 10000;

                if (find.boss == 2)
                    _objectData.isBossMonster = true;
                else
                    _objectData.isBossMonster = false;

                for (int i = 0; i < find.skill_list.Count; i++)
                {
                    for (int j = 0; j < find.skill_list[i].skill.Count; j++)
                    {
                        _skillList.Add(find.skill_list[i].skill[j]);
                        _skillCoolTime.Add(0f);
                        _skillRunningCount.Add(0);
                    }
                }
            }
			else if(_objectData.playerData != null)
			{
				// With no NPC row but with player data attached, the character runs as a player
				// class: run speed comes from the class table at the current level, and skills are
				// built from the class's default skills.
				LantaRex.XML_ClassDataTable classDataTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_ClassDataTable>() as LantaRex.XML_ClassDataTable;
				LantaRex.XML_ClassData classData = classDataTable.getStatus(_objectData.playerData.charType.byClass, _objectData.status.level);
				move_speed = classData.move_speed_base_run * 0.1f;

				// 직업 스킬
				LantaRex.XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
				for(int i=0; i<skillTable.skill.Count; i++)
				{
					if(skillTable.skill[i].class_type == _objectData.playerData.charType.byClass)
					{
						// Only skills whose _default is 1 or 2 are used. The fields below make
						// them always eligible: perhp 100 passes at any health, prob 100 beats
						// every roll from 0 to 99, and exetime 0 means no cast limit.
						if(skillTable.skill[i]._default == 1 || skillTable.skill[i]._default == 2)
						{
							LantaRex.XML_Npc_Skill_Info skillInfo = new LantaRex.XML_Npc_Skill_Info();
							skillInfo.level = 1;
							skillInfo.perhp = 100;
							skillInfo.cycle = skillTable.skill[i].cool_time;
							skillInfo.prob = 100;
							skillInfo.exetime = 0;
							// Type 1 gets the lowest weight and a fixed 3-second cycle, so Running
							// picks it only when no type-2 skill is off cooldown; type 2 uses the
							// table's cool_time.
							if(skillTable.skill[i]._default == 1)
							{
								skillInfo.weight = 0;
								skillInfo.cycle = 3;
							}
							else
							{
								skillInfo.weight = 1;
							}
							skillInfo.index = skillTable.skill[i].index;
							_skillList.Add(skillInfo);
							_skillCoolTime.Add(0f);
							_skillRunningCount.Add(0);
						}
					}
				}
			}
        }

        // Adds a CharacterController if missing and sets a capsule 1.6 high with radius 0.25,
        // centred at 0.8 so its base sits at the object's origin.
        CharacterController _characterController = gameObject.GetComponent<CharacterController>();
        if (_characterController == null)
        {
            _characterController = gameObject.AddComponent<CharacterController>();
        }
        if (_characterController != null)
        {
            _characterController.center = new Vector3(0, 0.8f, 0);
            _characterController.radius = 0.25f;
            _characterController.height = 1.6f;
        }

        // Runs last, so the AI loop starts with stats, skills and components already set.
        StratAI();
    }

    /// <summary>
    /// Stopping every coroutine first also ends any move or attack coroutine, so only one Running
    /// loop exists after the call.
    /// </summary>
    public void StratAI()
    {
        StopAllCoroutines();
        StartCoroutine("Running");
    }

    /// <summary>
    /// The first enable comes before Start, while isStart is still false, so Start launches the AI
    /// itself. Later enables after OnDisable restart it here, because deactivating a GameObject
    /// stops its coroutines.
    /// </summary>
    void OnEnable()
    {
        if(reset && isStart)
        {
            StratAI();
            reset = false;
        }
    }

    /// <summary>
    /// Stops the tracked coroutines and nulls their handles, so code waiting for a handle to become
    /// null does not wait on a coroutine that will never finish; reset tells OnEnable to restart
    /// the AI.
    /// </summary>
    void OnDisable()
    {
        reset = true;

        if (_runMoveTarget != null)
        {
            StopCoroutine(_runMoveTarget);
            _runMoveTarget = null;
        }

        if (_runMoveRespawn != null)
        {
            StopCoroutine(_runMoveRespawn);
            _runMoveRespawn = null;
        }

        if (_runAttack != null)
        {
            StopCoroutine(_runAttack);
            _runAttack = null;
        }

        if (_charAnimator != null)
        {
            _charAnimator.isRunning = false;
        }
    }

	// Update is called once per frame
	void Update ()
	{
		// 스킬 쿨타임 체크
		for(int i=0; i<_skillCoolTime.Count; i++)
		{
			// Cooldowns tick down only while positive and may end slightly below zero, which still
			// counts as ready.
			if(_skillCoolTime[i] > 0f)
			{
				_skillCoolTime[i] -= Time.deltaTime;
			}
		}
    }

	 /// <summary>
	 /// Walks the character back to _respPos without the NavMeshAgent: each frame it recomputes a
	 /// NavMesh path and sets the position directly, finishing within 0.3 units of the spawn point
	 /// and clearing its handle.
	 /// </summary>
	 IEnumerator RunMoveRespawn()
    {
        while(true)
        {
            if (Vector3.Distance(_respPos, transform.position) < 0.3f)
            {
                break;
            }

            // The NavMeshPath is shared with RunMoveTarget and Move and is created on first use.
            if (path == null)
            {
                path = new NavMeshPath();
            }

			// A failed path calculation leaves the character in place for this frame and retries
			// on the next.
			if (NavMesh.CalculatePath(transform.position, _respPos, -1, path))
			{
				// 경로 방향으로 이동
				Vector3 nextPos = path.corners[0];
				// Distance to cover this frame is move_speed times the ObjectData speed factor
				// times the frame time.
				float curDistance = move_speed * _objectData.moveSpeed * Time.deltaTime;
				float curRadius = 0f;
				Vector3 nextDir = (path.corners[1] - path.corners[0]).normalized;

				// Advances along the corner polyline. Lerp clamps t to 1, so a segment shorter
				// than the remaining step lands on its end corner and its length is subtracted.
				// E.g. corners (0,0,0), (1,0,0), (1,0,3) with a step of 2: the first segment ends
				// at (1,0,0) with 1 left, and the second yields (1,0,1).
				for(int i=0; i<path.corners.Length-1; i++)
				{
					curRadius = (path.corners[i+1]-path.corners[i]).magnitude;
					nextPos = Vector3.Lerp(path.corners[i], path.corners[i+1], curDistance / curRadius);
					nextDir = (path.corners[i+1]-path.corners[i]).normalized;
					if(curRadius > curDistance)
					{
						break;
					}
					curDistance -= curRadius;
				}

				transform.position = nextPos;
				// The direction is flattened to the horizontal plane so the character only turns
				// about its vertical axis, at up to 360 degrees per second.
				nextDir = new Vector3(nextDir.x, 0f, nextDir.z);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(nextDir.normalized), 360f * Time.deltaTime);
			}

			// 다음 프레임까지 대기
			yield return null;
        }

		_runMoveRespawn = null;
        yield break;
    }

    /// <summary>
    /// Moves toward the target, or toward _destination when there is no target, until within
    /// attackRange; there it halts the agent and starts RunAttack unless the target is master. With
    /// neither a target nor a destination, it only enables the agent and ends.
    /// </summary>
    IEnumerator RunMoveTarget()
    {
        bool isMove = false;
		// 목표 지점
		Vector3 dest = Vector3.zero;

        if (_target != null && _target.gameObject != null)
        {
            dest = _target.gameObject.transform.position;
            isMove = true;
        }
        else if (_destination != Vector3.zero)
        {
            dest = _destination;
            isMove = true;
        }

		if (_agent != null)
		{
			_agent.enabled = true;
		}

		while(isMove)
		{
            // The target's position is re-read every frame so the chase follows a moving target.
            if (_target != null && _target.gameObject != null)
            {
                dest = _target.gameObject.transform.position;
            }

			// 다음 목표 지점까지의 거리
			if(Vector3.Distance(dest, transform.position) < attackRange)
			{
				if (_agent != null)
				{
					// The agent's goal is set to its own position before stopping, so enabling
					// movement later does not continue toward the old goal.
					_agent.SetDestination(transform.position);
					_agent.isStopped = true;
				}
				_destination = Vector3.zero;
				if (_target != null && _target != master)
				{
					_runAttack = StartCoroutine("RunAttack");
				}

				break;
			}

            // isNPC characters skip this leash; for others the limit here is sightRange measured
            // from the spawn point, not the chase range that Running uses.
            if (objectData.isNPC == false && Vector3.Distance(_respPos, transform.position) > sightRange)
            {
                if (_agent != null)
                {
                    _agent.SetDestination(transform.position);
                    _agent.isStopped = true;
                }
                _destination = Vector3.zero;
                _runMoveRespawn = StartCoroutine("RunMoveRespawn");
                break;
            }

			// Without an agent, the same manual corner-walk as RunMoveRespawn is used; with one,
			// the agent is re-targeted every frame.
			if (_agent == null)
			{
				if (path == null)
				{
					path = new NavMeshPath();
				}

				if (NavMesh.CalculatePath(transform.position, dest, -1, path))
				{
					// 경로 방향으로 이동
					Vector3 nextPos = path.corners[0];
					float curDistance = move_speed * _objectData.moveSpeed * Time.deltaTime;
					float curRadius = 0f;
					Vector3 nextDir = (path.corners[1] - path.corners[0]).normalized;

					for (int i = 0; i < path.corners.Length - 1; i++)
					{
						curRadius = (path.corners[i + 1] - path.corners[i]).magnitude;
						nextPos = Vector3.Lerp(path.corners[i], path.corners[i + 1], curDistance / curRadius);
						nextDir = (path.corners[i + 1] - path.corners[i]).normalized;
						if (curRadius > curDistance)
						{
							break;
						}
						// 남은 거리 체크
						curDistance -= curRadius;
					}

					transform.position = nextPos;
					nextDir = new Vector3(nextDir.x, 0f, nextDir.z);
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(nextDir.normalized), 360f * Time.deltaTime);
				}
			}
			else
			{
				_agent.enabled = true;
				_agent.isStopped = false;
				_agent.SetDestination(dest);
			}
		

            // 다음 프레임까지 대기
            yield return null;
        }

        _runMoveTarget = null;
        yield break;
    }


    /// <summary>
    /// Faces the target on the horizontal plane and tells the animator to cast the skill at
    /// _runSkillIndex. It waits until the animator reports the attack finished, then clears
    /// _runAttack so a caller waiting on that handle continues.
    /// </summary>
    protected virtual IEnumerator RunAttack()
    {
        if (_target == null)
        {
            _runAttack = null;
            yield break;
        }

        // 공격 시작
        _charAnimator._targetData = _target;
        

        // 일단은 공격 애니메이션이 실행중인지 아닌지만 판단.
        if (_target.gameObject != null)
        {
            Vector3 dir = new Vector3(_target.gameObject.transform.position.x - transform.position.x, 0, _target.gameObject.transform.position.z - transform.position.z);
            transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
        }
		// An index at or past the end of the list falls back to the first skill.
		if (_runSkillIndex >= _skillList.Count)
		{
			_runSkillIndex = 0;
		}
        _charAnimator.OnSkill(_skillList[_runSkillIndex].index, 1f, 0);


		while (_charAnimator.IsRunningAttack)
		{
			yield return null;
		}

		_runAttack = null;
	}

    NavMeshPath path;

    /// <summary>
    /// States GetState can report; GetState itself returns only E_MOVE_TARGET or E_IDLE.
    /// </summary>
    enum E_STATE
    {
        E_NONE,
        E_IDLE,
        E_MOVE_TARGET,
        E_MOVE_RESPAWN,
        E_ATTACK,
    }

    /// <summary>
    /// When no target is held, looks up the nearest object within sightRange and stores it in
    /// _target. It then reports E_MOVE_TARGET if the target has a GameObject and bit 0 of its
    /// GState is clear, otherwise E_IDLE.
    /// </summary>
    E_STATE GetState()
    {
        E_STATE eState = E_STATE.E_NONE;

		if (ObjectManager.instance != null)
		{
			if (_target == null)
				_target = ObjectManager.instance.GetNearObject(_objectData.nOID, sightRange, 0);
		}

		// 타겟이 있는지 없는지에 따른 FSM을 위해서 먼저 타겟을 찾음
		if (_target != null && _target.gameObject != null && (_target.GState & 1L) == 0)
		{
			eState = E_STATE.E_MOVE_TARGET;
		}
		else if (_destination != Vector3.zero)
		{
			eState = E_STATE.E_IDLE;
		}
		else
		{
			eState = E_STATE.E_IDLE;
		}

        return eState;
    }

    /// <summary>
    /// Hands movement from the obstacle to the agent over two calls. If the obstacle is still
    /// enabled, this call only disables it and returns; the next call (Running calls Move once per
    /// frame) enables the agent and sets its goal and speed, so the carving obstacle is off before
    /// the agent moves.
    /// </summary>
    protected void Move(Vector3 pos)
    {
		if (_charAnimator != null)
			_charAnimator.isRunning = true;

		if (path == null)
        {
            path = new NavMeshPath();
        }
		if (_obstacle.enabled)
		{
			_obstacle.enabled = false;
			return;
		}

		_agent.enabled = true;
		_agent.SetDestination(pos);
		// Agent speed uses the same product as the manual movement: move_speed times the
		// ObjectData speed factor.
		_agent.speed = move_speed * _objectData.moveSpeed;
        _agent.angularSpeed = 360f;
    }

    /// <summary>
    /// Reverse of Move: the agent is switched off and the carving obstacle on, so a standing
    /// character blocks the NavMesh for others; overrides can change the obstacle part, as
    /// MonsterAI_Volunteer does.
    /// </summary>
    protected virtual void Stop()
    {
		_charAnimator.isRunning = false;
		_agent.enabled = false;

		_obstacle.enabled = true;
    }

    /// <summary>
    /// Turns carving off before the object goes, then stops the AI loop and any move or attack
    /// coroutine.
    /// </summary>
    void OnDestroy()
    {
		_obstacle.enabled = false;

		StopAllCoroutines();
    }

    // 파일을 각각 잡아야 할 듯함.
    // NPC, Arena는 서버, 클라 양쪽에 다 있어야 함.
    protected virtual IEnumerator Running()
    {
		// 판단(INTELLIGENCE) 대신 FSM을 활용하기로 해서 코루틴으로 변경
		runningAI = true;
		// 목표 지점
		Vector3 dest = Vector3.zero;
		// returnResp latches once the character is farther than _chase_range from spawn and stays
		// set until it is within 1 unit of spawn again, so targets are ignored on the way home.
		bool returnResp = false;

		// rndNum holds one roll from 0 to 99 per skill choice, shared by every skill in that
		// choice.
		List<int> castSkillList = new List<int>();
		int rndNum = 0;

		// 죽을 때까지 반복
		while ((_objectData.GState & 1L) == 0)
        {
			// While the animator runs a stun coroutine, the loop only waits, so a stunned
			// character neither moves nor attacks.
			if (_charAnimator != null && _charAnimator.runStunCoroutine != null)
			{
				yield return null;
				continue;
			}

			// 생성위치로부터 추적 범위 이상 떨어져 있으면 생성위치로 복귀.
			if(Vector3.Distance(transform.position, _respPos) > _chase_range)
			{
				returnResp = true;
			}

			if(returnResp)
			{
				if(Vector3.Distance(transform.position, _respPos) < 1f)
				{
					returnResp = false;
					Stop();
				}
				else
				{
					Move(_respPos);
				}
			}
			else
			{
				// 사거리 내의 타겟 찾기
				CheckTarget();

				// No target within sightRange means standing still.
				if (_target == null)
				{
					Stop();
				}
				else
				{
					// If the target has no GameObject, dest keeps its previous value, which starts
					// as Vector3.zero.
					if (_target != null && _target.gameObject != null)
					{
						dest = _target.gameObject.transform.position;
					}

					// 다음 목표 지점까지의 거리
					if (Vector3.Distance(dest, transform.position) < attackRange)
					{
						Stop();

						// A skill qualifies when the health percentage is at or below its perhp,
						// its cooldown has run out, the roll is below its prob, and its weight
						// beats the best so far; ties keep the earlier index.
						_runSkillIndex = -1;
						// The long cast keeps cur_hp * 100 from overflowing int before the
						// division, e.g. 450 of 1000 HP gives 45; max_hp must be nonzero.
						int perhp = (int)((long)_objectData.status.cur_hp * 100 / _objectData.status.max_hp);
						castSkillList.Clear();
						rndNum = UnityEngine.Random.Range(0, 100);
						int weight = -1;
						for (int i=0; i<_skillList.Count; i++)
						{
							// E.g. at 45 percent health with a roll of 60, a skill with perhp 50,
							// prob 50 and weight 2 fails the roll, and one with perhp 100, prob
							// 100 and weight 0 is chosen.
							if (perhp <= _skillList[i].perhp && _skillCoolTime[i] <= 0f && rndNum < _skillList[i].prob
								 && weight < _skillList[i].weight)
							{
								weight = _skillList[i].weight;
								_runSkillIndex = i;
							}
						}
						// When nothing qualifies, the character stays stopped and tries again next
						// frame with a new roll.
						if (_runSkillIndex != -1)
						{
							// The cooldown restarts at the skill's cycle before the attack, and
							// the loop yields until RunAttack clears _runAttack.
							_skillCoolTime[_runSkillIndex] = _skillList[_runSkillIndex].cycle;
							_skillRunningCount[_runSkillIndex] = _skillRunningCount[_runSkillIndex] + 1;
							_runAttack = StartCoroutine("RunAttack");

							while (_runAttack != null)
							{
								yield return null;
							}

							// A nonzero exetime caps how often a skill is cast: once the count
							// reaches it, the skill is removed from all three lists, so an exetime
							// of 1 makes a one-shot skill.
							if (_skillList[_runSkillIndex].exetime != 0 &&
								_skillList[_runSkillIndex].exetime <= _skillRunningCount[_runSkillIndex])
							{
									_skillList.RemoveAt(_runSkillIndex);
									_skillRunningCount.RemoveAt(_runSkillIndex);
									_skillCoolTime.RemoveAt(_runSkillIndex);
							}
						}
					}
					else
					{
						Move(dest);
					}
				}
			}
			
            yield return null;
        }

		// Reached once bit 0 of GState is set: the character stops and waits 3 seconds, then an
		// OnRecvDeadObject message with its nOID is sent and it is removed from ObjectManager.
		Stop();
		yield return new WaitForSeconds(3f);
		CommonUtil.SendMSG("OnRecvDeadObject", _objectData.nOID);
		
		ObjectManager.instance.RemoveObject(_objectData.nOID);

		runningAI = false;
    }

	/// <summary>
	/// Drops a target whose GState bit 0 is set and, if none is held, asks ObjectManager for the
	/// nearest object within sightRange; the result may still be null.
	/// </summary>
	protected void CheckTarget()
	{
		if (_target != null && (_target.GState & 1L) > 0)
		{
			_target = null;
		}

		if (_target == null)
		{
			_target = ObjectManager.instance.GetNearObject(_objectData.nOID, sightRange, 0);
		}
	}
}

/*
 * Drives a companion character that follows its owner player over the NavMesh, attacks what the
 * owner is fighting, and grows in size for a skill on request. Start reads table data, begins an
 * asynchronous model load and places the guardian near the owner. CompleteGameObject finishes
 * setup when the model arrives. Update then picks one action at a time: while a move coroutine
 * (_runMove) or attack coroutine (_runAttack) handle is held, or a skill is running, it starts
 * nothing new. Each coroutine clears its own handle when done, which lets Update choose again. The
 * skill entry points stop the running coroutines first.
 */
using UnityEngine;
using System.Collections;
using LantaRex;

public class GuardianAI : MonoBehaviour
{
	/// <summary>
	/// Starting values only; Start replaces them with table distances times 0.1, so a table value
	/// of 50 becomes 5.0 world units.
	/// </summary>
	private float _distanceMin = 3.0f;
	private float _distanceMax = 5.0f;
	private float _attackDistance = 5.0f;
	/// <summary>
	/// Seconds left until the next idle emotion trigger; each reset draws a new random value
	/// between 4 and 5.
	/// </summary>
	private float emotionTime = 5.0f;

	public int oID;
	public int ownerPID;
	public int guardianIndex;
	public int guardianLevel;
	/// <summary>
	/// Created in Start, so CreateObject and the coroutines that read it rely on Start having run
	/// first.
	/// </summary>
	VelveVio.GuardianData data = null;

	private bool isLoadingComplete = false;

	/// <summary>
	/// Created on first use and shared by the movement coroutines, which each recalculate it every
	/// frame.
	/// </summary>
	private UnityEngine.AI.NavMeshPath path = null;

	Vector3 prePosition = Vector3.zero;
	Quaternion preRotation = Quaternion.identity;

	private Coroutine _runMove = null;

	private UnityEngine.Animator _animator = null;

	public UnityEngine.Playables.PlayableDirector  timeLine = null;
	/// <summary>
	/// Unregisters only when a TutorialManager exists, which is the only case in which CreateObject
	/// registers.
	/// </summary>
	void OnDestroy()
	{
		if (TutorialManager.instance == null)
			return;
	
		ObjectManager.instance.RemoveObject(oID);
	} // end OnDestroy

	/// <summary>
	/// Runs from CompleteGameObject, after the model has loaded, because it hooks the loaded
	/// Animator into the new CharAnimator. It builds an NPC ObjectData owned by the local player
	/// object and gives it a fresh UID, stored in oID and in any child CharEvents. It then
	/// registers the object with ObjectManager. The status numbers are fixed here rather than read
	/// from data.
	/// </summary>
	private void CreateObject()
	{
		if (TutorialManager.instance == null)
			return;

		ObjectData objectData = new ObjectData();
		objectData.ownerID = ObjectManager.instance.playerObject.nOID;
		objectData.charID = 501;
		objectData.isNPC = true;
		objectData.gameObject = gameObject;
		objectData.animator = gameObject.AddComponent<CharAnimator>();
		_charAnimator = objectData.animator;
		_charAnimator.objData = objectData;
		objectData.animator.animator = _animator;
		objectData.animator.SetHash();
		objectData.status = new CharacterStatus();
		objectData.nOID = ObjectManager.instance.GetUID();

		oID = objectData.nOID;

		objectData.szName = data.name;

		CharEvents charEvents = gameObject.GetComponentInChildren<CharEvents>();
		if (charEvents != null)
		{
			charEvents.nOID = objectData.nOID;
		}
		objectData.status.move_speed = 9000;
		objectData.status.attack_speed = 10000;
		objectData.status.max_hp = 100000;
		objectData.status.cur_hp = 100000;

		ObjectManager.instance.AddObject(objectData.nOID, objectData);
	} // end CreateObject

	void Start()
	{
		// The first idle emotion also waits a random 4 to 5 seconds.
		emotionTime = UnityEngine.Random.Range(4f, 5f);
		data = new VelveVio.GuardianData();
		data.SetGuardianIndex(guardianIndex);

		_distanceMax = data.distance * 0.1f;
		_distanceMin = data.distance_min * 0.1f;
		_attackDistance = data.attack_distance * 0.1f;

		// Only for guardians with a skill. The target type comes from the first damage effect of
		// the skill's first level, or else from its first debuff effect. If neither exists it
		// stays E_ALLY.
		if(data.skill_index != 0)
		{
			LantaRex.XML_Skill_Table skillTable = (LantaRex.XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>();
			LantaRex.XML_Skill skillInfo = skillTable.skill.Find((LantaRex.XML_Skill s) => { return s.index == data.skill_index; });
			if( skillInfo != null )
			{
				LantaRex.XML_Skill_Effect_Table skillEffectInfo = skillInfo.level_info[0].level[0].sk_effect[0];
				if (skillEffectInfo != null)
				{
					if (skillEffectInfo.se_damage.Count > 0)
					{
						skill_effect_target_type = skillEffectInfo.se_damage[0].skill_target_info[0].skill_effect_target_type;
					}
					else if (skillEffectInfo.se_debuff.Count > 0)
					{
						skill_effect_target_type = skillEffectInfo.se_debuff[0].skill_target_info[0].skill_effect_target_type;
					}
				}
			}
		}

		// The load is asynchronous: CompleteGameObject runs when it finishes, and until then
		// Update returns at once because _animator is null.
		ResObject obj = gameObject.AddComponent<ResObject>();
		isLoadingComplete = false;
		obj.isWeapon = false;
		obj.classType = -1;
		obj.StartLoad(data.path, CompleteGameObject);

		// 튜토리얼때 Gaurdian 스케일 지정
		if (TutorialManager.instance != null && guardianIndex <= 6)
		{
			data.scale = 1.0f;
		}

		transform.localScale = new Vector3(data.scale, data.scale, data.scale);

		// Spawns at a random point within _distanceMin of the owner, using the owner's live
		// transform or, if that is missing, the stored orgPos. The point is snapped to the NavMesh
		// within 1 unit; if sampling fails, the unsnapped point is kept.
		PlayerData playerData = ObjectManager.instance.GetPlayer(ownerPID);
		if (playerData != null && playerData.objectData != null)
		{
			Vector3 spawnPos = Vector3.zero;
			if (playerData.objectData.gameObject != null)
				spawnPos = playerData.objectData.gameObject.transform.position;
			else
				spawnPos = playerData.objectData.orgPos.pos;


			Vector2 randomPosInCircle = UnityEngine.Random.insideUnitCircle * _distanceMin;
			spawnPos += new Vector3(randomPosInCircle.x, 0, randomPosInCircle.y);
			UnityEngine.AI.NavMeshHit hit;
			if (UnityEngine.AI.NavMesh.SamplePosition(spawnPos, out hit, 1, UnityEngine.AI.NavMesh.AllAreas))
			{
				spawnPos = hit.position;
			}

			transform.localPosition = spawnPos;
		}
	} // end Start

	bool isAttack = false;
	private CharAnimator _charAnimator = null;

	bool isSummonEffect = false;


	bool isRunningSkill = false;
	LantaRex.E_SKILL_EFFECT_TARGET_TYPE skill_effect_target_type = LantaRex.E_SKILL_EFFECT_TARGET_TYPE.E_ALLY;
	ObjectData skillTarget = null;
	private PlayerData owner = null;
	/// <summary>
	/// Cancels the move and attack coroutines by name and clears their handles, and sets
	/// isRunningSkill so that Update starts nothing new. It then faces the owner's current target
	/// and starts RunSkillStart.
	/// </summary>
	void OnRecvSkillStart()
	{
		
		if (_runMove != null)
		{
			StopCoroutine("RunMoveTarget");
			StopCoroutine("RunMove");
			_runMove = null;
		}

		if (_runAttack != null)
		{
			StopCoroutine("RunAttackMotion");
			_runAttack = null;
		}

		isRunningSkill = true;
		isAttack = true;
		PlayerData playerData = ObjectManager.instance.GetPlayer(ownerPID);
		// Assumes the owner player and its objectData exist.
		skillTarget = playerData.objectData.animator._targetData;

		if (skillTarget != null)
		{
			Vector3 dir = new Vector3(skillTarget.animator._transform.position.x - transform.position.x, 0, skillTarget.animator._transform.position.z - transform.position.z);
			transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
		}

		StartCoroutine("RunSkillStart");
	}
	void OnRecvSkillEnd()
	{
		StopCoroutine("RunSkillStart");
		StartCoroutine("RunSkillEnd");
	}

	/// <summary>
	/// Walks toward the skill target until it is within _attackDistance - 0.5. Meanwhile it scales
	/// from data.scale to data.skill_scale over 0.5 seconds; at time 0.25 it is halfway. Speed
	/// comes from the owner field, which Update or CompleteGameObject must already have set.
	/// </summary>
	IEnumerator RunSkillStart()
	{
		isAttack = true;

		float moveSpeed = 0;
		moveSpeed = owner.objectData.runSpeed * (owner.objectData.status.move_speed / 10000.0f);
		float time = 0;

		Vector3 dataScale = new Vector3(data.scale, data.scale, data.scale);
		Vector3 skillScale = new Vector3(data.skill_scale, data.skill_scale, data.skill_scale);
		if (skillTarget != null && skillTarget.animator != null)
		{
			while (skillTarget != null && Vector3.Distance(skillTarget.animator._transform.position, transform.position) > _attackDistance - 0.5f)
			{
				time += Time.deltaTime;

				if (skillTarget == null)
					break;
				if (skillTarget.animator.gameObject == null)
					break;
				if (Vector3.Distance(skillTarget.animator._transform.position, transform.position) < _attackDistance - 0.5f)
					break;

				if (path == null)
				{
					path = new UnityEngine.AI.NavMeshPath();
				}
				if (UnityEngine.AI.NavMesh.CalculatePath(transform.position, skillTarget.animator._transform.position, UnityEngine.AI.NavMesh.AllAreas, path))
				{
					// Spends this frame's travel budget along the path corners. Take a budget of
					// 0.3 with segments of 0.2 and 1.0: the first segment is used up, leaving 0.1,
					// and Lerp with t = 0.1 lands 0.1 along the second segment. Lerp clamps t to
					// 1. Reading corners[1] needs a path with at least two corners.
					Vector3 pos = path.corners[0];

					float nextMove = moveSpeed * Time.deltaTime;
					float dist = 0f;
					Vector3 dir = (path.corners[1] - path.corners[0]).normalized;
					for (int i = 0; i < path.corners.Length - 1; i++)
					{
						dist = (path.corners[i + 1] - path.corners[i]).magnitude;
						pos = Vector3.Lerp(path.corners[i], path.corners[i + 1], nextMove / dist);
						dir = (path.corners[i + 1] - path.corners[i]).normalized;

						if (dist > nextMove)
						{
							break; // 이동완료
						}
						else
						{
							nextMove -= dist;
						}
					}

					transform.position = pos;

					dir = new Vector3(dir.x, 0, dir.z);
					// Turns at most 5 degrees per frame, so the turn rate depends on the frame
					// rate, unlike RunMove's 360 degrees per second.
					transform.rotation = Quaternion.RotateTowards(transform.rotation , Quaternion.LookRotation(dir.normalized), 5.0f);
					transform.localScale = Vector3.Lerp(dataScale, skillScale, time /0.5f);
				}
				yield return null;
			}
		}

		// Scale changes only inside the loop, so the guardian snaps to full skill scale here, even
		// when it started in range.
		transform.localScale = skillScale;
	}

	/// <summary>
	/// Called after RunSkillStart is stopped. It restores normal scale and clears isAttack and
	/// isRunningSkill, which lets Update resume. Meshes are hidden and shown again within the same
	/// frame.
	/// </summary>
	IEnumerator RunSkillEnd()
	{
		_animator.Play("idle");

		SkinnedMeshRenderer[] skinnedMeshRendereres = GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < skinnedMeshRendereres.Length; i++)
		{
			skinnedMeshRendereres[i].enabled = false;
		}
		transform.localScale = new Vector3(data.scale, data.scale, data.scale);

		for (int i = 0; i < skinnedMeshRendereres.Length; i++)
		{
			skinnedMeshRendereres[i].enabled = true;
		}
		isAttack = false;
		isRunningSkill = false;
		yield return null;
	}


	/// <summary>
	/// Lowers the camera distanceScale by 3 per second, then sets it to exactly 1 so it does not
	/// end below 1.
	/// </summary>
	IEnumerator RunZoomIn()
	{
		while (CameraController.instance.distanceScale > 1.0f)
		{
			yield return null;
			CameraController.instance.distanceScale -= Time.deltaTime * 3.0f;
		}

		CameraController.instance.distanceScale = 1.0f;
	}

	/// <summary>
	/// Callback for the model load. Inactive children are searched, so a disabled timeline is still
	/// found; it is then kept hidden. For the local player's guardian the gamepad UI is told about
	/// the change. For other owners, CharEvents.isHide is set when the owner's GState has that bit,
	/// and the summon effect is then skipped.
	/// </summary>
	private void CompleteGameObject(GameObject obj)
	{
		_animator = obj.GetComponent<UnityEngine.Animator>();
		timeLine = obj.GetComponentInChildren<UnityEngine.Playables.PlayableDirector>(true);
		if (timeLine != null)
			timeLine.gameObject.SetActive(false);
		CreateObject();

		isLoadingComplete = true;
		bool isHide = false;
		if (ownerPID == ObjectManager.instance.playerData.nPID && UIGamePad.instance != null)
		{
			UIGamePad.instance.OnRecvChangeGuardian();
		}
		else
		{
			owner = ObjectManager.instance.GetPlayer(ownerPID);
			if (owner != null && owner.objectData != null)
			{
				CharEvents charEvents = GetComponentInChildren<CharEvents>();
				if(charEvents != null)
				{
					if ((owner.objectData.GState & 4194304L) > 0)
					{
						charEvents.isHide = true;
						isHide = true;
					}
					else
					{
						charEvents.isHide = false;
					}
				}
			}
		}

		// Shown only if MakeGuardianSummonEffect was called before loading finished. The prefab
		// depends on ui_skillicon_type 0 to 2; the effect is parented to the model and its symbol
		// child is placed 1 unit above TopSocket.
		if (isHide == false && isSummonEffect == true)
		{
			string effect_path = string.Empty;
			switch(data.ui_skillicon_type)
			{
			case 0:
				effect_path = "Assets/Design/Fx/Prefabs/Scene_Fx/Quickslot_Gaurdian_passive.prefab";
				break;
			case 1:
				effect_path = "Assets/Design/Fx/Prefabs/Scene_Fx/Quickslot_Gaurdian_transform.prefab";
				break;
			case 2:
				effect_path = "Assets/Design/Fx/Prefabs/Scene_Fx/Quickslot_Gaurdian_signature.prefab";
				break;
			}
			GameObject tempPrefab = MonoSingleton<ResourceManager>.instance.LoadEffect(effect_path) as GameObject;
			tempPrefab = GameObject.Instantiate(tempPrefab);
			tempPrefab.transform.parent = _animator.gameObject.transform;
			CommonUtil.InitTransform(tempPrefab.transform);

			Transform symbol, topsocket;
			symbol = CommonUtil.FindChild(tempPrefab.transform, "symbol");
			topsocket = CommonUtil.FindChild(transform, "TopSocket");
			if (symbol != null && topsocket != null)
			{
				symbol.localPosition = new Vector3(0, topsocket.localPosition.y + 1.0f, 0);
			}
		}
	}

	/// <summary>
	/// Stops every coroutine on this component, including movement and attack, and clears both
	/// handles before starting RunSkill.
	/// </summary>
	public void OnSkill()
	{
		StopAllCoroutines();
		_runMove = null;
		_runAttack = null;
		StartCoroutine("RunSkill");
	}

	/// <summary>
	/// Fires the guardian skill through the local player's CharAnimator. It waits while that
	/// animator reports an attack, then stops and hides the timeline.
	/// </summary>
	IEnumerator RunSkill()
	{
		
		if (TutorialManager.instance != null)
		{
			CommonUtil.SendMSG("OnRecvGuardianRunSkillClick");
		}

		ObjectManager.instance.playerData.objectData.animator.OnSkill(data.skill_index, 1.0f, 0);
		while (ObjectManager.instance.playerData.objectData.animator.IsRunningAttack)
		{
			yield return null;
		}
		if (timeLine != null)
		{
			timeLine.Stop();
			timeLine.gameObject.SetActive(false);
		}

		_runAttack = null;
	}


	/// <summary>
	/// Backing field: non-null means an attack coroutine is active, and that blocks Update's
	/// decisions.
	/// </summary>
	Coroutine runAttack = null;
	protected Coroutine _runAttack
	{
		get { return runAttack; }
		set { runAttack = value; }
	}

	protected ObjectData _target = null;

	public bool IsRunningAttack()
	{
		if (_runAttack == null)
			return false;

		return true;
	}

	/// <summary>
	/// Attacks through this guardian's own CharAnimator with the fixed skill 1064, waiting until
	/// the animator stops attacking.
	/// </summary>
	protected virtual IEnumerator RunAttack()
	{
		if (_target == null)
		{
			_runAttack = null;
			yield break;
		}

		_charAnimator._targetData = _target;
		if (_target.gameObject != null)
		{
			Vector3 dir = new Vector3(_target.gameObject.transform.position.x - transform.position.x, 0, _target.gameObject.transform.position.z - transform.position.z);
			transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
		}
		_charAnimator.OnSkill(1064, 1.0f, 0);
		while (_charAnimator.IsRunningAttack)
		{
			yield return null;
		}
		_runAttack = null;
	}

	/// <summary>
	/// The attack that Update starts: it faces the target, plays skillMotion and keeps _runAttack
	/// set for 3 seconds, so the target is chosen again at most every 3 seconds.
	/// </summary>
	protected virtual IEnumerator RunAttackMotion()
	{
		if (_target == null)
		{
			_runAttack = null;
			yield break;
		}

		isAttack = true;

		if (_target.gameObject != null)
		{
			Vector3 dir = new Vector3(_target.gameObject.transform.position.x - transform.position.x, 0, _target.gameObject.transform.position.z - transform.position.z);
			transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
		}

		if (_animator != null && _animator.gameObject.activeInHierarchy == true)
			_animator.Play("skillMotion");

		yield return new WaitForSeconds(3.0f);

		isAttack = false;
		_runAttack = null;
	}

	/// <summary>
	/// Follows the owner until within _distanceMin and exits at once if the owner or its object is
	/// missing. Speed is set once from runSpeed times move_speed/10000; runSpeed 6 with move_speed
	/// 9000 gives 5.4 units per second.
	/// </summary>
	IEnumerator RunMove()
	{
		Vector3 dest = Vector3.zero;

		PlayerData owner = ObjectManager.instance.GetPlayer(ownerPID);
		if (owner == null)
		{
			_runMove = null;
			yield break;
		}
		if (owner.objectData == null)
		{
			_runMove = null;
			yield break;
		}
		if (owner.objectData.gameObject == null)
		{
			_runMove = null;
			yield break;
		}

		bool isMove = true;

		float moveSpeed = 0f;
		moveSpeed = owner.objectData.runSpeed * (owner.objectData.status.move_speed / 10000.0f);

		while (isMove)
		{
			dest = owner.objectData.gameObject.transform.position;

			// In the tutorial it heads for the owner's target rather than the owner.
			if (TutorialManager.instance != null)
			{
				if (owner.objectData.animator._targetData != null)
				{
					dest = owner.objectData.animator._targetData.gameObject.transform.position;
				}
			}

			// Update starts following beyond _distanceMax and this loop stops at _distanceMin.
			// With table values 50 and 30, following starts past 5 units and stops inside 3.
			if (Vector3.Distance(dest, transform.position) < _distanceMin)
			{
				break;
			}

			if (path == null)
			{
				path = new UnityEngine.AI.NavMeshPath();
			}
			if (UnityEngine.AI.NavMesh.CalculatePath(transform.position, dest, UnityEngine.AI.NavMesh.AllAreas, path))
			{
				Vector3 pos = path.corners[0];

				float nextMove = moveSpeed * Time.deltaTime;
				float dist = 0f;
				Vector3 dir = (path.corners[1] - path.corners[0]).normalized;
				for (int i = 0; i < path.corners.Length - 1; i++)
				{
					dist = (path.corners[i + 1] - path.corners[i]).magnitude;
					pos = Vector3.Lerp(path.corners[i], path.corners[i + 1], nextMove / dist);
					dir = (path.corners[i + 1] - path.corners[i]).normalized;

					if (dist > nextMove)
					{
						break; // 이동완료
					}
					else
					{
						nextMove -= dist;
					}
				}

				transform.position = pos;

				dir = new Vector3(dir.x, 0, dir.z);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir.normalized), 360.0f * Time.deltaTime);
			}
			yield return null;
		}
		_runMove = null;
	}

	/// <summary>
	/// Chases _target until within _attackDistance - 0.5, which is inside the range Update checks,
	/// so the next Update starts an attack motion. Update starts this only with a non-null target.
	/// </summary>
	IEnumerator RunMoveTarget()
	{
		Vector3 dest = Vector3.zero;
		if (_target.gameObject == null)
		{
			_runMove = null;
			yield break;
		}

		bool isMove = true;

		float moveSpeed = 0f;
		moveSpeed = owner.objectData.runSpeed * (owner.objectData.status.move_speed / 10000.0f);

		while (isMove)
		{
			if (_target == null)
				break;
			if (_target.gameObject == null)
				break;

			dest = _target.gameObject.transform.position;

			float dist = Vector3.Distance(dest, transform.position);

			// A target more than 25 units away is reached by teleporting instead of walking.
			if(dist > 25)
			{
				transform.position = _target.gameObject.transform.position;
				break;
			}

			if (dist < _attackDistance-0.5f)
			{
				break;
			}

			if (path == null)
			{
				path = new UnityEngine.AI.NavMeshPath();
			}
			if (UnityEngine.AI.NavMesh.CalculatePath(transform.position, dest, UnityEngine.AI.NavMesh.AllAreas, path))
			{
				Vector3 pos = path.corners[0];

				float nextMove = moveSpeed * Time.deltaTime;
				float dist2 = 0f;
				Vector3 dir = (path.corners[1] - path.corners[0]).normalized;
				for (int i = 0; i < path.corners.Length - 1; i++)
				{
					dist2 = (path.corners[i + 1] - path.corners[i]).magnitude;
					pos = Vector3.Lerp(path.corners[i], path.corners[i + 1], nextMove / dist2);
					dir = (path.corners[i + 1] - path.corners[i]).normalized;

					if (dist2 > nextMove)
					{
						break; // 이동완료
					}
					else
					{
						nextMove -= dist2;
					}
				}

				transform.position = pos;

				dir = new Vector3(dir.x, 0, dir.z);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir.normalized), 5.0f);
			}
			yield return null;
		}
		_runMove = null;
	}


	// Update is called once per frame
	void Update()
	{
		// Nothing runs until the model is loaded. The model is then shown or hidden to match
		// whether the owner's model is active in the hierarchy.
		if (_animator == null)
			return;

		if(owner == null)
		{
			owner = ObjectManager.instance.GetPlayer(ownerPID);
		}

		if (owner != null && owner.objectData != null && owner.objectData.animator.animator != null)
		{
			if (owner.objectData.animator.animator.gameObject.activeInHierarchy == true)
			{
				_animator.gameObject.SetActive(true);
			}
			else
			{
				_animator.gameObject.SetActive(false);
			}
		}

		// While a move runs, IsMove stays true and no new decision is made; IsMove is cleared on
		// the first frame after the move ends.
		if (_runMove != null)
		{
			if (_animator != null && _animator.gameObject.activeInHierarchy == true)
			_animator.SetBool("IsMove", true);
			return;
		}

		if (_animator != null && _animator.gameObject.activeInHierarchy == true)
			_animator.SetBool("IsMove", false);

		if (_runAttack != null)
			return;

		if (isRunningSkill)
			return;

		if (owner == null || owner.objectData == null || owner.objectData.gameObject == null)
			return;

		// Within _distanceMax, the owner's target is taken only if it is within 10 units of the
		// owner and is itself targeting the owner; otherwise the idle emotion countdown runs.
		// Farther away, the guardian follows the owner.
		if (Vector3.Distance(owner.objectData.gameObject.transform.position, transform.position) < _distanceMax)
		{
			_target = owner.objectData.animator._targetData;
			if (_target != null && _target.gameObject != null)
			{
				if (Vector3.Distance(_target.gameObject.transform.position, owner.objectData.gameObject.transform.position) > 10)
				{
					_target = null;
				}
				else if (_target.animator._targetData != owner.objectData)
				{
					_target = null;
				}
			}
			else
			{
				_target = null;
			}
			if (_target != null)
			{
				// Beyond _attackDistance it chases; within range it plays the attack motion.
				if (_target != null && _target.gameObject != null && Vector3.Distance(transform.position, _target.gameObject.transform.position) > _attackDistance)
				{
					_runMove = StartCoroutine("RunMoveTarget");
				}
				else
				{
					_runAttack = StartCoroutine("RunAttackMotion");
				}
			}
			else
			{
				emotionTime -= Time.deltaTime;
				if (emotionTime < 0)
				{
					if (_animator != null && _animator.gameObject.activeInHierarchy == true)
						_animator.SetTrigger("idle_emotion");
					emotionTime = UnityEngine.Random.Range(4f, 5f);
				}
			}
		}
		else
		{
			_target = null;
			_runMove = StartCoroutine("RunMove");
		}


	}

	/// <summary>
	/// Takes effect only if called before loading finishes, because only CompleteGameObject reads
	/// the flag.
	/// </summary>
	public void MakeGuardianSummonEffect()
	{
		isSummonEffect = true;
	}

	/// <summary>
	/// Ends the attack motion early so Update can choose again; isAttack keeps its current value.
	/// </summary>
	public void StopAttckMotion()
	{
		if (_runAttack != null)
		{
			StopCoroutine("RunAttackMotion");
			_runAttack = null;
		}
	}
}

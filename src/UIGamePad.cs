/*
 * Drives the in-game control pad: it maps player skills and potions onto pad slots, turns mouse
 * and touch drags into camera rotation and zoom, and runs timed camera zoom effects and the
 * skill-page spin animation. Unity calls Awake, Start, Update, OnEnable, OnDisable and the pad's
 * press and drag callbacks, which read ObjectManager, CameraController and CameraWork singletons
 * and write the camera's distance or distanceScale. A drag's look delta is left in axisValue and
 * cleared on release or disable. Skill slots are built in Awake from _skillBtn and must exist
 * before any refresh method runs. Guardian slots, auto-potion use and click highlights are driven
 * by outside calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelveVio;

using LantaRex;

public class UIGamePad : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake before any early return, so the pad registers itself even when
	/// ObjectManager is absent.
	/// </summary>
	private static UIGamePad _instance = null;
	public static UIGamePad instance
	{
		get
		{
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	//캐릭터 확대
	private bool _isBegin;
	/// <summary>
	/// Two-finger start positions divided by screen width and height, so each coordinate lies in
	/// 0..1 and pinch distances do not depend on resolution.
	/// </summary>
	private Vector3[] _beginTouchPos = new Vector3[2];
	private float _beginDistance;									//시작 터치 거리
	private float _startCameraView;									//시작 카메라 거리
	/// <summary>
	/// Latest normalized distance between two touches, compared against _beginDistance in
	/// TouchDragAction.
	/// </summary>
	private float _moveDistance;									//이동 터치 거리
	//--------------타격 포지션
	public UIButton[] _skillBtn = new UIButton[9];
	//--------------요새 스킬 회전 적용
	public Transform[] skillPos_Cur;
	/// <summary>
	/// skillPos_Cur, skillPos_Right and skillPos_Left are read at indices 0 to 2 by
	/// RunSkillRotation, so each needs at least three entries.
	/// </summary>
	public Transform[] skillPos_Right;
	public Transform[] skillPos_Left;
	/// <summary>
	/// Built in Awake as a parallel array to _skillBtn; an entry stays null where the matching
	/// button is null.
	/// </summary>
	private UISkillSlot[] _skillSlot;              //스킬 슬롯 데이터
	/// <summary>
	/// Index 0 holds the HP potion and index 1 the MP potion; the potion methods return when fewer
	/// than two slots exist.
	/// </summary>
	public UIPotionSlot[] _potionSlot;
	public UISkillSlot[] skillSlot
	{
		get
		{
			return _skillSlot;
		}
	}
	//카메라 줌인줌 아웃
	private bool _isRunJoom;
	/// <summary>
	/// Target camera distance of the zoom effect, never below CameraWork.minDistance.
	/// </summary>
	private float _joomDistance;						//줌을 당긴 정도
	/// <summary>
	/// Multiplies Time.deltaTime while zooming in and out: a speed of 2 completes each leg in about
	/// 0.5 seconds.
	/// </summary>
	private float _joomEventSpeed;						//이벤트 속도
	/// <summary>
	/// Seconds spent at the target distance; this wait is not scaled by _joomEventSpeed.
	/// </summary>
	private float _joomStayTime;						//머무는 시간
	private float _joomTime;							//타입	
	/// <summary>
	/// Camera distance captured when a zoom effect begins; the effect returns to it.
	/// </summary>
	private float _joomStartDistance;					//시작 거리
	private int	_joomState;								//상태
	//-0- 가까워지는 중
	//-1- 머무는 중
	//-2- 멀어지는 중
	private int	_currSkillPage;							//스킬페이지
	public int currSkillPage
	{
		get
		{
			return _currSkillPage;
		}
		set
		{
			_currSkillPage = value;
		}
	}

	private int _activeSkillStep;						//액티브스킬 안에 스킬들 단계 ----0-- 1234567, --1-- 789                                                                                     
	private bool _isActiveSkillFlip;					//변업상 플레그

	public UIPressButton attckBtn;
	public UISkillSlot guardianSlot;

	public Vector2 axisValue;		//Drag event X Y Values
	private bool mouseCheck;
	public bool MouseCheck
	{
		get
		{
			return mouseCheck;
		}
		set
		{
			mouseCheck = value;
		}
	}
	/// <summary>
	/// Last sampled position of up to two touches or the mouse; each drag event overwrites it, so
	/// axisValue is a per-event delta rather than a total.
	/// </summary>
	private Vector2[] beginPos = new Vector2[2];
	private Vector2 currPos;
	/// <summary>
	/// Selects which touch drives look rotation: 1 when the on-screen stick was controlling at
	/// press time, otherwise 0.
	/// </summary>
	private int currPosIndex;

	public ParticleSystem autoClickEffect;
	/// <summary>
	/// Amount distanceScale changes per scroll-wheel notch in the editor.
	/// </summary>
	private float ZoomDelta = 0.01f;
	//0~1 Left Right  Rotation speed
	[Range(0.00001f, 0.99999f)]
	public float RotationAmplitude = 0.01f;

	/// <summary>
	/// MinZoom and MaxZoom bound distanceScale for wheel and pinch input; MiddleZoom is the non-max
	/// target of StartAutoZoom.
	/// </summary>
	public float MaxZoom = 1.5f;
	public float MiddleZoom = 1f;
	public float MinZoom = 0.25f;
	/// <summary>
	/// Seconds AutoZoom takes to move distanceScale to its target.
	/// </summary>
	public float autoZoomTime = 2f;
	public UIGuardianSlot[] uiguardianSlot;

	public GameObject guardianSlotEffect;
	/// <summary>
	/// Refreshes only slots 0 to 5 from playerData.useSkillBySlot, even though _skillBtn holds nine
	/// buttons.
	/// </summary>
	public void OnRecvSkillInfo(int index)
	{

		activeSkillStep = _activeSkillStep;

		// Each call writes the skill number for that slot, or 0 when the skill table lacks it.
		SetSkillBtn(ref _skillSlot[0], ObjectManager.instance.playerData.useSkillBySlot(0));
		SetSkillBtn(ref _skillSlot[1], ObjectManager.instance.playerData.useSkillBySlot(1));
		SetSkillBtn(ref _skillSlot[2], ObjectManager.instance.playerData.useSkillBySlot(2));
		SetSkillBtn(ref _skillSlot[3], ObjectManager.instance.playerData.useSkillBySlot(3));
		SetSkillBtn(ref _skillSlot[4], ObjectManager.instance.playerData.useSkillBySlot(4));
		SetSkillBtn(ref _skillSlot[5], ObjectManager.instance.playerData.useSkillBySlot(5));
	}

	/// <summary>
	/// The setter writes only when the value differs.
	/// </summary>
	public int activeSkillStep
	{
		get
		{
			return _activeSkillStep;
		}
		set
		{
			if (_activeSkillStep != value)
			{
				_activeSkillStep = value;
			}
		}
	}
	//스킬
	void SetSkillBtn(ref UISkillSlot slot, int SkillNum)
	{

		// Finds the skill by a linear search of the loaded skill table; an unknown number clears
		// the slot to 0 so no stale skill stays on the button.
		XML_Skill_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
		XML_Skill info = null;
		info = table.skill.Find(s => s.index == SkillNum);
		if (info != null)
		{
			slot.m_SkillIndex = SkillNum;
		}
		else
		{
			slot.m_SkillIndex = 0;
		}

	}
	//포션
	void OnRecvPosionSlotHP()
	{
		// Skipped unless both potion slots exist, because index 1 is reserved for MP.
		if (_potionSlot.Length < 2)
			return;
		_potionSlot[0].itemID = ObjectManager.instance.playerData.ActiveHPPotionItem_IID;

	}
	//포션
	void OnRecvPosionSlotMP()
	{
		if (_potionSlot.Length < 2)
			return;
		_potionSlot[1].itemID = ObjectManager.instance.playerData.ActiveMPPotionItem_IID;
	}
	//
	void OnRecvSkillSlot()
	{
		// Guards against refreshing before the player data exists, unlike OnRecvSkillInfo, which
		// dereferences it directly.
		if (ObjectManager.instance == null) return;
		if (ObjectManager.instance.playerData == null) return;

		SetSkillBtn(ref _skillSlot[0], ObjectManager.instance.playerData.useSkillBySlot(0));
		SetSkillBtn(ref _skillSlot[1], ObjectManager.instance.playerData.useSkillBySlot(1));
		SetSkillBtn(ref _skillSlot[2], ObjectManager.instance.playerData.useSkillBySlot(2));
		SetSkillBtn(ref _skillSlot[3], ObjectManager.instance.playerData.useSkillBySlot(3));
		SetSkillBtn(ref _skillSlot[4], ObjectManager.instance.playerData.useSkillBySlot(4));
		SetSkillBtn(ref _skillSlot[5], ObjectManager.instance.playerData.useSkillBySlot(5));
		activeSkillStep = _activeSkillStep;

	}
	//
	bool _IsUsedSlot(int skill_index)
	{
		bool ret = false;
		// Resetting the step to 0 first makes the scan always cover buttons 0, 1 and 2 (step * 3
		// up to step * 3 + 2).
		activeSkillStep = 0;
		for (int i = _activeSkillStep * 3; i < (_activeSkillStep * 3 + 3); ++i)
		{
			// Returns true on the first of those three buttons whose UISkillSlot holds
			// skill_index.
			if (_skillBtn[i].GetComponent<UISkillSlot>().m_SkillIndex == skill_index)
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	// Use this for initialization
	void Awake()
	{
		_instance = this;

		// Without ObjectManager the method returns here, leaving _skillSlot null; later slot
		// refreshes need it built.
		if (ObjectManager.instance == null) return;

		//SkillSlot Init
		_skillSlot = new UISkillSlot[_skillBtn.Length];
		for (int i = 0; i < _skillBtn.Length; ++i)
		{
			if (_skillBtn[i] != null)
			{
				// Cooldown overlays start hidden so no slot looks on cooldown before any skill is
				// used.
				_skillSlot[i] = _skillBtn[i].gameObject.GetComponent<UISkillSlot>();
				if (_skillSlot[i].CoolTimeEffect != null)
				{
					_skillSlot[i].CoolTimeEffect.gameObject.SetActive(false);
				}
			}
		}
		_currSkillPage = 0;
		// Potion slots are filled in Awake, so they show the active potions before Start runs.
		OnRecvPosionSlotHP();
		OnRecvPosionSlotMP();
		guardianSlotEffect.gameObject.SetActive(false);
	}
	public void ReleaseSkillSlot_GamePad(int slot_number)
	{
		
	}
	void Start()
	{
		// Both guards also keep Start from touching the camera when there is no player.
		if (ObjectManager.instance == null) return;
		if (ObjectManager.instance.playerData == null) return;

		OnRecvSkillSlot();
		// Picks attack button sprites by character class 0 to 3; any other class keeps the sprites
		// set on the button.
		if (ObjectManager.instance.playerData.charType.byClass == 0)
		{
			attckBtn.normalSprite = "main_attack1";
			attckBtn.hoverSprite = "main_attack2";
			attckBtn.pressedSprite = "main_attack2";
		}
		else if (ObjectManager.instance.playerData.charType.byClass == 1)
		{
			attckBtn.normalSprite = "main_attack5";
			attckBtn.hoverSprite = "main_attack6";
			attckBtn.pressedSprite = "main_attack6";
		}
		else if (ObjectManager.instance.playerData.charType.byClass == 2)
		{
			attckBtn.normalSprite = "main_attack3";
			attckBtn.hoverSprite = "main_attack4";
			attckBtn.pressedSprite = "main_attack4";
		}
		else if (ObjectManager.instance.playerData.charType.byClass == 3)
		{
			attckBtn.normalSprite = "main_attack7";
			attckBtn.hoverSprite = "main_attack8";
			attckBtn.pressedSprite = "main_attack8";
		}

		if (CameraController.instance != null)
		{
			// Passes through SetCameraDistance, so a current distance outside CameraWork's range
			// is left unchanged.
			SetCameraDistance(CameraController.instance.distance);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (ObjectManager.instance == null)
			return;
		// The zoom effect advances every frame before input is read, and on every platform.
		SetCameraJoom();
		//Mouse Scroll
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			float axis = Input.GetAxis("Mouse ScrollWheel");
			// With no wheel movement the frame ends here, so the clamp below runs only after a
			// scroll.
			if (Mathf.Abs(axis) <= Mathf.Epsilon) return;
			//-----------------------------
			if (axis < 0.0f)
			{
				// scroll wheel up
				CameraController.instance.distanceScale -= ZoomDelta;
				// Hitting a bound snaps to it and returns; otherwise the value is clamped below.
				// Example: at 0.255 one notch down gives 0.245, which is set to MinZoom 0.25.
				if (CameraController.instance.distanceScale <= MinZoom)
				{
					CameraController.instance.distanceScale = MinZoom;
					return;
				}
			}
			else
			{
				// scroll wheel down
				CameraController.instance.distanceScale += ZoomDelta;
				if (CameraController.instance.distanceScale >= MaxZoom)
				{
					CameraController.instance.distanceScale = MaxZoom;
					return;
				}
			}
			CameraController.instance.distanceScale = Mathf.Clamp(CameraController.instance.distanceScale, MinZoom, MaxZoom);
		}
	}

	void SetCameraJoom()
	{
		// Three-stage state machine: 0 lerps from the start distance to the target, 1 holds for
		// _joomStayTime seconds, 2 lerps back and ends the effect.
		if (_isRunJoom)
		{
			float newDistance = 0.0f;
			switch (_joomState)
			{
				case 0:
					_joomTime += Time.deltaTime * _joomEventSpeed;
					newDistance = Mathf.Lerp(_joomStartDistance, _joomDistance, _joomTime);
					SetCameraDistance(newDistance);
					// _joomTime is reset on each stage change, so it is a 0..1 lerp factor in
					// stages 0 and 2 but seconds in stage 1.
					if (_joomTime >= 1.0f) { _joomState = 1; _joomTime = 0.0f; }
					break;
				case 1:
					_joomTime += Time.deltaTime;
					if (_joomTime >= _joomStayTime) { _joomState = 2; _joomTime = 0.0f; }
					break;
				case 2:
					_joomTime += Time.deltaTime * _joomEventSpeed;
					newDistance = Mathf.Lerp(_joomDistance, _joomStartDistance, _joomTime);
					SetCameraDistance(newDistance);
					if (_joomTime >= 1.0f)
					{
						_joomState = 0;
						_joomTime = 0.0f;
						// Clearing this hands distance control back to pinch input, which
						// TouchDragAction blocks while a zoom runs.
						_isRunJoom = false;
					}
					break;
			}
		}
	}
	public void StartCameraJoom(float rate, float speed, float stayTime)
	{
		// The first call records the current distance as the return point. Example: distance 8 and
		// rate 0.5 target 4, and the camera later returns to 8.
		if (!_isRunJoom)
		{
			_joomDistance = CameraController.instance.distance * rate;
			_isRunJoom = true;
			_joomStartDistance = CameraController.instance.distance;
		}
		else
		{
			// While an effect runs the target comes from the recorded start, so repeated calls do
			// not compound: rate 0.5 again still gives 4, not 2.
			_joomDistance = _joomStartDistance * rate;
		}
		if (_joomDistance < CameraWork.instance.minDistance)
			_joomDistance = CameraWork.instance.minDistance;
		_joomEventSpeed = speed;
		_joomStayTime = stayTime;

		// Every call restarts from the zoom-in stage.
		_joomState = 0;
	}


	void SetCameraDistance(float d)
	{
		Vector3 rot = CameraController.instance.transform.localRotation.eulerAngles;
		// Maps d to 0..1 across CameraWork's range and ignores any d outside it. Example: range 2
		// to 10 and d 12 give 1.25, so the distance stays as it was.
		float value = (d - CameraWork.instance.minDistance) / (CameraWork.instance.maxDistance - CameraWork.instance.minDistance);
		if ((value < 0.0f) || (value > 1.0f))
			return;

		CameraController.instance.distance = d;
	}
	public void ClickAttack()
	{
		// The state checks below apply only when the current target is a non-monster with a
		// nonzero nPID; any other target goes straight to the attack.
		if (ObjectManager.instance != null && ObjectManager.instance.playerObject != null && ObjectManager.instance.playerObject.animator != null && ObjectManager.instance.playerObject.animator._targetData != null && ObjectManager.instance.playerObject.animator._targetData.nPID != 0 && ObjectManager.instance.playerObject.animator._targetData.isMonster == false)
		{
			//이상태이면공격하지마
			if ((ObjectManager.instance.playerObject.GState & 33554432L) > 0)
			{
				////채팅 메니저에서 경고메세지를 브로드 캐스팅 해줌
				//브로드 캐스팅 20065 메세지코드
				MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20065);
				ObjectManager.instance.playerObject.animator._targetData = null;
				ObjectManager.instance.playerObject.animator.userSelectTargetData  = null;
				ObjectManager.instance.playerObject.animator.counterTargetData  = null;

				return;
			}
			//타겟이 flag상태이면 공격안해
			if ((ObjectManager.instance.playerObject.animator._targetData.GState & 33554432L) > 0)
			{
				MonoSingleton<ChatManager>.instance.WarnningSystemMsg(20066);
				ObjectManager.instance.playerObject.animator._targetData = null;
				ObjectManager.instance.playerObject.animator.userSelectTargetData = null;
				ObjectManager.instance.playerObject.animator.counterTargetData = null;
				return;
			}

			
		}
		// Reached for every target that passes the checks, and when there is no target.
		ObjectManager.instance.playerData.objectData.animator.OnAttack(false);
	}

	private void OnPress(bool isPress)
	{
		int fingerCount = Input.touchCount;
		Touch[] touches = Input.touches;

		if (isPress)
		{
			// A press with two or more fingers records the pinch start used by TouchDragAction.
			if (fingerCount > 1)
			{
				_beginTouchPos[0] = touches[0].position;
				_beginTouchPos[1] = touches[1].position;

				_beginTouchPos[0].x = _beginTouchPos[0].x / Screen.width * 1.0f;
				_beginTouchPos[0].y = _beginTouchPos[0].y / Screen.height * 1.0f;
				_beginTouchPos[1].x = _beginTouchPos[1].x / Screen.width * 1.0f;
				_beginTouchPos[1].y = _beginTouchPos[1].y / Screen.height * 1.0f;

				_beginDistance = Vector2.Distance(_beginTouchPos[0], _beginTouchPos[1]);

				// The pinch is applied relative to the distance at press time rather than
				// accumulated per frame.
				_startCameraView = CameraController.instance.distance;

				_isBegin = true;
			}
			if (ObjectManager.instance.playerObject != null)
			{
				if (ObjectManager.instance.playerObject.playerData.isTelRevival == false)
				{
					//-----------------------------------------------------------여기에 쪽지 팝업을 걸자 ----> 죽어 있으면 표시한다.
					if ((ObjectManager.instance.playerData.objectData.GState & 1L) > 0 ||
						(ObjectManager.instance.playerData.objectData.serverState & 1L) > 0)
					{
						if (DungeonBase.instance != null) return;
						if (UIMessageBox_Revival.instance == null)
						{
							UIGameMenu.instance.openRevival();
						}
					}
				}

			}
		}
		else
		{
			// Releasing clears the look delta so rotation does not continue after the finger
			// lifts.
			axisValue = Vector2.zero;
		}
		// Drag tracking is set up only in the Windows editor (mouse) and the iPhone player
		// (touches); other platforms never set mouseCheck here.
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			mouseCheck = isPress;
			if (mouseCheck)
			{
				beginPos[0] = Input.mousePosition;
				currPosIndex = 0;
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			mouseCheck = isPress;
			if (mouseCheck)
			{
				if (fingerCount > 0)
				{
					beginPos[0] = touches[0].position;
					if (fingerCount > 1)
						beginPos[1] = touches[1].position;
				}

				currPosIndex = 0;
				// When the on-screen stick is already controlling, the second touch drives look
				// rotation.
				if (UIGameStick.instance != null && UIGameStick.instance.isControll)
					currPosIndex = 1;
			}
		}
	}
	/// <summary>
	/// UIGamePad Drag 이벤트
	/// </summary> 
	/// <param name="delta"></param>
	private void OnDrag(Vector2 delta)
	{
		//플레이어의 줌인 줌 아웃
		TouchDragAction();

		// Each event, the movement since the last sample is scaled by RotationAmplitude and
		// components under 0.01 are zeroed. Example: 30 px at 0.01 gives 0.3, while 0.5 px gives
		// 0.005, which is dropped.
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (mouseCheck)
			{
				currPos = Input.mousePosition;
				Vector2 diff = currPos - beginPos[0];
				diff = diff * RotationAmplitude;
				if (Mathf.Abs(diff.x) < 0.01f)
					diff.x = 0;
				if (Mathf.Abs(diff.y) < 0.01f)
					diff.y = 0;
				axisValue = diff;
				beginPos[0] = currPos;
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (mouseCheck)
			{
				int fingerCount = Input.touchCount;
				Touch[] touches = Input.touches;

				// One finger, or any finger while the stick is controlling, rotates; two free
				// fingers fall to the pinch branch.
				if (fingerCount == 1 || (UIGameStick.instance.isControll && fingerCount >= 1))
				{
					if (UIGameStick.instance.isControll == false)
						currPosIndex = 0;
					currPos = touches[currPosIndex].position;
					Vector2 diff = currPos - beginPos[currPosIndex];
					diff = diff * RotationAmplitude;
					if (Mathf.Abs(diff.x) < 0.01f)
						diff.x = 0;
					if (Mathf.Abs(diff.y) < 0.01f)
						diff.y = 0;
					axisValue = diff;
					beginPos[currPosIndex] = currPos;
				}
				else if (fingerCount == 2)
				{
					// Pinch zoom is ignored while the stick is held, so a stick thumb plus a look
					// finger is not read as a pinch.
					if (UIGameStick.instance.isControll)
						return;
					// Zoom speed comes from the change of the screen-normalized vector between the
					// fingers, and direction from whether their pixel distance shrank or grew.
					float beginDist = Vector2.Distance(beginPos[1], beginPos[0]);
					Vector2 beginDiff = (beginPos[1] - beginPos[0]);
					Vector2 currDiff = (touches[1].position - touches[0].position);
					Vector2 diff = currDiff - beginDiff;
					diff = new Vector2(diff.x / Screen.width, diff.y / Screen.height);
					float currDist = Vector2.Distance(touches[1].position, touches[0].position);
					float deltaRange = diff.magnitude;
					float value = (currDist - beginDist);
					if (Mathf.Abs(deltaRange) <= Mathf.Epsilon)
						return;

					// Pinching in raises distanceScale and spreading lowers it; each step snaps to
					// a bound and returns there.
					if (value < 0.0f)
					{
						// scroll wheel up
						CameraController.instance.distanceScale += deltaRange;
						if (CameraController.instance.distanceScale >= MaxZoom)
						{
							CameraController.instance.distanceScale = MaxZoom;
							return;
						}
					}
					else
					{
						// scroll wheel down
						CameraController.instance.distanceScale -= deltaRange;
						if (CameraController.instance.distanceScale <= MinZoom)
						{
							CameraController.instance.distanceScale = MinZoom;
							return;
						}
					}
					// Positions are resampled only after an applied zoom step, so each step
					// measures change since the last step.
					beginPos[0] = touches[0].position;
					beginPos[1] = touches[1].position;
				}
			}
		}
		// The final clamp covers every path that did not return early, including the editor drag
		// path.
		CameraController.instance.distanceScale = Mathf.Clamp(CameraController.instance.distanceScale, MinZoom, MaxZoom);
	}
	private void OnDragEnd()
	{

		int fingerCount = Input.touchCount;

		// The pinch stays active while two fingers remain, so lifting one of three fingers does
		// not end it.
		if (fingerCount <= 1)
		{
			_isBegin = false;
		}
		// Ending any drag stops look tracking until the next press.
		mouseCheck = false;
	}
	private void TouchDragAction()
	{
		int fingerCount = Input.touchCount;
		Touch[] touches = Input.touches;

		if (fingerCount > 1 && _isBegin)
		{
			Vector2 postion0 = touches[0].position;
			Vector2 postion1 = touches[1].position;

			postion0.x = postion0.x / Screen.width * 1.0f;
			postion0.y = postion0.y / Screen.height * 1.0f;
			postion1.x = postion1.x / Screen.width * 1.0f;
			postion1.y = postion1.y / Screen.height * 1.0f;


			_moveDistance = Vector2.Distance(postion0, postion1);

			// Fingers moving together make the camera farther away. Example: a normalized distance
			// falling from 0.5 to 0.3 adds 2 units to the distance at press time.
			float value = (_beginDistance - _moveDistance) * 10.0f;

			float newDistance = _startCameraView + value;
			if (newDistance <= CameraWork.instance.minDistance)
				newDistance = CameraWork.instance.minDistance;
			else if (newDistance >= CameraWork.instance.maxDistance)
				newDistance = CameraWork.instance.maxDistance;
			// A running zoom effect owns the distance, so pinch input is dropped until it ends.
			if (!_isRunJoom)
				SetCameraDistance(newDistance);
		}
	}

	/// <summary>
	/// Non-null while the skill-page spin runs; it blocks a second spin and is cleared at the end
	/// of the coroutine and in OnDisable.
	/// </summary>
	private Coroutine runningRotation;

	/// <summary>
	/// Spins the object named root from a side angle back to zero so the other skill page appears
	/// to rotate in.
	/// </summary>
	private IEnumerator RunSkillRotation(bool add)
	{
		// Without a child named root the coroutine ends at once, before the page or button
		// placement changes.
		Transform root = CommonUtil.FindChild(transform, "root");
		if (root == null)
		{

			yield break;
		}
		float stAngle = 0.0f;
		float endAngle = 0.0f;

		// The page toggles between 0 and 1 before the animation, so currSkillPage already names
		// the incoming page while it plays.
		if (_currSkillPage == 0)
		{
			_currSkillPage = 1;
		}
		else
		{
			_currSkillPage = 0;
		}
		// add picks a -151.5 degree start and the left side slots; otherwise +151.5 degrees and
		// the right side slots. _isActiveSkillFlip decides whether buttons 0 to 2 or 3 to 5 begin
		// in the current slots.
		if (add)
		{
			endAngle = -151.5f;
			if (_isActiveSkillFlip)
			{
				//1
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[2].transform);
				CommonUtil.CopyTransform(skillPos_Left[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Left[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Left[2], _skillBtn[5].transform);
			}
			else
			{
				//2
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[5].transform);
				CommonUtil.CopyTransform(skillPos_Left[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Left[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Left[2], _skillBtn[2].transform);
			}
		}
		else
		{
			endAngle = 151.5f;
			if (_isActiveSkillFlip)
			{
				//3
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[2].transform);
				CommonUtil.CopyTransform(skillPos_Right[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Right[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Right[2], _skillBtn[5].transform);
			}
			else
			{
				//4
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[5].transform);
				CommonUtil.CopyTransform(skillPos_Right[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Right[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Right[2], _skillBtn[2].transform);
			}
		}

		float rotTime = 0.5f;
		Quaternion stRot = root.localRotation;
		float curAngle = 0.0f;
		while (rotTime > 0.0f)
		{
			// rotTime falls at twice real time from 0.5, so the spin lasts about 0.25 seconds.
			rotTime = Mathf.Max(0.0f, rotTime - Time.deltaTime * 2.0f);
			// The cosine of rotTime / 0.5 * 90 degrees rises from 0 to 1, so the angle eases from
			// endAngle toward 0, fast at first and slow at the end.
			curAngle = Mathf.Lerp(endAngle, stAngle, Mathf.Cos(rotTime / 0.5f * 90f * Mathf.Deg2Rad));
			root.localRotation = Quaternion.Euler(0, 0, curAngle);
			for (int i = 0; i < root.childCount; ++i)
				root.GetChild(i).rotation = Quaternion.identity;
			yield return null;
		}
		// After the spin, buttons are placed again in their final slots and the flip flag toggles
		// for the next spin.
		root.localRotation = Quaternion.identity;
		if (add)
		{
			if (_isActiveSkillFlip)
			{
				//1
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[5].transform);
				CommonUtil.CopyTransform(skillPos_Right[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Right[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Right[2], _skillBtn[2].transform);
			}
			else
			{
				//2
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[2].transform);
				CommonUtil.CopyTransform(skillPos_Right[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Right[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Right[2], _skillBtn[5].transform);
			}
		}
		else
		{
			if (_isActiveSkillFlip)
			{
				//3
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[2].transform);
				CommonUtil.CopyTransform(skillPos_Right[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Right[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Right[2], _skillBtn[5].transform);
			}
			else
			{
				//4
				CommonUtil.CopyTransform(skillPos_Cur[0], _skillBtn[3].transform);
				CommonUtil.CopyTransform(skillPos_Cur[1], _skillBtn[4].transform);
				CommonUtil.CopyTransform(skillPos_Cur[2], _skillBtn[5].transform);
				CommonUtil.CopyTransform(skillPos_Right[0], _skillBtn[0].transform);
				CommonUtil.CopyTransform(skillPos_Right[1], _skillBtn[1].transform);
				CommonUtil.CopyTransform(skillPos_Right[2], _skillBtn[2].transform);
			}
		}
		_isActiveSkillFlip = !_isActiveSkillFlip;

		//evt
		if (autoClickBtnList.Count > 0)
		{
			ClickPadButton(autoClickBtnList[0]);
			autoClickBtnList.RemoveAt(0);
		}

		// Clearing the handle lets OnRevcSkillRotation accept the next swipe.
		runningRotation = null;
	}

	public void OnRevcSkillRotation(Vector2 delta)
	{
		if (runningRotation != null) return;
		if (gameObject.activeSelf == false) return;
		// Only a vertical swipe larger than 10 starts a spin; smaller swipes are ignored.
		if (Mathf.Abs(delta.y) > 10f)
		{
			if (delta.y > 0.0f)
			{
				// Started by name, which is the form StopCoroutine by name needs.
				runningRotation = StartCoroutine("RunSkillRotation", false);
			}
			else
			{

				runningRotation = StartCoroutine("RunSkillRotation", false);
			}
		}
	}

	/// <summary>
	/// 수호령이 교체되었을때 발생되는 이벤트 함수
	/// </summary>
	public void OnRecvChangeGuardian()
	{
		//수호령이 없으면 무조건 숨긴다.
		if (ObjectManager.instance == null)
		{
			guardianSlotEffect.gameObject.SetActive(false);
			guardianSlot.gameObject.SetActive(false);
			return;
		}
		if (ObjectManager.instance.playerData == null)
		{
			guardianSlotEffect.gameObject.SetActive(false);
			guardianSlot.gameObject.SetActive(false);
			return;
		}
		// With a TutorialManager present, only guardian index 85 is handled, and it is given the
		// fixed skill 1066.
		if (TutorialManager.instance != null)
		{
			if (ObjectManager.instance.playerData.guardian_Index == 0)
			{
				//정보 없음
				guardianSlot.gameObject.SetActive(false);
			}
			else
			{
				//수호신/수호령이 들어왔잖아.
				if (ObjectManager.instance.playerData.guardian_Index == 85)
				{
					//--------------정보 있음
					guardianSlot.gameObject.SetActive(true);
					//수호령 스킬인덱스
					guardianSlot.m_SkillIndex = 1066;
					XML_Skill_Table skill_table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
					XML_Skill info = skill_table.skill.Find(s => s.index == 1066);
					if (info != null)
					{
						// Builds level-1 skill info: cooldown from the table, and cost from the
						// level's spend_type, with st_mp filling mp_spend, st_hp filling hp_spend,
						// and anything else leaving both 0.
						PlayerData.ActiveSkillInfo data = new PlayerData.ActiveSkillInfo();
						data.level = 1;
						data.coolTime = info.cool_time;
						data.mp_spend = 0;
						data.hp_spend = 0;
						XML_Level_Info levelInfo = info.getLevelInfo(1);
						if (levelInfo != null)
						{
							if (levelInfo.spend_type == "st_mp")
								data.mp_spend = levelInfo.spend_value;
							else if (levelInfo.spend_type == "st_hp")
								data.hp_spend = levelInfo.spend_value;

							// skillInfo is set only when level 1 data exists; otherwise the slot
							// keeps its previous info.
							guardianSlot.skillInfo = data;
						}
					}
				}
			}
		}

		else
		{
			if (ObjectManager.instance.playerData.guardian_Index == 0)
			{
				//정보 없음
				guardianSlot.gameObject.SetActive(false);
			}
			else
			{
				//수호신테이블에서 돌려주는 상태
				GuardianData guardianData = new GuardianData();
				// GuardianData is filled from the player's guardian index.
				guardianData.SetGuardianIndex(ObjectManager.instance.playerData.guardian_Index);



				// A guardian without a skill is shown only when it can transform, and then as a
				// transform button.
				if (guardianData.skill_index == 0)
				{
					//수호령 테이블에서 가져온정보로
					if (guardianData.transform == 0)
					{
						guardianSlot.gameObject.SetActive(false);
					}
					else
					{
						//변신
						guardianSlot.gameObject.SetActive(true);
						guardianSlot.isTransformBtn = true;
					}
					return;
				}


				//--------------정보 있음
				guardianSlot.gameObject.SetActive(true);
				//수호령 스킬인덱스
				guardianSlot.m_SkillIndex = guardianData.skill_index;
				// A guardian with a skill keeps a skill button, also marked as a transform button
				// when transform is nonzero.
				if (guardianData.transform == 0)
				{
					//수호령 테이블에서 Urgent였던 정보를 변신AI이용스킬에 있는 정보로 바꾸면서 이펙트 처리로 옮김
					guardianSlot.isTransformBtn = false;
				}
				else
				{
					//변신
					guardianSlot.isTransformBtn = true;
				}
				XML_Skill_Table skill_table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
				XML_Skill info = skill_table.skill.Find(s => s.index == guardianData.skill_index);
				if (info != null)
				{
					PlayerData.ActiveSkillInfo data = new PlayerData.ActiveSkillInfo();
					data.level = 1;
					data.coolTime = info.cool_time;
					data.mp_spend = 0;
					data.hp_spend = 0;
					XML_Level_Info levelInfo = info.getLevelInfo(1);
					if (levelInfo != null)
					{
						if (levelInfo.spend_type == "st_mp")
							data.mp_spend = levelInfo.spend_value;
						else if (levelInfo.spend_type == "st_hp")
							data.hp_spend = levelInfo.spend_value;

						guardianSlot.skillInfo = data;

					}
					else
					{
						// The skill index is logged when level 1 data is missing; the slot then
						// shows the skill without updated cost or cooldown.
						Debug.Log("XML_Skill_Table(" + guardianData.skill_index + ")Find Not Level Info(" + guardianData.skill_index + ")");
					}

				}
			}
		}
	}

	private void OnEnable()
	{
		// Refreshing on enable lets the guardian slot reflect changes made while the pad was
		// hidden.
		OnRecvChangeGuardian();
	}

	//자동물약 사용
	public void UpdatePotion()
	{
		if (ObjectManager.instance.playerObject == null || ObjectManager.instance.playerObject.status == null)
		{
			return;
		}
		// No potion is used while the player's GState bit 1 is set.
		if ((ObjectManager.instance.playerObject.GState & 1L) > 0L)
		{
			return;
		}
		int playerHPCurr = ObjectManager.instance.playerObject.status.cur_hp;
		int playerHPMax = ObjectManager.instance.playerObject.status.max_hp;
		// Example: 400 of 1000 HP gives 0.4, which triggers under MIDDLE, HIGH and MAX but not
		// LOW. With max_hp 0 the float division yields infinity or NaN and no threshold matches.
		float hpRate = (float)playerHPCurr / (float)playerHPMax;
		// The option sets the threshold (LOW 0.3, MIDDLE 0.5, HIGH 0.7, MAX 0.9); any other option
		// value never uses a potion.
		switch ((OptionManager.OPTIONINFO)OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.HPPOTIONOPTION))
		{
			case OptionManager.OPTIONINFO.LOW:
				if (hpRate <= 0.3f) _potionSlot[0].OnAutoClick();
				break;
			case OptionManager.OPTIONINFO.MIDDLE:
				if (hpRate <= 0.5f) _potionSlot[0].OnAutoClick();
				break;
			case OptionManager.OPTIONINFO.HIGH:
				if (hpRate <= 0.7f) _potionSlot[0].OnAutoClick();
				break;
			case OptionManager.OPTIONINFO.MAX:
				if (hpRate <= 0.9f) _potionSlot[0].OnAutoClick();
				break;
		}

		// MP is read through playerData.objectData, while HP above is read from
		// playerObject.status.
		int playerMPCurr = ObjectManager.instance.playerData.objectData.status.cur_mp;
		int playerMPMax = ObjectManager.instance.playerData.objectData.status.max_mp;
		float mpRate = (float)playerMPCurr / (float)playerMPMax;
		switch ((OptionManager.OPTIONINFO)OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.MPPOTIONOPTION))
		{
			case OptionManager.OPTIONINFO.LOW:
				if (mpRate <= 0.3f) _potionSlot[1].OnAutoClick();
				break;
			case OptionManager.OPTIONINFO.MIDDLE:
				if (mpRate <= 0.5f) _potionSlot[1].OnAutoClick();
				break;
			case OptionManager.OPTIONINFO.HIGH:
				if (mpRate <= 0.7f) _potionSlot[1].OnAutoClick();
				break;
			case OptionManager.OPTIONINFO.MAX:
				if (mpRate <= 0.9f) { Debug.Log("먹는다"); _potionSlot[1].OnAutoClick(); }
				break;
		}
	}

	//autoZoomInOutScript
	public void StartAutoZoom(bool isMax)
	{
		// A call for the target already being zoomed to is ignored, as is a call when the camera
		// is already at that target.
		if (currRoutine != null && isMax == isMaxCheck)
			return;
		if (isMax)
		{
			if (CameraController.instance.distanceScale >= MaxZoom)
				return;
		}
		else
		{
			if (Mathf.Abs(CameraController.instance.distanceScale - MiddleZoom) < Mathf.Epsilon)
				return;
		}
		isMaxCheck = isMax;
		if (currRoutine != null)
		{
			// Switching targets mid-zoom stops the running coroutine by name before restarting
			// from the current scale.
			StopCoroutine("AutoZoom");
		}
		currRoutine = StartCoroutine("AutoZoom");
	}

	private Coroutine currRoutine;
	private bool isMaxCheck = false;
	private IEnumerator AutoZoom()
	{
		// isMaxCheck is read once here, so changing it later does not retarget a running zoom.
		float maxScale = 1f;
		if (isMaxCheck)
			maxScale = MaxZoom;
		else
			maxScale = MiddleZoom;
		float time = 0.0f;
		float dist = CameraController.instance.distanceScale;
		while (Mathf.Abs(CameraController.instance.distanceScale - maxScale) > Mathf.Epsilon)
		{
			// Lerp clamps its factor at 1, so the scale reaches the target after autoZoomTime
			// seconds and the loop ends. Example: 1 to 1.5 over 2 seconds is 1.25 at one second.
			CameraController.instance.distanceScale = Mathf.Lerp(dist, maxScale, time / autoZoomTime);
			time += Time.deltaTime;
			yield return null;
		}
		CameraController.instance.distanceScale = maxScale;
		currRoutine = null;
	}
	//
	private void OnDisable()
	{
		// Unity stops coroutines when the object is disabled, so the handle is cleared here;
		// otherwise the next swipe would stay blocked.
		runningRotation = null;
		ReleasePad();
	}
	/// <summary>
	/// Button names queued for a highlight; RunSkillRotation plays and removes the first one after
	/// each spin.
	/// </summary>
	public List<string> autoClickBtnList = new List<string>();
	public void ReleasePad()
	{
		// Resets drag state so a press interrupted by disabling leaves no look delta or stale
		// start position.
		mouseCheck = false;
		currPos = Vector2.zero;
		for (int i = 0; i < beginPos.Length; i++)
			beginPos[i] = Vector2.zero;
		axisValue = Vector2.zero;
	}

	public void ClickPadButton(string str)
	{
		// The name 00 selects the attack button; any other name is matched against the skill
		// button GameObject names, and no match shows nothing.
		if (str == "00")
		{
			autoClickEffect.transform.position = attckBtn.gameObject.transform.position;
			// Stop then Play restarts the effect even if it is still playing.
			autoClickEffect.Stop();
			autoClickEffect.Play();
		}
		else
		{
			for (int i = 0; i < _skillBtn.Length; i++)
			{
				if (_skillBtn[i].gameObject.name == str)
				{

					autoClickEffect.transform.position = _skillBtn[i].gameObject.transform.position;
					autoClickEffect.Stop();
					autoClickEffect.Play();
					break;
				}
			}
		}
	}
	public void SetGuardianEffect(int index, bool active)
	{
		// The effect moves to the first guardian slot whose guardianIndex matches and takes the
		// requested state; with no match it is hidden whatever active asks.
		bool bset = false;
		for (int i = 0; i < uiguardianSlot.Length; i++)
		{
			if (uiguardianSlot[i].guardianIndex == index)
			{
				guardianSlotEffect.transform.position = uiguardianSlot[i].gameObject.transform.position;
				guardianSlotEffect.gameObject.SetActive(active);
				bset = true;
				break;
			}
		}
		if (bset == false)
		{
			guardianSlotEffect.gameObject.SetActive(false);
		}
	}
	public void RefreshGuardianSlot()
	{
		// Each guardian slot reloads its own display.
		for (int i = 0; i < uiguardianSlot.Length; i++)
		{
			uiguardianSlot[i].RefreshGuardianSlot();
		}
	}
}

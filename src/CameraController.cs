/*
 * Runs a game camera and draws floating name and health gauges over scene objects. Awake fills a
 * pool of NGUI gauge widgets, and each LateUpdate walks ObjectManager's object list. For each
 * object it claims a pooled gauge, decides which parts show, places and depth-sorts the gauge over
 * the object, and tints its name label. A gauge whose localScale is zero counts as free. The
 * public methods set rotation, field-of-view targets, shake values and look offsets, which
 * SetFieldOfView and ShakeCamera read, and StartZoom runs a coroutine that eases the camera
 * distance and vignette in, holds, then eases back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Packet;
using UnityStandardAssets.ImageEffects;
using UnityEngine.PostProcessing;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read through the instance property, so the controller that woke most
    /// recently is the one returned.
    /// </summary>
    private static CameraController _instance;

    /// <summary>
    /// Baseline for _fovScale: SetCameraFOV and Awake divide fov by this, so an fov of 30 gives a
    /// scale of 1.
    /// </summary>
    private static readonly float DefaultFOV = 30f;

    /// <summary>
    /// These colours are picked by NameTagColorChange according to the kind of object and the party
    /// state.
    /// </summary>
    public Color playerDefualtColor;
    public Color playerMudererColor;
    public Color playerCriminalColor;
    public Color playerPartyColor;
    public Color playerGulidColor;
    public Color monsterColor;
    public Color monsterLowLvColor;
    public Color bossMonsterColor;
    public Color npcColor;

    public SphereCollider colliderSphere;


	
	public bool lookAt = true;
	public Vector3 rotation = Vector3.zero;
	public float distance = 0f;
	public float distanceScale = 1f;
	public float fov = DefaultFOV;
    /// <summary>
    /// SetFieldOfView adds this after recording _orgPosition, so the shake offset never becomes
    /// part of the stored base position.
    /// </summary>
    private Vector3 _shakePosition = Vector3.zero;
    /// <summary>
    /// Minimum strength for Shake: a request whose scaled power is below this value is dropped.
    /// </summary>
    public float shakeSize = 0.1f;
    public float shake_intansity;
    public float shake_time;
    public float shake_during;

	public float offsetDist = 0.5f;

    public float shakePower;
    private float shakeTime;
   
	/// <summary>
	/// Camera position without shake, written by SetFieldOfView and OnRecvLookPlayer.
	/// </summary>
	private Vector3 _orgPosition = Vector3.zero;

	public float lookAtOffsetY = 0.4f;
	//	
	private float _targetFov = DefaultFOV;
	private float _fovScale = 1f;
	
	private float _targetFovForIdle = DefaultFOV;
	
	/// <summary>
	/// Distance the view point is pushed along the target's forward axis. SetFieldOfView zeroes it
	/// once _offsetMoveDuringTime seconds have passed since SetOffset.
	/// </summary>
	private float _lookAtOffsetZ = 0;
	private float _offsetMoveDuringTime = 0;
	private float _offsetMoveStartTime = 0;
	private Camera _camera = null;
	
	private float _moveSpeed = 0.005f;
	private float _zoomSpeed;
	
	private float _moveDelayTime = 1f;
	/// <summary>
	/// Time of the last SetActionMode call. SetIdleMode uses it to keep the current view for 1.5
	/// seconds after an action.
	/// </summary>
	private float _lastNonIdleModeTime = 0;
	/// <summary>
	/// When greater than zero, SetFieldOfView slides the camera forward. SetIdleMode and
	/// SetActionMode both reset it to zero.
	/// </summary>
	private float _moveStartTime = 0;
	
	/// <summary>
	/// Pitches applied by SetCameraWork for modes 0 and 1. Both start at 20 degrees.
	/// </summary>
	private float _2DCameraRotX = 20f;
	private float _3DCameraRotX = 20f;
	private Animator _animator;
	
	public static CameraController instance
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

    public Camera gameCamera
    {
        get
        {
            return _camera;
        }
        set
        {
            _camera = value;
        }
    }

    private float _tempDisdance = 0f;


    private bool _isCrushCamera = false;
    private bool _isReturnDisdance = false;

    /// <summary>
    /// Extra multiplier in SetActionMode. Only SetCustomActionFov changes it, so a value set for
    /// one skill stays in force for later action-mode calls.
    /// </summary>
    private float _customFovScaleForSkill = 1f;

    private bool _isStop = false;

    private float _moveTime = 0f;

    private float _tempOffsetY = 0f;
    public float tempOffsetY
    {
        get { return _tempOffsetY; }
        set
        {
            _tempOffsetY = value;
        }
    }

    private Vector3 _tpsTarget = new Vector3();
    private bool _isTPSCamera;
    public bool isTPSCamera
    {
        get { return _isTPSCamera; }
        set { _isTPSCamera = value; }
    }

    public Animator animator
    {
        get { return _animator; }
    }

    /// <summary>
    /// Keeps _fovScale in step with fov. For example, f = 45 gives 45 / 30 = 1.5, which then
    /// multiplies the idle and action FOV targets.
    /// </summary>
    public void SetCameraFOV(float f)
    {
        fov = f;
        _fovScale = fov / DefaultFOV;
    }

	/// <summary>
	/// Chooses the idle FOV target and clears the forward move timer.
	/// </summary>
	public void SetIdleMode(float scale)
	{
		_moveStartTime = 0;
		
		// Within 1.5 seconds of the last SetActionMode, the target is held at the current field of
		// view so the view does not snap back. After that it becomes 30 × scale × _fovScale, with
		// a slower zoom speed and the stop flag set.
		if( Time.time - _lastNonIdleModeTime < 1.5f )	
        {
            _targetFov = _camera.fieldOfView;
        }	
		else
		{		
			_targetFov = _targetFovForIdle * scale * _fovScale;
			_zoomSpeed = 2f;
			_isStop = true;

			
		}
		
	}
	public void SetMoveMode(float scale)
	{
        _isStop = false;
	}

    private float _customFovStartTime = 0;
    private float _customFovDuringTime = 0;
    /// <summary>
    /// Records when the custom skill FOV began and how long it lasts, then stores the skill scale
    /// before SetActionMode reads it. That order matters, because SetActionMode multiplies by
    /// _customFovScaleForSkill.
    /// </summary>
    public void SetCustomActionFov(float scale, float duringTime)
    {
        _customFovStartTime = Time.time;
        _customFovDuringTime = duringTime;
        _customFovScaleForSkill = scale;
        SetActionMode(_customFovScaleForSkill);
    }

    /// <summary>
    /// Action target is 27 × scale × _fovScale × skill scale. For example, 27 × 1 × 1.5 × 0.8 =
    /// 32.4. It also stamps _lastNonIdleModeTime, which opens SetIdleMode's 1.5-second hold.
    /// </summary>
    public void SetActionMode(float scale)
    {
        _targetFov = 27f * scale * _fovScale * _customFovScaleForSkill;
        _zoomSpeed = 10f;
        _lastNonIdleModeTime = Time.time;
        print(_customFovScaleForSkill);
        _moveStartTime = 0;
    }



    public void SetSkillMode(float scale)
    {


    }

    /// <summary>
    /// Takes the shake curve from the CameraWork component on this object, so that component must
    /// be present.
    /// </summary>
    public void Shake(float power, float during)
    {
        CameraWork _camWork = GetComponent<CameraWork>();
        shakeCurve = _camWork.shakeCurve;
        power = power * 0.1f;
        
        // Power is scaled by 0.1 before this check. With shakeSize 0.1, power 0.5 becomes 0.05 and
        // is ignored, while power 2 becomes 0.2 and ends as shakePower 0.02.
        if (shakeSize > power)
        {
            return;
        }
        // Duration is scaled by 0.01, so a value of 100 becomes 1.
        shake_during = during * 0.01f;
        shake_time = during * 0.01f;
        shake_intansity = 1;
        shakePower = power * 0.1f;
    }

    public GameObject target = null;

    public ShakeCamera shakeCamera;

    public float AmplificationShake = 5f;

    /// <summary>
    /// Unlike Shake, this stores power and duration unscaled and has no threshold. It also forwards
    /// power × AmplificationShake to ShakeCamera when one is assigned, so 0.3 × 5 = 1.5.
    /// </summary>
    public void runShake(float power, float during)
    {
        CameraWork _camWork = GetComponent<CameraWork>();
        shakeCurve = _camWork.shakeCurve;
        shake_during = during;
        shake_time = during;
        shake_intansity = 1;
        shakePower = power;
        if(shakeCamera != null)
        {
            shakeCamera.RunShake(power * AmplificationShake, during);
        }

    }

    public void ResetOffset()
    {
        _lookAtOffsetZ = 0;
    }

    /// <summary>
    /// The offset lasts `during` seconds from now and is cleared inside SetFieldOfView once that
    /// time has passed.
    /// </summary>
    public void SetOffset(float pos, float during = 1f)
    {
        _lookAtOffsetZ = pos;
        _offsetMoveDuringTime = during;
        _offsetMoveStartTime = Time.time;
    }



    AnimationCurve shakeCurve;

    public Transform objectUIRoot;
    public Camera objectUICamera;

    private float lastShakeAngle;

    /// <summary>
    /// References to the parts of one pooled gauge. The children are taken by index: 0 is the name,
    /// 1 the HP bar, 2 the HP back, 3 the MP bar and 4 the MP back.
    /// </summary>
    public class GageInfo
    {
        public GameObject gageBar;
        public UISprite hpGage;
        public UISprite hpBackBar;
        public UISprite mpGage;
        public UISprite mpBackBar;
        public UILabel nameLabel;
        public UIPanel panel;
    }

    /// <summary>
    /// Pool of gauges. Scale zero means free, and ShowObjInfo sets scale one when it claims a
    /// gauge.
    /// </summary>
    List<GageInfo> _objectInfoList = new List<GageInfo>();
    /// <summary>
    /// Registers the singleton, reads the starting rotation and FOV scale, turns bloom off, then
    /// builds the gauge pool.
    /// </summary>
    void Awake()
    {
        _instance = this;
        rotation = transform.localRotation.eulerAngles;
        _fovScale = fov / DefaultFOV;

        OnRecvBloomOff();

        GameObject objInfor = MonoSingleton<ResourceManager>.instance.LoadUI("UI/ObjectInfoItem2") as GameObject;
        // Pre-creates 20 gauges under objectUIRoot. Each starts at scale zero so getGageBar treats
        // it as free.
        for (int i = 0; i < 20; i ++ )
        {
            objInfor = Instantiate(objInfor, Vector3.zero, Quaternion.identity);
            objInfor.transform.parent = objectUIRoot;
            objInfor.transform.localPosition = Vector3.zero;
            objInfor.transform.localRotation = Quaternion.identity;
            objInfor.transform.localScale = Vector3.zero;

            GageInfo gageInfo = new GageInfo();
            gageInfo.gageBar = objInfor;
            gageInfo.hpGage = objInfor.transform.GetChild(1).gameObject.GetComponent<UISprite>();
            gageInfo.hpBackBar = objInfor.transform.GetChild(2).gameObject.GetComponent<UISprite>(); 
            gageInfo.mpGage = objInfor.transform.GetChild(3).gameObject.GetComponent<UISprite>(); 
            gageInfo.mpBackBar = objInfor.transform.GetChild(4).gameObject.GetComponent<UISprite>(); 
            gageInfo.nameLabel = objInfor.transform.GetChild(0).gameObject.GetComponent<UILabel>();
            _objectInfoList.Add(gageInfo);
         }
        

    }

    /// <summary>
    /// Clears both camera flags each time the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        _isCrushCamera = false;
        _isReturnDisdance = false;
    }

    // Use this for initialization
    void Start()
    {

        // _camera is only set here, so SetIdleMode and SetFieldOfView need Start to have run
        // first.
        _camera = GetComponent<Camera>();
        _animator = GetComponent<Animator>();
        
        // The Animator stays off until StartComplete or StartFamiliar turns it on.
        _animator.enabled = false;

        SetMoveMode(1f);
        // Stores the starting vignette intensity as the baseline RunZoom returns to.
        if (vignetteAndchromaticAberration != null)
        {
            vignetting = vignetteAndchromaticAberration.intensity;
        }
    }

    void LateUpdate()
    {
        ShowObjInfo();
    }

    /// <summary>
    /// Returns the first pooled gauge with zero scale. If none is free it clones entry 0, so the
    /// list must already hold an entry, which Awake provides.
    /// </summary>
    private GageInfo getGageBar()
    {
        for(int i = 0 ; i < _objectInfoList.Count; i ++)
        {
            if (_objectInfoList[i].gageBar.transform.localScale == Vector3.zero)
            {
                return _objectInfoList[i];
            }
        }

        // The clone is parented and reset like Awake's entries and starts at scale zero. The
        // caller then sets scale one to claim it.
        GameObject objInfor = Instantiate(_objectInfoList[0].gageBar, Vector3.zero, Quaternion.identity);
        objInfor.transform.parent = objectUIRoot;
        objInfor.transform.localPosition = Vector3.zero;
        objInfor.transform.localRotation = Quaternion.identity;
        objInfor.transform.localScale = Vector3.zero;

        GageInfo gageInfo = new GageInfo();
        gageInfo.gageBar = objInfor;
        gageInfo.hpGage = objInfor.transform.GetChild(1).gameObject.GetComponent<UISprite>();
        gageInfo.hpBackBar = objInfor.transform.GetChild(2).gameObject.GetComponent<UISprite>();
        gageInfo.mpGage = objInfor.transform.GetChild(3).gameObject.GetComponent<UISprite>();
        gageInfo.mpBackBar = objInfor.transform.GetChild(4).gameObject.GetComponent<UISprite>();
        gageInfo.nameLabel = objInfor.transform.GetChild(0).gameObject.GetComponent<UILabel>();
        gageInfo.panel = objInfor.GetComponent<UIPanel>();
        _objectInfoList.Add(gageInfo);
        
        return gageInfo;
    }

    /// <summary>
    /// 오브젝트의 체력과 이름표시.
    /// </summary>
    void ShowObjInfo()
    {
        // Draws nothing until the local player's data and game object exist.
        if (ObjectManager.instance == null || ObjectManager.instance.playerData == null
            || ObjectManager.instance.playerData.objectData == null)
        {
            return;
        }
        GameObject playerObject = ObjectManager.instance.playerData.objectData.gameObject;
        if (playerObject == null)
        {
            return;
        }

        UISprite hpRedGage_Back = null;
        UILabel label = null;
        UISprite hpGage = null;
        UISprite mpGage = null;
        UISprite mpBackGage = null;
        
        Vector3 pos;//screenPointToUi
        int currentValid = 0;

        // Skips entries flagged isObject. Every other entry is released, hidden or placed.
        foreach (KeyValuePair<int, ObjectData> pair in ObjectManager.instance.objectList)
        {
            if (pair.Value.isObject == true)
            {
                continue;
            }

            // An invisible object other than the local player gives its gauge back to the pool:
            // scale zero marks it free and the reference is cleared.
            if (pair.Value != ObjectManager.instance.playerObject && (pair.Value.GState & ObjectState.STATE_INVISIBLE) > 0)
            {
                if (pair.Value.gageBar != null)
                {
                    pair.Value.gageBar.transform.localScale = Vector3.zero;
                    pair.Value.gageBar = null;
                }
                continue;
            }

            // An object whose game object is gone also returns its gauge.
            if (pair.Value.gameObject == null)
            {
                if (pair.Value.gageBar != null)
                {
                    pair.Value.gageBar.transform.localScale = Vector3.zero;
                    pair.Value.gageBar = null;
                }
                continue;
            }

            // Claims a pooled gauge for an object that has none.
            if (pair.Value.gageBar == null)
            {
                pair.Value.gageInfo = getGageBar();
                pair.Value.gageBar = pair.Value.gageInfo.gageBar;
                pair.Value.gageBar.transform.localScale = Vector3.one;
            }
            hpRedGage_Back = pair.Value.gageInfo.hpBackBar;
            label = pair.Value.gageInfo.nameLabel;
            hpGage = pair.Value.gageInfo.hpGage;
            mpGage = pair.Value.gageInfo.mpGage;
            mpBackGage = pair.Value.gageInfo.mpBackBar;
            // Runs before the visibility checks below, and those checks scale only the name and HP
            // parts, so MP visibility is decided in HpBarChange alone.
            HpBarChange(hpGage, hpRedGage_Back, mpGage, mpBackGage, pair.Value);
            // Because && binds tighter than ||, this reads as (non-boss monster, not fighting the
            // player, not the player's target) or HP at zero or below. Either case hides the name
            // and HP and skips placement.
            if (pair.Value.isBossMonster == false && pair.Value.isMonster == true && pair.Value.isPlayerVsMonsterBattle == false &&
                 ObjectManager.instance.playerObject.animator._targetData != pair.Value || pair.Value.status.cur_hp <= 0)
            {

                label.cachedTransform.localScale = Vector3.zero;
                hpGage.cachedTransform.localScale = Vector3.zero;
                hpRedGage_Back.cachedTransform.localScale = Vector3.zero;


            }
            else
            {
                // A boss hides its gauge and skips placement unless it is fighting the player or
                // is the player's target.
                if (pair.Value.isBossMonster == true)//보스몬스터
                {
                    if (pair.Value.isPlayerVsMonsterBattle == false)//내가 싸우는 중이 아닌가
                    {
                        if (ObjectManager.instance.playerObject.animator._targetData != pair.Value)//타겟으로 하는 대상이 내가 아니면
                        {
                            label.cachedTransform.localScale = Vector3.zero;
                            hpGage.cachedTransform.localScale = Vector3.zero;
                            hpRedGage_Back.cachedTransform.localScale = Vector3.zero;
                            continue;
                        }
                    }
                }
                if (pair.Value.playerData != null)
                {
                    label.text = pair.Value.playerData.szName;
                }
                else
                {
                    label.text = pair.Value.szName;
                }

                if (ObjectManager.instance.playerObject.animator._targetData == pair.Value)//타겟이 나인 경우
                {
                    label.cachedTransform.localScale = Vector3.one;
                    hpGage.cachedTransform.localScale = Vector3.one;
                    hpRedGage_Back.cachedTransform.localScale = Vector3.one;
                    // Fill is current HP over maximum HP, so 300 / 1200 gives 0.25.
                    hpGage.fillAmount = (float)(pair.Value.status.cur_hp) / (float)(pair.Value.status.max_hp);

                }
                else//타겟이 나 말고 다른거
                {
                    if (pair.Value.isMonster == true && pair.Value.isPlayerVsMonsterBattle == true)//몬스터 판단하고 몬스터의 경우 내가 공격을 쳤는가 판단
                    {
                        label.cachedTransform.localScale = Vector3.one;
                        hpGage.cachedTransform.localScale = Vector3.one;
                        hpRedGage_Back.cachedTransform.localScale = Vector3.one;
                        hpGage.fillAmount = (float)(pair.Value.status.cur_hp) / (float)(pair.Value.status.max_hp);
                        // Counts up how long this monster's combat gauge has been shown.
                        pair.Value.gageBarCoolTime += Time.deltaTime;
                    }
                    else
                    {
                        label.cachedTransform.localScale = Vector3.one;
                        if (pair.Value.isNPC == false)
                        {
                            if (pair.Value == ObjectManager.instance.playerObject)
                            {
                                hpGage.cachedTransform.localScale = Vector3.one;
                                hpRedGage_Back.cachedTransform.localScale = Vector3.one;
                                // While the die flag is set, the local player's bar is forced to
                                // empty whatever the HP values hold.
                                if ((pair.Value.GState & Packet.ObjectState.STATE_DIE) > 0)
                                {
                                    if (hpGage.fillAmount != 0)
                                    {
                                        hpGage.fillAmount = 0;
                                    }
                                }
                                else
                                {
                                    hpGage.fillAmount = (float)(pair.Value.status.cur_hp) / (float)(pair.Value.status.max_hp);
                                }
                            }
                            else
                            {
                                hpGage.cachedTransform.localScale = Vector3.zero;
                                hpRedGage_Back.cachedTransform.localScale = Vector3.zero;
                            }
                        }
                        else
                        {
                            hpGage.cachedTransform.localScale = Vector3.zero;
                            hpRedGage_Back.cachedTransform.localScale = Vector3.zero;

                        }

                    }
                }
                    pos = pair.Value.gameObject.transform.position;
                // objHeight is applied in hundredths, so 180 lifts the gauge 1.8 units. Without it
                // the lift is 2 units, or 4.4 for the one name checked below.
                if (pair.Value.objHeight != 0)
                {
                    pos.y += pair.Value.objHeight * 0.01f;
                }
                else
                {
                    if (label.text.Equals("가루다"))
                    {
                        pos.y += 2.4f;
                    }
                    pos.y += 2f;

                }

                // Moves the gauge so that the world point, as seen by the main camera, lands at
                // the matching spot in the UI camera's view.
                NGUIMath.OverlayPosition(pair.Value.gageBar.transform, pos, Camera.main, objectUICamera);

                Vector3 Cam3D = Camera.main.WorldToViewportPoint(pair.Value.gageBar.transform.position);
                // Scale grows with the depth the main camera reports for the gauge. A depth of 10
                // gives 6.
                pair.Value.gageBar.transform.localScale = new Vector3(Cam3D.z*0.6f, Cam3D.z * 0.6f, Cam3D.z * 0.6f);

                NameTagColorChange(label, pair.Value);
    
                // Depth is the negated whole-number distance, so nearer gauges draw over farther
                // ones. Each back sprite sits one below its bar: at z 10.7 the bars get -10 and
                // the backs -11.
                pair.Value.gageInfo.hpGage.depth = -(int)Cam3D.z;
                pair.Value.gageInfo.hpBackBar.depth = -(int)Cam3D.z -1;
                pair.Value.gageInfo.mpGage.depth = -(int)Cam3D.z;
                pair.Value.gageInfo.mpBackBar.depth = -(int)Cam3D.z - 1;
                pair.Value.gageInfo.nameLabel.depth = -(int)Cam3D.z;
                currentValid++;
               
            }

        }
    }
    /// <summary>
    /// Sets MP visibility (children 3 and 4) and the HP sprite set for one object's gauge.
    /// </summary>
    public void HpBarChange(UISprite hpGage, UISprite hpBackGage, UISprite mpGage, UISprite mpBackGage, ObjectData data)
    {
        if (data.playerData != null)
        {
            // With no target, a player's MP is hidden first. The local-player branch below can
            // show it again in the same call.
            if (ObjectManager.instance.playerObject.animator._targetData == null)
            {
                data.gageBar.transform.GetChild(3).localScale = Vector3.zero;
                data.gageBar.transform.GetChild(4).localScale = Vector3.zero;
            }
            // For the local player, MP is shown and filled as current MP over maximum MP, and the
            // own-player sprites are used.
            if (data.playerData.nPID == ObjectManager.instance.playerData.nPID)
            {
                data.gageBar.transform.GetChild(3).localScale = Vector3.one;
                data.gageBar.transform.GetChild(4).localScale = Vector3.one;
                mpGage.fillAmount = (float)(data.status.cur_mp) / (float)(data.status.max_mp);
                // Comparing before assigning means the sprite name is written only when it
                // actually changes.
                if(!hpGage.spriteName.Equals("hp_bar_S")){


                    hpGage.spriteName = "hp_bar_S";
                    hpBackGage.spriteName = "hp_BG_S";
                }
            }
            else if (data.playerData.nPID != ObjectManager.instance.playerData.nPID)
            {
                data.gageBar.transform.GetChild(3).localScale = Vector3.zero;
                data.gageBar.transform.GetChild(4).localScale = Vector3.zero;

                if (!hpGage.spriteName.Equals("enemy_hp"))
                {
                    hpGage.spriteName = "enemy_hp";
                }
            }

        }
        else if (data.playerData == null)
        {
            if(!hpGage.spriteName.Equals("enemy_hp")){
    
                hpGage.spriteName = "enemy_hp";
            }
            data.gageBar.transform.GetChild(3).localScale = Vector3.zero;
            data.gageBar.transform.GetChild(4).localScale = Vector3.zero;
        }
    }
    /// <summary>
    /// Picks the name colour and mirrors it on the target name tag when that tag shows the same
    /// text.
    /// </summary>
    public void NameTagColorChange(UILabel label, ObjectData data)
    {
        if (data == null)
        {
            return;
        }
        if(UIGame.instance == null) {
            return;
        }
        //타겟의 아이디와 오브젝트의 아이디 색을 동기화 해보자
        if (UIGame.instance.targetNameTagLable.text.Equals(label.text))
        {
            // Resets the target tag to the default colour first. The branches below override it
            // for monsters and NPCs, but the player branches do not.
            UIGame.instance.targetNameTagLable.color = playerDefualtColor;
        }
        if (data.isMonster)
        {
            // A gap of 9 or more levels wins over the boss check. For example, a player at level
            // 30 against a monster at level 21 gets the low-level colour.
            if (ObjectManager.instance.playerData.objectData.status.level - data.status.level >= 9)
            {
                label.color = monsterLowLvColor;

                if (UIGame.instance.targetNameTagLable.text.Equals(label.text))
                {
                    UIGame.instance.targetNameTagLable.color = monsterLowLvColor;
                }
                return;
            }
            if (data.isBossMonster)
            {
                label.color = bossMonsterColor;
                if (UIGame.instance.targetNameTagLable.text.Equals(label.text))   
                {
                    UIGame.instance.targetNameTagLable.color = bossMonsterColor;
                }
                return;
            }
            label.color = monsterColor;
            if (UIGame.instance.targetNameTagLable.text.Equals(label.text))
            {
                UIGame.instance.targetNameTagLable.color = monsterColor;
            }
            return;
        }

        // The local player is coloured by whether the party list has any members. The target tag
        // is left unchanged here.
        if (ObjectManager.instance.playerData.objectData == data)
        {
            if (ObjectManager.instance.playerData.List_PartyMembers.Count > 0)
            {
                label.color = playerPartyColor;
                return;
            }
            else
            {
                label.color = playerDefualtColor;
                return;
            }

        }

        if (data.isNPC)
        {
            label.color = npcColor;
            if (UIGame.instance.targetNameTagLable.text.Equals(label.text))
            {
                UIGame.instance.targetNameTagLable.color = npcColor;
            }
            return;
        }
        else
        {
            // Another player is matched by name against the party list and gets the party colour
            // if a name is equal.
            if (ObjectManager.instance.playerData.List_PartyMembers.Count > 0)
            {
                for (int i = 0; i < ObjectManager.instance.playerData.List_PartyMembers.Count; i++)
                {
                    if (ObjectManager.instance.playerData.List_PartyMembers[i].Member_Name.Equals(label.text))
                    {
                        label.color = playerPartyColor;
                        return;
                    }
                }
            }
            label.color = playerDefualtColor;

        }
    }
    /// <summary>
    /// Keeps pitch and roll and takes the yaw from the local player's game object.
    /// </summary>
    public void SetForwardCamera()
    {
        
        Vector3 shouldRotation = new Vector3(rotation.x,ObjectManager.instance.playerData.objectData.gameObject.transform.eulerAngles.y,rotation.z);
        rotation = shouldRotation;
    }

    /// <summary>
    /// Keeps yaw and roll and sets the pitch to 35 degrees.
    /// </summary>
    public void SetBattleCamera()
    {
        float battleRotX = 35;
        Vector3 shouldRotation = new Vector3(battleRotX, rotation.y, rotation.z);
        rotation = shouldRotation;
    }

    public void SetTPSCamera()
    {
        
    }

    /// <summary>
    /// Falls back to a height of 0.4 when the player or its game object is missing. The
    /// CharacterController lookup assumes that component exists.
    /// </summary>
    public void SetCameraWork(int num)
    {
        float height = 0.4f;
        if(ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.objectData != null
            && ObjectManager.instance.playerData.objectData.gameObject != null)
        {
            height = ObjectManager.instance.playerData.objectData.gameObject.GetComponent<CharacterController>().height;
        }

        switch (num)
        {
            case 0:
                {
                    _isTPSCamera = false;
                    target = null;
                    Vector3 shouldRotation = new Vector3(_2DCameraRotX, rotation.y, rotation.z);
                    // The vertical offset is 30 percent of the controller height, so 2 gives 0.6.
                    // Values of num other than 0, 1 and 2 change nothing.
                    height *= 0.3f;
                    _tempOffsetY = height;
                    rotation = shouldRotation;
                }
                break;
            case 1:
                {
                    _isTPSCamera = false;
                    target = null;
                    Vector3 shouldRotation = new Vector3(_3DCameraRotX, rotation.y, rotation.z);
                    height *= 0.3f;
                    _tempOffsetY = height;
                    rotation = shouldRotation;
                }
                break;
            // Calls SetTPSCamera, whose body is empty.
            case 2:
                {
                    SetTPSCamera();
                }
                break;
        }
    }


    
	/// <summary>
	/// Places the camera distance × distanceScale back along its own forward axis from a point one
	/// controller height above the player, and stores that as the unshaken position.
	/// </summary>
	private void OnRecvLookPlayer()
	{
		if(ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.objectData != null
            && ObjectManager.instance.playerData.objectData.gameObject != null)
		{
		    float height = ObjectManager.instance.playerData.objectData.gameObject.GetComponent<CharacterController>().height;
            Vector3 pos = ObjectManager.instance.playerData.objectData.gameObject.transform.position;
		    pos.y += height;
		    transform.position = pos - transform.forward*distance*distanceScale;
		    _orgPosition = transform.position;
        }
	}
	
	/// <summary>
	/// Both bloom toggles do nothing when no bloom effect is assigned.
	/// </summary>
	private void OnRecvBloomOn()
	{
        if (_bloomEffect != null)
        {
            _bloomEffect.enabled = true;
        }
	}
	
	private void OnRecvBloomOff()
	{
        if (_bloomEffect != null)
        {
            _bloomEffect.enabled = false;
        }
	}

	
	/// <summary>
	/// Applies the FOV, then positions the camera behind the local player, or behind `target` when
	/// one is set.
	/// </summary>
	private void SetFieldOfView(float fov)
	{
        _camera.fieldOfView = fov;

        GameObject playerObject = null;

        // ObjectManager takes priority over WorldManager, and no camera move happens without a
        // player object.
        if (ObjectManager.isInstance)
        {
            playerObject = ObjectManager.instance.playerData.objectData.gameObject;
        }
        else if (WorldManager.isInstance)
        {
            playerObject = WorldManager.instance.playerObject;
        }

        if (playerObject == null)
        {
            return;
        }

        if (target != null)
        {
            playerObject = target;
        }

        Vector3 pos = playerObject.transform.position - transform.forward * distance * distanceScale;
		pos.y += lookAtOffsetY;
		
		// The Z offset expires here, not on a timer. It is zeroed the first time this runs after
		// its duration and is then added as zero.
		if(_lookAtOffsetZ != 0f)
		{
			float calcDuringTime = Time.time - _offsetMoveStartTime;
			if(calcDuringTime >= _offsetMoveDuringTime)
			{
				_lookAtOffsetZ = 0;
			}
		}
		
		pos += playerObject.transform.forward*_lookAtOffsetZ;
        
		Vector3 lookAtpos = pos;
		
		// Forward look-ahead starts 0.5 seconds after the move start and grows over the next
		// second, capped at 1.5 units. At 1 second it is 0.5 × 1.5 = 0.75.
		if(_moveStartTime > 0)
		{
			float calcMoveTime = Time.time - _moveStartTime;
			if(calcMoveTime > 0.5f)
			{
				calcMoveTime -= 0.5f;
				if(calcMoveTime > 1f)
				{
					calcMoveTime = 1f;
				}
				float calcOffsetZ = calcMoveTime*1.5f;
				lookAtpos = lookAtpos + (playerObject.transform.forward * calcOffsetZ);
			}
		}

        float correction = 0f;
		
		lookAtpos.y += correction*0.3f;
        if (target == null)
        {
            transform.position = lookAtpos;
        }
        else
        {
            transform.position = lookAtpos;
        }
        // The base position is recorded before the shake offset is added.
        _orgPosition = transform.position;
		transform.position += _shakePosition;

    }

    public PostEffectsBase _bloomEffect;
    public PostEffectsBase _blurEffect;
    public VignetteAndChromaticAberration vignetteAndchromaticAberration;

    PostProcessingBehaviour postProcessing;

    public MotionBlur motionBlur;

    float vignetting = 1f;

    /// <summary>
    /// The Animator must be enabled before the trigger, because Start leaves it off.
    /// </summary>
    void StartComplete()
	{
		_animator.enabled = true;
		_animator.SetTrigger("complete");
	}
	
	void EndComplete()
	{	
		_animator.enabled = false;
	}
	
	void StartFamiliar()
	{
		_animator.enabled = true;
		_animator.SetTrigger("familiar");
	}
	
	void EndFamiliar()
	{
		_animator.enabled = false;
	}

    Coroutine zoomCoroutine = null;
    private bool isCameraZoom = false;

    /// <summary>
    /// RunZoom is started by name so that StopCoroutine with the same name can cancel the running
    /// zoom before a new one begins.
    /// </summary>
    public void StartZoom(MotionEventState.ZoomInfo info)
    {
        if (zoomCoroutine != null)
        {
            StopCoroutine("RunZoom");
            zoomCoroutine = null;
            isCameraZoom = false;
        }
        zoomCoroutine = StartCoroutine("RunZoom", info);
    }

    /// <summary>
    /// Three phases: ease distanceScale to info.scale over info.time, hold for info.during, then
    /// ease back to 1 over info.time. If info.time is zero or less, the easing loops never run.
    /// </summary>
    IEnumerator RunZoom(MotionEventState.ZoomInfo info)
    {

        if (vignetteAndchromaticAberration != null)
        {
            vignetting = vignetteAndchromaticAberration.intensity;
        }

        float zoomTime = 0f;

        float vignettingMax = 0f;
        isCameraZoom = true;

        //주변어둡게하는

        while (zoomTime < info.time)
        {
            zoomTime += Time.deltaTime;
            // Clamping makes the last frame land exactly at the end, where the cosine weight is
            // zero.
            if (zoomTime > info.time)
            {
                zoomTime = info.time;
            }

            // Lerp(target, current, cos(t × 90°)) returns the current value at t = 0 and the
            // target at t = 1. Because the current value is re-read each frame, the change eases
            // in.
            distanceScale = Mathf.Lerp(info.scale, distanceScale, Mathf.Cos(Mathf.Clamp(zoomTime / info.time, 0f, 1f) * 90f * Mathf.Deg2Rad));

            if(vignetteAndchromaticAberration != null)
            {
                if (info.scale < 1f)
                {
                    // The darkest vignette mixes 0.9 towards the baseline by scale × 0.25. With a
                    // baseline of 0.2 and scale 0.5 the result is 0.9 − 0.7 × 0.125 = 0.8125, and
                    // it applies only when zooming in past 1.
                    vignettingMax = Mathf.Lerp(0.9f, vignetting, info.scale * 0.25f);
                    vignetteAndchromaticAberration.intensity = Mathf.Lerp(vignettingMax, vignetteAndchromaticAberration.intensity, Mathf.Cos(Mathf.Clamp(zoomTime / info.time, 0f, 1f) * 90f * Mathf.Deg2Rad));
                }
            }

            // The post-processing vignette follows the same easing without the scale-below-1
            // check. Its settings are copied, changed and assigned back.
            if (postProcessing != null && postProcessing.vignette != null)
            {
                var vignette = (postProcessing.vignette.GetModel() as VignetteModel);
                vignettingMax = Mathf.Lerp(0.9f, vignetting, info.scale * 0.25f);
                var tempSetting = vignette.settings;
                tempSetting.intensity = Mathf.Lerp(vignettingMax, tempSetting.intensity, Mathf.Cos(Mathf.Clamp(zoomTime / info.time, 0f, 1f) * 90f * Mathf.Deg2Rad));
                vignette.settings = tempSetting;
            }

            yield return null;
        }
        // During the hold, isCameraZoom is false and only time advances.
        zoomTime = 0f;
        isCameraZoom = false;

        while (zoomTime < info.during)
        {
            zoomTime += Time.deltaTime;

            yield return null;
        }



        // Motion blur is enabled for the return phase only.
        if (motionBlur != null)
        {
            motionBlur.enabled = true;
        }
        
        zoomTime = 0f;
        isCameraZoom = true;

        while (zoomTime < info.time)
        {
            zoomTime += Time.deltaTime;

            if (zoomTime > info.time)
            {
                zoomTime = info.time;
            }

            // Eases distanceScale back to 1 with the same cosine weighting.
            distanceScale = Mathf.Lerp(1f, distanceScale, Mathf.Cos(Mathf.Clamp(zoomTime / info.time, 0f, 1f) * 90f * Mathf.Deg2Rad));

            if (vignetteAndchromaticAberration != null)
            {
                // Here the baseline gets the cosine weight. Early frames, with a weight near 1,
                // set the intensity close to the baseline, and later frames keep the previous
                // value.
                vignetteAndchromaticAberration.intensity = Mathf.Lerp(vignetteAndchromaticAberration.intensity, vignetting, Mathf.Cos(Mathf.Clamp(zoomTime / info.time, 0f, 1f) * 90f * Mathf.Deg2Rad));
            }


            if (postProcessing != null && postProcessing.vignette != null)
            {
                var vignette = (postProcessing.vignette.GetModel() as VignetteModel);
                var tempSetting = vignette.settings;
                tempSetting.intensity = Mathf.Lerp(tempSetting.intensity, vignetting, Mathf.Cos(Mathf.Clamp(zoomTime / info.time, 0f, 1f) * 90f * Mathf.Deg2Rad));
                vignette.settings = tempSetting;
            }

            yield return null;
        }

        // Turns motion blur off and clears the handle, so the next StartZoom starts fresh without
        // stopping anything.
        if (motionBlur != null)
        {
            motionBlur.enabled = false;
        }

        zoomCoroutine = null;
        isCameraZoom = false;
    }
}

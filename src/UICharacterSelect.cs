/*
 * Runs the character select and create screen. Awake builds per-slot UI arrays from the children
 * of selectBtnSlot. Start sizes the slot state and fills the slots from ObjectManager's
 * pcObjectList, then spawns a 3D model of the selected character that Update lets the player turn
 * by dragging and zoom by pinch or scroll wheel. The create flow shows a class picker, tweens its
 * panel, spawns a preview model and writes the class choice to AccountManager. Start, create and
 * delete requests go to StarGateManager. The shared state is _selectNum, _characterKey and
 * isCharacter, which map UI slots to pcObjectList keys, and ObjectManager.playerUID and
 * playerData, which every selection rewrites and which start and delete then read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelsaLia;
using LantaRex;
using MiroZa;

public class UICharacterSelect : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; ClickCreate reads it to reach
    /// UIRootCamera.
    /// </summary>
    private static UICharacterSelect _instance = null;

    public static UICharacterSelect instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// Passed to UIMessageBox.Open when the entered name is too short.
    /// </summary>
    public GameObject UIRootCamera;
    /// <summary>
    /// Child i of this transform becomes slot i; its own children are matched by name in
    /// SetSelectBtn.
    /// </summary>
    public Transform selectBtnSlot;
    /// <summary>
    /// Parent for the model of the selected existing character; CreateCharacter zeroes the model's
    /// local transform under it.
    /// </summary>
    public Transform characterSelectPos;
    /// <summary>
    /// Parent for the class preview model spawned by SetCreateCharacter.
    /// </summary>
    public Transform characterCreatePos;   
    /// <summary>
    /// Parent for the class tree model spawned by SetClassTreeCreateCharacter.
    /// </summary>
    public Transform classTreePos;
    /// <summary>
    /// Moved along local z by pinch and scroll zoom whenever _isCreate is false.
    /// </summary>
    public Transform selectCamera;
    public Transform createCamera;
    /// <summary>
    /// Reparented between classTreeCameraPos and classTreeSkillCameraPos by SetSkillStatus.
    /// </summary>
    public Transform classTreeCamera;
    public Transform classTreeItemPos;
    public Transform classTreeCameraPos;
    public Transform classTreeSkillCameraPos;
    /// <summary>
    /// Enabled only after SetSelectCharacterInfo or ClickSelectCharacter has picked a slot that
    /// holds a character.
    /// </summary>
    public UIButton startBtn;
    /// <summary>
    /// Enabled by OnChangeName once any non-empty name has been typed.
    /// </summary>
    public UIButton createBtn;
    public GameObject createPage;
    public GameObject selectPage;
    public GameObject classTreePage;
    public GameObject raceSelectPage;
    public GameObject classSelectPage;
    public GameObject treePage;
    public GameObject skillInfoPage;
    public GameObject createObj;
    public GameObject selectObj;
    public GameObject classTreeObj;
    public GameObject deletePopup;
    /// <summary>
    /// One object per class number; only the entry equal to _classTreeSelectClass is left active.
    /// </summary>
    public GameObject[] treeClassSelectObj;
    public GameObject selectClass;
    public UILabel selectClassName;
    public UILabel selectCharName;
    public UILabel selectMap;
    public UILabel selectCharLv;
    public UISprite selectCharHP;
    public UISprite selectCharMP;
    public UISprite selectCharEXP;
    public UISprite selectCharClass;

    //캐릭터 생성
    public GameObject[] charLight = new GameObject[5];

    /// <summary>
    /// Slot count that sizes every per-slot array; SetCharacterList also loops this many times.
    /// </summary>
    private int _selectSlotNum = 4;
    /// <summary>
    /// Slot index currently shown, 0 to _selectSlotNum - 1.
    /// </summary>
    private int _selectNum = 0;
    /// <summary>
    /// True for each slot that holds a character; allocated in Start, rewritten by
    /// SetCharacterList.
    /// </summary>
    private bool[] isCharacter;
    /// <summary>
    /// pcObjectList key for each filled slot, so a slot index can be turned back into its
    /// PlayerData.
    /// </summary>
    private int[] _characterKey;
    private UIButton[] _selectBtn;
    private GameObject[] _selectMark;
    private UILabel[] _selectRaceLabel;
    private UILabel[] _selectLvLabel;
    private UILabel[] _selectNameLabel;
    private UISprite[] _selectSymbolSpr;
    private UISprite[] _selectCharacterSpr;
    /// <summary>
    /// Picks which camera pinch and scroll move: createCamera when true, selectCamera otherwise.
    /// </summary>
    private bool _isCreate = false;
    private string _createCharName = string.Empty;
    private int _createState = 0;
    private bool _isClassTree = false;
    private bool _isClassTreeSkill = false;
    private int _selectClass = 0;
    /// <summary>
    /// Copied into _headLookTime each time a select or class tree model is spawned or rearmed.
    /// </summary>
    private float _headLookDelayTime = 0.3f;
    private PlayerData _selectPlayer;
    private PlayerData _createPlayer;
    private PlayerData _classTreePlayer;
    private GameObject _selectCharObj;
    /// <summary>
    /// Weapon rows built by SetClassTreeWeaphon; destroyed and rebuilt on each call.
    /// </summary>
    private List<UIClassTreeItem> _classItemList = new List<UIClassTreeItem>();
    /// <summary>
    /// Item index of the class tree weapon whose inventory value is 0; ClickTreeWeaphon skips a
    /// click on this same index.
    /// </summary>
    private int _classTreeSelectWeaphon = 0;
    private int _classTreeSelectClass = 0;
    private int _classTreeSelectSkill = 0;
    /// <summary>
    /// Every object in this list is destroyed and the list cleared at the start of
    /// SetCharacterList.
    /// </summary>
    private List<GameObject> charObjList = new List<GameObject>();
    /// <summary>
    /// Vertical strip covering the middle 40% of screen width at full height; rotation drags count
    /// only inside it. On a 1000 px wide screen it spans x 300 to 700.
    /// </summary>
    private Rect _touchRect;
    /// <summary>
    /// Model rotation at drag start; each frame the drag angle is added to this saved value instead
    /// of to the current rotation, so the turn never piles up across frames.
    /// </summary>
    private Quaternion _objRot;
    /// <summary>
    /// True while a two-finger pinch is running; one-finger rotation is ignored meanwhile.
    /// </summary>
    private bool _isBegin = false;
    /// <summary>
    /// True between a one-finger touch start inside _touchRect and its end; a pinch move clears it.
    /// </summary>
    private bool _isMoveStart = false;
    /// <summary>
    /// Finger distance at pinch start, in the 0 to 500 space that both axes are scaled into.
    /// </summary>
    private float _beginDistance = 0.0f;
    private float _moveDistance = 0.0f;
    /// <summary>
    /// Camera local position captured at pinch start; pinch zoom offsets z from it.
    /// </summary>
    private Vector3 _beginCameraPos = Vector3.zero;
    private float _headLookTime = 0;
    /// <summary>
    /// Shadow distance while on this screen; _gamePageShadow is set when entering the game.
    /// </summary>
    private float _selectPageShadow = 10.0f;
    private float _gamePageShadow = 50.0f;
    /// <summary>
    /// selectCamera's local position at Start; scroll zoom recomputes camera y from its y and z.
    /// </summary>
    private Vector3 _startCameraPos = new Vector3();
    /// <summary>
    /// Step per scroll notch; _minCamera and _maxCamera clamp camera local z for both zoom methods.
    /// </summary>
    private float _joomSpeed = 0.1f;
    private float _minCamera = -4.0f;
    private float _maxCamera = -1.5f;
    private float _joomHight = 0.05f;

    
    public GameObject goCharacter_Create01;	// 0. 캐릭터 생성하기.  Root of Create01
    public GameObject goMoveObject;	// 0. 캐릭터 생성하기.  Panel을 내리고
    public GameObject goCharacter_Create02;	// 0. 캐릭터 생성하기.  Root of Create02
    public GameObject goCharacter_Select;	// 0. 캐릭터  선택하기. Root of Select

    public UISprite spr_class_illust;	//1. 클래스에 따른 일러스트 적용한다.
    public UISprite spr_class_name;	//2. 클래스에 따른 이름 출력
    public UISprite sprite_class_graph;	//3. 클래스에 따른 그래프 변경
    public UILabel label_class_desc;	//4. 클래스에 따른 Desc변경
    /// <summary>
    /// Matched by GameObject name in MoveAllClassItem, so the names must be distinct; each button
    /// needs a UIClassItem.
    /// </summary>
    public UIButton[] CharButtonList;	// 직업 6개 모든 버튼. 
    public UIGrid grid_class;	// Grid 비활성화 하여 Weight변경.

    /// <summary>
    /// Update fades its alpha toward 1 every frame, so it must be assigned before the first Update.
    /// </summary>
    private UIPanel panel_create02;
    /// <summary>
    /// Class number kept for C_SelectedClass, which reads it after its first wait.
    /// </summary>
    private int m_nSelect = 0;


    /// <summary>
    /// Tween end points for goMoveObject: 700 units above rest, rest, and 1500 units to the right.
    /// </summary>
    private Vector3 vPosTop = new Vector3(0.0f, 700.0f, 0.0f);
    private Vector3 vPosBottom = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 vPosRight = new Vector3(1500.0f, 0.0f, 0.0f);

    
    private Vector3 _beginMousPos = new Vector3();
    /// <summary>
    /// Slot 0 holds the raw pixel start of a one-finger drag; during a pinch both slots hold
    /// positions scaled to 0..500.
    /// </summary>
    private Vector2[] _beginTouchPos = new Vector2[2];

    /// <summary>
    /// Cleared once characters exist or the create popup opens.
    /// </summary>
    bool _isStart = true;
    

    /// <summary>
    /// SetSelectBtn runs here because Start's SetCharacterList indexes the label and sprite arrays,
    /// and every Awake runs before any Start.
    /// </summary>
    void Awake() {
        _instance = this;
        SetSelectBtn();
    }

    /// <summary>
    /// QualitySettings is global and outlives this scene, so shadows are put back to a distance of
    /// 25 at low resolution.
    /// </summary>
    void OnDestroy()
    {
        QualitySettings.shadowDistance = 25.0f;
        QualitySettings.shadowResolution = UnityEngine.ShadowResolution.Low;
    }

	void Start() {
        QualitySettings.shadowDistance = _selectPageShadow;
        QualitySettings.shadowResolution = UnityEngine.ShadowResolution.High;

        // _selectNum is still 0 here, so the button starts disabled; SetCharacterList turns it
        // back on through SetSelectCharacterInfo if slot 0 is filled.
        if (_selectNum == 0)
        {
            startBtn.isEnabled = false;
        }
        // Must be allocated before SetCharacterList, which writes into both arrays.
        isCharacter = new bool[_selectSlotNum];
        _characterKey = new int[_selectSlotNum];

        deletePopup.SetActive(false);
        goCharacter_Select.SetActive(true);
        SetCharacterList();
       
        _touchRect = new Rect(UnityEngine.Screen.width * 0.3f, 0.0f, UnityEngine.Screen.width * 0.4f, UnityEngine.Screen.height);
        QualitySettings.shadowDistance = _selectPageShadow;

        // Captured before any zoom so scroll zoom has a fixed reference.
        _startCameraPos = selectCamera.localPosition;

        // Update reads this panel every frame, so it is cached here.
        panel_create02 = goCharacter_Create02.GetComponent<UIPanel>();
        goCharacter_Create01.SetActive(false);
        goCharacter_Create02.SetActive(false);
    }

    /// <summary>
    /// Turns grid_class back on so the class buttons lay out again, then replays goMoveObject's
    /// TweenPosition from vPosTop down to vPosBottom in 0.3 seconds.
    /// </summary>
    private void _GoToBottom()
    {
		grid_class.enabled = true;
		TweenPosition _tweenPosition = goMoveObject.GetComponent<TweenPosition>();
		_tweenPosition.enabled = true;
		_tweenPosition.ResetToBeginning();
		_tweenPosition.from = this.vPosTop;
		_tweenPosition.to = this.vPosBottom;
		_tweenPosition.duration = 0.3f;
    }

    /// <summary>
    /// Replays the same tween from vPosBottom to vPosRight over 0.6 seconds.
    /// </summary>
    private void _GotoRight()
    {
		TweenPosition _tweenPosition = goMoveObject.GetComponent<TweenPosition>();
		_tweenPosition.enabled = true;
		_tweenPosition.ResetToBeginning();
		_tweenPosition.from = this.vPosBottom;
		_tweenPosition.to = this.vPosRight;
		_tweenPosition.duration = 0.6f;
    }

    /// <summary>
    /// Each class button whose name differs from goSelected's name is told through its UIClassItem
    /// to move toward goSelected's local position.
    /// </summary>
    public void MoveAllClassItem( int nIndex, GameObject goSelected)
    {
        UIClassItem uiClassItem = null;
        for (int i = 0; i < CharButtonList.Length; i++)
        {
            if(CharButtonList[i].name != goSelected.name) 
            {
                uiClassItem = CharButtonList[i].GetComponent<UIClassItem>();
                uiClassItem.MovePostion(goSelected.transform.localPosition);
            }
        }
    }
    
    /// <summary>
    /// Stores the class in both fields and starts the coroutine by its string name.
    /// </summary>
    public void SelectedClass(int nSelect)
    {
        this.m_nSelect = nSelect;
        _selectClass = nSelect;
        StartCoroutine("C_SelectedClass");
    }
    /// <summary>
    /// After 0.28 s it sets create02's alpha to 0 so Update fades it in by 0.03 per frame, which
    /// takes 34 frames to reach 1. It then shows create02, spawns the preview model, fills the
    /// class info and records the class byte in AccountManager for the new-character request. After
    /// 0.4 s more it re-enables the grid and hides create01.
    /// </summary>
    private System.Collections.IEnumerator C_SelectedClass()
    {
        yield return new WaitForSeconds(0.28f);
        panel_create02 = goCharacter_Create02.GetComponent<UIPanel>();
        panel_create02.alpha = 0.0f;

        goCharacter_Create02.SetActive(true);
        SetCreateCharacter( m_nSelect );
        _ShowClassInfo(m_nSelect);
        SelsaLia.AccountManager.instance.createCharType.byClass = (byte)m_nSelect;
        yield return new WaitForSeconds(0.4f);
        grid_class.enabled = true;
        goCharacter_Create01.SetActive(false);
    }

    void Update()
    {
        // 캐릭터 생성 Panel 
        if (panel_create02.alpha < 1.0f)
            panel_create02.alpha += 0.03f;

        // Only the model on the select page turns; CreateCharacter sets this field.
        if (_selectCharObj != null)
        {
            CharacterRotation(_selectCharObj);
        }
    }

    /// <summary>
    /// Allocates every per-slot array at _selectSlotNum and fills it from each slot's children by
    /// exact child name. A slot lacking a named child keeps null in that array.
    /// </summary>
    private void SetSelectBtn()
    {
        _selectBtn = new UIButton[_selectSlotNum];
        _selectSymbolSpr = new UISprite[_selectSlotNum];
        _selectCharacterSpr = new UISprite[_selectSlotNum];
        _selectRaceLabel = new UILabel[_selectSlotNum];
        _selectLvLabel = new UILabel[_selectSlotNum];
        _selectNameLabel = new UILabel[_selectSlotNum];
        _selectMark = new GameObject[_selectSlotNum];

        // Requires selectBtnSlot to have at most _selectSlotNum children; an extra child would
        // index past the arrays.
        for (int i = 0; i < selectBtnSlot.childCount; i++)
        {
            GameObject backObj = selectBtnSlot.GetChild(i).gameObject;
            _selectBtn[i] = backObj.GetComponent<UIButton>();

            for (int j = 0; j < backObj.transform.childCount; j++)
            {
                GameObject frontObj = backObj.transform.GetChild(j).gameObject;
                if (frontObj.name == "symbol")
                    _selectSymbolSpr[i] = frontObj.GetComponent<UISprite>();
                else if (frontObj.name == "character")
                    _selectCharacterSpr[i] = frontObj.GetComponent<UISprite>();
                else if (frontObj.name == "tribe_Label")
                    _selectRaceLabel[i] = frontObj.GetComponent<UILabel>();
                else if (frontObj.name == "Lv_Label")
                    _selectLvLabel[i] = frontObj.GetComponent<UILabel>();
                else if (frontObj.name == "name_Label")
                    _selectNameLabel[i] = frontObj.GetComponent<UILabel>();
                else if (frontObj.name == "select_marker")
                    _selectMark[i] = frontObj;
            }
        }
    }

    /// <summary>
    /// On Android, one finger turns the model and two fingers pinch-zoom the active camera.
    /// Elsewhere a left-button drag turns it and the scroll wheel zooms.
    /// </summary>
    private void CharacterRotation(GameObject obj)
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            int nCount = UnityEngine.Input.touchCount;
            Touch[] touchs = UnityEngine.Input.touches;

            if (nCount == 1)
            {
                Vector2 pos = touchs[0].position;
                // A one-finger gesture counts only inside _touchRect and only when no pinch is
                // active.
                if (pos.x > _touchRect.x && pos.x < _touchRect.x + _touchRect.width && pos.y > _touchRect.y && pos.y < _touchRect.y + _touchRect.height && !_isBegin)
                {

                    if (touchs[0].phase == TouchPhase.Began)
                    {
                       // The start position and rotation are saved so every Moved frame measures
                       // from the touch start.
                       _beginTouchPos[0] = touchs[0].position;
                       _objRot = obj.transform.localRotation;
                       _isMoveStart = true;
                    }
                    else if (touchs[0].phase == TouchPhase.Moved)
                    {
                        if (_isMoveStart)
                        {
                            // Start minus current, scaled so a full-width swipe is 500 degrees. A
                            // 100 px swipe to the left on a 1000 px screen gives 100 / 1000 * 500
                            // = 50 degrees added to y.
                            Vector2 vec = _beginTouchPos[0] - touchs[0].position;
                            vec.x = (vec.x / (float)UnityEngine.Screen.width) * 500.0f;
							Vector3 objAngle = _objRot.eulerAngles;
                            objAngle.y += vec.x;
                            Quaternion qRot = Quaternion.identity;
							qRot.eulerAngles = objAngle;
                            obj.transform.localRotation = qRot;
                        }
                    }
                    else if (touchs[0].phase == TouchPhase.Ended)
                    {
                        _isMoveStart = false;
                    }

                }
            }
			else if (nCount > 1)
			{			
				// The camera that zoom moves follows _isCreate, the same way as the mouse branch.
				Transform parentCamera;
				
				if (_isCreate)
					parentCamera = createCamera;
				else
					parentCamera = selectCamera;

				// A new finger on either touch restarts the pinch baseline, so adding a second
				// finger mid-gesture does not jump the camera.
				if (touchs[0].phase == UnityEngine.TouchPhase.Began || touchs[1].phase == UnityEngine.TouchPhase.Began)
				{
					_beginTouchPos[0] = touchs[0].position;
					_beginTouchPos[1] = touchs[1].position;

					// Both axes are scaled to 0..500, so the pinch distance does not depend on
					// screen resolution.
					_beginTouchPos[0].x = (_beginTouchPos[0].x / (float)UnityEngine.Screen.width) * 500.0f;
					_beginTouchPos[0].y = (_beginTouchPos[0].y / (float)UnityEngine.Screen.height) * 500.0f;		
					_beginTouchPos[1].x = (_beginTouchPos[1].x / (float)UnityEngine.Screen.width) * 500.0f;
					_beginTouchPos[1].y = (_beginTouchPos[1].y / (float)UnityEngine.Screen.height) * 500.0f;						
		
					_beginDistance = Vector2.Distance(_beginTouchPos[0], _beginTouchPos[1]);
					_beginCameraPos = parentCamera.localPosition;				
					
					_isBegin = true;
				}
				else if (touchs[0].phase == UnityEngine.TouchPhase.Moved || touchs[1].phase == UnityEngine.TouchPhase.Moved)
				{
					if (_isBegin)
					{
                        // Clears the one-finger drag so lifting back to one finger does not resume
                        // a stale rotation.
                        _isMoveStart = false;

						Vector2 one = touchs[0].position;
						Vector2 two = touchs[1].position;
						
						one.x = (one.x / (float)UnityEngine.Screen.width) * 500.0f;
						one.y = (one.y / (float)UnityEngine.Screen.height) * 500.0f;
						two.x = (two.x / (float)UnityEngine.Screen.width) * 500.0f;
						two.y = (two.y / (float)UnityEngine.Screen.height) * 500.0f;
						
						_moveDistance = Vector2.Distance(one,two);								
						// Spreading the fingers lowers z. From a baseline of 100 to a current 200,
						// (100 - 200) * 0.005 = -0.5, so a camera starting at z -2.0 moves to
						// -2.5.
						float newDistance = (_beginDistance - _moveDistance) * 0.005f;
						
						Vector3 newPos = parentCamera.localPosition;
						newPos.z = _beginCameraPos.z + newDistance;
						
						// Keeps z within [_minCamera, _maxCamera], here -4.0 to -1.5.
						if (newPos.z >= _maxCamera)
							newPos.z = _maxCamera;
						else if (newPos.z <= _minCamera)
							newPos.z = _minCamera;
												
						parentCamera.localPosition = newPos;	

					}
				}
				
				// Lifting either finger ends the pinch; one-finger rotation can then start again.
				if (touchs[0].phase == UnityEngine.TouchPhase.Ended || touchs[1].phase == UnityEngine.TouchPhase.Ended)
				{
					_isBegin = false;
				}
			}
        }
        else
        {
            Vector3 pos = UnityEngine.Input.mousePosition;

            // Unlike the touch path, an active pinch does not block the mouse drag.
            if (pos.x > _touchRect.x && pos.x < _touchRect.x + _touchRect.width && pos.y > _touchRect.y && pos.y < _touchRect.y + _touchRect.height)
            {
                // The press frame records the start, and later held frames rotate relative to it.
                if (UnityEngine.Input.GetMouseButtonDown(0))
                {
                    _beginMousPos = pos;
                    _objRot = obj.transform.localRotation;
                }
                else if (UnityEngine.Input.GetMouseButton(0))
                {
                    // Converting the Vector3 difference to Vector2 drops z; only the x change
                    // drives the turn.
                    Vector2 vec = _beginMousPos - pos;
                    vec.x = (vec.x / (float)UnityEngine.Screen.width) * 500.0f;
					Vector3 objAngle = _objRot.eulerAngles;
                    objAngle.y += vec.x;
                    Quaternion qRot = Quaternion.identity;
					qRot.eulerAngles = objAngle;
                    obj.transform.localRotation = qRot;
                }
            }
			
			// check mouse scroll.
			Transform parentCamera;
			if (_isCreate)
				parentCamera = createCamera;
			else
				parentCamera = selectCamera;
						
			float mouseScroll = UnityEngine.Input.GetAxis("Mouse ScrollWheel");
			// Each notch down lowers z by _joomSpeed, down to no less than _minCamera, and sets y
			// from the distance to the start z. From start z -2.0 and y 1.0, one notch gives z
			// -2.1 and y = 1.0 + 0.1 * 0.01 = 1.001.
			if (mouseScroll < 0)
			{
				Vector3 newPos = parentCamera.transform.localPosition;
				float newZ = newPos.z;
				newZ -= _joomSpeed;
				
				if (newZ < _minCamera)
				{
					newZ = _minCamera;	
				}
				
				newPos.z = newZ;
				newPos.y = _startCameraPos.y + ((_startCameraPos.z - newZ) * 0.01f);
				
				parentCamera.transform.localPosition = newPos;		
			}

			// Each notch up raises z by _joomSpeed, up to no more than _maxCamera, and sets y by
			// the same rule as scrolling down.
			if (mouseScroll > 0)
			{
				Vector3 newPos = parentCamera.transform.localPosition;
				float newZ = newPos.z;
				newZ += _joomSpeed;
				
				if (newZ > _maxCamera)
				{
					newZ = _maxCamera;
				}
				
				newPos.z = newZ;
				newPos.y = _startCameraPos.y + ((_startCameraPos.z - newZ) * 0.01f);
				
				parentCamera.transform.localPosition = newPos;				
			}
        }
    }

	/// <summary>
	/// Opening hides the select root and create02, shows create01 and slides its panel down;
	/// closing shows only the select root.
	/// </summary>
	public void SetCreatePop(bool isOpen)
    {				
        if (isOpen)
        {
			goCharacter_Select.SetActive(false);
			goCharacter_Create02.SetActive(false);							
			goCharacter_Create01.SetActive(true);
			_GoToBottom();	

		}
        else
        {
			goCharacter_Create01.SetActive(false);
			goCharacter_Create02.SetActive(false);				
			goCharacter_Select.SetActive(true);
        }
    }

    /// <summary>
    /// Clears every slot to its empty look, then fills slots in the enumeration order of
    /// pcObjectList and auto-selects slot 0 if it is filled.
    /// </summary>
    public void SetCharacterList()
    {
        Debug.Log( "pcNum : " + ObjectManager.instance.pcObjectList.Count );
        if (ObjectManager.instance.pcObjectList.Count > 0)
        {
            _isStart = false;
        }

        // Objects from the previous fill are destroyed before the slots are rebuilt.
        for (int i = 0; i < charObjList.Count; i++)
        {
            Destroy(charObjList[i]);
        }
        charObjList.Clear();
                
        for (int i = 0; i < _selectSlotNum; i++)
        {
            isCharacter[i] = false;
            _selectNameLabel[i].text = string.Empty;
            _selectRaceLabel[i].text = string.Empty;
            _selectLvLabel[i].text = string.Empty;
			_selectSymbolSpr[i].gameObject.SetActive(false);
			_selectCharacterSpr[i].gameObject.SetActive(false);
			_selectBtn[i].normalSprite = "cha_slot";
			UISprite btnSprite = _selectBtn[i].tweenTarget.GetComponent<UISprite>();
			btnSprite.MakePixelPerfect();
			_selectMark[i].SetActive(false);
        }
        if (ObjectManager.instance.pcObjectList.Count > 0)
        {		
            int index = 0;
            // Assumes at most _selectSlotNum characters, since index grows by one per entry and
            // indexes the slot arrays.
            foreach (KeyValuePair<int, PlayerData> pcPair in ObjectManager.instance.pcObjectList)
            {
                isCharacter[index] = true;
                _selectNameLabel[index].text = pcPair.Value.szName;
                _selectLvLabel[index].text = "Lv." + pcPair.Value.nLevel.ToString();
				_selectBtn[index].normalSprite = "cha_slot01";
				UISprite btnSprite = _selectBtn[index].tweenTarget.GetComponent<UISprite>();
				btnSprite.MakePixelPerfect();
				
				// Class bytes 0, 1 and 2 each set their own symbol, portrait and race text. Any
				// other value keeps the previous sprite names but still shows them.
				if (pcPair.Value.charType.byClass == 0)
				{			
					_selectSymbolSpr[index].spriteName = "symbol_01";
					_selectCharacterSpr[index].spriteName = "character_image";
					_selectRaceLabel[index].text = "엑실리스";
				}
				else if (pcPair.Value.charType.byClass == 1)
				{
					_selectSymbolSpr[index].spriteName = "symbol_02";
					_selectCharacterSpr[index].spriteName = "character_image2";
					_selectRaceLabel[index].text = "랜서";
				}	
				else if (pcPair.Value.charType.byClass == 2)
				{
					_selectSymbolSpr[index].spriteName = "symbol_03";
					_selectCharacterSpr[index].spriteName = "character_image3";
					_selectRaceLabel[index].text = "엣지워커";
				}
				_selectSymbolSpr[index].gameObject.SetActive(true);
				_selectCharacterSpr[index].gameObject.SetActive(true);
                _characterKey[index] = pcPair.Key;
                index++;
            }
        }

        // Slot 0 is filled whenever any character exists, so the first character is shown by
        // default.
        if (isCharacter[0])
        {
            _selectNum = 0;
            SetSelectCharacterInfo();
            CreateCharacter(ObjectManager.instance.pcObjectList[_characterKey[_selectNum]]);
        }
        else
        {
            // With no characters, the old model is removed and starting is blocked.
            if (_selectCharObj != null)
            {
                Destroy(_selectCharObj);
            }
            startBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// Publishes the chosen character to ObjectManager.playerUID and playerData, which ClickStart
    /// and ClickDeleteOK then use, and fills the info panel.
    /// </summary>
    private void SetSelectCharacterInfo()
    {
        PlayerData pData = ObjectManager.instance.pcObjectList[_characterKey[_selectNum]];
        ObjectManager.instance.playerUID = pData.nPID;
        ObjectManager.instance.playerData = pData;

        if (pData.charType.byClass == 0)
        {
            selectClassName.text = "엑실리스";
        }
        else if (pData.charType.byClass == 1)
        {
            selectClassName.text = "랜서";
        }
        else if (pData.charType.byClass == 2)
        {
            selectClassName.text = "엣지워커";
        }

        for (int i = 0; i < charLight.Length; i++)
        {
            if (charLight[i] != null)
            {
                charLight[i].SetActive(false);
            }
        }

        // The class byte indexes charLight directly, so it must be below the array length of 5.
        charLight[pData.charType.byClass].SetActive(true);
                
		XML_Map_Table tMap = (XML_Map_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>();
        XML_Map selectmap = tMap.smap.Find(s => s.index == pData.nMapID);
        // A map id missing from the map table shows a fixed placeholder text instead of a name.
        if (selectmap != null)
        {
            selectMap.text = selectmap.name;
        }
        else
        {
            selectMap.text = "없음";
        }

        selectCharName.text = pData.szName;
        selectCharLv.text = "Lv." + pData.nLevel;
        // Float division, so a max of zero gives a non-finite fill instead of an exception.
        selectCharHP.fillAmount = (float)pData.curHP / (float)pData.maxHP;
        selectCharMP.fillAmount = (float)pData.curMP / (float)pData.maxMP;
        // Class 1 gives classNum 2 and the sprite "symbol_02", matching the slot symbols.
        int classNum = pData.charType.byClass + 1;
        selectCharClass.spriteName = "symbol_0" + classNum.ToString();

        XML_GameData_Table tGameData = (MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>()) as XML_GameData_Table;
        // If the table has no row for this level, Find returns null and the next line throws.
        XML_GameData_level_exp tLevelData = tGameData.tabledata[0].level_up_exp[0].exp.Find(s => s.level == pData.nLevel);
        float maxExp = tLevelData.value;
        selectCharEXP.fillAmount = (float)pData.exp / maxExp;
        startBtn.isEnabled = true;
        // Only the selected slot shows its marker.
        for (int i = 0; i < _selectSlotNum; i++)
        {
            if (i == _selectNum)
            {
                _selectMark[i].SetActive(true);
            }
            else
            {
                _selectMark[i].SetActive(false);
            }
        }
    }

    // Buttons.
    public void ClickStart()
    {
        // Raises shadow distance for gameplay and looks up the chosen player. If none is found, it
        // restores the select shadow and stops. A Tutorial value of 0 builds local object data and
        // switches to offline tutorial mode; any other value asks the server to enter the game.
        SoundManager.instance.RunSound(1);
        QualitySettings.shadowDistance = _gamePageShadow;
        PlayerData _uiPlaterData = ObjectManager.instance.GetPlayer(ObjectManager.instance.playerUID);
        if (_uiPlaterData != null)
        {
            ObjectManager.instance.playerData = _uiPlaterData;
            // The player's item list is emptied before either path continues.
            ObjectManager.instance.playerData.itemList.Clear();
        }
        else
        {
            QualitySettings.shadowDistance = _selectPageShadow;
            return;
        }
        if (_uiPlaterData.Tutorial == 0)
        {
            ObjectManager.instance.playerUID = _uiPlaterData.nPID;
            _uiPlaterData.nLevel = 1;

            ObjectData _objData = new ObjectData();
            // The same fixed id goes on both the PlayerData and the ObjectData and serves as the
            // AddObject key, so the three must match.
            _objData.nOID = -10000;
            _uiPlaterData.nOID = -10000;
            _uiPlaterData.nMapID = 2;
            _uiPlaterData.objectData = _objData;
            _objData.nPID = _uiPlaterData.nPID;
            _objData.orgPos.setPos(3630, 500, 373);
            _objData.orgPos.setAngle(0);
            ObjectManager.instance.AddObject(-10000, _objData);
            _uiPlaterData.rageCurrent = 0;

            XML_Char_Table charTable = (XML_Char_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Char_Table>();

            // The first character row whose class matches sets the object height.
            for (int i = 0; i < charTable.character.Count; i++)
            {
                if (charTable.character[i].class_type == _uiPlaterData.charType.byClass)
                {
                    _objData.objHeight = charTable.character[i].dmguiheight;
                    break;
                }
            }
            _objData.status = new CharacterStatus();
            _objData.status.level = 1;
            _objData.status.attack_speed = 10000;
            _objData.status.move_speed = 10000;
            _objData.status.max_hp = 10000;
            _objData.status.cur_hp = 10000;
            XML_ClassDataTable classDataTable = (MonoSingleton<TableManager>.instance.GetTable<XML_ClassDataTable>()) as XML_ClassDataTable;
            // playerData was set to _uiPlaterData above, so this reads the same class.
            _objData.runSpeed = classDataTable.getMoveSpeed_Base(ObjectManager.instance.playerData.charType.byClass);

            ObjectManager.instance.ApplyStatusPlayer(ref _uiPlaterData);
            // Single mode is set before the state change that starts the tutorial.
            Network_Send.Instance.singleMode = true;
            StarGateManager.instance.currentState = StarGateManager.E_MAINLOGIC_STATE.E_STATE_TUTORIALMODE;
        }
        else
        {
            StarGateManager.instance.SendGameEnter();
        }
    }

    /// <summary>
    /// The button's GameObject name must parse as a slot index from 0 to _selectSlotNum - 1; a
    /// non-numeric name throws FormatException.
    /// </summary>
    public void ClickSelectCharacter(GameObject obj)
    {
        SoundManager.instance.RunSound(1);
        int index = int.Parse(obj.name);
        _selectNum = index;
        if (isCharacter[index])
        {
            // SetSelectCharacterInfo below writes the same uid and data again.
            ObjectManager.instance.playerUID = ObjectManager.instance.pcObjectList[_characterKey[index]].nPID;
            ObjectManager.instance.playerData = ObjectManager.instance.pcObjectList[_characterKey[index]];
            selectCharName.text = ObjectManager.instance.pcObjectList[_characterKey[index]].szName;
            startBtn.isEnabled = true;
            
            SetSelectCharacterInfo();
            CreateCharacter(ObjectManager.instance.pcObjectList[_characterKey[index]]);
        }
        else
        {
			// For an empty slot, every tween under every class button is stopped and rewound so
			// the create01 animations replay from their start.
			for (int i = 0; i < CharButtonList.Length; i++)
			{
				UITweener[] tweens = CharButtonList[i].GetComponentsInChildren<UITweener>();
				for (int j = 0; j < tweens.Length; j++)
				{
					tweens[j].enabled = false;
					tweens[j].ResetToBeginning();
				}
			}
			goCharacter_Create01.GetComponent<UIPanel>().Refresh();	// 이거 호출해야 다음께 적용됨.
			
            _isStart = false;
            SetCreatePop(true);
        }

    }
	
	/// <summary>
	/// Fills the illustration, name icon, stat graph and description for class numbers 0 to 4; any
	/// other value leaves the previous content.
	/// </summary>
	void _ShowClassInfo(int Class)
	{
		switch (Class)
		{
			
			case 0:
			{
				spr_class_illust.spriteName = "character_01";
				spr_class_name.spriteName = 	"cha_01_icon";
				spr_class_name.MakePixelPerfect();
				sprite_class_graph.spriteName = "graph_cha_01";
				label_class_desc.text = 		"차원악마, 엑자일러를 코어로 제작된 갑주를 입은 성기사 엑실리스는 대검과 엑자일러의 광기를 이용해 묵직한 전투를 펼칩니다.";
				break;
			}
			
			case 1:
			{
				spr_class_illust.spriteName = "character_02";
				spr_class_name.spriteName = 	"cha_02_icon";
				spr_class_name.MakePixelPerfect();
				sprite_class_graph.spriteName =	"graph_cha_02";
				label_class_desc.text = 		"DSS의 현장 집행관으로 파견된 엘리트, 랜서는 스태프를 이용한 창술과 코드마법을 통해 아군을 지원하는 전투를 펼칩니다.";
				break;
			}
			
			case 2:
			{
				spr_class_illust.spriteName = "character_03";
				spr_class_name.spriteName = 	"cha_03_icon";
				spr_class_name.MakePixelPerfect();
				sprite_class_graph.spriteName = "graph_cha_03";
				label_class_desc.text = 		"바이스의 검사인 엣지워커는 인격이 있는 검, 화령을 이용하여 수많은 차원검을 복제해 다채롭고 화려한 전투를 펼칩니다.";
				break;
			}
			
			case 3:		// 예비1
			{
				spr_class_illust.spriteName = 	"character_04";
				spr_class_name.spriteName = 	"cha_04_icon";
				spr_class_name.MakePixelPerfect();
				sprite_class_graph.spriteName = "graph_cha_04";
				label_class_desc.text = 		"미스틱이다";
				break;
			}
			
			case 4:		// 예비2
			{
				spr_class_illust.spriteName = 	"character_05";
				spr_class_name.spriteName = 	"cha_05_icon";
				spr_class_name.MakePixelPerfect();
				sprite_class_graph.spriteName = "graph_cha_05";
				label_class_desc.text = 		"거너";
				break;
			}				
		}	
	}

    void RecvLoadingDoneHighPlayer(PlayerData data)
    {
        // Reacts only when the loaded data is the create preview player, setting its animator's
        // combat float and playing the "select" state.
        if (_createPlayer == data)
        {
            Animator anim = _createPlayer.gameObject.GetComponentInChildren<Animator>();
            anim.SetFloat("IsCombatArea", 1.0f);
            anim.Play("select");                
        }    
    }

    /// <summary>
    /// Replaces the select-page model with one built from the first character row that matches both
    /// class and race. If no row matches, path stays empty when it reaches MakeGameObject.
    /// </summary>
    private void CreateCharacter(PlayerData pData)
    {
        if (_selectCharObj != null)
        {
            Destroy(_selectCharObj);
        }
        _selectPlayer = pData;		
		string path = string.Empty;
      
        XML_Char_Table tChar = (XML_Char_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Char_Table>();
        for (int i = 0; i < tChar.character.Count; i++)
        {            
            if (tChar.character[i].class_type == pData.charType.byClass && tChar.character[i].race == pData.charType.byRace)
            {
                path = tChar.character[i].path;
                break;
            }
        }

        // The model is parented and given a zero local transform, so it sits exactly on
        // characterSelectPos.
        pData.MakeGameObject(path);
        pData.gameObject.transform.parent = characterSelectPos;
        pData.gameObject.transform.localPosition = Vector3.zero;
        pData.gameObject.transform.localRotation = Quaternion.identity;
        pData.gameObject.transform.localScale = Vector3.one;
        _selectCharObj = pData.gameObject;
        _headLookTime = _headLookDelayTime;
    }   

    /// <summary>
    /// Rebuilds the create preview for class num. Unlike CreateCharacter, it matches rows by class
    /// only with no break, so the last matching row wins. Classes 0 to 2 get one fixed starter item
    /// in activeItemList.
    /// </summary>
    private void SetCreateCharacter(int num)
    {
        if (_createPlayer != null && _createPlayer.gameObject != null)
        {
            Destroy(_createPlayer.gameObject);
        }
        for (int i = 0; i < charLight.Length; i++)
        {
            if (charLight[i] != null)
            {
                charLight[i].SetActive(false);
            }
        }

        // num must be below charLight's length of 5.
        charLight[num].SetActive(true);

        _createPlayer = new PlayerData();
        string path = string.Empty;

        XML_Char_Table tChar = (XML_Char_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Char_Table>();
        for (int i = 0; i < tChar.character.Count; i++)
        {
            if (num == tChar.character[i].class_type)
            {
                path = tChar.character[i].path;
            }
        }
        
        if (num == 0) // exelisse.
        {
            ItemData item = new ItemData();
            item.index = 18;
            item.inventory = 0;
            _createPlayer.activeItemList.Add(item);
        }
        else if (num == 1) // duelist.
        {
            ItemData item = new ItemData();
            item.index = 42;
            item.inventory = 0;
            _createPlayer.activeItemList.Add(item);
        }
		else if (num == 2) // eder.
        {
            ItemData item = new ItemData();
            item.index = 30;
            item.inventory = 0;
            _createPlayer.activeItemList.Add(item);
        }

        _createPlayer.MakeGameObject(path);
        _createPlayer.gameObject.transform.parent = characterCreatePos;
        _createPlayer.gameObject.transform.localPosition = Vector3.zero;
        _createPlayer.gameObject.transform.localRotation = Quaternion.identity;
        _createPlayer.gameObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Rebuilds the class tree model for _classTreeSelectClass with a fixed item set. An inventory
    /// value of 0 marks the equipped item, which is also added to activeItemList. The itemList keys
    /// are fixed per class and must be unique within the dictionary.
    /// </summary>
    private void SetClassTreeCreateCharacter()
    {
        if (_classTreePlayer != null && _classTreePlayer.gameObject != null)
        {
            Destroy(_classTreePlayer.gameObject);
        }
        _classTreePlayer = new PlayerData();
        string path = string.Empty;
        XML_Char_Table tChar = (XML_Char_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Char_Table>();
        for (int i = 0; i < tChar.character.Count; i++)
        {
            if (_classTreeSelectClass == tChar.character[i].class_type)
            {
                path = tChar.character[i].path;
            }
        }
        
        //Exel
        if (_classTreeSelectClass == 0)
        {
            ItemData item = new ItemData();
            item.index = 101;
            item.inventory = 0;
            _classTreePlayer.itemList.Add(1, item);
            _classTreePlayer.activeItemList.Add(item);

            item = new ItemData();
            item.index = 201;
            item.inventory = 1;
            _classTreePlayer.itemList.Add(2, item);

            item = new ItemData();
            item.index = 301;
            item.inventory = 1;
            _classTreePlayer.itemList.Add(3, item);

            item = new ItemData();
            item.index = 1042;
            item.inventory = 0;
            _classTreePlayer.activeItemList.Add(item);
        }
        else if (_classTreeSelectClass == 1)
        {
            ItemData item = new ItemData();
            item.index = 401;
            item.inventory = 0;
            _classTreePlayer.itemList.Add(12, item);
            _classTreePlayer.activeItemList.Add(item);
                       

            item = new ItemData();
            item.index = 2002;
            item.inventory = 0;
            _classTreePlayer.activeItemList.Add(item);
        }
        //Eder
        else if (_classTreeSelectClass == 2)
        {
            ItemData item = new ItemData();
            item.index = 601;
            item.inventory = 0;
            _classTreePlayer.itemList.Add(23, item);
            _classTreePlayer.activeItemList.Add(item);
        }

        _classTreePlayer.MakeGameObject(path);
        _classTreePlayer.gameObject.transform.parent = classTreePos;
        _classTreePlayer.gameObject.transform.localPosition = Vector3.zero;
        _classTreePlayer.gameObject.transform.localRotation = Quaternion.identity;
        _classTreePlayer.gameObject.transform.localScale = Vector3.one;


        // These must run after MakeGameObject, since both reach into the new model: the weapon
        // rows read its itemList and SetSkillStatus reaches its HeadLookController.
        SetClassTreeWeaphon();
        SetSkillStatus(false);

        for (int i = 0; i < treeClassSelectObj.Length; i++)
        {
            if (i == _classTreeSelectClass)
            {
                treeClassSelectObj[i].SetActive(true);
            }
            else
            {
                treeClassSelectObj[i].SetActive(false);
            }
        }

        // Throws if the model has no HeadLookController, since the result is used without a check.
        HeadLookController hlcClassTree = _classTreePlayer.gameObject.GetComponentInChildren<HeadLookController>();
        hlcClassTree.enabled = false;

        _headLookTime = _headLookDelayTime;
    }



    /// <summary>
    /// Makes one UIClassTreeItem row per item with maintype 0, stacked 130 units apart, so the
    /// third row sits at y -260. The row whose inventory is 0 is highlighted and recorded as the
    /// selected weapon.
    /// </summary>
    public void SetClassTreeWeaphon()
    {

        for (int i = 0; i < _classItemList.Count; i++)
        {
            Destroy(_classItemList[i].gameObject);
        }
        _classItemList.Clear();
        int itemNum = 0;
        foreach (KeyValuePair<long, ItemData> data in _classTreePlayer.itemList)
        {
            if ((int)data.Value.maintype == 0)
            {
                GameObject newItem = Instantiate((GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIClassTreeItem"), Vector3.zero, Quaternion.identity);
                newItem.transform.parent = classTreeItemPos;
                newItem.transform.localPosition = new Vector3(0, itemNum * -130, 0);
                newItem.transform.localRotation = Quaternion.identity;
                newItem.transform.localScale = Vector3.one;
                UIClassTreeItem classItem = newItem.GetComponent<UIClassTreeItem>();
                classItem.SetItem(data.Value.index);
                classItem.SetSelect(data.Value.inventory == 0);
                if (data.Value.inventory == 0)
                {
                    _classTreeSelectWeaphon = data.Value.index;
                }
                itemNum++;
                _classItemList.Add(classItem);
            }
        }
    }
	
	/// <summary>
	/// An empty string leaves both the button state and the stored name unchanged.
	/// </summary>
	public void OnChangeName(string chName)
	{
		if (chName.Length > 0)
		{			
			createBtn.isEnabled = true;
			_createCharName = chName;
			AccountManager.instance.createNickName = _createCharName;
		}
	}

    /// <summary>
    /// Names under 3 characters get a system message, so "ab" is rejected. The request uses the
    /// nickname stored by OnChangeName and the class byte stored by C_SelectedClass.
    /// </summary>
    public void ClickCreate()
    {
        SoundManager.instance.RunSound(1);
		if (AccountManager.instance.createNickName.Length < 3)
		{
			UIMessageBox.Open(CommonUtil.GetSystemStr(20008), instance.UIRootCamera);
			return;
		}
        StarGateManager.instance.SendNewChar();
    }

    /// <summary>
    /// Button name 0, 1 or 2 picks a preview animation. Only 0 also drives the weapon animators of
    /// equipped items, and for choice 2 a class other than 0 or 2 plays nothing.
    /// </summary>
    public void ClickMotion(GameObject obj)
    {
        int index = int.Parse(obj.name);

        Animator anim = _createPlayer.gameObject.GetComponentInChildren<Animator>();
        switch (index)
        {
            case 0:
                anim.CrossFade("Skill1", 0);

                foreach (KeyValuePair<long, ItemData> data in _createPlayer.itemList)
                {
                    if (data.Value.inventory == 0)
                    {
                        if (data.Value._weaponGameObject1 != null)
                        {                           

                            Animator weaponAnimL = data.Value._weaponGameObject1.GetComponentInChildren<Animator>();
                            if (weaponAnimL != null)
                            {
                                weaponAnimL.CrossFade("Skill1", 0);
                            }
                        }
                        if (data.Value._weaponGameObject2 != null)
                        {                           
                            Animator weaponAnimR = data.Value._weaponGameObject2.GetComponentInChildren<Animator>();
                            if (weaponAnimR != null)
                            {
                                weaponAnimR.CrossFade("Skill1", 0);
                            }
                        }
                    }
                }

                break;
            case 1:
                anim.CrossFade("Skill2", 0);
                break;
            case 2:
                if (_selectClass == 0)
                {
                    anim.CrossFade("social_Rush", 0);
                }
                else if (_selectClass == 2)
                {								
					// Class 2 hides its weapons before the cheer animation.
					ShowCreateCharacterWeapon (false);
					anim.CrossFade("social_Cheear", 0);
                }
                break;
        }
    }

	public void ShowCreateCharacterWeapon (bool isShow)
	{
		// Only equipped items, those with inventory 0, are toggled; either weapon object may be
		// missing.
		foreach (KeyValuePair<long, ItemData> data in _createPlayer.itemList)
		{
			if (data.Value.inventory == 0)
			{
				if (data.Value._weaponGameObject1 != null)
				{						
					data.Value._weaponGameObject1.SetActive(isShow);
				}
				if (data.Value._weaponGameObject2 != null)
				{						
					data.Value._weaponGameObject2.SetActive(isShow);
				}
			}
		}
	}

    /// <summary>
    /// Same page switch as SetCreatePop(false), plus the click sound.
    /// </summary>
    public void ClickCancel()
    {
        SoundManager.instance.RunSound(1);
        goCharacter_Create01.SetActive(false);
        goCharacter_Create02.SetActive(false);
        goCharacter_Select.SetActive(true);
    }
    public void ClickCharacterDelete()
    {
        SoundManager.instance.RunSound(1);
        deletePopup.SetActive(true);
    }    

    /// <summary>
    /// Ignores a click on the already equipped weapon. Otherwise it swaps the equipped weapon on
    /// the class tree model, refreshes the row highlights and snaps the camera back to the tree
    /// view.
    /// </summary>
    public void ClickTreeWeaphon(int index)
    {
        SoundManager.instance.RunSound(1);
        if (_classTreeSelectWeaphon != index)
        {
            for (int i = 0; i < _classTreePlayer.activeItemList.Count; i++)
            {
                if ((int)_classTreePlayer.activeItemList[i].maintype == 0)
                {
                    // Removes the first weapon entry only; the break also keeps the loop from
                    // skipping elements after RemoveAt.
                    _classTreePlayer.activeItemList.RemoveAt(i);
                    break;
                }
            }
            foreach (KeyValuePair<long, ItemData> data in _classTreePlayer.itemList)
            {
                if ((int)data.Value.maintype == 0)
                {
                    if (data.Value.index == index)
                    {
                        data.Value.inventory = 0;
                        _classTreePlayer.activeItemList.Add(data.Value);
                        // The chosen item is marked equipped and added to the active list before
                        // EquipItem receives that list.
                        data.Value.EquipItem(_classTreePlayer.gameObject, _classTreePlayer.activeItemList, false);
                    }
                    else if (data.Value.inventory == 0)
                    {
                        // The weapon that was equipped before is marked unequipped.
                        data.Value.inventory = 1;
                    }
                }
            }
            for (int i = 0; i < _classItemList.Count; i++)
            {
                if (_classItemList[i].index == index)
                {
                    _classItemList[i].SetSelect(true);
                }
                else
                {
                    _classItemList[i].SetSelect(false);
                }
            }

            _classTreeSelectWeaphon = index;
            SetSkillStatus(false);
            HeadLookController hlcClassTree = _classTreePlayer.gameObject.GetComponentInChildren<HeadLookController>();
            hlcClassTree.enabled = false;

			_headLookTime = _headLookDelayTime;
        }
    }

    /// <summary>
    /// Reparents the camera to the skill or tree anchor and zeroes its local transform so it snaps
    /// onto that anchor. Head look is off in both modes, and the skill view also turns the model to
    /// face forward.
    /// </summary>
    private void SetSkillStatus(bool isSkill)
    {
        _isClassTreeSkill = isSkill;
        if (isSkill)
        {
            classTreeCamera.parent = classTreeSkillCameraPos;
            _classTreePlayer.gameObject.GetComponentInChildren<HeadLookController>().enabled = false;
            _classTreePlayer.gameObject.transform.localRotation = Quaternion.identity;
        }
        else
        {
            classTreeCamera.parent = classTreeCameraPos;
            _classTreePlayer.gameObject.GetComponentInChildren<HeadLookController>().enabled = false;
        }
        classTreeCamera.localPosition = Vector3.zero;
        classTreeCamera.localRotation = Quaternion.identity;
        treePage.SetActive(!isSkill);
        skillInfoPage.SetActive(isSkill);
    }
    public void ClickDeleteOK()
    {
        SoundManager.instance.RunSound(1);
        // Deletes whichever character ObjectManager.playerUID names, which is the one last
        // selected.
        StarGateManager.instance.SendDeleteChar(ObjectManager.instance.playerUID);
        deletePopup.SetActive(false);
    }	

    public void ClickDeleteNo()
    {
        SoundManager.instance.RunSound(1);
        deletePopup.SetActive(false);
    }
}

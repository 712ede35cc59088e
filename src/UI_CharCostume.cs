/*
 * Runs the character customisation page shown after a class is picked: it shows that class's
 * model, lets toggles swap its face and hair meshes and tint its hair, and checks and submits a
 * nickname. OnEnable reads the class index from the create page of UI_CharSelectScene and resets
 * the camera, the models and the toggles; Start first gathers the toggles into three lists by
 * group. The face and hair handlers rebind a spare skinned mesh onto the bones of the active model
 * and store their indices in _faceType, _hairType and _hairColor. createNewCharacter packs those
 * three into one byte before StarGateManager sends the new character. SelectCharObj, below, wraps
 * one character object with its particle effects.
 */
using UnityEngine;
using UnityEngine.Playables;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Globalization;
using SelsaLia;

public class UI_CharCostume : UI_CharPage
{

    /// <summary>
    /// Zero-based indices of the current face, hair style and hair colour, each set from a toggle
    /// name minus one; createNewCharacter packs them into byShape.
    /// </summary>
    public int _faceType;
    public int _hairType;
    public int _hairColor;

    /// <summary>
    /// Models indexed by _charType; OnEnable activates only the one at that index, and the change
    /// handlers parent meshes under it and search its bones.
    /// </summary>
    public GameObject[] arrChar;

    /// <summary>
    /// Face mesh options per class, indexed by face toggle number minus one; ChangeFace picks the
    /// array for _charType 0 to 3.
    /// </summary>
    public SkinnedMeshRenderer[] arrExilessFace;
    public SkinnedMeshRenderer[] arrLancerFace;
    public SkinnedMeshRenderer[] arrEdgewalkerFace;
    public SkinnedMeshRenderer[] arrGunnerFace;

    /// <summary>
    /// Hair mesh options per class, indexed by hair toggle number minus one; ChangeHair picks the
    /// array for _charType 0 to 3.
    /// </summary>
    public SkinnedMeshRenderer[] arrExilessHair;
    public SkinnedMeshRenderer[] arrLancerHair;
    public SkinnedMeshRenderer[] arrEdgewalkerHair;
    public SkinnedMeshRenderer[] arrGunnerHair;

    /// <summary>
    /// Face mesh currently shown for each class, or null before the first pick; ChangeFace hides it
    /// before switching to the new one.
    /// </summary>
    public SkinnedMeshRenderer exilessFace;
    public SkinnedMeshRenderer lancerFace;
    public SkinnedMeshRenderer edgewalkerFace;
    public SkinnedMeshRenderer gunnerFace;

    /// <summary>
    /// Hair mesh currently shown for each class, or null before the first pick; ChangeHair hides it
    /// before switching.
    /// </summary>
    public SkinnedMeshRenderer exilessHair;
    public SkinnedMeshRenderer lancerHair;
    public SkinnedMeshRenderer edgewalkerHair;
    public SkinnedMeshRenderer gunnerHair;

    public GameObject nickNameWindow;
    public GameObject msgWindow;
    public UILabel msgText;

    /// <summary>
    /// Class index of the model on show; -1 means none, so createNewCharacter sends nothing and
    /// ChangeFace and ChangeHair match no branch.
    /// </summary>
    int _charType = -1;
    string _nickName;

    /// <summary>
    /// Camera pose captured in Awake so that OnEnable can put the camera back each time the page
    /// opens.
    /// </summary>
    Vector3 orginPos;
    Quaternion orginRotation;

    List<UIToggle> _faceToggleList = new List<UIToggle>();
    List<UIToggle> _hairToggleList = new List<UIToggle>();
    List<UIToggle> _hairColorToggleList = new List<UIToggle>();

    void Awake()
    {
        // Recorded once, before any OnEnable moves the camera, so the stored pose is the scene's
        // starting one.
        orginPos = cameraRoot.transform.localPosition;
        orginRotation = cameraRoot.transform.localRotation;
    }

    void Start()
    {
        // Unity calls OnEnable before Start on the first activation, while these lists are still
        // empty, so the first-option reset below is what selects the defaults on the first
        // opening; later openings rely on OnEnable.
        _faceToggleList.Clear();
        _hairToggleList.Clear();
        _hairColorToggleList.Clear();

        // Sorts the registered toggles by group: group 11 goes to the face list, 12 to the hair
        // list and 13 to the hair colour list; null entries and other groups are skipped.
        for (int i = 0; i < UIToggle.list.size; i++) {
            UIToggle toggle = UIToggle.list [i];
            if (toggle != null) {
                if (toggle.group == 11) {
                    _faceToggleList.Add(toggle);
                }
                else if (toggle.group == 12) {
                    _hairToggleList.Add(toggle);
                }
                else if (toggle.group == 13) {
                    _hairColorToggleList.Add(toggle);
                }
            }
        }

        // Every toggle is cleared first, then the one named "01" is switched on, so the first
        // option, index 0 after the handlers subtract one, ends up selected.
        for (int i = 0; i < _faceToggleList.Count; i++)
            _faceToggleList [i].Set(false);
        for (int i = 0; i < _faceToggleList.Count; i++) {
            if (_faceToggleList [i].name == "01") {
                _faceToggleList [i].Set (true);
            } else {
                _faceToggleList [i].Set (false);
            }
        }

        for (int i = 0; i < _hairToggleList.Count; i++)
            _hairToggleList [i].Set(false);
        for (int i = 0; i < _hairToggleList.Count; i++) {
            if (_hairToggleList [i].name == "01") {
                _hairToggleList [i].Set (true);
            } else {
                _hairToggleList [i].Set (false);
            }
        }

        for (int i = 0; i < _hairColorToggleList.Count; i++)
            _hairColorToggleList [i].Set(false);

        for (int i = 0; i < _hairColorToggleList.Count; i++) {
            if (_hairColorToggleList [i].name == "01") {
                _hairColorToggleList [i].Set (true);
            } else {
                _hairColorToggleList [i].Set (false);
            }
        }

    }

    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Stores the input's text on AccountManager as the typed nickname; createNewCharacter reads it
    /// from there, not from the input box.
    /// </summary>
    public void ChangeNickName(UIInput input){
        AccountManager.instance.createNickName = input.value;
    }

    /// <summary>
    /// Clears the input, its label and the stored nickname so a reopened window starts empty, then
    /// shows the window.
    /// </summary>
    public void openNickNameWindow(){
       
        inputBox.value = string.Empty;

        inputBox.GetComponentInChildren<UILabel> ().text = string.Empty;

        AccountManager.instance.createNickName = string.Empty;

        nickNameWindow.SetActive(true);


        // Enabling the tween and resetting it to the beginning replays the pop-in scale animation
        // on every opening.
        nickNameWindow.GetComponentInChildren<TweenScale> ().enabled = true;
        nickNameWindow.GetComponentInChildren<TweenScale> ().ResetToBeginning ();

    }

    public void closeNickNameWindow(){
        nickNameWindow.SetActive(false);
    }





    /// <summary>
    /// Returns true if txt holds any one of the listed symbols; the pattern is a single character
    /// class, so one match anywhere is enough, and an empty string gives false.
    /// </summary>
    public bool CheckingSpecialText(string txt) {
        var pattern = @"[~!@\#$%^&*\()\=+|\\/:;?""<>']";
        var reg = new Regex(pattern);
        return reg.IsMatch(txt);

    }

    /// <summary>
    /// Returns true as soon as any character lies in one of the listed CJK ranges; an empty string
    /// gives false.
    /// </summary>
    private bool IsHanja(string text)
    {
        char[] _char = text.ToCharArray();

        foreach (char character in _char)
        {
        
            int c = character;

            if (c >= 0x3200 & c <= 0x4DBF) // CJK 호환.....
                return true;
            if (c >= 0x4E00 & c <= 0xA01F) // CJK 통합 한자
                return true;
            if (c >= 0x20000 & c <= 0x2A6DF) // CJK 통합 한자 확장 B
                return true;
            if (c >= 0x2F800 & c <= 0x2FA1F) // CJK 호환 한자 보충
                return true;
            if (c >= 0xF900 & c <= 0xFAFF) // CJK 호환 한자
                return true;
            if (c >= 0x2E80 & c <= 0x2EFF) // CJK 부수 보충
                return true;
            if (c >= 0x2F00 & c <= 0x2FDF) // 강희자전 부수
                return true;
        }

        	return false;
    }


    /// <summary>
    /// Returns true only if every character is an ASCII letter a-z or A-Z; an empty string gives
    /// true because the loop never runs. Example: "Abcd" is true, "Ab1" is false.
    /// </summary>
    private bool IsEnglish(string text){
        char[] _char = text.ToCharArray();

        foreach (char character in _char)
        {

            int c = character;

            if (c >= 'a' & c <= 'z') // 영어 소문자
                continue;
            if (c >= 'A' & c <= 'Z') // 영어 대문자
                continue;
            return false;
        }

        return true;
    }


    /// <summary>
    /// Returns true only if every character lies between '가' (U+AC00) and U+D7AF inclusive; a digit
    /// or Latin letter makes it false, and an empty string gives true.
    /// </summary>
    private bool IsHangle(string text)
    {
        char[] _char = text.ToCharArray();

        foreach (char character in _char)
        {

            if (character < '가' || character > '\uD7AF')
                return false;

        }

        return true;
    }


    /// <summary>
    /// Checks the nickname held on AccountManager in a fixed order, then submits the new character.
    /// Each failure shows the message window and returns; the checks up to the word filter also
    /// hide the nickname window. The order is: no space, every character a digit or letter with any
    /// other-letter in the Hangul range, no CJK characters, a word allowed by BWFManager, a
    /// script-based minimum length, and at most 10 characters.
    /// </summary>
    public void createNewCharacter(){

        // A null nickname returns silently, with no message.
        if (AccountManager.instance.createNickName == null) return;

        if (AccountManager.instance.createNickName.Contains (" ")) {
            nickNameWindow.SetActive(false);
            OpenMsgWindow ("사용할 수 없는 닉네임입니다.");
            return;
        }

        char[] arrC = AccountManager.instance.createNickName.ToCharArray(); 

        // Anything that is not a decimal digit, a lower or upper case letter or an other-letter,
        // such as punctuation or symbols, fails here. Characters of category OtherLetter pass the
        // first test and are then held to the Hangul range.
        for(int i=0;i < arrC.Length;i++)
        {

            UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(arrC[i]);

            if(category != UnicodeCategory.DecimalDigitNumber && category != UnicodeCategory.LowercaseLetter && category !=UnicodeCategory.UppercaseLetter && category != UnicodeCategory.OtherLetter)
            {
                nickNameWindow.SetActive(false);
                OpenMsgWindow ("한글, 영문, 숫자만 입력 가능합니다.");
                return;
            }

            if(category == UnicodeCategory.OtherLetter) {

                if(arrC[i] < '가' || arrC[i] > '\uD7AF') {

                    nickNameWindow.SetActive(false);
                    OpenMsgWindow ("사용할 수 없는 닉네임입니다.");
                    return;
                }
            }
        }

        // Rejects any character in the CJK ranges of IsHanja, with the same message as the
        // character check.
        if (IsHanja (AccountManager.instance.createNickName)) {
            nickNameWindow.SetActive(false);
            OpenMsgWindow ("한글, 영문, 숫자만 입력 가능합니다.");           
            return;
        }


        // BWFManager.IsUseWord decides whether the whole name is allowed; false rejects it.
        if(MonoSingleton<BWFManager>.instance.IsUseWord(AccountManager.instance.createNickName) == false){
            nickNameWindow.SetActive(false);
            OpenMsgWindow("사용할 수 없는 단어입니다.");
            return;

        }

        // The minimum depends on script: an all-ASCII-letter name needs 4 characters, an
        // all-Hangul name 3. Mixed names and names with digits match neither branch and get no
        // minimum. Example: "abc" fails, "가나다" passes, "ab1" skips both. These length messages
        // leave the nickname window open.
        if (IsEnglish (AccountManager.instance.createNickName)) {
            if (AccountManager.instance.createNickName.Length < 4) {
                OpenMsgWindow ("캐릭터 명은 한글3자 영문4자 이상 입력해야 합니다.");
                return;
            }
        } else if (IsHangle (AccountManager.instance.createNickName)) {
            if (AccountManager.instance.createNickName.Length < 3) {
                OpenMsgWindow ("캐릭터 명은 한글3자 영문4자 이상 입력해야 합니다.");
                return;
            }
        }

        // Length counts UTF-16 chars; a Hangul syllable is one char, so ten syllables pass and
        // eleven fail.
        if (AccountManager.instance.createNickName.Length > 10) {
            OpenMsgWindow("10자를 넘어가는 아이디는 사용할 수 없습니다.");
            return;
        }

        // Nothing is sent while no class is on show. byShape holds hair colour from bit 4 up, face
        // in bits 2-3 and hair style in bits 0-1, so the fields stay apart only while face and
        // hair style are 0 to 3. Example: colour 1, face 2, hair 1 gives 16 + 8 + 1 = 25.
        if (_charType != -1) {
            AccountManager.instance.createCharType.byClass = (byte)_charType;          
            int extraType = _hairColor << 4;
            extraType += _faceType << 2; //얼굴
            extraType += _hairType;      //헤어
            AccountManager.instance.createCharType.byShape = (byte)extraType;

            // The request goes out after class and shape have been written to
            // AccountManager.createCharType.
            StarGateManager.instance.SendNewChar();
		}
    }

    /// <summary>
    /// Runs each time the page is shown: it restores the camera pose from Awake, shows the
    /// character root, reads the chosen class, shows its model and resets the three toggle groups
    /// to "01".
    /// </summary>
    void OnEnable()
    {

        cameraRoot.transform.localPosition = orginPos;
        cameraRoot.transform.localRotation = orginRotation;

        charPos.gameObject.SetActive(true);
        // Set to -1 first, so that without a select scene or create page no model is shown and
        // createNewCharacter sends nothing.
        _charType = -1;
        if (UI_CharSelectScene.instance != null && UI_CharSelectScene.instance.getCreatePage () != null) {

            _charType = UI_CharSelectScene.instance.getCreatePage ().selectCharType;

        }
        // Every model's rotation is reset; only the model at _charType is activated and becomes
        // the camera's look target. With -1 all models are hidden and cameraLook keeps its
        // previous value.
        for (int i = 0; i < arrChar.Length; i++) {
            arrChar[i].transform.localRotation = Quaternion.identity;
            if (i == _charType) {
                arrChar [i].SetActive (true);
                cameraLook = arrChar[i].transform;
            } else {
                arrChar [i].SetActive (false);
            }
        }
     
        nickNameWindow.SetActive(false);

        for(int i = 0 ; i < _faceToggleList.Count; i++)
            _faceToggleList[i].Set(false);
        for(int i = 0 ; i < _faceToggleList.Count; i++)
        {
            if(_faceToggleList[i].name == "01")
            {
                _faceToggleList[i].Set(true);
            }
            else
            {
                _faceToggleList[i].Set(false);
            }
        }

        for(int i = 0 ; i < _hairToggleList.Count; i++)
            _hairToggleList[i].Set(false);
        for(int i = 0 ; i < _hairToggleList.Count; i++)
        {
            if(_hairToggleList[i].name == "01")
            {
                _hairToggleList[i].Set(true);
            }
            else
            {
                _hairToggleList[i].Set(false);
            }
        }

        for(int i = 0 ; i < _hairColorToggleList.Count; i++)
            _hairColorToggleList[i].Set(false);

        for(int i = 0 ; i < _hairColorToggleList.Count; i++)
        {
            if(_hairColorToggleList[i].name == "01")
            {
                _hairColorToggleList[i].Set(true);
            }
            else
            {
                _hairColorToggleList[i].Set(false);
            }
        }
    }
    /// <summary>
    /// Hides the character root when the page goes away; the null check lets this run while charPos
    /// is unset.
    /// </summary>
    void OnDisable()
    {
        if (charPos != null) {
            charPos.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Depth-first search that checks thisObj itself first, then each child in order, returning the
    /// first transform named name, or null. With duplicate names, the first one in that order wins.
    /// </summary>
    public static Transform FindChildByName(string name, Transform thisObj)
    {
        if (thisObj.name == name)
        {
            return thisObj.transform;
        }
        Transform result = null;
        for (int i = 0; i < thisObj.childCount; i++)
        {
            result = FindChildByName(name, thisObj.GetChild(i));
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }
    /// <summary>
    /// When the toggle turns on, takes the face index from its name ("02" gives 1), hides the
    /// class's current face and moves the chosen mesh onto the active model; switching a toggle off
    /// does nothing. Only _charType 0 to 3 are handled, and the four branches differ only in which
    /// array and field they use.
    /// </summary>
    public void ChangeFace(UIToggle toggle){

        if (toggle.value) {

            if (_charType == 0) {
                int i = int.Parse (toggle.name) - 1;

                _faceType = i;


                if (exilessFace != null) {

                    exilessFace.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                exilessFace = arrExilessFace [i];

                // The mesh's bones still point at the skeleton it came with; each is replaced by
                // the same-named transform under the active model so the face follows that model's
                // animation. A name that is not found leaves a null entry.
                Transform[] exilessFaceArr = new Transform[exilessFace.bones.Length];

                for (int b = 0; b < exilessFace.bones.Length; b++) {

                    var boneName = exilessFace.bones [b].name;

                    exilessFaceArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                // The root bone is remapped by name the same way; if it is not found, this is
                // logged and the root bone becomes null.
                if (exilessFace.rootBone != null) {

                    Transform _newRootBone = FindChildByName (exilessFace.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    exilessFace.rootBone = _newRootBone;
                }

                exilessFace.bones = exilessFaceArr;

                // Bounds are recomputed on the shared mesh, which affects every renderer using
                // that mesh.
                exilessFace.sharedMesh.RecalculateBounds ();

                // Parenting under the model with zero offset, identity rotation and unit scale
                // lines the mesh up with the model before it is shown.
                exilessFace.transform.parent = _newSkin;
                exilessFace.transform.localPosition = Vector3.zero;
                exilessFace.transform.localRotation = Quaternion.identity;
                exilessFace.transform.localScale = Vector3.one;

                exilessFace.gameObject.SetActive (true);

            } else if (_charType == 1) {

                int i = int.Parse (toggle.name) - 1;

                _faceType = i;


                if (lancerFace != null) {

                    lancerFace.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                lancerFace = arrLancerFace [i];

                Transform[] lancerFaceArr = new Transform[lancerFace.bones.Length];

                for (int b = 0; b < lancerFace.bones.Length; b++) {

                    var boneName = lancerFace.bones [b].name;

                    lancerFaceArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                if (lancerFace.rootBone != null) {

                    Transform _newRootBone = FindChildByName (lancerFace.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    lancerFace.rootBone = _newRootBone;
                }

                lancerFace.bones = lancerFaceArr;

                lancerFace.sharedMesh.RecalculateBounds ();

                lancerFace.transform.parent = _newSkin;
                lancerFace.transform.localPosition = Vector3.zero;
                lancerFace.transform.localRotation = Quaternion.identity;
                lancerFace.transform.localScale = Vector3.one;

                lancerFace.gameObject.SetActive (true);

            } else if (_charType == 2) {

                int i = int.Parse (toggle.name) - 1;

                _faceType = i;


                if (edgewalkerFace != null) {

                    edgewalkerFace.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                edgewalkerFace = arrEdgewalkerFace [i];

                Transform[] edgewalkerFaceArr = new Transform[edgewalkerFace.bones.Length];

                for (int b = 0; b < edgewalkerFace.bones.Length; b++) {

                    var boneName = edgewalkerFace.bones [b].name;

                    edgewalkerFaceArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                if (edgewalkerFace.rootBone != null) {

                    Transform _newRootBone = FindChildByName (edgewalkerFace.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    edgewalkerFace.rootBone = _newRootBone;
                }

                edgewalkerFace.bones = edgewalkerFaceArr;

                edgewalkerFace.sharedMesh.RecalculateBounds ();

                edgewalkerFace.transform.parent = _newSkin;
                edgewalkerFace.transform.localPosition = Vector3.zero;
                edgewalkerFace.transform.localRotation = Quaternion.identity;
                edgewalkerFace.transform.localScale = Vector3.one;

                edgewalkerFace.gameObject.SetActive (true);

            } else if (_charType == 3) {

                int i = int.Parse (toggle.name) - 1;

                _faceType = i;


                if (gunnerFace != null) {

                    gunnerFace.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                gunnerFace = arrGunnerFace [i];

                Transform[] gunnerFaceArr = new Transform[gunnerFace.bones.Length];

                for (int b = 0; b < gunnerFace.bones.Length; b++) {

                    var boneName = gunnerFace.bones [b].name;

                    gunnerFaceArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                if (gunnerFace.rootBone != null) {

                    Transform _newRootBone = FindChildByName (gunnerFace.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    gunnerFace.rootBone = _newRootBone;
                }

                gunnerFace.bones = gunnerFaceArr;

                gunnerFace.sharedMesh.RecalculateBounds ();

                gunnerFace.transform.parent = _newSkin;
                gunnerFace.transform.localPosition = Vector3.zero;
                gunnerFace.transform.localRotation = Quaternion.identity;
                gunnerFace.transform.localScale = Vector3.one;

                gunnerFace.gameObject.SetActive (true);

            }
        }
    }
    /// <summary>
    /// When the toggle turns on, sets _hairColor from its name minus one and tints every skinned
    /// mesh under the active model whose name contains "_hair_", ignoring case. The colour comes
    /// from CommonUtil.getHairColor for the current class and hair style; using .material gives
    /// each renderer its own material instance, so the shared asset is left unchanged.
    /// </summary>
    public void ChangeHairColor(UIToggle toggle){

        if (toggle.value) {

            _hairColor = int.Parse (toggle.name) - 1;

            Transform _newSkin = arrChar [_charType].transform;

            SkinnedMeshRenderer[] subObj = _newSkin.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();

            for (int i = 0; i < subObj.Length; i++) {


                if (subObj [i].name.ToLower ().Contains ("_hair_")) {

                    subObj [i].material.SetColor ("_Color", CommonUtil.getHairColor (_charType, _hairType, _hairColor));
                }
            }
        }
    }
    /// <summary>
    /// When the toggle turns on, takes the hair style index from its name, repaints each colour
    /// toggle's icon for that style, swaps in the hair mesh the same way ChangeFace swaps faces,
    /// then applies the current _hairColor to the new hair.
    /// </summary>
    public void ChangeHair(UIToggle toggle){

        if (toggle.value) {

            int i = int.Parse (toggle.name) - 1;

            // Colour index a is the toggle's position in _hairColorToggleList, not its name, so an
            // icon shows the colour ChangeHairColor would apply only while the list order follows
            // the names.
            for(int a = 0; a < _hairColorToggleList.Count; a ++) 
            {
                Transform t = _hairColorToggleList[a].transform.Find("ColorIcon");
                if(t != null)
                {
                    UISprite icon = t.GetComponent<UISprite>();
                    icon.color = CommonUtil.getHairColor(_charType, i, a);
                }
            }

            if (_charType == 0) {

                _hairType = i;


                if (exilessHair != null) {

                    exilessHair.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                exilessHair = arrExilessHair [i];

                Transform[] exilessHairArr = new Transform[exilessHair.bones.Length];

                for (int b = 0; b < exilessHair.bones.Length; b++) {

                    var boneName = exilessHair.bones [b].name;

                    exilessHairArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                if (exilessHair.rootBone != null) {

                    Transform _newRootBone = FindChildByName (exilessHair.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    exilessHair.rootBone = _newRootBone;
                }

                exilessHair.bones = exilessHairArr;

                exilessHair.sharedMesh.RecalculateBounds ();

                exilessHair.transform.parent = _newSkin;
                exilessHair.transform.localPosition = Vector3.zero;
                exilessHair.transform.localRotation = Quaternion.identity;
                exilessHair.transform.localScale = Vector3.one;

                exilessHair.gameObject.SetActive (true);



                // Tinting after activation carries the chosen colour over to the new style;
                // GetComponentsInChildren skips inactive objects by default, so hidden hair meshes
                // keep their colour.
                SkinnedMeshRenderer[] subObj = _newSkin.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();

                for (int a = 0; a < subObj.Length; a++) {


                    if (subObj [a].name.ToLower ().Contains ("_hair_")) {

                        subObj [a].material.SetColor ("_Color", CommonUtil.getHairColor (_charType, _hairType, _hairColor));
                    }
                }


            } else if (_charType == 1) {

                _hairType = i;


                if (lancerHair != null) {

                    lancerHair.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                lancerHair = arrLancerHair [i];

                Transform[] lancerHairArr = new Transform[lancerHair.bones.Length];

                for (int b = 0; b < lancerHair.bones.Length; b++) {

                    var boneName = lancerHair.bones [b].name;

                    lancerHairArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                if (lancerHair.rootBone != null) {

                    Transform _newRootBone = FindChildByName (lancerHair.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    lancerHair.rootBone = _newRootBone;
                }

                lancerHair.bones = lancerHairArr;

                lancerHair.sharedMesh.RecalculateBounds ();

                lancerHair.transform.parent = _newSkin;
                lancerHair.transform.localPosition = Vector3.zero;
                lancerHair.transform.localRotation = Quaternion.identity;
                lancerHair.transform.localScale = Vector3.one;

                lancerHair.gameObject.SetActive (true);

                SkinnedMeshRenderer[] subObj = _newSkin.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();

                for (int a = 0; a < subObj.Length; a++) {


                    if (subObj [a].name.ToLower ().Contains ("_hair_")) {

                        subObj [a].material.SetColor ("_Color", CommonUtil.getHairColor (_charType, _hairType, _hairColor));
                    }
                }


            } else if (_charType == 2) {

                _hairType = i;


                if (edgewalkerHair != null) {

                    edgewalkerHair.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                edgewalkerHair = arrEdgewalkerHair [i];

                Transform[] edgewalkerHairArr = new Transform[edgewalkerHair.bones.Length];

                for (int b = 0; b < edgewalkerHair.bones.Length; b++) {

                    var boneName = edgewalkerHair.bones [b].name;

                    edgewalkerHairArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                if (edgewalkerHair.rootBone != null) {

                    Transform _newRootBone = FindChildByName (edgewalkerHair.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    edgewalkerHair.rootBone = _newRootBone;
                }

                edgewalkerHair.bones = edgewalkerHairArr;

                edgewalkerHair.sharedMesh.RecalculateBounds ();

                edgewalkerHair.transform.parent = _newSkin;
                edgewalkerHair.transform.localPosition = Vector3.zero;
                edgewalkerHair.transform.localRotation = Quaternion.identity;
                edgewalkerHair.transform.localScale = Vector3.one;

                edgewalkerHair.gameObject.SetActive (true);

                SkinnedMeshRenderer[] subObj = _newSkin.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();

                for (int a = 0; a < subObj.Length; a++) {


                    if (subObj [a].name.ToLower ().Contains ("_hair_")) {

                        subObj [a].material.SetColor ("_Color", CommonUtil.getHairColor (_charType, _hairType, _hairColor));
                    }
                }

            } else if (_charType == 3) {

                _hairType = i;


                if (gunnerHair != null) {

                    gunnerHair.gameObject.SetActive (false);
                }

                Transform _newSkin = arrChar [_charType].transform;

                gunnerHair = arrGunnerHair [i];

                Transform[] gunnerHairArr = new Transform[gunnerHair.bones.Length];

                for (int b = 0; b < gunnerHair.bones.Length; b++) {

                    var boneName = gunnerHair.bones [b].name;

                    gunnerHairArr [b] = FindChildByName (boneName, arrChar [_charType].transform);
                }

                if (gunnerHair.rootBone != null) {

                    Transform _newRootBone = FindChildByName (gunnerHair.rootBone.name, arrChar [_charType].transform);

                    if (_newRootBone == null)
                        Debug.Log ("Find Not Bone");
                    gunnerHair.rootBone = _newRootBone;
                }

                gunnerHair.bones = gunnerHairArr;

                gunnerHair.sharedMesh.RecalculateBounds ();

                gunnerHair.transform.parent = _newSkin;
                gunnerHair.transform.localPosition = Vector3.zero;
                gunnerHair.transform.localRotation = Quaternion.identity;
                gunnerHair.transform.localScale = Vector3.one;

                gunnerHair.gameObject.SetActive (true);

                SkinnedMeshRenderer[] subObj = _newSkin.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();

                for (int a = 0; a < subObj.Length; a++) {


                    if (subObj [a].name.ToLower ().Contains ("_hair_")) {

                        subObj [a].material.SetColor ("_Color", CommonUtil.getHairColor (_charType, _hairType, _hairColor));
                    }
                }

            }
        }
    }

    /// <summary>
    /// Returns to the class selection page through the select scene; does nothing when there is no
    /// scene instance.
    /// </summary>
    public void OnClickBack()
    {
        if (UI_CharSelectScene.instance != null)
        {
            UI_CharSelectScene.instance.OnClickCreatePage();
        }
    }
    public void OnClickNext()
    {
    }

    /// <summary>
    /// Shows str in the message window and closes the nickname window; unlike OpenMsgWindow, it
    /// does not replay the window's tween.
    /// </summary>
    void OnRecvCreateFail(string str)
    {
        nickNameWindow.SetActive(false);
        msgWindow.SetActive(true);
        msgText.text = str;
    }
    public void OnClickMsgClose()
    {
        msgWindow.SetActive(false);
    }

    /// <summary>
    /// Plays a named touch effect on obj through the select scene; the three variants differ only
    /// in the effect name.
    /// </summary>
    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        UI_CharSelectScene.instance.PlayUIEffect("UI_touch", obj);
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UI_CharSelectScene.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    public void BtnEffectFunc_Orange(GameObject obj)
    {
        UI_CharSelectScene.instance.PlayUIEffect("UI_touch2_Orange", obj);
    }

    /// <summary>
    /// Sets the text first, then shows the window and replays its scale tween from the beginning.
    /// </summary>
    public void OpenMsgWindow(string msg){

        msgText.text = msg;
        msgWindow.SetActive(true);
        msgWindow.GetComponentInChildren<TweenScale> ().enabled = true;
        msgWindow.GetComponentInChildren<TweenScale> ().ResetToBeginning ();

    }

    /// <summary>
    /// Nickname input field; openNickNameWindow clears it and its label.
    /// </summary>
    public UIInput inputBox;
}
/// <summary>
/// Serializable so its fields can be set in the Inspector inside a containing component; it groups
/// one character object, its particle systems and a PlayableDirector.
/// </summary>
[Serializable]
public class SelectCharObj
{
    public GameObject charObj;
    public ParticleSystem[] arrParticle;
    public PlayableDirector Dir;

    /// <summary>
    /// Reports the active state of charObj itself, and SetActive below changes it.
    /// </summary>
    public bool activeSelf
    {
        get
        {
            return charObj.activeSelf;
        }
    }

    public void SetActive(bool check)
    {
        charObj.SetActive(check);
    }

    /// <summary>
    /// Deactivates the GameObject of every particle system in arrParticle rather than stopping the
    /// systems.
    /// </summary>
    public void OffEffect()
    {
        var len = arrParticle.Length;
        for (int i = 0; i < len; i++)
        {
            arrParticle[i].gameObject.SetActive(false);
        }
    }
}

/*
 * Shows scripted dialogue in two forms: a full-screen cinema talk with left and right speaker
 * panels, and a small helper popup with a textured portrait. The int overloads read consecutive
 * rows from the game-talk table and resolve their text through the string table. They hand a list
 * of cinemaData to a coroutine. RunTalk and RunHelp then play one line at a time and clear runTalk
 * or runHelp when they end, and IsRunningTalk and IsRunningHelp report those handles. The object
 * persists across scene loads, and OnSceneLoaded stops either coroutine and restores the UI. Input
 * reaches RunTalk only through the skipTalk and finishTalk flags, which OnClickTalkSkip and the
 * space key in Update set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameTalkUI : MonoSingleton<GameTalkUI>
{
    /// <summary>
    /// One dialogue line ready for display. text starts empty rather than null, so the "[0]"
    /// replacement in the coroutines still works when no string row was found. isRight picks the
    /// panel in RunTalk and is ignored by RunHelp.
    /// </summary>
    public class cinemaData
    {
        public int npcID;
        public string npcName;
        public string npcIcon;
        public string text = string.Empty;
        public bool isRight;
    }

    public UnityEngine.Camera uiCameraRoot;

    /// <summary>
    /// Searched in order for a portrait sprite. The first atlas that contains the sprite name is
    /// assigned to the cinema picture; if none matches, the atlas is set to null.
    /// </summary>
    public UIAtlas[] arrAtlas;

    public GameObject helperRoot;    
    public UISprite textBack; 
    public UILabel helperText; 
    public UISprite helperIcon;
    public MeshRenderer helperMesh;

    public GameObject uiRoot;
    public GameObject cinemaRoot;

    public GameObject cinemaLeft;
    public GameObject cinemaRight;
    public UISprite cinemaPicLeft;
    public UISprite cinemaPicRight;
    public UILabel cinemaNameLeft;
    public UILabel cinemaNameRight;
    public UILabel cinemaLeftText;
    public UILabel cinemaRightText;

    public TweenPosition leftAni;
    public TweenPosition rightAni;

    /// <summary>
    /// Set by the space key in Update and polled by RunTalk. When RunTalk sees it, it ends the
    /// whole talk at once, not just the current line. RunTalk clears it at the start of every line,
    /// so a press from before that point is discarded.
    /// </summary>
    public bool finishTalk;

    /// <summary>
    /// Skip request from OnClickTalkSkip. RunTalk sets it false at the start of each line. The
    /// first request finishes the typewriter, and the next one moves to the following line.
    /// </summary>
    public bool skipTalk = true;

    /// <summary>
    /// Table index of the talk in progress, or -1. Only the int overload of GameTalkStart sets it.
    /// A talk that ends with it set reports OnRecvCompleteTalk once with this index and puts it
    /// back to -1.
    /// </summary>
    private int _talkIndex = -1;
    /// <summary>
    /// Each coroutine sets its own handle to null on every exit path, and OnSceneLoaded nulls the
    /// handles when it stops the coroutines.
    /// </summary>
    private Coroutine runTalk;
    private Coroutine runHelp;

    /// <summary>
    /// Hides both dialogue roots and keeps this object alive across scene loads. That is why
    /// OnSceneLoaded has to tear down talks that were running in the old scene.
    /// </summary>
    public override void Init()
    {
        cinemaRoot.SetActive(false);
        helperRoot.SetActive(false);

        DontDestroyOnLoad(this.gameObject);
    }

    public bool IsRunningTalk
    {
        get
        {
            if (runTalk == null)
                return false;
            else
                return true;
        }
    }

    public bool IsRunningHelp
    {
        get
        {
            if (runHelp == null)
                return false;
            else
                return true;
        }
    }

    void Start()
    {
        // Registered here so that every later scene load calls OnSceneLoaded.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (runTalk != null)
        {
            // Stopping by name matches the string form of StartCoroutine used to launch it. The
            // cleanup a normal finish does is repeated by hand here, except that no completion
            // message is sent.
            StopCoroutine("RunTalk");
            cinemaRoot.SetActive(false);
            uiRoot.SetActive(true);
            runTalk = null;
        }
        if (runHelp != null)
        {
            StopCoroutine("RunHelp");
            helperRoot.SetActive(false);
            runHelp = null;
        }
    }

    public void GameTalkStart(int talkIndex)
    {
        _talkIndex = talkIndex;

        List<cinemaData> cinemaList = new List<cinemaData>();
        cinemaData _cinemaData;

        // Caps the search at the next block boundary by dropping the ones digit and adding 100.
        // For talkIndex 1234 this gives 1230 + 100 = 1330, so indices 1234 through 1329 are read.
        // Reading stops earlier at the first index with no row.
        int _endIndex = talkIndex - (talkIndex % 10) + 100;

        LantaRex.XML_GameTalk_Table _table = TableManager.instance.GetTable<LantaRex.XML_GameTalk_Table>() as LantaRex.XML_GameTalk_Table;
        LantaRex.XML_String_Table _tableString = TableManager.instance.GetTable<LantaRex.XML_String_Table>() as LantaRex.XML_String_Table;

        for(int i=talkIndex; i< _endIndex; i++)
        {
            // Rows are looked up by index value with a linear Find, so the indices must be
            // consecutive: one gap ends the talk there.
            LantaRex.XML_GameTalk currentTalk = _table.talk.Find(s => s.index == i);
            if (currentTalk == null)
                break;

            _cinemaData = new cinemaData();

            _cinemaData.npcName = currentTalk.npc_name;
            _cinemaData.npcIcon = currentTalk.npc_icon;
            LantaRex.XML_String str = _tableString.str.Find(s => s.index == currentTalk.talk_index);
            if(str != null)
            {
                // The table text holds a backslash followed by n as two characters; this turns
                // each such pair into a real newline.
                _cinemaData.text = str.path.Replace("\\n","\n");
            }
            // Position 1 puts the speaker on the right panel. Any other value, including 0, puts
            // them on the left.
            if (currentTalk.talk_position == 1)
            {
                _cinemaData.isRight = true;
            }
            else
            {
                _cinemaData.isRight = false;
            }

            cinemaList.Add(_cinemaData);
        }

        GameTalkStart(cinemaList);
    }

    public void GameTalkStart(List<cinemaData> cinemaList)
    {
        // Started by name so that OnSceneLoaded can stop it with StopCoroutine using the same
        // name.
        runTalk = StartCoroutine("RunTalk", cinemaList);        
    }

    /// <summary>
    /// Builds the list the same way as GameTalkStart, with the same block cap. It leaves isRight
    /// unset and does not record _talkIndex, so a helper popup sends no completion message.
    /// </summary>
    public void helperStart(int talkIndex)
    {
        List<cinemaData> cinemaList = new List<cinemaData>();
        cinemaData _cinemaData;

        int _endIndex = talkIndex - (talkIndex % 10) + 100;

        LantaRex.XML_GameTalk_Table _table = TableManager.instance.GetTable<LantaRex.XML_GameTalk_Table>() as LantaRex.XML_GameTalk_Table;
        LantaRex.XML_String_Table _tableString = TableManager.instance.GetTable<LantaRex.XML_String_Table>() as LantaRex.XML_String_Table;

        for (int i = talkIndex; i < _endIndex; i++)
        {
            LantaRex.XML_GameTalk currentTalk = _table.talk.Find(s => s.index == i);
            if (currentTalk == null)
                break;

            _cinemaData = new cinemaData();

            _cinemaData.npcName = currentTalk.npc_name;
            _cinemaData.npcIcon = currentTalk.npc_icon;
            LantaRex.XML_String str = _tableString.str.Find(s => s.index == currentTalk.talk_index);
            if (str != null)
            {
                _cinemaData.text = str.path.Replace("\\n", "\n");
            }
            cinemaList.Add(_cinemaData);
        }
        runHelp = StartCoroutine("RunHelp", cinemaList);
    }

    /// <summary>
    /// Shows each line in the helper popup for 3 seconds of unscaled time, so it keeps running
    /// while Time.timeScale is 0. There is no skip input. After the last line the popup is hidden
    /// and runHelp is cleared.
    /// </summary>
    IEnumerator RunHelp(List<cinemaData> cinemaList)
    {
        string actorName = string.Empty;

        if (ObjectManager.instance.playerData != null)
        {
            // The player's name replaces the "[0]" token in each line. Without player data the
            // token becomes an empty string.
            actorName = ObjectManager.instance.playerData.szName;
        }

        helperRoot.SetActive(true);

        for (int i = 0; i < cinemaList.Count; i++)
        {
            helperText.text = cinemaList[i].text.Replace("[0]", actorName);

            // An empty speaker name means the player speaks. The portrait then comes from the
            // player's class, 0 to 3, using the _m portrait files in a separate folder. A class
            // outside that range leaves charFace empty, and the path names a file called just
            // .png.
            if (string.IsNullOrEmpty(cinemaList[i].npcName))
            {
                string charFace = string.Empty;
                if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
                {
                    if (ObjectManager.instance.playerData.charType.byClass == 0)
                        charFace = "PC_Exiless_m";
                    else if (ObjectManager.instance.playerData.charType.byClass == 1)
                        charFace = "PC_Lancer_m";
                    else if (ObjectManager.instance.playerData.charType.byClass == 2)
                        charFace = "PC_Edgewalker_m";
                    else if (ObjectManager.instance.playerData.charType.byClass == 3)
                        charFace = "PC_Gunner_m";
                }
                Texture2D faceTex = MonoSingleton<ResourceManager>.instance.LoadTexture("Assets/Design/UI/Common/Outgame_portrait/ui_GameTalk01/" + charFace + ".png");
                // The same texture goes into both _NoiseTex and _MainTex of the mesh material.
                helperMesh.material.SetTexture("_NoiseTex", faceTex);
                helperMesh.material.SetTexture("_MainTex", faceTex);
            }
            else
            {
                Texture2D faceTex = MonoSingleton<ResourceManager>.instance.LoadTexture("Assets/Design/UI/Common/Outgame_portrait/" + cinemaList[i].npcIcon + ".png");
                helperMesh.material.SetTexture("_NoiseTex", faceTex);
                helperMesh.material.SetTexture("_MainTex", faceTex);
            }

            // Restarts the typing effect for the new line.
            helperText.gameObject.GetComponent<TypewriterEffect>().ResetToBeginning();

            float waitTime = 3.0f;
            while (waitTime > 0.0f)
            {
                waitTime -= Time.unscaledDeltaTime;
                // The text background's anchors are recomputed every frame while the line shows,
                // so its layout follows the label as the typed text changes.
                textBack.ResetAndUpdateAnchors();
                yield return null;
            }
        }
        helperRoot.SetActive(false);
        runHelp = null;
    }

    /// <summary>
    /// Waits for open menus to close, then shows cinemaRoot with uiRoot hidden for one real-time
    /// second. Each line then shows on the left or right panel for up to 3 unscaled seconds. A skip
    /// ends a line early; finishTalk or the player being flagged dead ends the whole talk early.
    /// Every exit hides cinemaRoot and clears runTalk, and sends OnRecvCompleteTalk once when
    /// _talkIndex is set.
    /// </summary>
    IEnumerator RunTalk(List<cinemaData> cinemaList)
    {
        //시네마 시작시 이전에 열려있던 창 닫기 Skip처리도 있기에 잠시 기다림
        while (UIGameMenu.instance.uilist.Count > 0)
        {
            yield return null;
        }

        cinemaRoot.SetActive(true);
        uiRoot.SetActive(false);
        yield return new WaitForSecondsRealtime(1.0f);
        uiRoot.SetActive(true);
        string actorName = string.Empty;

        float waitTime = 3.0f;

        // Read once here for the "[0]" token; the left-panel player branch below refreshes it.
        actorName = ObjectManager.instance.playerData.szName;

        TypewriterEffect currentTypewriter = null;
        for (int i = 0; i < cinemaList.Count; i++)
        {
            if (cinemaList[i].isRight)
            {
                cinemaRight.SetActive(true);
                cinemaLeft.SetActive(false);

                // A player line is one with an empty speaker name or the fixed player name
                // literal. With player data, the portrait sprite is chosen from the class and the
                // real name is shown. Without it, the PC_Exiless sprite and the name Player are
                // used.
                if (string.IsNullOrEmpty(cinemaList[i].npcName) || cinemaList[i].npcName == "플레이어")
                {
                    if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
                    {
                        string charFace = string.Empty;
                        if (ObjectManager.instance.playerData.charType.byClass == 0)
                            charFace = "PC_Exiless";
                        else if (ObjectManager.instance.playerData.charType.byClass == 1)
                            charFace = "PC_Lancer";
                        else if (ObjectManager.instance.playerData.charType.byClass == 2)
                            charFace = "PC_Edgewalker";
                        else if (ObjectManager.instance.playerData.charType.byClass == 3)
                            charFace = "PC_Gunner";

                        UIAtlas tempAtlas = null;
                        // Picks the first atlas that holds the sprite; if none does, the atlas is
                        // set to null.
                        for (int k = 0; k < arrAtlas.Length; k++)
                        {
                            if (arrAtlas[k].GetSprite(charFace) != null)
                            {
                                tempAtlas = arrAtlas[k];
                                break;
                            }
                        }

                        cinemaPicRight.atlas = tempAtlas;
                        cinemaPicRight.spriteName = charFace;
                        cinemaNameRight.text = ObjectManager.instance.playerData.szName;
                    }
                    else
                    {
                        UIAtlas tempAtlas = null;
                        for (int k = 0; k < arrAtlas.Length; k++)
                        {
                            if (arrAtlas[k].GetSprite("PC_Exiless") != null)
                            {
                                tempAtlas = arrAtlas[k];
                                break;
                            }
                        }

                        cinemaPicRight.atlas = tempAtlas;
                        cinemaPicRight.spriteName = "PC_Exiless";
                        cinemaNameRight.text = "Player";
                    }
                }
                else
                {
                    if (cinemaList[i].npcName != null)
                    {
                        cinemaNameRight.text = cinemaList[i].npcName;
                    }

                    UIAtlas tempAtlas = null;
                    for (int k = 0; k < arrAtlas.Length; k++)
                    {
                        if (arrAtlas[k].GetSprite(cinemaList[i].npcIcon) != null)
                        {
                            tempAtlas = arrAtlas[k];
                            break;
                        }
                    }
                    cinemaPicRight.atlas = tempAtlas;
                    cinemaPicRight.spriteName = cinemaList[i].npcIcon;
                }
                // Resizes the widget to the chosen sprite's native pixel size.
                cinemaPicRight.MakePixelPerfect();

                // The slide-in tween restarts from its beginning for every right-side line.
                rightAni.enabled = true;
                rightAni.ResetToBeginning();
                rightAni.PlayForward();

                // The other panel's label is cleared and its typewriter disabled, so only the
                // speaking side types.
                cinemaLeftText.text = string.Empty;
                cinemaLeftText.gameObject.GetComponent<TypewriterEffect>().enabled = false;
                cinemaRightText.text = cinemaList[i].text.Replace("[0]", actorName);
                currentTypewriter = cinemaRightText.gameObject.GetComponent<TypewriterEffect>();
                // Turning the component off and on again makes Unity run its disable and enable
                // callbacks before the reset. This restarts the effect even if it was already
                // enabled.
                currentTypewriter.enabled = false;
                currentTypewriter.enabled = true;
                currentTypewriter.ResetToBeginning();
            }
            else
            {
                cinemaRight.SetActive(false);
                cinemaLeft.SetActive(true);
                if (string.IsNullOrEmpty(cinemaList[i].npcName) || cinemaList[i].npcName == "플레이어")
                {
                    if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
                    {
                        string charFace = string.Empty;
                        if (ObjectManager.instance.playerData.charType.byClass == 0)
                            charFace = "PC_Exiless";
                        else if (ObjectManager.instance.playerData.charType.byClass == 1)
                            charFace = "PC_Lancer";
                        else if (ObjectManager.instance.playerData.charType.byClass == 2)
                            charFace = "PC_Edgewalker";
                        else if (ObjectManager.instance.playerData.charType.byClass == 3)
                            charFace = "PC_Gunner";

                        UIAtlas tempAtlas = null;
                        for (int k = 0; k < arrAtlas.Length; k++)
                        {
                            if (arrAtlas[k].GetSprite(charFace) != null)
                            {
                                tempAtlas = arrAtlas[k];
                                break;
                            }
                        }

                        cinemaPicLeft.atlas = tempAtlas;
                        cinemaPicLeft.spriteName = charFace;
                        // Left-side player lines update actorName, so later lines use the name
                        // read here.
                        actorName = ObjectManager.instance.playerData.szName;
                        cinemaNameLeft.text = ObjectManager.instance.playerData.szName;
                    }
                    else
                    {
                        UIAtlas tempAtlas = null;
                        for (int k = 0; k < arrAtlas.Length; k++)
                        {
                            if (arrAtlas[k].GetSprite("PC_Exiless") != null)
                            {
                                tempAtlas = arrAtlas[k];
                                break;
                            }
                        }

                        cinemaPicLeft.atlas = tempAtlas;
                        cinemaPicLeft.spriteName = "PC_Exiless";
                        cinemaNameLeft.text = "Player";
                    }
                }
                else
                {
                    if (cinemaList[i].npcName != null)
                    {
                        cinemaNameLeft.text = cinemaList[i].npcName;
                    }
                    UIAtlas tempAtlas = null;
                    for (int k = 0; k < arrAtlas.Length; k++)
                    {
                        if (arrAtlas[k].GetSprite(cinemaList[i].npcIcon) != null)
                        {
                            tempAtlas = arrAtlas[k];
                            break;
                        }
                    }

                    cinemaPicLeft.atlas = tempAtlas;
                    cinemaPicLeft.spriteName = cinemaList[i].npcIcon;
                }
                cinemaPicLeft.MakePixelPerfect();

                leftAni.enabled = true;
                leftAni.ResetToBeginning();
                leftAni.PlayForward();

                cinemaRightText.text = string.Empty;
                cinemaRightText.gameObject.GetComponent<TypewriterEffect>().enabled = false;
                cinemaLeftText.text = cinemaList[i].text.Replace("[0]", actorName);
                currentTypewriter = cinemaLeftText.gameObject.GetComponent<TypewriterEffect>();
                currentTypewriter.enabled = false;
                currentTypewriter.enabled = true;
                currentTypewriter.ResetToBeginning();

            }

            waitTime = 3.0f;
            // Both flags start false for each line, so skip or finish input given before this
            // point has no effect on it.
            skipTalk = false;
            finishTalk = false;
            while (waitTime > 0.0f)
            {
                // The space key ends the whole talk here, and the completion message is still
                // sent.
                if (finishTalk)
                {
                    finishTalk = false;
                    cinemaRoot.SetActive(false);
                    runTalk = null;
                    if (_talkIndex != -1)
                    {
                        CommonUtil.SendMSG("OnRecvCompleteTalk", _talkIndex);
                        _talkIndex = -1;
                    }
                    yield break;
                }
                //캐릭터가 죽었을경우 종료
                if (ObjectManager.instance != null && ObjectManager.instance.playerData != null && (ObjectManager.instance.playerData.objectData.GState & (long)MiroZa.CGS.CGSF_DEAD) > 0)
                {
                    // Leaving because of the dead flag takes the same exit as finishTalk: hide,
                    // clear the handle, report completion once.
                    cinemaRoot.SetActive(false);
                    runTalk = null;
                    if (_talkIndex != -1)
                    {
                        CommonUtil.SendMSG("OnRecvCompleteTalk", _talkIndex);
                        _talkIndex = -1;
                    }
                    yield break;

                }

                waitTime -= Time.unscaledDeltaTime;
                // Skip works in two steps. While text is still typing, the first request calls
                // Finish to show the whole line and clears skipTalk. Once the typewriter is no
                // longer active, the next request stays set, and the check below leaves the wait
                // loop for the next line.
                if (currentTypewriter != null && skipTalk)
                {
                    if (currentTypewriter.isActive)
                    {
                        currentTypewriter.Finish();
                        skipTalk = false;
                    }
                }

                // Without input, a line advances after 3 seconds whether or not typing has
                // finished.
                if (waitTime < 0.0f || skipTalk)
                {
                    break;
                }
                yield return null;
            }
        }
        // Normal end after the last line. An empty list reaches here straight after the one-second
        // intro.
        cinemaRoot.SetActive(false);
        runTalk = null;
        if (_talkIndex != -1)
        {
            CommonUtil.SendMSG("OnRecvCompleteTalk", _talkIndex);
            _talkIndex = -1;
        }
    }

    /// <summary>
    /// Only raises the flag that RunTalk polls; it has no effect outside a running talk's wait
    /// loop.
    /// </summary>
    public void OnClickTalkSkip()
    {
        skipTalk = true;
    }

    void Update()
    {
        // Only the release of the space key counts, and it is recorded even when no talk runs.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            finishTalk = true;
        }
    }        
}

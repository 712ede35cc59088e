// Stand-in for Unity's player. It points Application.dataPath at Assets/ in the repo, loads the
// first scene and runs frames until told to stop. Its scene and prefab tables name what each scene
// and prefab holds, as the code shows it. The touch screen is a device: typed commands on stdin
// stand for it.
//   click Type.Method [arg...]   calls that public handler on the live object, as NGUI's
//                                inspector-wired EventDelegate does ("object:Type" names the one
//                                on the object of that name, "parent/object:Type" the one on the
//                                object of that name below a parent of that name, "object#N:Type"
//                                the one on the N-th object of that name, from 0)
//   click Type.field             touches the widget that the live object holds in that field
//                                (NGUI's OnClick, as a tap on it sends)
//   type Type.field text         sets the value of that UIInput (or string field)
//   drag Type.field dx dy N      a finger on the widget that the live object holds in that field:
//                                what NGUI's camera sends, OnPress(true), OnDragStart and
//                                OnDrag((dx, dy)) in screen pixels, then N frames held still, then
//                                OnDragEnd and OnPress(false) (e.g. the HUD stick: UIGame.uiStick)
//   tap name                     a finger put down on the world object of that name (e.g. a
//                                monster, to select it), where the main camera shows it: for one
//                                frame the mouse goes down there (Input.GetMouseButtonDown(0))
//   key Name                     a device key (a KeyCode's name) goes down for one frame
//                                (Input.GetKeyDown), e.g. Android's back key: key Escape
//   screen                       prints the text of every active UILabel (not one below an object
//                                scaled to zero)
//   wait N                       runs N frames
//   quit                         stops
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
    const float FrameStep = 1f / 30f;
    const string FirstScene = "Logo";

    /// <summary>The root scripts of each scene, as the code shows them; any other scene is a map
    /// scene (MapScene).</summary>
    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        ["Logo"] = new[] { "UILogoPage" },
        // the patcher: its download question, maintenance box and update box, each with its buttons, shown by VersionCheck
        ["Patcher"] = new[] { "PatchLuncher/msgBox:active=false", "PatchLuncher/msgBox/msgLabel:UILabel", "PatchLuncher/msgBox/downloadBtn/Label:UILabel text=Download",
            "PatchLuncher/msgBox/quitBtn/Label:UILabel text=Quit", "PatchLuncher/serverCheckBox:active=false", "PatchLuncher/serverCheckBox/serverCheckDec:UILabel",
            "PatchLuncher/serverCheckBox/quitBtn/Label:UILabel text=Quit", "PatchLuncher/versionMsgBox/storeBtn/Label:UILabel text=Update",
            "PatchLuncher msgLabel=msgBox/msgLabel serverCheckDec=serverCheckBox/serverCheckDec" },
        ["StarGate"] = new[] { "StarGateManager", "ObjectManager", "ConnectRewardData", "UILoadingPage", "UILoadingPage/arrAtlas[15]",
            // the talk: each side's portrait, name and line (typed out) in the talk screen, the helper's line in its bubble;
            // both below the talk's ui root (uiRoot), which RunTalk hides for the second the talk screen opens
            "GameTalkUI/uiRoot/cinemaRoot/cinemaLeft/cinemaPicLeft:UISprite", "GameTalkUI/uiRoot/cinemaRoot/cinemaLeft/cinemaNameLeft:UILabel",
            "GameTalkUI/uiRoot/cinemaRoot/cinemaLeft/cinemaLeftText:UILabel", "GameTalkUI/uiRoot/cinemaRoot/cinemaLeft/cinemaLeftText:TypewriterEffect",
            "GameTalkUI/uiRoot/cinemaRoot/cinemaRight/cinemaPicRight:UISprite", "GameTalkUI/uiRoot/cinemaRoot/cinemaRight/cinemaNameRight:UILabel",
            "GameTalkUI/uiRoot/cinemaRoot/cinemaRight/cinemaRightText:UILabel", "GameTalkUI/uiRoot/cinemaRoot/cinemaRight/cinemaRightText:TypewriterEffect",
            "GameTalkUI/uiRoot/helperRoot/helperText:UILabel", "GameTalkUI/uiRoot/helperRoot/helperText:TypewriterEffect",
            "GameTalkUI cinemaRoot=uiRoot/cinemaRoot helperRoot=uiRoot/helperRoot cinemaLeft=uiRoot/cinemaRoot/cinemaLeft cinemaPicLeft=uiRoot/cinemaRoot/cinemaLeft/cinemaPicLeft cinemaNameLeft=uiRoot/cinemaRoot/cinemaLeft/cinemaNameLeft "
                + "cinemaLeftText=uiRoot/cinemaRoot/cinemaLeft/cinemaLeftText cinemaRight=uiRoot/cinemaRoot/cinemaRight cinemaPicRight=uiRoot/cinemaRoot/cinemaRight/cinemaPicRight "
                + "cinemaNameRight=uiRoot/cinemaRoot/cinemaRight/cinemaNameRight cinemaRightText=uiRoot/cinemaRoot/cinemaRight/cinemaRightText helperText=uiRoot/helperRoot/helperText",
            "GameTalkUI/Camera:Camera" },
        // the chosen server's name on the connect page; the server-select page, shut until OnClickServerSelect, with its
        // grid and its entries, named by server index (1..4), each a toggle with a collider, set up by their Awake when
        // the page first opens
        ["ServerSelect_mobile"] = new[] { "UIServerSelect_mobile/connectPage/mainGameServerLabel:UILabel", "UIServerSelect_mobile/serverSelectPage/serverListGrid:UIGrid",
            "UIServerSelect_mobile mainGameServerLabel=connectPage/mainGameServerLabel serverListGrid=serverSelectPage/serverListGrid",
            "UIServerSelect_mobile/accessTermsObj:UIAccessTerms", "UICamera", "UIServerSelect_mobile/serverSelectPage:active=false" }
            .Concat(Enumerable.Range(1, 4).SelectMany(n => new[] { $"UIServerSelect_mobile/serverSelectPage/{n}:BoxCollider", $"UIServerSelect_mobile/serverSelectPage/{n}:UIToggle group=1",
                $"UIServerSelect_mobile/serverSelectPage/{n}:UIServerSelectItem mainGameServerLabel=connectPage/mainGameServerLabel" }))
            // the QA server-IP page (qaServerIP): the desktop login, a typed user id and lobby address (UIServerSelect)
            .Append("UIServerSelect_mobile/qaServerIP:UIServerSelect").ToArray(),
        ["CharSelect_New2"] = new[] { "UI_CharSelectScene", "UICharacterSelect", "UICamera",
            "UICharacterSelect/goCharacter_Create01:UIPanel", "UICharacterSelect/goCharacter_Create02:UIPanel" }
            .Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { "", ":UISprite", "/symbol:UISprite", "/character:UISprite",
                "/tribe_Label:UILabel", "/Lv_Label:UILabel", "/name_Label:UILabel", "/select_marker:" }
                .Select(part => $"UICharacterSelect/selectBtnSlot/{i}{(part == "" ? ":UIButton" : part)}"))).ToArray(),
        // the tutorial's logic scene: its six cut scenes, each a director (its actors the tracks of its timeline) in the
        // scene object that goes with it, the skip button, the two guardian guides (paused game, no skip prompt, no
        // system guide), and the places whose triggers start scenes 3, 5, 6, 7, 9 and 11 as the character walks in
        ["TutorialScene"] = Cut(0, "360,0,40").Concat(Cut(1, "304.72,1.26,41.94", "Monster_Gray0 -2,0,5", "Monster_Gray1 2,0,5"))
            .Concat(Cut(2, "276.16,1.26,39.48", "Monster_Mara 0,0,5")).Concat(Cut(3, "180.57,1.26,129.44", "Monster_Bellow 0,0,2"))
            .Concat(Cut(4, "180.57,1.26,129.44")).Concat(Cut(5, "276.16,1.26,39.48"))
            .Concat(new[] { 1, 2 }.SelectMany(i => Guide("UIGuardianSkillTutorial skipMode=False", -1, 2).Select(e => $"TutorialManager/guardianGuide{i}" + (e.Contains(':') || e.EndsWith("]") ? "/" : ":") + e)
                .Append($"TutorialManager/guardianGuide{i}:active=false")))
            // scene 7's raiders (a captain, a raider and an archer), hidden until it starts: each a CharAnimator over its body
            .Concat(new[] { ("arrBugbear", "206,1.26,82"), ("arrNox", "211,1.26,82"), ("arrFiend", "204,1.26,80") }.SelectMany(m => new[] { $"{m.Item1}0:CharAnimator position={m.Item2}",
                $"{m.Item1}0:active=false", $"{m.Item1}0/body:Animator", $"{m.Item1}0/body:CharEvents", $"{m.Item1}0/body/TopSocket:" }).Select(e => "TutorialManager/" + e))
            .Concat(new[] { "TutorialManager/skipBtn/Label:UILabel text=Skip", "TutorialManager arrBugbear=arrBugbear0 arrNox=arrNox0 arrFiend=arrFiend0 cutSceneList=" + string.Join(",", Enumerable.Range(0, 6).Select(i => $"arrSceneDataList{i}/cut"))
                + " arrSceneDataList=" + string.Join(",", Enumerable.Range(0, 6).Select(i => $"arrSceneDataList{i}")) })
            .Concat(new[] { (3, "304.72,1,41.94"), (5, "276.16,1,39.48"), (6, "205.48,1,78.04"), (7, "205.48,1,78.04"), (9, "180.57,1,129.44"), (11, "176.85,1,137.62") }
                .SelectMany(p => new[] { $"Scene{p.Item1}:TutorialScene SceneNumber={p.Item1}", $"Scene{p.Item1}/start:TutorialTrigger SceneNumber={p.Item1} FunctionName=OnRecvSceneStart",
                    $"Scene{p.Item1}/start:BoxCollider isTrigger=True size=6,6,6 position={p.Item2}" })).ToArray(),
        ["ClearScene"] = new[] { "MAP" },
        ["Opening_village_Cut"] = new[] { "Opening_village_ALL:PlayableDirector" },
        // the training dungeons' instance maps (Table_Map's scenes), each holding its controller
        ["golddungeon"] = new[] { "MAP", "SingleDungeon_Gold" },
        ["expdungeon"] = new[] { "MAP", "SingleDungeon_Exp" },
        ["daydungeon"] = new[] { "MAP", "SingleDungeon_Day" },
        ["equipdungeon"] = new[] { "MAP", "SingleDungeon_Equip" },   // EquipDungeon, as its bundle lower-cases it
    };

    /// <summary>The scripts of the prefabs whose root script is not named like the prefab; an entry
    /// "child:Script" is a script on the object of that name below the root (a monster's or NPC's
    /// body, Npc.path, carries its Animator like the characters' bodies). Names match in any case,
    /// as a bundle's lower-cased asset paths do.</summary>
    static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
    {
        ["UI_CharSelect_Create"] = new[] { "UI_CharCreate" },
        ["UI_CharSelect_Costume"] = new[] { "UI_CharCostume", "nickNameWindow:TweenScale", "msgWindow:TweenScale" },
        // the HUD, with the parts that UIGame holds and the HUD's other screens
        ["00_UIGame_Main3"] = new[] {
            // the target menu (UIPopupTargetInfoMenu) that a tap on another character opens, with its name label
            "goPopup_Player:UIPopupTargetInfoMenu", "goPopup_Player:active=false", "goPopup_Player/goPopup_Name:UILabel",
            "UIGame goPopup_Name=goPopup_Player/goPopup_Name", "Camera:Camera", "Camera:UICamera", "uiStick:UIGameStick", "uiHPGaugeMgr:UIPartyHPManager", "uiHPGaugeMgr/HideObj:active=false",
            "Raid_button:UIRaidSearchingBtn", "sigSkillSlot:UISignatureSlot", "mapLoadSpr:TweenAlpha", "UIPlayerInfo:UIPlayerInfo",
            "UIIngameMsg:UIIngameMsg", "UIBuffToolTip:UIBuffToolTip", "UIDungeonCount:UIDungeonCount", "UINotice:UINotice",
            "UITimeCounter:UITimeCounter", "UIBottomChat:UIBottomChat", "UIBottomChat/textList:UIChatTextList style=Chat", "UIQuest:UIQuest", "UIQuest/QuestList:UIGrid",
            // the special state's warning (a guardian's form, a stun...): the buff's icon and name inside the part that it shows and hides
            "UIDebuffWarnning/warningObj/buffIcon:UISprite", "UIDebuffWarnning/warningObj/buffNameLabel:UILabel",
            "UIDebuffWarnning:UIDebuffWarnning buffIcon=UIDebuffWarnning/warningObj/buffIcon buffNameLabel=UIDebuffWarnning/warningObj/buffNameLabel",
            "UIGamePad:UIGamePad", "UIGamePad/guardianSlot:UISkillSlot", "UIGamePad/attckBtn:UIPressButton",
            // the three guardian quick-summon slots (UIGuardianSlot, SlotNum 0..2)
            "UIGamePad/uiguardianSlot[3]", "UIGamePad/uiguardianSlot0:UIGuardianSlot SlotNum=0", "UIGamePad/uiguardianSlot1:UIGuardianSlot SlotNum=1",
            "UIGamePad/uiguardianSlot2:UIGuardianSlot SlotNum=2",
            // the minimap (UIRader under minimapRoot), its toggle button and the map atlases
            "minimapRoot/UIRader:UIRader", "minimapRoot/UIRader/map:UISprite", "minimapRoot/UIRader/opcIcon:UISprite",
            "minimapBtn:UIPlaySound", "ArrAtlas[2]",
            // the buttons of the activity and collect windows (their scripts' OnOpen)
            "activityBtn:UIActivity", "collectBtn:UICollect" }
            .Concat(Enumerable.Range(0, 9).Select(i => $"UIGamePad/_skillBtn{i}:UISkillSlot"))
            // the potion buttons, HP then MP
            .Concat(Array("UIGamePad/_potionSlot", 2, "UIPotionSlot")).Concat(Enumerable.Range(0, 2).Select(i => $"UIGamePad/_potionSlot{i}:UIButton")).ToArray(),
        ["00_UIGame_Menu"] = new[] { "UIGameMenu" },
        // the open event package (a new character's first quest, or each later entry into the world)
        ["UIOpenEvent_Pakage"] = new[] { "UIOpenEventPackage" },
        // the chat window: its tabs named by their CHAT_TYPE (all types, sight, whisper, all, channel, party, system, guild),
        // the text list, the input (an edit runs OnChangeChat), the send button (sends the input's text; its first
        // child the world chat's cost icon), the whisper-target popup (its friends, guild and search tabs named by their
        // number; the search's row)
        // and the emoticon popup (its button template)
        ["UIChatWindow"] = new[] { "textList:UIChatTextList style=Chat", "sendBtn/costIcon:" }
            .Concat(new[] { 9, 0, 1, 2, 4, 5, 6, 7 }.Select(t => $"tabs/{t}:UIChatTab"))
            .Concat(Enumerable.Range(0, 3).Select(i => $"SelectTargetPopup/tabs/{i}:UITabBase"))
            .Concat(new[] { "SelectTargetPopup:UIChatPopupSelectTarget tabArray=SelectTargetPopup/tabs/0,SelectTargetPopup/tabs/1,SelectTargetPopup/tabs/2",
                "SelectTargetPopup:active=false", "SelectTargetPopup/inputBox:UIInput", "SelectTargetPopup/SearchResult:UIChatWisperListItem",
                "EmoticonPopup:UIChatPopupEmoticon", "EmoticonPopup:active=false", "EmoticonPopup/cashingObj:UISprite" })
            .Concat(new[] { "UIChat chatPopupArray=SelectTargetPopup,EmoticonPopup chatTabArray=" + string.Join(",", new[] { 9, 0, 1, 2, 4, 5, 6, 7 }.Select(t => $"tabs/{t}")),
                "inputText:UIInput onChange=UIChat.OnChangeChat(inputText.value)", "sendBtn:UIButton onClick=UIChat.OnSendChat(inputText.value)" }).ToArray(),
        // the party window: the members' panel (PartyManaged) with five member slots in its grid, each with
        // the leader's kick and entrust buttons (leaderbtns); the invite panel (SearchWindow) with the friend,
        // guild and search tabs named by their index, the typed name (inputBox), the list in its scroll view,
        // the spare list rows parked in HideObj
        ["19_UIParty"] = new[] { "PartyManaged:TweenPosition", "PartyManaged/m_GridParty:UIGrid", "SearchWindow:TweenPosition",
            "SearchWindow/SearchWindowView:UIScrollView", "SearchWindow/SearchWindowView:UIPanel", "SearchWindow/SearchWindowView/SearchGrid:UIGrid",
            "SearchWindow/inputBox:UIInput", "SearchWindow/searchResult:UIPartySearchItem", "HideObj:active=false",
            "SearchWindow/tabs/0:UITabBase", "SearchWindow/tabs/1:UITabBase", "SearchWindow/tabs/2:UITabBase",
            "UIPartyManager m_GridParty=PartyManaged/m_GridParty partyManagedTweenPos=PartyManaged SearchWindowTweenPos=SearchWindow "
                + "SearchWindowView=SearchWindow/SearchWindowView SearchGrid=SearchWindow/SearchWindowView/SearchGrid inputBox=SearchWindow/inputBox "
                + "searchResult=SearchWindow/searchResult TabArray=SearchWindow/tabs/0,SearchWindow/tabs/1,SearchWindow/tabs/2" }
            .Concat(Enumerable.Range(0, 5).Select(i => $"PartyManaged/m_GridParty/member{i}:UIPartyMember"))
            .Concat(Enumerable.Range(0, 5).Select(i => $"HideObj/item{i}:UIPartySearchItem")).ToArray(),
        // the quest window: its four type tabs (quests; the daily, weekly and monthly missions, whose
        // tab UIQuestSubMenu reads as typeTab[main type - 1]), the mission page with its list in a scroll view and the all-clear bonus icon,
        // the quest page with a chapter tab and the list (a grid that centers on a row, in its scroll view)
        ["06_UIQuest"] = new[] { "UIQuestTop", "typeTab[4]", "typeTab0:UITabBase", "typeTab1:UIAchieveTab", "typeTab2:UIAchieveTab", "typeTab3:UIAchieveTab",
            "subMenu/ListScroll:UIScrollView", "subMenu/ListScroll/ListGrid:UIGrid", "subMenu/clearItemIcon:UIPopupItemIcon",
            "subMenu:UIQuestSubMenu ListGrid=subMenu/ListScroll/ListGrid",
            "mainMenu/ChapterTabs[1]", "mainMenu/ChapterTabs0:UITabBase",
            "mainMenu/ListScrollView:UIPanel", "mainMenu/ListScrollView:UIScrollView", "mainMenu/ListScrollView/ListGrid:UIGrid",
            "mainMenu/ListScrollView/ListGrid:UICenterOnChild",
            "mainMenu:UIQuestMenu ListGrid=mainMenu/ListScrollView/ListGrid ListScrollView=mainMenu/ListScrollView" },
        // a quest row of the quest window: its exp and gold each in a box of their own, which the row hides when empty
        ["UIQuestListItem"] = new[] { "exp/expLabel:UILabel", "gold/goldLabel:UILabel", "UIQuestListItem expLabel=exp/expLabel goldLabel=gold/goldLabel" },
        // the inventory: the list's scroll view (the grid's parent), its pages and popups, the five
        // item tabs named by their index (off, on, count and "new" below each), the equip slots
        ["02_UIInventory"] = new[] { "UIInventory", "UIScrollView", "EquipSlots[14]",
            // the item page: level and grade each in a box of their own, which the page hides for general items
            "itemInfoPage/level/label_item_level:UILabel", "itemInfoPage/grade/label_item_grade:UILabel",
            "itemInfoPage:UIInventoryInfoPage label_item_level=itemInfoPage/level/label_item_level label_item_grade=itemInfoPage/grade/label_item_grade",
            "itemInfoSource:UIItemInfoSource", "_uiPopupSell:UIInvenSellItem",
            // the bulk sell page: the list of picked items in its scroll view
            "_uiBundleSellPage/scroll:UIScrollView", "_uiBundleSellPage/scroll/itemListGrid:UIGrid",
            "_uiBundleSellPage:UIInventoryBundleSellPage _uiInven=/ itemListGrid=_uiBundleSellPage/scroll/itemListGrid",
            "skill_info:UIInventorySignatureSkillInfo", "_uiStatus:UIInventory_Status", "guardinRegisterResult:UIInventoryGuardianRegisterResult",
            "_uiPopupSort:UIInvenSort _uiInven=/", "_uiPopupSort/tabNonActiveSprs[6]", "UIMoney_Box:UIMoney_Box" }
            .Concat(Array("_uiPopupSort/tabArray", 6, "UITabBase")).Concat(Enumerable.Range(0, 6).Select(i => $"_uiPopupSort/tabArray{i}:BoxCollider"))
            .Concat(Enumerable.Range(0, 5).SelectMany(i => new[] { ":UIToggle", "/off:", "/on:", "/count:UILabel", "/new:" }.Select(part => $"itemTab/{i}{part}")))
            // the guardian register result's four stat rows, a title with its value below it
            .Concat(Array("guardinRegisterResult/currSelectEquipItemStatTitleArray", 4, "UILabel"))
            .Concat(Enumerable.Range(0, 4).Select(i => $"guardinRegisterResult/currSelectEquipItemStatTitleArray{i}/value:UILabel")).ToArray(),
        // the skill window: the active and passive lists, each in the page (scroll view) that its
        // tab shows, the reset popup's labels in the popup, the six quick slots and the level-up
        // effect; a list item, a toggle of the active list's group (UISkill puts the passive ones in group 13)
        ["04_UISkill"] = new[] { "activePage:UIScrollView", "activePage/activeRoot:UIGrid", "passivePage:UIScrollView", "passivePage/passiveRoot:UIGrid",
            "InitPopupObj/InitQuestionLabel:UILabel", "InitPopupObj/SpCountLabel:UILabel", "InitPopupObj/CostLabel:UILabel",
            "UISkill activeRoot=activePage/activeRoot passiveRoot=passivePage/passiveRoot InitQuestionLabel=InitPopupObj/InitQuestionLabel "
                + "SpCountLabel=InitPopupObj/SpCountLabel CostLabel=InitPopupObj/CostLabel", "effectObj:TweenScale",
            "skillTabs[2]", "skillTabs0:UITabBase LinkObj=activePage", "skillTabs1:UITabBase LinkObj=passivePage" }
            .Concat(Array("arrSkillSlot", 6, "UIButton")).Concat(Enumerable.Range(0, 6).Select(i => $"arrSkillSlot{i}:UISkillSlot")).ToArray(),
        ["ActiveSkillItem"] = new[] { "UIActiveSkillItem", "UIToggle group=12" },
        // the craft window: three material slots with their glows and pipes, the result popup (its
        // icon and labels, hidden until a result comes); a recipe row with its icon and three counts
        ["14_UIItemCraft"] = new[] { "craftSlots[3]", "Glow[3]", "PipeEffectAnims[3]", "ResultObj:UIPopupBase", "ResultObj:active=false",
            "ResultObj/itemIcon:UIItemIcon", "ResultObj/nameLabel:UILabel", "ResultObj/countLabel:UILabel",
            "UIItemCraft itemIcon=ResultObj/itemIcon nameLabel=ResultObj/nameLabel countLabel=ResultObj/countLabel" },
        ["UICraft_Item"] = new[] { "UICraft_Item", "CraftItemIcon:UIPopupItemIcon", "MateirialItemNumLabels[3]" },
        // the reward window; its change-event tab exchanges the event items by the Craft rows 3
        // (base box) and 4 (special box), its counts on the event page
        ["09_UIReward"] = new[] { "UIConnectReward", "ChangeEventRootObj/eventPage/baseBoxCountLabel:UILabel",
            "ChangeEventRootObj/eventPage/specialBoxCountLabel:UILabel", "ChangeEventRootObj/itemRawCountLabels[3]",
            "ChangeEventRootObj:UIChanageEvent changeBaseBoxIndex=3 changeSpecialBoxIndex=4 baseBoxCountLabel=ChangeEventRootObj/eventPage/baseBoxCountLabel "
                + "specialBoxCountLabel=ChangeEventRootObj/eventPage/specialBoxCountLabel",
            // the playtime, week and month tabs' claimed marks and claim effects, one per slot
            "timeCompleteObjs[6]", "timeEffect[6]", "weekCompleteObjs[7]", "weekEffect[7]", "monthCompleteObjs[28]", "monthEffect[28]",
            // the playtime and week tabs' pages, shut until their buttons open them (the window opens on the month tab)
            "timeRootObj:active=false", "weekRootObj:active=false" },
        // a system guide: its full-screen button, the text box and the steps' objects
        // (the guide index is its TUTORIAL_TYPE, as UIGameMenu.OpenIngameTutorial opens them)
        // the skill guide's 15 steps: the skill points' and the cost's copies (steps 3, 4), the level-up button (6), the skill to equip (8)
        ["UISkillTutorial"] = Guide("UISkillTutorial", 1, 15).Concat(new[] { "tutorialObjs3/obj/label:UILabel", "tutorialObjs4/obj/label:UILabel",
            "tutorialObjs6/obj/button:UIButton", "tutorialObjs6/obj/button:BoxCollider", "tutorialObjs8/obj/skill:UIActiveSkillItem" }).ToArray(),
        ["UIPassiveSkillTutorial"] = Guide("UIPassiveSkillTutorial", 2),
        ["UIGuardianTutorial"] = Guide("UIGuardianTutorial", 3),
        ["UIItemLevelUpTutorial"] = Guide("UIItemLevelUpTutorial", 4),
        ["UIItemEnchantTutorial"] = Guide("UIItemEnchantTutorial", 5),
        ["UIItemGradeupTutorial"] = Guide("UIItemGradeupTutorial", 6),
        ["UIItemComposeTutorial"] = Guide("UIItemComposeTutorial", 7),
        ["UIItemOptionChanageTutorial"] = Guide("UIItemOptionChanageTutorial", 8),
        ["UICraftTutorial"] = Guide("UICraftTutorial", 9),
        ["UITrainingTutorial"] = Guide("UITrainingTutorial", 10),
        ["UIChallengeTutorial"] = Guide("UIChallengeTutorial", 11),
        ["UIBattleTutorial"] = Guide("UIBattleTutorial", 12),
        ["UIMessageSmallBox_TwoButton"] = new[] { "UIMessageSmallBox_TwoButton", "Popup/Label_Text:UILabel", "YES_Btn/Label:UILabel", "NO_Btn/Label:UILabel" },
        // the mail window's list in its scroll view
        ["08_UIMail"] = new[] { "ListScroll:UIScrollView", "ListScroll/itemListGrid:UIGrid", "UIMail itemListGrid=ListScroll/itemListGrid scrollView=ListScroll" },
        ["UI_Select"] = new[] { "ParticleSystem" },
        ["UItutorial_highlight_Eff"] = new[] { "ParticleSystem" },
        ["UIMessageBox"] = new[] { "UIMessageBox", "Popup/Label_Text:UILabel" },
        // the reconnect box: its two buttons (hidden while a reconnect runs) and its wait sign
        ["UIReconnectBox"] = new[] { "UIReconnectBox", "btnRoot/reconnectBtn/Label:UILabel text=Reconnect", "btnRoot/serverSelectBtn/Label:UILabel text=Servers",
            "waitObj/Label:UILabel text=Connecting..." },
        // achievements: the seven category tabs (grade first), the list and grade strips in their
        // scroll views; a list row (a mission row too) with its three reward icons, a grade row with
        // its stat label; the grade-up popup with one stat row
        ["16_UIAchievement"] = new[] { "ListScroll:UIScrollView", "ListScroll/ListGrid:UIGrid", "GradeScroll:UIScrollView", "GradeScroll/GradeGrid:UIGrid",
            "UIAchievement ListGrid=ListScroll/ListGrid GradeGrid=GradeScroll/GradeGrid" }.Concat(Array("categoryTabs", 7, "UIAchieveTab")).ToArray(),
        ["UIAchieveListItem"] = new[] { "UIAchievementListItem" }.Concat(Array("itemIconArr", 3, "UIPopupItemIcon")).ToArray(),
        ["UIQuestSubItem"] = new[] { "UIAchievementListItem" }.Concat(Array("itemIconArr", 3, "UIPopupItemIcon")).ToArray(),
        ["UIAchievementGradeItem"] = new[] { "UIAchievementGradeItem" }.Concat(Array("statusLabelArr", 1, "UILabel")).ToArray(),
        ["Grade_Up"] = new[] { "UIAchieveGardeUPResult" }.Concat(Array("currGradeAttrLabels", 1, "UILabel"))
            .Concat(Array("nextGradeAttrLabels", 1, "UILabel")).Concat(Array("GradeAttrGapLabels", 1, "UILabel")).ToArray(),
        // the world map: the world view (Area01 holds one label per map, named by the map's index),
        // the area view, the title tabs, the list tabs, the list's scroll view, the shut box where the other
        // tabs' rows are parked, and the currency box
        ["03_UImap"] = new[] { "UIWorldMap", "UIScrollView", "worldMap/Area01/1:UILabel", "worldMap/Area01/2:UILabel", "hideObj:active=false",
            "areaMap:UIWorldMapArea", "areaMap/characterLocation:UISprite", "UIMoney_Box:UIMoney_Box" }
            .Concat(Enumerable.Range(0, 3).Select(i => $"WorldTabArray{i}:UILabel"))
            .Concat(Enumerable.Range(0, 3).Select(i => $"mapInfoTabArray{i}:UITabBase")).ToArray(),
        // the money box (the inventory's extension) and the two-button box: their texts in the popup, the buttons' captions
        ["UIMessageBox_Money"] = new[] { "UIMessageBox_Money", "Popup/Label_Text:UILabel", "Popup/Label_Cost:UILabel", "Popup/spr_icon_money:UISprite" },
        ["UIMessageBox_TwoButton"] = new[] { "UIMessageBox_TwoButton", "Popup/Label_Text:UILabel", "YES_Btn/Label:UILabel", "NO_Btn/Label:UILabel" },
        ["UIMessageBox_Party"] = new[] { "UIMessageBox_Party", "Popup/Label_Text:UILabel" },
        ["UIMessageBox_Chase"] = new[] { "UIMessageBox_Chase", "MoveBtn:UIButton", "ImmediatelyMoveBtn:UIButton",
            "ProtalMoveBtn:UIButton", "WarningLabel:UILabel" },
        // the options window and its four tabs
        ["07_UIOption"] = new[] { "UIOptionManager", "Options[4]", "Options0:UIOption_Graphic", "Options1:UIOption_Sound",
            "Options2:UIOption_System", "Options3/couponPopupWindow:UIOption_Account_CouponPopup", "Options3/couponPopupWindow:TweenScale", "Options3:UIOption_Account", "Options3/GoogleObj[2]", "Options3/FacebookObj[2]", "Options3/GamePushTab:UITabBase",
            "Options0/ShadowOptionTab:UITabBase", "Options0/EffectOptionTab:UITabBase" }
            .Concat(Array("Options0/BaseOptionTabs", 3, "UITabBase")).Concat(Array("Options0/TextureOptionTabs", 3, "UITabBase"))
            .Concat(Array("Options0/ResolutionOptionTabs", 3, "UITabBase")).Concat(Array("Options0/UnitOptionTabs", 4, "UITabBase"))
            .Concat(Array("Options0/FrameOptionTabs", 3, "UITabBase"))
            .Concat(new[] { "PartyInviteOptionTab", "GuildInviteOptionTab", "WhisperOptionTab", "AutoRevivalOptionTab",
                "immediatelyRevivalOptionTab", "MySkillRangeViewOptionTab", "TargetSkillRangeViewOptionTab" }.Select(t => $"Options2/{t}:UITabBase"))
            .Concat(Array("Options2/HpPotionOptionTabs", 4, "UITabBase")).Concat(Array("Options2/HpPotionGradeOptionTabs", 3, "UITabBase"))
            .Concat(Array("Options2/MpPotionOptionTabs", 4, "UITabBase")).Concat(Array("Options2/MpPotionGradeOptionTabs", 3, "UITabBase"))
            .Concat(Array("Options2/SleepModeOptionTabs", 3, "UITabBase"))
            // each entry's checked look with its caption (the radio groups' start unchecked; Open checks the kept one)
            .Concat(Checked("Options0/BaseOptionTabs", "Low", "Middle", "High")).Concat(Checked("Options0/TextureOptionTabs", "Low", "Middle", "High"))
            .Concat(Checked("Options0/ResolutionOptionTabs", "1280x720", "1920x1080", "2560x1440")).Concat(Checked("Options0/UnitOptionTabs", "10", "20", "30", "All"))
            .Concat(Checked("Options0/FrameOptionTabs", "30fps", "45fps", "60fps"))
            .Concat(Checked("Options2/HpPotionOptionTabs", "30%", "50%", "70%", "90%")).Concat(Checked("Options2/HpPotionGradeOptionTabs", "1", "2", "3"))
            .Concat(Checked("Options2/MpPotionOptionTabs", "30%", "50%", "70%", "90%")).Concat(Checked("Options2/MpPotionGradeOptionTabs", "1", "2", "3"))
            .Concat(Checked("Options2/SleepModeOptionTabs", "0", "1", "2"))
            .Concat(new[] { "Options0/ShadowOptionTab", "Options0/EffectOptionTab", "Options3/GamePushTab" }.Concat(new[] { "PartyInviteOptionTab", "GuildInviteOptionTab",
                "WhisperOptionTab", "AutoRevivalOptionTab", "immediatelyRevivalOptionTab", "MySkillRangeViewOptionTab", "TargetSkillRangeViewOptionTab" }.Select(t => $"Options2/{t}"))
                .Select(t => $"{t}/CheckImage/Label:UILabel text=On"))
            .Concat(new[] { "Options3/GoogleObj1:UILabel text=Google", "Options3/FacebookObj1:UILabel text=Facebook" }).ToArray(),   // the linked sign-in's mark
        // the back key's quit box (no script of the tree is on it)
        ["UIQuitBox"] = new[] { "Popup/Label_Text:UILabel text=종료하시겠습니까?", "YES_Btn/Label:UILabel text=확인", "NO_Btn/Label:UILabel text=취소" },
        // the windows of the HUD's activity and collect buttons and the item receive popup, each with its title
        ["17_UICollect"] = new[] { "UICollect", "titleLabel:UILabel text=도감" },
        ["18_UIActivity"] = new[] { "UIActivity", "titleLabel:UILabel text=이벤트" },
        ["UIPopupReceive"] = new[] { "UIPopupReceive", "titleLabel:UILabel text=획득" },
        // the store: four tabs (cash, diamond, gold, coin), each showing the window of main category
        // tab + 1, the grid they share, the buy popups (the pk grade's sprite in its box), the
        // costume popup, a window's category tab (a button with its caption) and the currency box
        ["05_UIStore"] = new[] { "UIStore", "orginSubTab:UITabBase", "orginSubTab:UIButton", "orginSubTab/Label:UILabel",
            "ui_buyitem:UIStore_PopupBuyItem", "ui_buyitem/pkLimitObj/icon:UISprite", "ui_buySetitem:UIStore_PopupBuyItem",
            "ui_buySetitem/pkLimitObj/icon:UISprite", "ui_popupCostume:UIStore_PopupCostume", "UIMoney_Box:UIMoney_Box", "storeWindowArray[4]" }
            .Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { $"storeWindowArray{i}:UIStoreWindowBase mainCategoryIndex={i + 1}",
                $"ShopTabArray{i}:UITabBase LinkObj=storeWindowArray{i}" }))
            .Prepend("ShopTabArray[4]").ToArray(),
        ["FreeLockGameCamera"] = new[] { "FreeLockGameCamera", "mainCamera:Camera", "mainCamera:CameraController", "mainCamera:Animator", "mainCamera:CameraWork" },
        // an overhead name and gauges: the children in the order the code reads them
        ["ObjectInfoItem2"] = new[] { "name:UILabel", "hp:UISprite", "hpBack:UISprite", "mp:UISprite", "mpBack:UISprite" },
        ["DamageTextItem"] = new[] { "UIDamageTextItem" },
        // a drop's notice on the HUD: the item's icon and name
        ["UIDropItem"] = new[] { "UIDropItem", "itemicon:UIItemIcon" },
        // the level-up banner: the new level's label; it goes 3 s after it shows (AutoDestroy's lifetime)
        ["Level_Up"] = new[] { "levelLabel:UILabel", "AutoDestroy immediateDestroyTime=3" },
        // the playable bodies (Table_Char's paths): the model's Animator on the root, which
        // ObjectData.CompleteGameObject hands to CharAnimator, with its controller's IsDead (the
        // death and revival in CharAnimator.Update); the model's CharEvents (effects on the body: a potion's,
        // the revival's in CharAnimator.RevivalPlayer), TopSocket (hidden at death by EffectClear, shown again at
        // the revival) and the AfterImageComponent beside the Animator (the fever mode's trail, CharAnimator.RunFeverMode)
        ["Exiless"] = new[] { "Animator IsDead=false", "CharEvents", "TopSocket:", "AfterImageComponent" },
        ["Lancer"] = new[] { "Animator IsDead=false", "CharEvents", "TopSocket:", "AfterImageComponent" },
        ["Edgewalker"] = new[] { "Animator IsDead=false", "CharEvents", "TopSocket:", "AfterImageComponent" },
        ["Gunner"] = new[] { "Animator IsDead=false", "CharEvents", "TopSocket:", "AfterImageComponent" },
        // the guardian's beast that the tutorial's character turns into (UIGuardianSkillTutorial.OnClickGuarianSkill)
        ["Mon_Chimera_A_01"] = new[] { "Animator IsDead=false", "CharEvents", "TopSocket:" },
        // the guardians' bodies (Guardian table's path), with the Animator that GuardianAI drives
        ["guardian_1"] = new[] { "Animator" }, ["guardian_2"] = new[] { "Animator" }, ["guardian_3"] = new[] { "Animator" },
        ["guardian_4"] = new[] { "Animator" }, ["guardian_5"] = new[] { "Animator" }, ["guardian_6"] = new[] { "Animator" },
        ["guardian_7"] = new[] { "Animator" }, ["guardian_8"] = new[] { "Animator" }, ["guardian_9"] = new[] { "Animator" },
        ["guardian_10"] = new[] { "Animator" }, ["guardian_85"] = new[] { "Animator" },
        ["CharLight"] = new[] { "CharLightMgr" },
        ["UIRaidResult"] = new[] { "UIRaid_Result" },
        // the raid's window (its one difficulty row of GameData raid_dungeon_info is tab 0) and its reward icons' grid
        ["24_UIRaid"] = DungeonScreen("UIRaid", "ItemIconList:UIGrid"),
        // the guardian register direction (its bundle path spells it "UIDIrection") and a random box result's icon
        ["UIDIrectionGuardianRegister"] = new[] { "UIDirectionGuardianRegister" },
        ["UIRandomResultIcon"] = new[] { "UIRandomBoxResultIcon" },
        // the random box result's effects, each a particle system that the icon plays
        ["UIGuardian_gacha_back_eff"] = new[] { "ParticleSystem" },
        ["UIGuardian_gacha_Eff"] = new[] { "ParticleSystem" },
        ["UIGuardian_gacha_Eff_green"] = new[] { "ParticleSystem" },
        ["UIGuardian_gacha_Eff_blue"] = new[] { "ParticleSystem" },
        // the trade window: the item and diamond count popups (hidden until opened), the trade chat with its
        // text list and its input, whose label the chat reads
        ["UI_Trade"] = new[] { "UITrade", "popupItemCounter:UITrade_ItemCounter", "popupItemCounter:active=false",
            "popupCashCounter:UITrade_CashCounter", "popupCashCounter:active=false", "tradeChat/textList:UIChatTextList",
            "tradeChat/inputBox:UIInput", "tradeChat/inputBox/label:UILabel", "tradeChat:UITradeChat inputLabel=tradeChat/inputBox/label" },
        // the friend window: four tabs named by their index (each with its "new" mark), the list (a grid in a
        // scroll view) and the hidden pool of rows, the counts (a title, then its value), the search result row
        ["20_UIFriend"] = new[] { "scrollView:UIScrollView", "scrollView:UIPanel", "scrollView/CurrList:UIGrid", "HideObj:active=false",
            "RefreshRecommendListBtn:UIButton", "RefreshRecommendListBtn:UISprite" }
            .Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { $"tabs/{i}:UIFriendTab", $"tabs/{i}/NewRecvImage:" }))
            .Concat(new[] { "FriendCount", "FriendShipCount", "WaitCount" }.SelectMany(c => new[] { $"{c}/title:UILabel", $"{c}/value:UILabel" }))
            .Concat(FriendRow("searchResult")).Append("UIFriendManager tabs=tabs/0,tabs/1,tabs/2,tabs/3 CurrList=scrollView/CurrList").ToArray(),
        ["UIFriend_CharacterItem"] = FriendRow(null).ToArray(),
        // the blacksmith: the seven tab buttons, the sound list and the panels, each with its item
        // list (a grid in the panel, which scrolls), tab buttons in a row of their own (each with its
        // off and on looks), result popup and what the code reads on them
        ["13_UIBlackSmith"] = new[] { "UIBlackSmith", "blackSmithSoundList[1]", "_uiSort:UIBlackSmith_Sort", "_uiSort:active=false" }
            .Concat(Array("tabBtns", 7, "UITabBase"))
            .Concat(SmithPanel("_uiLevelup", "UIBlackSmith_Levelup", "goPopup_count:UIPopupBase", "levelupBtnCollider:BoxCollider", "bundleBtnCollier:BoxCollider",
                "effectAnim:Animator", "effectAnim:UIBlackSmithEffect", "bundlePopupObj:UIBlackSmith_EnchantBundlePopup", "bundlePopupObj/allBtn:UITabBase"))
            .Concat(Array("_uiLevelup/bundlePopupObj/gradeArray", 6, "UITabBase"))
            .Concat(SmithPanel("_uiEnchant", "UIBlackSmith_Enchant", "label_stat_title[3]", "label_stat_value[3]", "label_next_value[3]",
                "label_result_stat_title[3]", "label_result_stat_value[3]", "label_result_next_value[3]"))
            .Concat(SmithPanel("_uiPromo", "UIBlackSmith_Promotion", "StatusLabels[5]", "ResultStatusLabels[5]"))
            .Concat(SmithPanel("_uiCompose", "UIBlackSmith_Compose", "StatusLabels[5]"))
            // option change: the option slots named by their number, the options, the reroll popup
            .Concat(SmithPanel("_uiOptionChange", "UIBlackSmith_OptionChange goAttrSlot=" + string.Join(",", Enumerable.Range(1, 5).Select(i => $"_uiOptionChange/slots/{i}")),
                "StatusLabels[5]", "popupOptionEffect:UIBlackSmith_PopupOptionEffect", "popupOptionEffect/NameSlots[5]", "popupOptionEffect/StatusLabels[5]",
                "popupOptionEffect/effects[5]", "popupOptionEffect/cashingObj:UILabel", "popupOptionEffect/cashingObj:TweenPosition"))
            .Concat(SmithPanel("_uiTranscend", "UIBlackSmith_Transcend"))
            .Concat(SmithPanel("_uiSkillUp", "UIBlackSmith_SkillUp")).ToArray(),
        ["UIBlackSmith_Item"] = new[] { "UIBlackSmith_Item", "checkObj:UISprite" },
        // an item's info popup: level, grade and battle point each in a box of their own (the popup
        // hides them for general items), the item icon and the signature skill's info
        ["UIItemPopupInfo"] = new[] { "level/label_item_level:UILabel", "grade/label_item_grade:UILabel", "battlepoint:UIWidget", "battlepoint/label_item_battlepoint:UILabel",
            "UIItemPopupInfo label_item_level=level/label_item_level label_item_grade=grade/label_item_grade label_item_battlepoint=battlepoint/label_item_battlepoint",
            "itemIcon:UIItemIcon", "signatureInfoUI:UIInventorySignatureSkillInfo" },
        ["UIMessageBox_TwoButton"] = new[] { "UIMessageBox_TwoButton", "Popup/Label_Text:UILabel", "YES_Btn/Label:UILabel", "NO_Btn/Label:UILabel" },
        // the blacksmith's directions, with the item icons they show
        ["UIDirectionEnchant"] = new[] { "UIDirectionEnchant", "itemIcon:UIItemIcon" },
        ["UIDirectionPromotion"] = new[] { "UIDirectionPromotion", "itemIcon:UIItemIcon" },
        ["UIDirectionTranscend"] = new[] { "UIDirectionTranscend", "itemIcon:UIItemIcon" },
        ["UIDirectionCompose"] = new[] { "UIDirectionCompose", "LeftitemIcon:UIItemIcon", "RightItemIcon:UIItemIcon" },
        // the guardian book: its three tabs, each showing its page (the guardians, the collection, the
        // decomposition); the guardian page's list (a grid in a scroll view), its three equip slots,
        // the selected guardian's stats (a title with its value below it), sort tabs by skill type,
        // the level-up and grade-up popups and their results (hidden until used)
        ["UIGuardianBook"] = new[] { "UIGuardianBookManager", "TabArray[3]", "TabArray0:UITabBase LinkObj=guardianinfoPage",
            "TabArray1:UITabBase LinkObj=guardianCollectionPage", "TabArray2:UITabBase LinkObj=guardianDecompositionPage",
            "guardianinfoPage/scroll:UIScrollView", "guardianinfoPage/scroll/ListGrid:UIGrid", }
            // the selected guardian's name, grade, stats (a title with its value below it), skill, tickets and buttons, in its info box
            .Concat(new[] { "currSelectEquipItemNameLabel:UILabel", "currSelectEquipItemGradeLabel:UILabel", "uiSkillBtn:", "skillIcon:UISprite", "skillInfoLabel:UILabel",
                "ticketCountLabel:UILabel", "equipBtnLabel:UILabel", "upBtnLabel:UILabel" }.Select(e => $"guardianinfoPage/currSelectInfo/{e}"))
            .Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { $"guardianinfoPage/currSelectInfo/stat{i}:UILabel", $"guardianinfoPage/currSelectInfo/stat{i}/value:UILabel" }))
            .Concat(new[] { "guardianinfoPage:UIGuardianInfoPage ListGrid=guardianinfoPage/scroll/ListGrid " + string.Join(" ", new[] { "currSelectEquipItemNameLabel",
                "currSelectEquipItemGradeLabel", "uiSkillBtn", "skillIcon", "skillInfoLabel", "ticketCountLabel", "equipBtnLabel", "upBtnLabel" }.Select(f => $"{f}=guardianinfoPage/currSelectInfo/{f}"))
                + " currSelectEquipItemStatTitleArray=" + string.Join(",", Enumerable.Range(0, 4).Select(i => $"guardianinfoPage/currSelectInfo/stat{i}")),
            "guardianinfoPage/hideObj:active=false", "guardianinfoPage/currInfoView:active=false",
            "guardianinfoPage/autoSummonBtn:UITabBase", "guardianinfoPage/skillinfo:UIInventorySignatureSkillInfo",
            "guardianinfoPage/levelupResult:UiGuardianLevelupResultPopup", "guardianinfoPage/levelupResult:active=false", "guardianinfoPage/levelupResult/GradeStatViewArray[4]",
            "guardianinfoPage/gradeupResult:UIGuardianGradeUpResultPopup", "guardianinfoPage/gradeupResult:active=false",
            "guardianinfoPage/gradeupResult/currStats[4]", "guardianinfoPage/gradeupResult/nextStats[4]",
            "guardianinfoPage/LevelupPopupObj:UIGuardianLevelupPopup", "guardianinfoPage/LevelupPopupObj:active=false",
            "guardianinfoPage/GradeupPopupObj:UIGuardianGradeUpPopup", "guardianinfoPage/GradeupPopupObj:active=false", "guardianinfoPage/GradeupPopupObj/GradeStatViewArray[4]",
            // the selected guardian's view with its own level-up and equip buttons, over the same popups
            "guardianinfoPage/currInfoView:UIGuardianCurrInfoView LevelupPopupObj=guardianinfoPage/LevelupPopupObj GradeupPopupObj=guardianinfoPage/GradeupPopupObj skillinfo=guardianinfoPage/skillinfo",
            // the collection page: its list, the icons of the selected set (a grid)
            "guardianCollectionPage:UIGuardianCollectionPage", "guardianCollectionPage/currIconGrid:UIGrid",
            // the decomposition page: the cards and the picked ones (grids), the count and bundle popups and the result
            "guardianDecompositionPage:UIGuardianDecompositionPage",
            "guardianDecompositionPage/DecompositionPoup:UIGuardianDecompositionCountPopup", "guardianDecompositionPage/DecompositionPoup:active=false",
            "guardianDecompositionPage/BundleSelectPopup:UIGuardianBundleSelectPopup", "guardianDecompositionPage/BundleSelectPopup:active=false",
            "guardianDecompositionPage/BundleSelectPopup/allBtn:UITabBase", "guardianDecompositionPage/BundleSelectPopup/resistered:UITabBase",
            "guardianDecompositionPage/resultPopup:UIGuardianDecompositionResult", "guardianDecompositionPage/resultPopup:active=false",
            "guardianDecompositionPage/resultPopup/itemIcon:UIItemIcon" })
            .Concat(Array("guardianinfoPage/sortTabs", 3, "UITabBase"))
            .Concat(Array("guardianinfoPage/guardianEquipSlot", 3, "UIGuardianBookItem"))
            .Concat(Enumerable.Range(0, 3).SelectMany(i => new[] { $"guardianinfoPage/guardianEquipSlot{i}:BoxCollider", $"guardianinfoPage/guardianEquipSlot{i}:active=false" }))
            .Concat(Array("guardianinfoPage/currInfoView/statTitleArray", 4, "UILabel"))
            .Concat(Enumerable.Range(0, 4).Select(i => $"guardianinfoPage/currInfoView/statTitleArray{i}/value:UILabel"))
            .Concat(Array("guardianDecompositionPage/BundleSelectPopup/gradeArray", 6, "UITabBase")).ToArray(),
        // the PK window (UIGame.OpenPvp): the kill and death list (a grid in its scroll view), the
        // option page (UIPvpSetting, hidden until opened) with its on/off tab pairs and toggles, the
        // taunt and revenge popups
        ["25_UIPK"] = new[] { "PvpEnemyList/scroll:UIScrollView", "PvpEnemyList/scroll/listGrid:UIGrid", "UIPvp listGrid=PvpEnemyList/scroll/listGrid",
            "PvpOption:active=false", "PvpOption:UIPvpSetting", "PvpOption/PartyMemberAttackToggle:UITabBase", "PvpOption/GuildMemberAttackToggle:UITabBase" }
            .Concat(Array("PvpOption/counterAttackTabs", 2, "UITabBase")).Concat(Array("PvpOption/PkOnOffTabs", 2, "UITabBase"))
            .Concat(Array("PvpOption/TargetOnOffTabs", 2, "UITabBase")).ToArray(),
        // the challenge hub (jobs 3-5): the towers' windows, each a floor list (50 floors cloned from the one
        // UITowerItem, in a grid that centres on a floor, in its scroll view), the elite and shadow rooms' windows
        ["UI_Challenge"] = new[] { "UIChallenge" },
        ["UI_Challenge_InfinityTower"] = Tower("E_INFINITY").ToArray(),
        ["UI_Challenge_FreeFightTower"] = Tower("E_FREEFIGHT", " monsterListRoot=MonsterScroll/monsterListRoot")
            .Concat(new[] { "MonsterScroll:UIScrollView", "MonsterScroll/monsterListRoot:UIGrid" }).ToArray(),
        ["MonsterLabelItem"] = new[] { "label:UILabel" },
        ["UIEliteDungeon"] = new[] { "UIEliteDungeon", "itemNameArr[5]", "ItemIconList:UIGrid" }.Concat(Array("LevelBtns", 5, "UITabBase")).ToArray(),
        ["UI_Challenge_Shadow"] = new[] { "UIShadowDungeon", "itemNameArr[5]", "ItemIconList:UIGrid" }.Concat(Array("LevelBtns", 5, "UITabBase"))
            .Concat(Array("ClassTabs", 5, "UITabBase")).ToArray(),
        ["UIGuardianBookItem"] = new[] { "UIGuardianBookItem", "BoxCollider" },
        ["UIGuardianCollectionItem"] = new[] { "UIGuardianCollectionListItem" },
        // the guardian directions (some bundle paths spell them "UIDIrection"); the decomposition's cards
        // fly to the centre for half a second
        ["UIDIrectionGuardianLevelup"] = new[] { "UIDirectionGuardianLevelup" },
        ["UIDIrectionGuardianGradeUp"] = new[] { "UIDirectionGuardianGradeUp" },
        // the training hub: the remaining entries of gold, exp, day and equipment; each dungeon's screen with its
        // five difficulty tabs (named by the 0-based difficulty, as ChangeDungeonLevel reads them); the day's
        // seven day tabs (0 Monday .. 6 Sunday, as ClickDayTab reads them) on its map (Table_Map 103)
        ["UI_Training"] = new[] { "UITrainingManager" }.Concat(Array("countLabelArray", 4, "UILabel")).ToArray(),
        ["UIGoldDungeon"] = DungeonScreen("UIGoldDungeon"),
        ["UIExpDungeon"] = DungeonScreen("UIExpDungeon"),
        ["UIDayDungeon"] = Enumerable.Range(0, 7).Select(i => $"days/{i}:UITabBase")
            .Concat(DungeonScreen("UIDailyDungeon mapID=103 TabArray=" + string.Join(",", Enumerable.Range(0, 7).Select(i => $"days/{i}")), "itemNameArr[2]")).ToArray(),
        ["UIEquipDungeon"] = DungeonScreen("UIEquipDungeon", "itemNameArr[5]"),
        // the old dungeon screen: its gold panel (UIDungeon_Window of type GOLD) in arrUI
        ["10_UIDungeon"] = new[] { "arrUI[1]", "UIDungeon", "arrUI0/root:UIDungeon_Window" },
        // the result window: the gold, exp and item rows of its success and fail panels
        ["11_UIDungeon_result"] = new[] { "UIDungeon_Result", "SuccessObjArray[3]", "FailObjArray[3]" },
        // the countdown at a dungeon's start
        ["Wave_Count"] = new[] { "UIDungeonCount" },
        // a gold coin that a gold dungeon's monster drops (ObjectManager.CreateItemCoin)
        ["drop_Coin"] = new[] { "ItemDropItem" },
        ["UIDirectionGuardianDecomposition"] = new[] { "UIDirectionGuardianDecomposition DelayTime=0.5", "centerItemIcon:UIGuardianCardListItem" },
        // the battle hub (job 6): the PvP window with its three buff boxes (each a check sprite, off at first, and a price label),
        // the ranking and reward popups (hidden until opened); a rival row; the result, whose rank and score gains each sit in a box
        // of their own that the result hides when there is no gain, and its straight-win digits in their box
        ["UI_Battle"] = new[] { "UIBattle" },
        ["UI_Battle_Solo"] = new[] { "UIBattleSolo", "rankPopup:UIBattleRank", "rankPopup:active=false", "rewardPopup:UIBattleReward", "rewardPopup:active=false" }
            .Concat(Array("BuffCheckBox", 3, "UITabBase"))
            .Concat(Enumerable.Range(0, 3).SelectMany(i => new[] { $"BuffCheckBox{i}/CheckImage:UISprite", $"BuffCheckBox{i}/CheckImage:active=false", $"BuffCheckBox{i}/Label:UILabel" })).ToArray(),
        ["UIBattlePlayerItem"] = new[] { "DungeonBattleSolo_Player" },
        ["UIPvpResult"] = new[] { "changeRank/ChangeRankLabel:UILabel", "changeHonor/ChangeHonorPointLabel:UILabel", "Victories/victoriesNumberSpr:UISprite",
            "UIPvpResult ChangeRankLabel=changeRank/ChangeRankLabel ChangeHonorPointLabel=changeHonor/ChangeHonorPointLabel victoriesNumberSpr=Victories/victoriesNumberSpr" },
    };

    /// <summary>A blacksmith panel below the window: its script (with the field values given), the item
    /// list's grid in the panel, which scrolls, its three tab buttons in a row of their own, each with
    /// its off and on looks, its result popup, and the entries given below it.</summary>
    static IEnumerable<string> SmithPanel(string panel, string script, params string[] entries)
        => new[] { $"{panel}/itemListGrid:UIGrid", $"{panel}:UIScrollView", $"{panel}/goResult:UIPopupBase",
                $"{panel}:{script} goTabButton=" + string.Join(",", Enumerable.Range(0, 3).Select(i => $"{panel}/tabs/{i}")) }
            .Concat(Enumerable.Range(0, 3).SelectMany(i => new[] { $"{panel}/tabs/{i}/off:", $"{panel}/tabs/{i}/on:" }))
            .Concat(entries.Select(e => $"{panel}/{e}"));

    /// <summary>A friend row (UIFriendCharacterItemInfo) on that object (null: the prefab's root): its eight
    /// buttons (party, send points, delete, refuse, accept, cancel, request, receive points), each with its sprite.</summary>
    static IEnumerable<string> FriendRow(string at)
    {
        string p = at == null ? "" : at + "/";
        return Enumerable.Range(0, 8).SelectMany(i => new[] { $"{p}btnArray{i}:UIButton", $"{p}btnArray{i}:UISprite" })
            .Prepend($"{p}btnArray[8]").Prepend(at == null ? "UIFriendCharacterItemInfo" : $"{at}:UIFriendCharacterItemInfo");
    }

    /// <summary>A training dungeon's screen: its script (with the field values given) and five difficulty tabs named
    /// 0..4, in LevelBtns, and the entries given.</summary>
    static string[] DungeonScreen(string script, params string[] entries)
        => Enumerable.Range(0, 5).Select(i => $"levels/{i}:UITabBase")
            .Append($"{script} LevelBtns=" + string.Join(",", Enumerable.Range(0, 5).Select(i => $"levels/{i}"))).Concat(entries).ToArray();

    /// <summary>A tower's window: its UIChallengeTown and the floor list (UITowerList on a grid that centres
    /// on a floor, in its scroll view) with the one floor item that it clones, and its reward icon.</summary>
    static IEnumerable<string> Tower(string type, string links = "")
        => new[] { $"UIChallengeTown eTowerType={type}{links}", "TowerScroll:UIPanel", "TowerScroll:UIScrollView", "TowerScroll/TowerGrid:UIGrid",
            "TowerScroll/TowerGrid:UICenterOnChild", $"TowerScroll/TowerGrid:UITowerList eTowerType={type}",
            "TowerScroll/TowerGrid/UITowerItem:UITowerItem", "TowerScroll/TowerGrid/UITowerItem/icon:UIItemIcon" };

    /// <summary>A tutorial cut scene (TutorialManager's cutSceneList[n]) in its scene object (arrSceneDataList[n]): a director
    /// that plays for 3 s when the tutorial starts it, where the character stands after it; its actors: the
    /// character of each class (Player_class_...) and the monsters given ("name x,y,z": a body with its Animator, CharEvents and TopSocket).</summary>
    static IEnumerable<string> Cut(int n, string at, params string[] monsters)
        => new[] { "exiless", "lancer", "edgewalker", "gunner", "mystic" }.Select(c => $"Player_class_{c}:")
            .Concat(monsters.Select(m => m.Split(' ')).SelectMany(m => new[] { $"{m[0]}:Animator position={m[1]}", $"{m[0]}:CharEvents", $"{m[0]}/TopSocket:" }))
            .Select(a => $"TutorialManager/arrSceneDataList{n}/cut/{a}").Prepend($"TutorialManager/arrSceneDataList{n}/cut:PlayableDirector playOnAwake=False duration=3 position={at}");

    /// <summary>A system guide's tutorial: its full-screen button, text box, step objects and guide index.</summary>
    static string[] Guide(string script, int index, int steps = 12)
        => new[] { "UIButton", "BoxCollider", "textBox:UITutorialTextBox", $"tutorialObjs[{steps}]", $"{script} SystemGuideIndex={index}" };

    /// <summary>The option entries of an array: each one's checked look (off at first) with its caption.</summary>
    static IEnumerable<string> Checked(string tabs, params string[] captions)
        => captions.SelectMany((c, i) => new[] { $"{tabs}{i}/CheckImage:active=false", $"{tabs}{i}/CheckImage/Label:UILabel text={c}" });

    /// <summary>An array field of n elements, each a child carrying the script.</summary>
    static IEnumerable<string> Array(string field, int n, string script)
        => Enumerable.Range(0, n).Select(i => $"{field}{i}:{script}").Prepend($"{field}[{n}]");

    static int Main(string[] args)
    {
        string root = FindRoot();
        string data = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(root, "PlayerData");
        StandIn.Configure(Path.Combine(root, "Assets"), data, FrameStep);
        Assembly.Load("Assembly-CSharp");
        ConvertTables();
        var ngui = new HashSet<string>(Directory.GetFiles(Path.Combine(root, "stubs", "NGUI"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"\bclass\s+(\w+)").Select(m => m.Groups[1].Value)));
        StandIn.isPrefabContent = t => t.Namespace == null && ngui.Contains(t.Name);
        StandIn.sceneTable = name => Scenes.TryGetValue(name, out var roots) ? roots : MapScene(name);
        // a numbered window such as 02_UIInventory carries the script of the name after the number
        StandIn.prefabTable = name => Prefabs.TryGetValue(name, out var scripts) ? scripts
            : Regex.IsMatch(name, @"^\d+_") ? new[] { name.Substring(name.IndexOf('_') + 1) }
            : Regex.IsMatch(name, @"^npc_\d+$", RegexOptions.IgnoreCase) ? new[] { "Animator" } : null;   // a monster's or NPC's body
        StandIn.stateBehaviours = (animator, state) => MotionEvents(state);
        StandIn.stateLooping = (animator, state) => state == "collect";   // the gathering motion, until CollectComplete
        SceneManager.sceneLoaded += (scene, mode) =>
            Console.Out.WriteLine($"[Player] scene loaded: {scene.name}{(mode == LoadSceneMode.Additive ? " (additive)" : "")}");

        SceneManager.LoadScene(FirstScene);
        Run();
        StandIn.Quit();
        Console.Out.WriteLine("[Player] quit");
        return 0;
    }

    /// <summary>What a map scene holds beside its portals: the village's safe zone, a trigger on the
    /// SafeZone layer around the square where its NPCs stand (CharAnimator.OnTriggerEnter), its
    /// shop, which opens the store as the character walks up to it (CheckDistancePlayer), and its
    /// collect objects (CollectItemManager).</summary>
    static readonly Dictionary<string, string[]> MapContent = new Dictionary<string, string[]>
    {
        ["town_village"] = new[] { "SafeZone:BoxCollider isTrigger=True size=8.5,10,8.5 layer=SafeZone position=84.75,0,24.75",
            "Shop:CheckDistancePlayer mapID=1 position=80,0,12",
            // a relic (item 15001) to gather by the square, for the collect task of quest 101
            "CollectItemManager/Relic0:CollectItem itemNum=15001 position=76,0,24", "CollectItemManager arrItems=Relic0" },
        // the challenge rooms' instance maps hold their controllers
        ["infinitytower"] = new[] { "InfinityTower" },
        ["freefighttower"] = new[] { "FreeFightTower" },
        ["elitedungeon"] = new[] { "SingleDungeon_Elite" },
        ["shadowdundeon"] = new[] { "ShadowDungeon" },
        // the PvP arena (Table_Map 107) holds the duel's controller
        ["pvpdungeon"] = new[] { "DungeonBattleSolo" },
        // the raid's map (Table_Map 104): RaidDungeon with its two doors (a NavMeshObstacle, the leaf that slides open) and
        // two gates (a PortalObject with its effect), which its Trigger row's steps name from 1
        ["raiddungeon"] = new[] { "RaidDungeon", "RaidDungeon/Doors[2]", "RaidDungeon/Gates[2]" }
            .Concat(Enumerable.Range(0, 2).SelectMany(i => new[] { $"RaidDungeon/Doors{i}:NavMeshObstacle position=10,0,{20 + 15 * i}", $"RaidDungeon/Doors{i}/leaf:TweenPosition",
                $"RaidDungeon/Gates{i}:PortalObject mapID=104 position=10,0,{60 + 20 * i}", $"RaidDungeon/Gates{i}/effect:" })).ToArray(),
    };

    /// <summary>A map scene: a "MAP" object and the map's portals, each a PortalObject that sends the
    /// teleport to its Portal-table row's map, standing at the row's place, with a range of 3 (CharAnimator.MoveToTarget's
    /// walks stop 2 units short of the portal), and what MapContent names.</summary>
    static string[] MapScene(string name)
    {
        string xml = Path.Combine(Application.dataPath, "Table", "XML");
        var maps = new LantaRex.XML_Map_Table();
        maps.DeSerialize(Path.Combine(xml, "Table_Map.xml"), null);
        var portals = new LantaRex.XML_Portal_Table();
        portals.DeSerialize(Path.Combine(xml, "Table_Portal.xml"), null);
        var map = maps.smap.Find(m => m.scene == name);
        return portals.portal.Where(p => p.map == map?.index).SelectMany(p => p.portal_info).SelectMany(i => i.portal_data)
            .Select((d, i) => FormattableString.Invariant($"Portal{i}:PortalObject mapID={d.map} range=3 position={d.pos_x},0,{d.pos_z}"))
            .Prepend("MAP").Concat(MapContent.TryGetValue(name, out var content) ? content : new string[0]).ToArray();
    }

    static LantaRex.XML_Skill_Table s_Skills;

    /// <summary>The bodies' animation controller: the state of a skill's motion (Skill.motionname)
    /// carries a MotionEventState whose hit times are the skill's motionhittime (ten-thousandths of
    /// the 1 s clip); the gathering motion "collect" carries the CollectStateMachine.</summary>
    static StateMachineBehaviour[] MotionEvents(string state)
    {
        if (state == "collect") return new StateMachineBehaviour[] { ScriptableObject.CreateInstance<CollectStateMachine>() };   // the gathering motion
        if (s_Skills == null)
        {
            s_Skills = new LantaRex.XML_Skill_Table();
            s_Skills.DeSerialize(Path.Combine(Application.dataPath, "Table", "XML", "Table_Skill.xml"), null);
        }
        var skill = s_Skills.skill.Find(s => s.motionname == state && !string.IsNullOrEmpty(s.motionhittime) && s.motionhittime != "0");
        if (skill == null) return null;
        var events = ScriptableObject.CreateInstance<MotionEventState>();
        events.hitTime = skill.motionhittime.Split(',').Select(t => float.Parse(t, System.Globalization.CultureInfo.InvariantCulture) * 0.0001f).ToArray();
        events.cameraShake = new MotionEventState.ShakeInfo[0];
        events.cameraZoom = new MotionEventState.ZoomInfo[0];
        events.soundTime = new MotionEventState.SoundInfo[0];
        return new StateMachineBehaviour[] { events };
    }

    /// <summary>Turns the tables' Assets/Table/XML/*.xml into the Assets/Table/Byte/*.bytes that
    /// TableManager reads, with the project's own _WorldManager.TestXML, where bytes are missing or
    /// older than their XML; one run at a time, as runs side by side share the folder.</summary>
    public static void ConvertTables()
    {
        using var tables = new Mutex(false, "PlayerTables");
        tables.WaitOne();
        string dir = Path.Combine(Application.dataPath, "Table");
        bool stale = Directory.GetFiles(Path.Combine(dir, "XML"), "*.xml").Any(xml =>
        {
            string bytes = Path.Combine(dir, "Byte", Path.GetFileNameWithoutExtension(xml) + ".bytes");
            return !File.Exists(bytes) || File.GetLastWriteTimeUtc(bytes) < File.GetLastWriteTimeUtc(xml);
        });
        if (stale) WorldManager.TestXML();
        tables.ReleaseMutex();
    }

    static string FindRoot()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
        return Directory.GetCurrentDirectory();
    }

    /// <summary>Frames run at the pace of the clock, never ahead of it. Commands typed at a terminal run between
    /// frames as they come; piped commands run in order, with frames only where they wait, so that
    /// a run repeats.</summary>
    static void Run()
    {
        var clock = Stopwatch.StartNew();
        long frames = 0;
        int waiting = 0;
        bool piped = Console.IsInputRedirected, eof = false;
        var typed = new ConcurrentQueue<string>();
        if (!piped)
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) typed.Enqueue(l); typed.Enqueue("quit"); }) { IsBackground = true }.Start();

        while (!StandIn.quitRequested)
        {
            string command = null;
            if (waiting == 0 && s_Release != null) { var release = s_Release; s_Release = null; release(); }
            if (waiting == 0)
            {
                if (piped && !eof) { command = Console.ReadLine(); eof = command == null; }
                else if (!piped) typed.TryDequeue(out command);
            }
            if (command != null)
            {
                try { waiting = Execute(command.Trim()); }
                catch (Exception e) { Console.Out.WriteLine($"[Player] {command}: {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}"); }
                continue;
            }
            StandIn.Frame();
            frames++;
            if (waiting > 0) waiting--;
            var ahead = TimeSpan.FromSeconds(frames * FrameStep) - clock.Elapsed;
            if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
            else { clock.Restart(); frames = 0; }   // behind (it waited for typed commands, or the machine is busy): no burst of frames to catch up
        }
    }

    /// <summary>Runs one typed command; gives the number of frames to run before the next one.</summary>
    static int Execute(string line)
    {
        if (line.Length == 0) return 0;
        var parts = line.Split(' ', 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "quit": Application.Quit(); return 0;
            case "wait": return int.Parse(rest);
            case "screen": Screen(); return 0;
            case "click": Click(rest); return 0;
            case "type": Type(rest); return 0;
            case "drag": return Drag(rest);
            case "tap": return Tap(rest);
            case "key": StandIn.keyDown = Enum.Parse<KeyCode>(rest); s_Release = () => StandIn.keyDown = KeyCode.None; return 1;
            default: Console.Out.WriteLine($"[Player] unknown command: {parts[0]} (click, type, drag, tap, key, screen, wait, quit)"); return 0;
        }
    }

    /// <summary>The live script of that type; "object:Type" the one on the object of that name
    /// ("parent/object:Type" below a parent of that name, "object#N:Type" on the N-th of that name, from 0).</summary>
    static Component Live(string typeName)
    {
        var parts = typeName.Split(':');
        var type = StandIn.FindScriptType(parts[^1]) ?? throw new Exception($"no script named {parts[^1]}");
        var named = parts[0].Split('#');
        return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
            .Where(c => parts.Length == 1 || c.name == named[0] || c.transform.parent?.name + "/" + c.name == named[0])
            .Skip(parts.Length > 1 && named.Length > 1 ? int.Parse(named[1]) : 0).FirstOrDefault()
            ?? throw new Exception($"no live {typeName}");
    }

    static void Click(string rest)
    {
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var target = words[0].Split('.');
        var live = Live(target[0]);
        // a widget that the script holds: a touch on it, which NGUI's camera sends as OnClick
        var member = (object)live.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.Instance)?.GetValue(live);
        if (member is GameObject || member is Component)
        {
            (member as GameObject ?? ((Component)member).gameObject).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return;
        }
        var method = live.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == words.Length - 1)
            ?? throw new Exception($"{target[0]} has no public {target[1]} taking {words.Length - 1} argument(s)");
        var args = method.GetParameters().Select((p, i) => Argument(live, p.ParameterType, words[i + 1])).ToArray();
        method.Invoke(live, args);
    }

    /// <summary>What lifts the finger of a drag once its frames have run.</summary>
    static Action s_Release;

    /// <summary>A finger pressed on a widget, moved by (dx, dy) and held for N frames, then lifted,
    /// as NGUI's camera sends it to the widget's object.</summary>
    static int Drag(string rest)
    {
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var target = words[0].Split('.');
        var live = Live(target[0]);
        var member = live.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.Instance)?.GetValue(live);
        var go = member as GameObject ?? (member as Component)?.gameObject ?? throw new Exception($"{target[0]}.{target[1]} is no widget");
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDrag", new Vector2(float.Parse(words[1], inv), float.Parse(words[2], inv)), SendMessageOptions.DontRequireReceiver);
        s_Release = () =>
        {
            go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        };
        return int.Parse(words[3]);
    }

    /// <summary>A finger put down on a world object where the main camera shows it (its collider's
    /// middle), lifted after one frame.</summary>
    static int Tap(string name)
    {
        var go = GameObject.Find(name) ?? throw new Exception($"no object named {name}");
        var cc = go.GetComponent<CharacterController>();
        Vector3 view = Camera.main.WorldToViewportPoint(cc != null ? go.transform.TransformPoint(cc.center) : go.transform.position);
        StandIn.mousePosition = new Vector3(view.x * UnityEngine.Screen.width, view.y * UnityEngine.Screen.height, 0f);
        StandIn.mouseDown = true;
        s_Release = () => StandIn.mouseDown = false;
        return 1;
    }

    /// <summary>A handler's argument: an object or component by name (below the handler's object
    /// first; "name#N" the N-th of that name there), or a number, flag, enum or text.</summary>
    static object Argument(Component owner, Type type, string word)
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            // "name#N": the N-th object of that name below the handler's object, in the order it holds them
            var named = word.Split('#');
            int nth = named.Length > 1 ? int.Parse(named[1]) : 0;
            var go = owner.GetComponentsInChildren<Transform>(true).Where(t => t.name == named[0]).Skip(nth).FirstOrDefault()?.gameObject
                ?? (nth == 0 ? GameObject.Find(word) : null) ?? throw new Exception($"no object named {word}");
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }
        if (type.IsEnum) return Enum.Parse(type, word);
        return Convert.ChangeType(word, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void Type(string rest)
    {
        var parts = rest.Split(' ', 2);
        var target = parts[0].Split('.');
        string text = parts.Length > 1 ? parts[1] : "";
        var live = Live(target[0]);
        var field = live.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            ?? throw new Exception($"{target[0]} has no field {target[1]}");
        if (field.FieldType == typeof(string)) { field.SetValue(live, text); return; }
        var input = field.GetValue(live) ?? throw new Exception($"{target[0]}.{target[1]} is empty");
        input.GetType().GetProperty("value").SetValue(input, text);
    }

    static void Screen()
    {
        var label = StandIn.FindScriptType("UILabel");
        if (label == null) return;
        foreach (Component c in UnityEngine.Object.FindObjectsOfType(label))
        {
            if (c is Behaviour b && !b.enabled) continue;
            if (c.transform.lossyScale.x == 0f || c.transform.lossyScale.y == 0f) continue;   // below an object scaled to zero, as ObjectManager.RemoveObject hides a name
            Console.Out.WriteLine($"[screen] {PathOf(c.transform)}: {label.GetProperty("text").GetValue(c)}");
        }
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
}

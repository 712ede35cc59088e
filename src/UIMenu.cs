/*
 * Menu panel with a static instance. Awake turns every button's "new" badge off, then NewInfo
 * lights the badges flagged true in UIGame.instance.UiMenuNewList. Awake also hides the quest
 * panel and changes the Btn_Menu icon to its close sprite; OnDisable puts the icon back, reports
 * "Menu" if any flag is still true, and shows the quest panel again. Most open handlers play a
 * click sound, set offsound false and ask UIGameMenu to open one UI_TYPE. Some first pass their
 * type with false to UIMenuNewInfo, and several only show message 6101.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// Each button needs a child named "new" to act as its badge. NewInfo picks buttons by
    /// substrings of their names.
    /// </summary>
    public GameObject[] BtnObjArr;

    /// <summary>
    /// Set in Awake and not cleared in OnDisable, so it stays null until the menu has been awake
    /// once.
    /// </summary>
    public static UIMenu instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;

        //UI리스트 체크 new

        for(int i = 0; i < BtnObjArr.Length; i++)
        {
            // Every badge starts off, so NewInfo only has to turn on the flagged ones.
            CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(false);
        }

        NewInfo();

        // The quest panel stays hidden while the menu is up; OnDisable shows it again.
        if (UIQuest.instance.gameObject.activeSelf)
        {
            UIQuest.instance.gameObject.SetActive(false);
        }

        // Searches arrSingleHideUI for the entry named "Btn_Menu" and changes only the first match
        // to the close sprite.
        for (int i = 0; i < UIGame.instance.arrSingleHideUI.Length; i++)
        {
            if (UIGame.instance.arrSingleHideUI[i].name == "Btn_Menu")
            {
                var bamBtn = CommonUtil.FindChild(UIGame.instance.arrSingleHideUI[i].transform, "Sprite")
                    .GetComponent<UISprite>();
			    bamBtn.spriteName = "btn_menu_close";
                // Sizes the sprite to the native size of its new image.
                bamBtn.MakePixelPerfect();
                // The menu button's own badge is hidden while the menu is open.
                CommonUtil.FindChild(UIGame.instance.arrSingleHideUI[i].transform, "new").gameObject.SetActive(false);
                break;
            }
        }

        UIGameMenu.instance.PlayUISound("UI_Menu_01");
    }
    
    /// <summary>
    /// For each UI type flagged true, turns on the badge of every button whose name contains that
    /// type's keyword: SKILL gives "skill", GURDIANBOOK "guardian", CRAFT "itemCraft", BATTLE
    /// "PVP", STORE "shop", and so on. Contains is case-sensitive, so a button named "Skill" would
    /// not match. Types with no case here, such as FRIEND or INVENTORY, light no badge. This method
    /// only turns badges on and never off, so calling it again keeps older badges lit.
    /// </summary>
    public void NewInfo()
    {
        foreach (KeyValuePair<UIGameMenu.UI_TYPE, bool> pair in UIGame.instance.UiMenuNewList)
        {
            if (pair.Value == true)
            {
                switch(pair.Key)
                {
                    case UIGameMenu.UI_TYPE.SKILL:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                // One keyword can match several buttons, and each of them is lit.
                                if (BtnObjArr[i].name.Contains("skill"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.GURDIANBOOK:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("guardian"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.BLACKSMITH:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("blacksmith"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.CRAFT:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("itemCraft"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.TRAINING:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("training"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.CHALLENGE:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("challenge"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.BATTLE:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("PVP"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.RAID:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("raid"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.QUEST:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("quest"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.ACHIEVEMENT:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("achievement"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case UIGameMenu.UI_TYPE.STORE:
                        {
                            for (int i = 0; i < BtnObjArr.Length; i++)
                            {
                                if (BtnObjArr[i].name.Contains("shop"))
                                {
                                    CommonUtil.FindChild(BtnObjArr[i].transform, "new").gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                }
            }
        }

    }

    private static UIMenu _instance = null;

    /// <summary>
    /// Starts true. Most open handlers set it to false, and nothing in this class sets it back to
    /// true. OpenItemCraft, OpenAchievement, OpenOption and the message-only handlers leave it as
    /// it is.
    /// </summary>
    public bool offsound = true;
    public void OpenInventory()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.INVENTORY);
    }
    /// <summary>
    /// Opens the same SKILL screen as OpenSkill.
    /// </summary>
    public void OpenCharacter()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.SKILL);
    }

    public void OpenSkill()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.SKILL);
    }

    public void OpenGuardian()
    {      
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.GURDIANBOOK);
    }

    public void OpenBlackSmith()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BLACKSMITH);
    }

    /// <summary>
    /// Opens CRAFT without touching offsound.
    /// </summary>
    public void OpenItemCraft()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.CRAFT);      
    }

    /// <summary>
    /// Shows warning 6101 and opens no screen. OpenBattleField, OpenRanking, OpenCollect and
    /// OpenReward do the same.
    /// </summary>
    public void OpenGuild()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        CommonUtil.OpenWarningMsg(6101, false);//준비중입니다
    }

    public void OpenTraining()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        // Passes TRAINING with false to UIMenuNewInfo before opening. OpenChallenge, OpenPvP and
        // OpenFriend do this for their own types, while the other handlers leave the new flags
        // alone.
        UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.TRAINING, false, false);
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.TRAINING);
    }

    public void OpenChallenge()
    {                                                 
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.CHALLENGE, false, false);
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.CHALLENGE);
    }

    public void OpenPvP()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.BATTLE, false, false);
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BATTLE);
    }

    public void OpenBattleField()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        CommonUtil.OpenWarningMsg(6101, false);//준비중입니다
    }

    public void OpenRaid()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.RAID);
    }

    public void OpenDungeon()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.DUNGEON);
    }

    public void OpenShop()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);
    }

    public void OpenQuest()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.QUEST);

    }

    public void OpenAchievement()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.ACHIEVEMENT);
    }

    public void OpenRanking()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        CommonUtil.OpenWarningMsg(6101, false);//준비중입니다
    }

    public void OpenOption()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.OPTION);
    }

    public void OpenCollect()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        CommonUtil.OpenWarningMsg(6101, false);//준비중입니다
    }

    public void OpenReward()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        CommonUtil.OpenWarningMsg(6101, false);//준비중입니다
    }

    public void OpenFriend()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.FRIEND, false, false);
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.FRIEND);
    }

    public void OnOpen()
    {
        offsound = false;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.MENU);
    }

    /// <summary>
    /// Closes through UIGameMenu with no click sound.
    /// </summary>
    public void OnClose()
    {
        UIGameMenu.instance.Close_Window();        	
    }

    /// <summary>
    /// Awake runs only once per component, but this runs on every disable. So once the menu has
    /// been shown again, the close sprite, the badge reset and the hidden quest panel are not set
    /// up again, while this method still undoes them.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < UIGame.instance.arrSingleHideUI.Length; i++)
        {
            if (UIGame.instance.arrSingleHideUI[i].name == "Btn_Menu")
            {
                var iconBtn = CommonUtil.FindChild(UIGame.instance.arrSingleHideUI[i].transform, "Sprite")
                    .GetComponent<UISprite>();
			    iconBtn.spriteName = "icon_menu";
                iconBtn.MakePixelPerfect();
                break;
            }
        }

        // If any flag is still true, "Menu" is reported to OnRecvNewInfo once; the break stops
        // repeat calls.
        foreach (KeyValuePair<UIGameMenu.UI_TYPE, bool> pair in UIGame.instance.UiMenuNewList)
        {
            if (pair.Value == true)
            {
                UIGame.instance.OnRecvNewInfo("Menu", true, false);
                break;
            }
        }

        // Shows the quest panel again after Awake hid it.
        if (!UIQuest.instance.gameObject.activeSelf)
        {
            UIQuest.instance.gameObject.SetActive(true);                               
        }
    }

	/// <summary>
	/// Plays the "UI_touch" effect on the object passed in, such as the button that was pressed.
	/// </summary>
	public void BtnEffectFunc_Orgin(GameObject obj) {
		UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
	}
}

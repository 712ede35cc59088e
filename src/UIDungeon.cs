/*
 * Dungeon panel that switches between a dungeon list popup and one detail view per dungeon type,
 * shows the player's diamond and gold counts, and passes the chosen difficulty and entry request
 * to StarGateManager. Enabling the panel always returns to the list. The Show methods activate the
 * roots whose type matches and hide the list. EnterDungeon then reads which roots are active to
 * decide what to start, so it depends on a Show call having run first.
 */
using UnityEngine;
public class UIDungeon : MonoBehaviour
{
    [System.Serializable]
    public enum UI_DUNGEON_TYPE
    {
        GOLD,
        EXP,
        DAY,
    }
    [System.Serializable]
    public class UI_DATA
    {
        public GameObject root;
        public UI_DUNGEON_TYPE type;
    }
    /// <summary>
    /// Each entry ties a view root to a dungeon type. Several entries may share a type, and a null
    /// root is skipped everywhere.
    /// </summary>
    public UI_DATA[] arrUI;

    public GameObject Popup_DungeonList;

    public UILabel Label_redDiamond;
    public UILabel Label_blueDiamond;
    public UILabel Label_gold;
    void OnEnable()
    {
        // Hides every detail view and reopens the list before the money labels are refreshed, so
        // the panel never reopens on a previous detail view.
        CloseDungeon();
        OnRecvMoney();
    }

    public void OnRecvMoney()
    {
        var MoneyList = ObjectManager.instance.playerData.MoneyList;
        // Currencies are matched by sub_type string. A currency absent from the list leaves its
        // label with its previous text, and a repeated sub_type leaves the last count shown.
        for (int i = 0; i < MoneyList.Count; i++)
        {
            if (MoneyList[i].sub_type == "isc_red_diamond")
            {
                Label_redDiamond.text = MoneyList[i].itemCount.ToString();
            }
            else if (MoneyList[i].sub_type == "isc_blue_diamond")
            {
                Label_blueDiamond.text = MoneyList[i].itemCount.ToString();
            }
            else if (MoneyList[i].sub_type == "isc_gold")
            {
                Label_gold.text = MoneyList[i].itemCount.ToString();
            }
        }
    }

    /// <summary>
    /// Shows only the GOLD roots and hides the list popup. ShowDungeonExp and ShowDungeonDay do the
    /// same for their own types.
    /// </summary>
    public void ShowDungeonGold()
    {
        for (int i = 0; i < arrUI.Length; i++)
        {
            if (arrUI[i].type == UI_DUNGEON_TYPE.GOLD)
            {
                if (arrUI[i].root != null)
                {
                    arrUI[i].root.SetActive(true);
                }
            }
            else
            {
                if (arrUI[i].root != null)
                {
                    arrUI[i].root.SetActive(false);
                }
            }
        }
        Popup_DungeonList.SetActive(false);
    }

    public void ShowDungeonExp()
    {
        for (int i = 0; i < arrUI.Length; i++)
        {
            if (arrUI[i].type == UI_DUNGEON_TYPE.EXP)
            {
                if (arrUI[i].root != null)
                {
                    arrUI[i].root.SetActive(true);
                }
            }
            else
            {
                if (arrUI[i].root != null)
                {
                    arrUI[i].root.SetActive(false);
                }
            }
        }
        Popup_DungeonList.SetActive(false);
    }

    public void ShowDungeonDay()
    {
        for (int i = 0; i < arrUI.Length; i++)
        {
            if (arrUI[i].type == UI_DUNGEON_TYPE.DAY)
            {
                if (arrUI[i].root != null)
                {
                    arrUI[i].root.SetActive(true);
                }
            }
            else
            {
                if (arrUI[i].root != null)
                {
                    arrUI[i].root.SetActive(false);
                }
            }
        }
        Popup_DungeonList.SetActive(false);
    }

    public void CloseDungeon()
    {
        for (int i = 0; i < arrUI.Length; i++)
        {
            if (arrUI[i].root != null)
            {
                arrUI[i].root.SetActive(false);
            }
        }
        Popup_DungeonList.SetActive(true);
    }

    public void ClickClose()
    {
        UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.DUNGEON);
    }

    public void EnterDungeon()
    {
        for (int i = 0; i < arrUI.Length; i++)
        {
            // Every active root counts, so if roots of two types were active, both dungeons would
            // start. A DAY root has no case and starts nothing.
            if (arrUI[i].root != null && arrUI[i].root.activeSelf)
            {
                switch (arrUI[i].type)
                {
                    case UI_DUNGEON_TYPE.GOLD:
                        {
                            StarGateManager.instance.StartGolddeon();
                            break;
                        }
                    case UI_DUNGEON_TYPE.EXP:
                        {
                            StarGateManager.instance.StartExpdeon();
                            break;
                        }
                }

            }
        }
    }

    /// <summary>
    /// These are toggle callbacks. Only the call with active true writes the level, so the false
    /// call from the deselected toggle cannot overwrite it. Switching from Normal to Hell, for
    /// example, ignores Normal(false), and Hell(true) sets 4. The values 0 to 4 index
    /// UIDungeon_Level.arrToggle.
    /// </summary>
    public void ChangeLevelEasy(bool active)
    {
        if (active)
        {
            StarGateManager.instance.currentDundeonLevel = 0;
        }
    }

    public void ChangeLevelNormal(bool active)
    {

        if (active)
        {
            StarGateManager.instance.currentDundeonLevel = 1;
        }
    }
    public void ChangeLevelDifficulty(bool active)
    {
        if (active)
        {
            StarGateManager.instance.currentDundeonLevel = 2;
        }
    }
    public void ChangeLevelVeryDifficulty(bool active)
    {
        if (active)
        {
            StarGateManager.instance.currentDundeonLevel = 3;
        }
    }
    public void ChangeLevelHell(bool active)
    {
        if (active)
        {
            StarGateManager.instance.currentDundeonLevel = 4;
        }
    }
}

using UnityEngine;
using LantaRex;

/// <summary>
/// Result popup of a raid. UIGameMenu sets raidIndex after creating it: the raid's index for a
/// clear, 0 for a failure. Closing it tells the server how the raid ended, after which the player
/// is taken out of the raid map; it then destroys itself.
/// </summary>
public class UIRaid_Result : MonoBehaviour
{
    static UIRaid_Result _instance = null;
    public static UIRaid_Result instance
    {
        get { return _instance; }
    }

    public GameObject SuccessInfo;
    public GameObject FailInfo;
    public UILabel DungeonName;
    public UILabel ExpResultLabel;
    public UILabel GoldResultLabel;
    public UIGrid itemListGrid;

    byte _raidIndex = 0;
    public byte raidIndex
    {
        get { return _raidIndex; }
        set
        {
            _raidIndex = value;
            SetResult();
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void SetResult()
    {
        // A failure names the raid that was played, which the HUD kept when the raid started.
        int playIndex = _raidIndex != 0 ? _raidIndex : UIGame.instance.RAID_INDEX;
        XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_raid_dungeonData raidData = gameDataTable.tabledata[0].raid_dungeon_info[0].raid_dungeon.Find(s => s.index == playIndex);
        DungeonName.text = raidData != null ? raidData.desc : string.Empty;

        SuccessInfo.SetActive(_raidIndex != 0);
        FailInfo.SetActive(_raidIndex == 0);
        if (_raidIndex == 0 || raidData == null)
        {
            return;
        }

        ExpResultLabel.text = string.Format("{0:n0}", raidData.reward_exp);
        GoldResultLabel.text = string.Format("{0:n0}", raidData.reward_gold);

        GameObject iconOrigin = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        for (int i = 1; i <= 10; i++)
        {
            int rewardIndex = (int)raidData.GetType().GetField("reward_item_index_" + i).GetValue(raidData);
            if (rewardIndex == 0)
            {
                continue;
            }

            ItemData item = new ItemData();
            item.index = rewardIndex;
            item.itemCount = (int)raidData.GetType().GetField("reward_item_num_" + i).GetValue(raidData);

            GameObject icon = Instantiate(iconOrigin) as GameObject;
            icon.transform.parent = itemListGrid.transform;
            CommonUtil.InitTransform(icon.transform);
            icon.GetComponent<UIPopupItemIcon>().SetIcon(item);
        }
        itemListGrid.Reposition();
    }

    public void ClickOkBtn()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Every close, by the button or the back key, reports the outcome once and destroys the popup.
    /// </summary>
    void OnDisable()
    {
        if (_raidIndex != 0)
        {
            MiroZa.Network_Send.Instance.C2G_RAID_DUNGEON_CLEAR(_raidIndex);
        }
        else
        {
            MiroZa.Network_Send.Instance.C2G_RAID_DUNGEON_FAIL(UIGame.instance.RAID_INDEX);
        }

        UIGame.instance.isPlayRaid = false;
        if (UITimeCounter.instance != null)
        {
            UITimeCounter.instance.CloseCount();
        }

        Destroy(gameObject);
    }
}

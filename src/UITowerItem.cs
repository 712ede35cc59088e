/*
 * One row of the tower list, redrawn whenever its floor is set. The setter labels the floor and
 * tints the background from a floor number stored in PlayerPrefs. Using the mode of
 * UIChallengeTown.instance, it also shows the floor's clear reward and a clear mark for floors
 * below the player's progress floor.
 */
using UnityEngine;
using LantaRex;

public class UITowerItem : MonoBehaviour
{
    public UISprite backSpr = null;
    public UIItemIcon icon = null;
    public UILabel floorName = null;
    public UISprite clearSpr = null;

    /// <summary>
    /// Floor number of the row; UITowerList assigns it right after cloning each row.
    /// </summary>
    private int _floor = 0;
    public int floor
    {
        get { return _floor;}
        set 
        {
            _floor = value;
            floorName.text = string.Format("{0:d}층", _floor);
            OnRecvChallengeInfo();

            XML_GameData_Table GameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;

            // With no challenge panel awake the mode is unknown, so the reward icon and clear mark
            // are left unchanged.
            if (UIChallengeTown.instance != null)
            {
                if (UIChallengeTown.instance.eTowerType == UIChallengeTown.E_TOWER_TYPE.E_FREEFIGHT)
                {
                    XML_GameData_infinity_honor_dungeonData Data_infinitytower = GameDataTable.tabledata[0].infinity_honor_dungeon_info[0].infinity_honor_dungeon.Find(s => s.index == _floor);
                    ItemData data = new ItemData();
                    data.index = Data_infinitytower.clear_item_index_1;
                    data.itemCount = Data_infinitytower.clear_item_num_1;
                    icon.SetItemData(data);

                    // A floor below the progress floor counts as cleared; for example, progress 8
                    // marks floors 1 to 7.
                    if (_floor < ObjectManager.instance.playerObject.status.infinity_honor_floor)
                        clearSpr.gameObject.SetActive(true);
                    else
                        clearSpr.gameObject.SetActive(false);
                }
                else if (UIChallengeTown.instance.eTowerType == UIChallengeTown.E_TOWER_TYPE.E_INFINITY)
                {
                    XML_GameData_infinityTower_dungeonData Data_infinitytower = GameDataTable.tabledata[0].infinitytower_dungeon_info[0].infinitytower_dungeon.Find(s => s.index == _floor);
                    ItemData data = new ItemData();
                    data.index = Data_infinitytower.clear_item_index_1;
                    data.itemCount = Data_infinitytower.clear_item_num_1;
                    icon.SetItemData(data);

                    if (_floor < ObjectManager.instance.playerObject.status.infinity_tower_floor)
                        clearSpr.gameObject.SetActive(true);
                    else
                        clearSpr.gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnRecvChallengeInfo()
    {
        string playerName = "null";

        if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
            playerName = ObjectManager.instance.playerData.szName;

        // The key is built from the player's name, or from the literal text null when there is no
        // player data. A missing key reads as 0, which leaves every positive floor white.
        string token = "CHALLENGE_FLOOR_" + playerName;

        int serverFloor = PlayerPrefs.GetInt(token, 0);

        // Floors above the stored floor are white and the rest are gray; for example, a stored
        // value of 4 grays floors 1 to 4.
        if (_floor > serverFloor)
        {
            backSpr.color = Color.white;
        }
        else
        {
            backSpr.color = Color.gray;
        }
    }
}

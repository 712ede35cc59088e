/*
 * Hub listing the four training dungeons. Awake stores the instance as the static singleton and
 * fills each remaining-entry label. ClickList turns a list item's name into a dungeon type and
 * asks UIGameMenu to open that panel. Label slots and item names both follow the enum order.
 */
using UnityEngine;

public class UITrainingManager : MonoBehaviour
{
    static UITrainingManager _instance = null;
    public static UITrainingManager instance
    {
        get { return _instance; }
        set { _instance = value; }
    }


    public GameObject ListObj;
    public UILabel[] countLabelArray;
    /// <summary>
    /// The ordinals 0 to 3 serve as both list item names and countLabelArray indices, so this order
    /// must match the scene.
    /// </summary>
    enum TRAININGTYPE
    {
        GOLD,
        EXP,
        DAILY,
        EQUIP
    }
    void Awake()
    {
        _instance = this;
        CountSeting();
    }
    /// <summary>
    /// The name must parse as an integer, or int.Parse throws; values outside 0 to 3 do nothing.
    /// </summary>
    public void ClickList(string name)
    {
        switch (int.Parse(name))
        {
            case (int)TRAININGTYPE.GOLD:
                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.GOLDDUNGEON);
                break;
            case (int)TRAININGTYPE.EXP:
                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.EXPDUNGEON);
                break;
            case (int)TRAININGTYPE.DAILY:
                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.DAYDUNGEON);
                break;
            case (int)TRAININGTYPE.EQUIP:
                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.EQUIPDUNGEON);
                break;
        }
    }

    /// <summary>
    /// countLabelArray needs four entries. Gold and exp remaining counts are clamped to 0 through
    /// the default; for example, 3 allowed with 5 used shows "0 / 3". Daily and equip show the raw
    /// difference.
    /// </summary>
    public void CountSeting()
    {
        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        countLabelArray[(int)TRAININGTYPE.GOLD].text = Mathf.Clamp(StarGateManager.instance.gameData.gold_dungeon_defalut_count - stat.gold_dungeon_entrance_times, 0, StarGateManager.instance.gameData.gold_dungeon_defalut_count) + " / " + StarGateManager.instance.gameData.gold_dungeon_defalut_count;
        countLabelArray[(int)TRAININGTYPE.EXP].text = Mathf.Clamp(StarGateManager.instance.gameData.exp_dungeon_defalut_count - stat.exp_dungeon_entrance_times,0, StarGateManager.instance.gameData.exp_dungeon_defalut_count) + " / " + StarGateManager.instance.gameData.exp_dungeon_defalut_count;
        countLabelArray[(int)TRAININGTYPE.DAILY].text =( StarGateManager.instance.gameData.day_dungeon_defalut_count - stat.day_dungeon_entrance_times) + " / " + StarGateManager.instance.gameData.day_dungeon_defalut_count;
        countLabelArray[(int)TRAININGTYPE.EQUIP].text = (StarGateManager.instance.gameData.equip_dungeon_defalut_count - stat.equip_dungeon_entrance_times) + " / " + StarGateManager.instance.gameData.equip_dungeon_defalut_count;
    }
}

/*
 * Challenge menu panel that shows the remaining entries for four dungeon kinds and opens each
 * kind's menu through UIGameMenu. The counts are recomputed on every enable from StarGateManager's
 * configured limits and the player's entrance counters.
 */
using UnityEngine;

public class UIChallenge : MonoBehaviour
{
    public UILabel infinity_towerLabel;
    public UILabel infinity_honorLabel;
    public UILabel eliteLabel;
    public UILabel shadowLabel;

    public void OnEnable()
    {
        // The refresh is public, so it can also be called outside OnEnable.
        OnRecvDungeonInfo();
    }

    public void OnRecvDungeonInfo()
    {
        // Remaining is the limit minus entrances used, shown over the limit: a limit of 5 with 2
        // entrances gives "3/5". Nothing clamps the difference, so more entrances than the limit
        // shows a negative number.
        infinity_towerLabel.text = string.Format("{0}/{1}",StarGateManager.instance.gameData.infinitytower_dungeon_count - ObjectManager.instance.playerObject.status.infinity_tower_dungeon_entrance_times,
            StarGateManager.instance.gameData.infinitytower_dungeon_count);

        infinity_honorLabel.text = string.Format("{0}/{1}", StarGateManager.instance.gameData.infinity_honor_dungeon_count - ObjectManager.instance.playerObject.status.infinity_honor_dungeon_entrance_times,
            StarGateManager.instance.gameData.infinity_honor_dungeon_count);

        eliteLabel.text = string.Format("{0}/{1}", StarGateManager.instance.gameData.elite_dungeon_count - ObjectManager.instance.playerObject.status.elite_dungeon_entrance_times,
            StarGateManager.instance.gameData.elite_dungeon_count);

        shadowLabel.text = string.Format("{0}/{1}", StarGateManager.instance.gameData.shadow_dungeon_count - ObjectManager.instance.playerObject.status.shadow_dungeon_entrance_times,
            StarGateManager.instance.gameData.shadow_dungeon_count);
    }

    public void OpenInfinitytower()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.INFINITYTOWER);
    }

    public void OpenFreeFightTower()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.FREEFIGHTTOWER);
    }

    public void OpenEliteDungeon()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.ELITEDUNGEON);
    }

    public void OpenShadowDungeon()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.SHADOWDUNGEON);
    }
}

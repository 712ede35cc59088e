/*
 * Shows one opponent entry in a solo PvP dungeon list and starts a match against it. Assigning
 * player fills the level, combat point, name, rank and class icon widgets, and OnClickBattle later
 * reads that same stored player to send the entry request.
 */
using UnityEngine;

public class DungeonBattleSolo_Player : MonoBehaviour
{
    private PlayerData _player;

    public UIButton enterBtn;
    public UILabel levelLabel;
    public UILabel powerLabel;
    public UILabel nameLabel;
    public UILabel rankLabel;
    public UISprite classSpr;

    public PlayerData player
    {
        set
        {
            // The value is stored even when null, but a null player leaves every label and the
            // icon showing whatever the previous player set.
            _player = value;
            if (_player != null)
            {
                // {0:D} prints the plain integer, so level 35 shows as Lv.35; the {0:N0} formats
                // below add group separators with no decimals, so 1234567 becomes 1,234,567.
                levelLabel.text = string.Format("Lv.{0:D}", _player.objectData.status.level);
                powerLabel.text = string.Format("{0:N0}", _player.combatPoint);
                nameLabel.text = _player.szName;
                rankLabel.text = string.Format("{0:N0} 위", _player.rankByPVP);

                // Only class values 0 to 3 choose an icon; any other value keeps the sprite that
                // was set before.
                switch (_player.charType.byClass)
                {
                    case 0:
                        {
                            classSpr.spriteName = "honor_EXILESS";
                        }
                        break;

                    case 1:
                        {
                            classSpr.spriteName = "honor_LANCER";
                        }
                        break;

                    case 2:
                        {
                            classSpr.spriteName = "honor_EDGEWORKER";
                        }
                        break;

                    case 3:
                        {
                            classSpr.spriteName = "honor_GUNNER";
                        }
                        break;
                }
            }
        }

        get
        {
            return _player;
        }
    }

    public void OnClickBattle()
    {
        // Entry is refused once the local player's entrance count reaches the count in game data:
        // with a limit of 5, a count of 4 passes and a count of 5 shows warning 5502 and stops
        // here.
        if (ObjectManager.instance.playerData.objectData.status.pvp_dungeon_entrance_times >= StarGateManager.instance.gameData.pvp_dungeon_count)
        {
            // 입장 제한
            CommonUtil.OpenWarningMsg(5502, false);
            return;
        }

        // A row with no assigned player does nothing on click.
        if (player != null)
        {
            ObjectManager.instance.playerData.battlePlayer = player;
            UIGameMenu.instance.Close_Window();

            // The party-leave request is sent ahead of the PvP entry packet below.
            if(ObjectManager.instance.playerData.List_PartyMembers.Count > 1)   // 2인 이상 파티일때 해제 시키자
            {
                MiroZa.Network_Send.Instance.C2G_Party_Leave();
            }

            UIGameMenu.instance.PlayUISound("UI_Button_Click_01");

            // The target is identified by its PID and grade, and the local player's PvP buffs
            // travel with the request.
            MiroZa.Network_Send.Instance.C2G_Enter_PVP_Packet(player.nPID, player.grade, ObjectManager.instance.playerData.pvpBuffs);
        }
    }
}

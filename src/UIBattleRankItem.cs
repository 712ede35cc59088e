/*
 * Fills one row of a PvP ranking list whenever a PlayerData is assigned. The setter picks either a
 * medal sprite or a text rank, then a class icon, and writes the name, guild and combat-power
 * labels.
 */
using UnityEngine;

public class UIBattleRankItem : MonoBehaviour {

	public UISprite rankSpr;
	public UILabel rankLabel;
	public UISprite classSpr;
	public UILabel nameLabel;
	public UILabel guildLabel;
	public UILabel powerLabel;
	public UISprite gradeSpr;
	
	private PlayerData _player;
	public PlayerData player {
        get {
			return _player;
		}
		// If the value or its objectData is null, only the field is stored and every widget keeps
		// what the previous player left in it.
		set {
			_player = value;
			if (_player != null && _player.objectData != null) {
				// Ranks 1 to 3 show a sprite and hide the label. Any other value, including 0,
				// hides the sprite and shows the text from ToStringPVPRank.
				if (_player.objectData.status.pvp_rank == 1) {
					rankSpr.gameObject.SetActive(true);
					rankLabel.gameObject.SetActive(false);
					rankSpr.spriteName = "rank_1";
				}
				else if (_player.objectData.status.pvp_rank == 2) {
					rankSpr.gameObject.SetActive(true);
					rankLabel.gameObject.SetActive(false);
					rankSpr.spriteName = "rank_2";
				}
				else if (_player.objectData.status.pvp_rank == 3) {
					rankSpr.gameObject.SetActive(true);
					rankLabel.gameObject.SetActive(false);
					rankSpr.spriteName = "rank_3";
				}
				else {
					rankSpr.gameObject.SetActive(false);
					rankLabel.gameObject.SetActive(true);
					rankLabel.text = _player.objectData.status.ToStringPVPRank();
				}
				
				// Only byClass values 0 to 4 are mapped; any other value leaves the previous icon
				// name in place.
				if (_player.charType.byClass == 0) {
					classSpr.spriteName = "icon_EXILES";
				}
				else if (_player.charType.byClass == 1) {
					classSpr.spriteName = "icon_LANCER";
				}
				else if (_player.charType.byClass == 2) {
					classSpr.spriteName = "icon_EDGEWALKER";
				}
				else if (_player.charType.byClass == 3) {
					classSpr.spriteName = "icon_GUNNER";
				}
				else if (_player.charType.byClass == 4) {
					classSpr.spriteName = "icon_MYSTIC";
				}
				
				nameLabel.text = _player.szName;
				// The same fixed text is written for every player, whatever the player data holds.
				guildLabel.text = "길드없음";
				// This is a reference comparison. For the local player the value comes from
				// CommonUtil.GetPlayerBattlePoint instead of the stored combatPoint, and N0 adds
				// group separators, e.g. 1234567 becomes "1,234,567" in an English culture.
				if (_player == ObjectManager.instance.playerData) {
					powerLabel.text = string.Format("{0:N0}", CommonUtil.GetPlayerBattlePoint());
				}
				else {
					powerLabel.text = string.Format("{0:N0}", _player.combatPoint);
				}
			}
		}
    }
}

/*
 * Fills the character status panel from the player's data each time it is enabled: a name line
 * with level and class, the formatted battle point, and every stat label from the player's
 * CharacterStatus. ClickStatus slides the status section in and out with a tween and remembers
 * whether it is open. Disabling the panel snaps an open tween back to its start, so the panel
 * reopens closed. The name and stat refreshes return early while the player's status object is
 * null, and the labels then keep their earlier text.
 */
using UnityEngine;

public class UIInventory_Status : MonoBehaviour
{
    /// <summary>
    /// True while statusTween has been played forward; ClickStatus flips it, and OnDisable clears
    /// it.
    /// </summary>
    bool                    _isOpenStatus;

    public UILabel			label_physical_attack;			// attack
    public UILabel			label_magic_attack;				// magic attack
    public UILabel			label_physical_defense;			// defence
    public UILabel			label_magic_defense;			// magic defence
    public UILabel			label_hp;						// hp
    public UILabel			label_mp;						// mp

    /// <summary>
    /// ステータスボタンのトゥイーン
    /// </summary>
    public TweenPosition statusTween;
    public UILabel			label_desc_pdmg;				// attack
    public UILabel			label_desc_mdmg;				// magic attack
    public UILabel			label_desc_pdef;				// defense
    public UILabel			label_desc_mdef;				// magic defense
    public UILabel			label_desc_hp;					// hp
    public UILabel			label_desc_mp;					// mp
    public UILabel			label_desc_pdmg_per;			// %attack
    public UILabel			label_desc_mdmg_per;			// %magic attack
    public UILabel			label_desc_pdef_per;			// % defense
    public UILabel			label_desc_mdef_per;			// %magic defense
    public UILabel			label_move_speed;				// movement speed
    public UILabel			label_attack_speed;				// attack speed
    public UILabel			label_desc_critical_prob;		// critical rate
    public UILabel			label_desc_critical_resist;		// critical suppression rate
    public UILabel			label_desc_critical_dmg;		// critical damage
    public UILabel			label_desc_critical_dmg_resist;	// suppress the critical damage
    public UILabel			label_desc_all_dmg;				// all damage
    public UILabel			label_desc_all_reduced;			// all damage suppression
    public UILabel			label_desc_accuracy;			// hit rate
    public UILabel			label_desc_evade;				// avoidance rate
    public UILabel			label_desc_hp_recovery;			// HP recovery
    public UILabel			label_desc_mp_recovery;			// MP recovery
    public UILabel			label_desc_hp_absorb;			// % HP Absorption
    public UILabel			label_desc_mp_absorb;			// % MP absorption
    public UILabel			label_desc_pvp_dmg_inc;			// PVP Damage (%)
    public UILabel			label_desc_pvp_dmg_dec;			// PVP damage resistance (%)
    public UILabel			label_desc_cooltime_dic;		// skill cool time reduction (%)
    public UILabel			label_desc_gold_inc;			// more gold (%)
    public UILabel			label_desc_exp_inc;				// EXP up (%)

    // Name, level, battle power
    public UILabel label_Name_Level;
    public UILabel label_BattlePoint;


    //----------------------------------------------
    // set up
    void OnEnable() 
    {
        // Refreshing on every enable means values that changed while the panel was hidden appear
        // when it opens; the three updates do not depend on each other's order.
        UIUpdateName();
        UIUpdateBattlPoint();
        UIUpdateStatus();
    }


    /// \ brief UI update name by character level
    /// \ date: Feb. 8, 2016
    public void UIUpdateName()
    {
        PlayerData player_data = ObjectManager.instance.playerData;
        // The level comes from the status object, so without it the name line is left as it was.
        if (player_data.objectData.status == null)
        {
            return;
        }

        // Example: level 12, name Hero and class name Knight give "Lv.12 Hero [Knight]".
        label_Name_Level.text = "Lv." + player_data.objectData.status.level.ToString() + " " +
                                player_data.szName + " [" + CommonUtil.GetClassName((int)player_data.charType.byClass) + "]";
    }

    /// \ brief player's battle strength update
    /// \ date: Feb. 8, 2016
    public void UIUpdateBattlPoint()
    {
        ulong battle_point = CommonUtil.GetPlayerBattlePoint();

        // The "n0" format adds group separators and no decimals; 1234567 shows as "1,234,567"
        // under a culture that groups digits with commas.
        label_BattlePoint.text = string.Format("{0:n0}", battle_point);
    }

    //----------------------------------------------
    public void UIUpdateStatus()
    {
        // The status is read fresh from the player's data on each call rather than cached on this
        // panel.
        CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
        if (status == null)
        {
            return;
        }

        // These first six labels show the same six values as the first six desc labels below, all
        // in NUMBERING format.
        label_physical_attack.text      = CommonUtil.ConvertValueStringFormat(status.physical_dmg, VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_magic_attack.text         = CommonUtil.ConvertValueStringFormat(status.magic_dmg,	VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_physical_defense.text     = CommonUtil.ConvertValueStringFormat(status.physical_ac,	VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_magic_defense.text        = CommonUtil.ConvertValueStringFormat(status.magic_ac,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_hp.text                   = CommonUtil.ConvertValueStringFormat(status.max_hp,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_mp.text                   = CommonUtil.ConvertValueStringFormat(status.max_mp,		VelveVio.STRINGFORMATTYPE.NUMBERING);

        // desc attribute
        label_desc_pdmg.text				= CommonUtil.ConvertValueStringFormat(status.physical_dmg,	VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_desc_mdmg.text				= CommonUtil.ConvertValueStringFormat(status.magic_dmg,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_desc_pdef.text				= CommonUtil.ConvertValueStringFormat(status.physical_ac,	VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_desc_mdef.text				= CommonUtil.ConvertValueStringFormat(status.magic_ac,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_desc_hp.text					= CommonUtil.ConvertValueStringFormat(status.max_hp,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_desc_mp.text					= CommonUtil.ConvertValueStringFormat(status.max_mp,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        // Ratio stats, attack speed, move speed and accuracy included, use PER format.
        label_desc_pdmg_per.text			= CommonUtil.ConvertValueStringFormat(status.physical_dmg_per, VelveVio.STRINGFORMATTYPE.PER);
        label_desc_mdmg_per.text			= CommonUtil.ConvertValueStringFormat(status.magic_dmg_per,	VelveVio.STRINGFORMATTYPE.PER);
        label_desc_pdef_per.text			= CommonUtil.ConvertValueStringFormat(status.physical_ac_per, VelveVio.STRINGFORMATTYPE.PER);
        label_desc_mdef_per.text			= CommonUtil.ConvertValueStringFormat(status.magic_ac_per,	VelveVio.STRINGFORMATTYPE.PER);
        label_attack_speed.text				= CommonUtil.ConvertValueStringFormat(status.attack_speed,	VelveVio.STRINGFORMATTYPE.PER);
        label_desc_accuracy.text			= CommonUtil.ConvertValueStringFormat(status.accuracy,		VelveVio.STRINGFORMATTYPE.PER);
        label_move_speed.text				= CommonUtil.ConvertValueStringFormat(status.move_speed,	VelveVio.STRINGFORMATTYPE.PER);
        label_desc_evade.text				= CommonUtil.ConvertValueStringFormat(status.dodge,			VelveVio.STRINGFORMATTYPE.PER);
        label_desc_pvp_dmg_inc.text			= CommonUtil.ConvertValueStringFormat(status.pvp_dmg_inc,	VelveVio.STRINGFORMATTYPE.PER);
        label_desc_pvp_dmg_dec.text			= CommonUtil.ConvertValueStringFormat(status.pvp_dmg_dec,	VelveVio.STRINGFORMATTYPE.PER);
        label_desc_critical_prob.text		= CommonUtil.ConvertValueStringFormat(status.critical_prob,		VelveVio.STRINGFORMATTYPE.PER);
        label_desc_all_dmg.text				= CommonUtil.ConvertValueStringFormat(status.dmg_all_per,		VelveVio.STRINGFORMATTYPE.PER);
        label_desc_critical_resist.text		= CommonUtil.ConvertValueStringFormat(status.critical_prob_resist, VelveVio.STRINGFORMATTYPE.PER);
        label_desc_all_reduced.text			= CommonUtil.ConvertValueStringFormat(status.dmg_all_reduced_per, VelveVio.STRINGFORMATTYPE.PER);
        label_desc_critical_dmg.text		= CommonUtil.ConvertValueStringFormat(status.critical_dmg,		VelveVio.STRINGFORMATTYPE.PER);
        label_desc_critical_dmg_resist.text = CommonUtil.ConvertValueStringFormat(status.critical_dmg_resist, VelveVio.STRINGFORMATTYPE.PER);
        // HP and MP recovery use NUMBERING even though they sit among PER-formatted stats.
        label_desc_hp_recovery.text			= CommonUtil.ConvertValueStringFormat(status.hp_recovery,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_desc_mp_recovery.text			= CommonUtil.ConvertValueStringFormat(status.mp_recovery,		VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_desc_hp_absorb.text			= CommonUtil.ConvertValueStringFormat(status.hp_absorb,			VelveVio.STRINGFORMATTYPE.PER);
        label_desc_mp_absorb.text			= CommonUtil.ConvertValueStringFormat(status.mp_absorb,			VelveVio.STRINGFORMATTYPE.PER);
        label_desc_cooltime_dic.text		= CommonUtil.ConvertValueStringFormat(status.skill_cooltime_dec,VelveVio.STRINGFORMATTYPE.PER);
        label_desc_gold_inc.text			= CommonUtil.ConvertValueStringFormat(status.gold_inc,			VelveVio.STRINGFORMATTYPE.PER);
        label_desc_exp_inc.text				= CommonUtil.ConvertValueStringFormat(status.exp_inc,			VelveVio.STRINGFORMATTYPE.PER);
    }

    /// <summary>
    /// ステータスボタンのOnClick
    /// </summary>
    public void ClickStatus()
    {
        // The play direction follows the flag, so clicks alternate between sliding forward and
        // sliding back.
        if (_isOpenStatus)
        {
            _isOpenStatus = false;
            statusTween.PlayReverse();
        }
        else
        {
            _isOpenStatus = true;
            statusTween.PlayForward();
        }
    }

    void OnDisable()
    {
        // Only an open section is reset. Setting localPosition to the tween's from value and
        // calling ResetToBeginning puts it in the closed position without playing, which matches
        // the cleared flag on the next enable.
        if (_isOpenStatus)
        {
            _isOpenStatus = false;
            statusTween.gameObject.transform.localPosition = statusTween.from;
            statusTween.ResetToBeginning();
        }
    }
}

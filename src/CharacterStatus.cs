/*
 * Holds a character's stats as plain integers. Most are a private base field paired with an *_add
 * bonus, and the public property returns their sum. The max HP, max MP, damage and armor getters
 * go further: they remove the base percent from the stored value, add the flat bonus, then apply
 * the combined percent again, so flat and percent bonuses can change without rewriting the base.
 * Percent values use 10000 as 100%, matching the /10000f in those getters. Dungeon entry counters
 * are clamped on set to limits read from StarGateManager.instance.gameData, and the ToString
 * methods turn level and PvP fields into display text.
 */
using UnityEngine;

/// <summary>
/// Setters of the summed stats write only the base field. So reading a property right after
/// assigning it returns the assigned value plus whatever *_add bonus is current, not the assigned
/// value itself.
/// </summary>
public class CharacterStatus
{
    public int nOffset { get; set; }//DB Offset
    public int level { get; set; }
    public int exp { get; set; }
    public int real_hp { get; set; }
    private int _cur_hp = 0;
    /// <summary>
    /// There is no clamping against max_hp here, so keeping cur_hp within 0..max_hp is up to the
    /// code that assigns it.
    /// </summary>
    public int cur_hp { get { return _cur_hp; } set { _cur_hp = value; } }
    public int max_hp_add { get; set; }
    private int _max_hp = 0;
    /// <summary>
    /// The stored value already includes the base percent _max_hp_per. The getter divides that back
    /// out in float math and truncates to int, adds max_hp_add, then applies max_hp_per (base plus
    /// max_hp_per_add) to the sum and truncates again. Example: stored 2000, _max_hp_per 10000,
    /// both bonuses 0 except max_hp_add 100. Then 2000 / 2 = 1000, 1000 + 100 = 1100, and 1100 +
    /// 1100 * 10000 / 10000 = 2200.
    /// </summary>
    public int max_hp
    {
        get
        {
            int temp = 0;
            // _max_hp_per must stay above -10000 so the divisor (_max_hp_per + 10000) / 10000
            // stays positive.
            temp = (int)(((float)_max_hp / ((float)(this._max_hp_per + 10000) / 10000f)));
            // The percent removed above excludes max_hp_per_add while the one applied here
            // includes it. With both bonuses at zero, the result comes back to the stored value
            // apart from float truncation.
            return temp + this.max_hp_add + (int)((float)(temp + this.max_hp_add) * (float)max_hp_per / 10000f);
        }
        set { _max_hp = value; }
    }
    public int max_hp_per_add { get; set; }
    private int _max_hp_per = 0;
    /// <summary>
    /// max_hp reads this combined value when applying the percent, but reads only the _max_hp_per
    /// base when removing it.
    /// </summary>
    public int max_hp_per { get { return this._max_hp_per + this.max_hp_per_add; } set { this._max_hp_per = value; } }
    public int cur_mp { get; set; }
    public int real_mp { get; set; }
    public int max_mp_add { get; set; }
    private int _max_mp = 0;
    /// <summary>
    /// Uses the same scheme as max_hp: _max_mp_per is divided out of the stored value, max_mp_add
    /// is added, and the combined max_mp_per is applied with truncation at each step.
    /// </summary>
    public int max_mp
    {
        get
        {
            int temp = 0;
            temp = (int)(((float)_max_mp / ((float)(this._max_mp_per + 10000) / 10000f)));
            return temp + this.max_mp_add + (int)((float)(temp + this.max_mp_add) * (float)max_mp_per / 10000f);
        }
        set { _max_mp = value; }
    }
    public int max_mp_per_add { get; set; }

    private int _max_mp_per = 0;
    /// <summary>
    /// Changing max_mp_per_add moves max_mp at once without touching _max_mp.
    /// </summary>
    public int max_mp_per { get { return this._max_mp_per + this.max_mp_per_add; } set { this._max_mp_per = value; } }

    public int mp_reduced_per_add { get; set; }
    private int _mp_reduced_per = 0;
    public int mp_reduced_per { get { return this._mp_reduced_per + this.mp_reduced_per_add; } set { this._mp_reduced_per = value; } }

    public int hp_absorb_add { get; set; }
    private int _hp_absorb = 0;
    public int hp_absorb { get { return this._hp_absorb + this.hp_absorb_add; } set { this._hp_absorb = value; } }

    public int mp_absorb_add { get; set; }
    private int _mp_absorb = 0;
    public int mp_absorb { get { return this._mp_absorb + this.mp_absorb_add; } set { this._mp_absorb = value; } }

    public int reflection_damage_per_add { get; set; }
    private int _reflection_damage_per = 0;
    public int reflection_damage_per { get { return this._reflection_damage_per + this.reflection_damage_per_add; } set { this._reflection_damage_per = value; } }
    public int move_speed_add { get; set; }
    /// <summary>
    /// Unlike the other bases, this one starts at 10000, so move_speed reads 10000 plus
    /// move_speed_add before any assignment.
    /// </summary>
    private int _move_speed = 10000;
    public int move_speed { get { return this._move_speed + this.move_speed_add; } set { this._move_speed = value; } }

    public int attack_speed_add { get; set; }
    private int _attack_speed = 0;
    public int attack_speed { get { return this._attack_speed + this.attack_speed_add; } set { this._attack_speed = value; } }

    public int attack_type { get; set; }

    public int physical_dmg_add { get; set; }
    private int _physical_dmg = 0;
    /// <summary>
    /// Follows the max_hp scheme, with _physical_dmg_per removed and physical_dmg_per reapplied
    /// after physical_dmg_add is added.
    /// </summary>
    public int physical_dmg {
        get {
            int temp = 0;
            temp = (int)(((float)_physical_dmg / ((float)(this._physical_dmg_per + 10000) / 10000f)));
            return temp + this.physical_dmg_add + (int)((float)(temp + this.physical_dmg_add) * (float)physical_dmg_per / 10000f);
        }
        set { _physical_dmg = value; }
    }

    public int physical_dmg_per_add { get; set; }
    private int _physical_dmg_per = 0;
    /// <summary>
    /// Here is how the bonus part works. With a stored physical damage of 2000, _physical_dmg_per
    /// 10000, physical_dmg_per_add 5000 and physical_dmg_add 0: temp is 1000, and the result is
    /// 1000 + 1000 * 15000 / 10000 = 2500.
    /// </summary>
    public int physical_dmg_per { get { return this._physical_dmg_per + this.physical_dmg_per_add; } set { this._physical_dmg_per = value; } }

    public int physical_dmg_inc_add { get; set; }
    private int _physical_dmg_inc = 0;
    public int physical_dmg_inc { get { return this._physical_dmg_inc + this.physical_dmg_inc_add; } set { this._physical_dmg_inc = value; } }

    public int magic_dmg_add { get; set; }
    private int _magic_dmg = 0;
    /// <summary>
    /// Follows the max_hp scheme, using _magic_dmg_per to undo the stored percent and magic_dmg_per
    /// to reapply it.
    /// </summary>
    public int magic_dmg
    {
        get
        {
            int temp = 0;
            temp = (int)(((float)_magic_dmg / ((float)(this._magic_dmg_per + 10000) / 10000f)));
            return temp + this.magic_dmg_add + (int)((float)(temp + this.magic_dmg_add) * (float)magic_dmg_per / 10000f);
        }
        set { _magic_dmg = value; }
    }

    public int magic_dmg_per_add { get; set; }
    private int _magic_dmg_per = 0;
    public int magic_dmg_per { get { return this._magic_dmg_per + this.magic_dmg_per_add; } set { this._magic_dmg_per = value; } }

    public int magic_dmg_inc_add { get; set; }
    private int _magic_dmg_inc = 0;
    public int magic_dmg_inc { get { return this._magic_dmg_inc + this.magic_dmg_inc_add; } set { this._magic_dmg_inc = value; } }

    public int physical_ac_add { get; set; }
    private int _physical_ac = 0;
    /// <summary>
    /// Follows the max_hp scheme, using _physical_ac_per to undo the stored percent and
    /// physical_ac_per to reapply it.
    /// </summary>
    public int physical_ac
    {
        get
        {
            int temp = 0;
            temp = (int)(((float)_physical_ac / ((float)(this._physical_ac_per + 10000) / 10000f)));
            return temp + this.physical_ac_add + (int)((float)(temp + this.physical_ac_add) * (float)physical_ac_per / 10000f);
        }
        set { _physical_ac = value; }
    }

    public int physical_ac_per_add { get; set; }
    private int _physical_ac_per = 0;
    public int physical_ac_per { get { return this._physical_ac_per + this.physical_ac_per_add; } set { this._physical_ac_per = value; } }

    public int physical_ac_inc_add { get; set; }
    private int _physical_ac_inc = 0;
    public int physical_ac_inc { get { return this._physical_ac_inc + this.physical_ac_inc_add; } set { this._physical_ac_inc = value; } }

    public int magic_ac_add { get; set; }
    private int _magic_ac = 0;
    /// <summary>
    /// Follows the max_hp scheme, using _magic_ac_per to undo the stored percent and magic_ac_per
    /// to reapply it.
    /// </summary>
    public int magic_ac
    {
        get
        {
            int temp = 0;
            temp = (int)(((float)_magic_ac / ((float)(this._magic_ac_per + 10000) / 10000f)));
            return temp + this.magic_ac_add + (int)((float)(temp + this.magic_ac_add) * (float)magic_ac_per / 10000f);
        }
        set { _magic_ac = value; }
    }

    public int magic_ac_per_add { get; set; }
    private int _magic_ac_per = 0;
    public int magic_ac_per { get { return this._magic_ac_per + this.magic_ac_per_add; } set { this._magic_ac_per = value; } }

    public int magic_ac_inc_add { get; set; }
    private int _magic_ac_inc = 0;
    public int magic_ac_inc { get { return this._magic_ac_inc + this.magic_ac_inc_add; } set { this._magic_ac_inc = value; } }

    public int dmg_all_per_add { get; set; }
    private int _dmg_all_per = 0;
    public int dmg_all_per { get { return this._dmg_all_per + this.dmg_all_per_add; } set { this._dmg_all_per = value; } }

    public int dmg_all_reduced_per_add { get; set; }
    private int _dmg_all_reduced_per = 0;
    public int dmg_all_reduced_per { get { return this._dmg_all_reduced_per + this.dmg_all_reduced_per_add; } set { this._dmg_all_reduced_per = value; } }

    public int dmg_disregard_add { get; set; }
    private int _dmg_disregard = 0;
    public int dmg_disregard { get { return this._dmg_disregard + this.dmg_disregard_add; } set { this._dmg_disregard = value; } }

    public int dmg_fixed_decrease_add { get; set; }
    private int _dmg_fixed_decrease = 0;
    public int dmg_fixed_decrease { get { return this._dmg_fixed_decrease + this.dmg_fixed_decrease_add; } set { this._dmg_fixed_decrease = value; } }

    public int critical_prob_add { get; set; }
    private int _critical_prob = 0;
    public int critical_prob { get { return this._critical_prob + this.critical_prob_add; } set { this._critical_prob = value; } }

    public int critical_prob_per_add { get; set; }
    private int _critical_prob_per = 0;
    public int critical_prob_per { get { return this._critical_prob_per + this.critical_prob_per_add; } set { this._critical_prob_per = value; } }

    public int critical_prob_resist_add { get; set; }
    private int _critical_prob_resist = 0;
    public int critical_prob_resist { get { return this._critical_prob_resist + this.critical_prob_resist_add; } set { this._critical_prob_resist = value; } }

    public int critical_prob_resist_per_add { get; set; }
    private int _critical_prob_resist_per = 0;
    public int critical_prob_resist_per { get { return this._critical_prob_resist_per + this.critical_prob_resist_per_add; } set { this._critical_prob_resist_per = value; } }

    public int critical_dmg_add { get; set; }
    private int _critical_dmg = 0; // 심타
    public int critical_dmg { get { return this._critical_dmg + this.critical_dmg_add; } set { this._critical_dmg = value; } }

    public int critical_dmg_resist_add { get; set; }
    private int _critical_dmg_resist = 0;
    public int critical_dmg_resist { get { return this._critical_dmg_resist + this.critical_dmg_resist_add; } set { this._critical_dmg_resist = value; } }

    public int penetrate_add { get; set; }
    private int _penetrate = 0; // 관통도
    public int penetrate { get { return this._penetrate + this.penetrate_add; } set { this._penetrate = value; } }

    public int resilience_add { get; set; }
    private int _resilience = 0; // 숙련도
    public int resilience { get { return this._resilience + this.resilience_add; } set { this._resilience = value; } }

    public int accuracy_add { get; set; }
    private int _accuracy = 0; // 회피 성공도
    public int accuracy { get { return this._accuracy + this.accuracy_add; } set { this._accuracy = value; } }

    public int accuracy_per_add { get; set; }
    private int _accuracy_per = 0;
    public int accuracy_per { get { return this._accuracy_per + this.accuracy_per_add; } set { this._accuracy_per = value; } }

    public int dodge_add { get; set; }
    private int _dodge = 0;
    public int dodge { get { return this._dodge + this.dodge_add; } set { this._dodge = value; } }

    public int dodge_per_add { get; set; }
    private int _dodge_per = 0;
    public int dodge_per { get { return this._dodge_per + this.dodge_per_add; } set { this._dodge_per = value; } }

    public int hp_recovery_add { get; set; }
    private int _hp_recovery = 0;
    public int hp_recovery { get { return this._hp_recovery + this.hp_recovery_add; } set { this._hp_recovery = value; } }

    public int mp_recovery_add { get; set; }
    /// <summary>
    /// Declared public, so it can also be read or written directly. Either way, mp_recovery returns
    /// it plus mp_recovery_add.
    /// </summary>
    public int _mp_recovery = 0;
    public int mp_recovery { get { return this._mp_recovery + this.mp_recovery_add; } set { this._mp_recovery = value; } }

    public int stun_resist_add { get; set; }
    private int _stun_resist = 0;
    public int stun_resist { get { return this._stun_resist + this.stun_resist_add; } set { this._stun_resist = value; } }

    public int slow_resist_add { get; set; }
    private int _slow_resist = 0;
    public int slow_resist { get { return this._slow_resist + this.slow_resist_add; } set { this._slow_resist = value; } }

    // buff and penalty of environment
    public int gold_inc_add { get; set; }
    private int _gold_inc = 0;
    public int gold_inc { get { return this._gold_inc + this.gold_inc_add; } set { this._gold_inc = value; } }

    public int exp_inc_add { get; set; }
    private int _exp_inc = 0;
    public int exp_inc { get { return this._exp_inc + this.exp_inc_add; } set { this._exp_inc = value; } }

    public int skill_cooltime_dec_add { get; set; }
    private int _skill_cooltime_dec = 0;
    public int skill_cooltime_dec { get { return this._skill_cooltime_dec + this.skill_cooltime_dec_add; } set { this._skill_cooltime_dec = value; } }

    public int skill_point { get; set; }

    private byte _gold_dungeon_entrance_times = 0;
    /// <summary>
    /// The assigned value is clamped to 0..gold_dungeon_defalut_count from the game data and stored
    /// as a byte. For example, with a limit of 3, assigning 5 stores 3. Each assignment reads
    /// StarGateManager.instance.gameData, which must already be available.
    /// </summary>
    public byte gold_dungeon_entrance_times { get { return _gold_dungeon_entrance_times; } set { _gold_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.gold_dungeon_defalut_count); } }
    public byte gold_dungeon_entrance_init { get; set; } // trigger for restore data from DB

    private byte _exp_dungeon_entrance_times = 0;
    /// <summary>
    /// Clamped the same way as gold_dungeon_entrance_times, against exp_dungeon_defalut_count.
    /// </summary>
    public byte exp_dungeon_entrance_times { get { return _exp_dungeon_entrance_times; } set { _exp_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.exp_dungeon_defalut_count); } }
    public byte exp_dungeon_entrance_init { get; set; }

    private byte _day_dungeon_entrance_times = 0;
    /// <summary>
    /// Clamped the same way, against day_dungeon_defalut_count.
    /// </summary>
    public byte day_dungeon_entrance_times { get { return _day_dungeon_entrance_times; } set { _day_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.day_dungeon_defalut_count); } }
    public byte day_dungeon_entrance_init { get; set; }

    private byte _equip_dungeon_entrance_times = 0;
    /// <summary>
    /// Clamped the same way, against equip_dungeon_defalut_count.
    /// </summary>
    public byte equip_dungeon_entrance_times { get { return _equip_dungeon_entrance_times; } set { _equip_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.equip_dungeon_defalut_count); } }
    public byte equip_dungeon_entrance_init { get; set; }

    public byte raid_dungeon_entrance_init { get; set; }
    private byte _raid_dungeon_entrance_times = 0;
    /// <summary>
    /// Clamped the same way, against raid_dungeon_default_count.
    /// </summary>
    public byte raid_dungeon_entrance_times { get { return _raid_dungeon_entrance_times; } set { _raid_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.raid_dungeon_default_count); } }

    private byte _infinity_tower_dungeon_entrance_times = 0;
    /// <summary>
    /// Clamped the same way, against infinitytower_dungeon_count. infinity_tower_floor below is a
    /// separate, unclamped int.
    /// </summary>
    public byte infinity_tower_dungeon_entrance_times { get { return _infinity_tower_dungeon_entrance_times; } set { _infinity_tower_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.infinitytower_dungeon_count); } }
    private byte _infinity_honor_dungeon_entrance_times = 0;
    public byte infinity_honor_dungeon_entrance_times { get { return _infinity_honor_dungeon_entrance_times; } set { _infinity_honor_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.infinity_honor_dungeon_count); } }
    private byte _pvp_dungeon_entrance_times = 0;
    /// <summary>
    /// Clamped to pvp_dungeon_count. ToStringPVPCount subtracts this from the same limit to show
    /// remaining entries.
    /// </summary>
    public byte pvp_dungeon_entrance_times { get { return _pvp_dungeon_entrance_times; } set { _pvp_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.pvp_dungeon_count); } }
    private byte _shadow_dungeon_entrance_times = 0;
    public byte shadow_dungeon_entrance_times { get { return _shadow_dungeon_entrance_times; } set { _shadow_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.shadow_dungeon_count); } }
    private byte _elite_dungeon_entrance_times = 0;
    /// <summary>
    /// Clamped the same way, against elite_dungeon_count.
    /// </summary>
    public byte elite_dungeon_entrance_times { get { return _elite_dungeon_entrance_times; } set { _elite_dungeon_entrance_times = (byte)Mathf.Clamp(value, 0, StarGateManager.instance.gameData.elite_dungeon_count); } }

    public int infinity_tower_floor { get; set; }
    public int infinity_honor_floor { get; set; }

    // Pvp
    public int pvp_score { get; set;}
    public int pvp_daily_score { get; set; }
    public int pvp_rank { get; set; }
    public int pvp_rank_total_count { get; set; }
    public int pvp_tier { get; set; }
    public int pvp_win { get; set; }
    public int pvp_draw { get; set; }
    public int pvp_lose { get; set; }
    public int pvp_straight_victory { get; set; }
    public int pvp_reward_tier { get; set; }
    public int pvp_dmg_inc { get; set; }
    public int pvp_dmg_dec { get; set; }

    public int element_bullet { get; set; }

    /// <summary>
    /// Only element_bullet gets a non-zero value here. Every other property keeps its type default
    /// or the field initializer above, such as _move_speed at 10000.
    /// </summary>
    public CharacterStatus()
    {
        element_bullet = 999;
    }

    public string ToStringLevel()
    {
        // The initial text is overwritten at once. The result is "Lv. " followed by level, e.g.
        // "Lv. 7".
        string data = "0";
        data = string.Format("Lv. {0}", level);        
        return data;
    }
    public string ToStringPVPTotalScore()
    {
        string data = "0점";
        // N0 formats with the current culture's group separator and no decimals, e.g. 12345
        // becomes "12,345" under a comma-grouping culture, followed by the Korean suffix.
        data = string.Format("{0:N0}점", pvp_score);
        return data;
    }
    public string ToStringPVPRecord()
    {
        string data = "none";
        // Formats wins, draws and losses in that order, each followed by its Korean suffix. The
        // "none" default is never returned.
        data = string.Format("{0}승 {1}무 {2}패", pvp_win, pvp_draw, pvp_lose);
        return data;
    }
    public string ToStringPVPRank()
    {
        string data = "none";
        // Returns the raw rank number with its suffix; a rank of 0 shows as 0, not "none".
        data = string.Format("{0}위", pvp_rank);
        return data;
    }
    public string ToStringPVPTotalRank()
    {
        string data = "0%";
        // The guard keeps the integer division below from dividing by zero when no total count has
        // been set.
        if (pvp_rank_total_count > 0)
        {
            // Integer division truncates toward zero: rank 3 of 40 gives 300 / 40 = 7, so "7%".
            // Rank 1 of 1000 gives "0%".
            data = string.Format("{0}%", pvp_rank * 100 / pvp_rank_total_count);
        }
        else
        {
            // With a total count of zero or below, the text is "100%" rather than the "0%"
            // default.
            data = string.Format("100%");
        }
        return data;
    }
    public string ToStringPVPStraightVictory()
    {
        string data = "0연승";
        // Shows the streak count with its suffix; the default text is always replaced.
        data = string.Format("{0}연승", pvp_straight_victory);
        return data;
    }
    public string ToStringPVPDailyScore()
    {
        string data = "0점";
        // Formatted the same way as ToStringPVPTotalScore but from pvp_daily_score, e.g. 1500
        // becomes "1,500" with the suffix under a comma-grouping culture.
        data = string.Format("{0:N0}점", pvp_daily_score);
        return data;
    }
    public string ToStringPVPCount()
    {
        string data = "0/0";
        // Shows remaining entries over the limit: with pvp_dungeon_count 5 and 2 entries used,
        // this gives "3/5". Because the setter clamps entries to that limit, the first number is
        // not negative as long as the limit has not dropped since the last assignment.
        data = string.Format("{0}/{1}", StarGateManager.instance.gameData.pvp_dungeon_count - pvp_dungeon_entrance_times, StarGateManager.instance.gameData.pvp_dungeon_count);
        return data;
    }
}

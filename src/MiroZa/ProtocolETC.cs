/*
 * Two sequential code lists: subcodes carried by miscellaneous requests and notices, and reasons
 * written with item log records. Every member takes its value from its position from zero, so
 * inserting a member shifts every code after it, while appending at the end keeps the earlier
 * ones.
 */
namespace MiroZa
{
    /// <summary>
    /// Values run from ETCP_SPIRIT_BULLET_USE at 0 to ETCP_UPDATE_GENDER_BIT at 78.
    /// </summary>
    public enum ETC_PROTOCOL
    {
        ETCP_SPIRIT_BULLET_USE = 0,
        ETCP_UPDATE_SKILL_POINT,
        ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES,
        ETCP_UPDATE_DUNGEON_ENTRANCE_INIT,
        ETCP_DUNGEON_PLAY_EXIT,
        /// <summary>
        /// Each dungeon start code is followed by its end code, so the end is the start plus one:
        /// gold play start 5 and end 6, exp play start 7 and end 8.
        /// </summary>
        ETCP_DUNGEON_GOLD_PLAY_START,
        ETCP_DUNGEON_GOLD_PLAY_END,
        ETCP_DUNGEON_EXP_PLAY_START,
        ETCP_DUNGEON_EXP_PLAY_END,
        ETCP_REQUEST_ATTRIBUTE,
        ETCP_ADD_PARALLEL_MAP,
        ETCP_MAX_CHAR_SLOT,
        ETCP_ENTER_CHATROOM,
        ETCP_CHANGE_CHATROOM,
        ETCP_UPDATE_ADMIN,
        ETCP_RESTART,
        ETCP_SETDIR,
        ETCP_BOSS_SUMMON,
        ETCP_BOSS_APPEARANCE,
        ETCP_BOSS_PHASE_TRANS,
        ETCP_DUNGEON_DAY_PLAY_START,
        ETCP_DUNGEON_DAY_PLAY_END,
        ETCP_DUNGEON_DAY_REVIVAL,
        ETCP_DUNGEON_DAY_CLEANUP,
        ETCP_DUNGEON_RAID_MATCHING_ENTER,
        ETCP_DUNGEON_RAID_MATCHING_LEAVE,
        ETCP_DUNGEON_RAID_DUNGEON_START,
        ETCP_DUNGEON_RAID_DUNGEON_CLEAR,
        ETCP_DUNGEON_RAID_DUNGEON_FAIL,
        ETCP_DUNGEON_RAID_DUNGEON_EXIT,
        ETCP_REQUEST_PLAYER_ALL_INFO,
        ETCP_REQUEST_PLAYER_LIST_BY_PVP,
        ETCP_REQUEST_PLAYER_LIST_BY_INFINITY_HONOR,
        ETCP_DUNGEON_INFINITY_TOWER_PLAY_START,
        ETCP_DUNGEON_INFINITY_TOWER_PLAY_END,
        ETCP_DUNGEON_INFINITY_HONOR_PLAY_START,
        ETCP_DUNGEON_INFINITY_HONOR_PLAY_END,
        ETCP_DUNGEON_PVP_PLAY_START,
        ETCP_DUNGEON_PVP_PLAY_END,
        ETCP_DUNGEON_SHADOW_PLAY_START,
        ETCP_DUNGEON_SHADOW_PLAY_END,
        ETCP_TELEPORT_CASH,
        ETCP_DUNGEON_EQUIP_PLAY_START,
        ETCP_DUNGEON_EQUIP_PLAY_END,
        ETCP_DUNGEON_ELITE_PLAY_START,
        ETCP_DUNGEON_ELITE_PLAY_END,
        ETCP_DUNGEON_INFINITY_TOWER_MOP_UP,
        ETCP_UPDATE_INFINITY_TOWER_FLOOR,
        ETCP_UPDATE_INFINITY_HONOR_FLOOR,
        ETCP_SAVE_PLAYER_INFO_ALL,
        ETCP_SAVE_PLAYER_INFO_DEFAULT,
        ETCP_SAVE_PLAYER_PID,
        ETCP_SAVE_RANK_PVP_SCORE,
        ETCP_SAVE_RANK_COMBAT_POINT,
        ETCP_PVP_INFO,
        ETCP_PVP_REQUEST_RANKING_LIST,
        ETCP_RESET_RANK_PVP_SCORE,
        ETCP_PVP_REQUEST_RECEIVE_REWARD,
        ETCP_SHOP_BUY_LIMIT_INFO,
        ETCP_TELEPORT_SCROLL,
        ETCP_TELEPORT_INDEX,
        ETCP_TELEPORT_QUEST,
        ETCP_ACHIEVEMENT_LEVEL_EXP,
        ETCP_REQUEST_BILLING_ITEM,
        ETCP_PAY_COMPLETE_BILLING,
        ETCP_ACHIEVEMENT_REWARD_DAILY_ALL_RECEIVE,
        ETCP_ACHIEVEMENT_REWARD_WEEKLY_ALL_RECEIVE,
        ETCP_ACHIEVEMENT_REWARD_MONTHLY_ALL_RECEIVE,
        ETCP_REQUEST_EVENT_GIFT_BY_UID,
        ETCP_REQUEST_EVENT_GIFT_BY_PID,
        ETCP_REQUEST_GIFT_BY_PID,
        ETCP_TRIGGER_EXECUTE,
        ETCP_DUNGEON_RAID_MATCHING_STATE,
        ETCP_REQUEST_GIFT_ITEM,
        ETCP_REVIVAL,
        ETCP_CANCEL_BUFF,
        ETCP_REQUEST_DB_FINISH,
        ETCP_UPDATE_DAILY_RESET_TIME,
        /// <summary>
        /// New codes belong after this member so existing numbers stay the same.
        /// </summary>
        ETCP_UPDATE_GENDER_BIT
    }

    /// <summary>
    /// Values run from DLL_ITEM_INSERT at 0 to DLL_ITEM_DAY_DUNGEON_CLEANUP_TICKET at 46.
    /// </summary>
    public enum DB_LLOG
    {
        DLL_ITEM_INSERT = 0,
        DLL_ITEM_DESTROY,
        DLL_ITEM_CHEAT,
        DLL_ITEM_LOOT,					// 몬스터로 부터 획득
        DLL_ITEM_QUEST,				// 퀘스트로 부터 획득
        DLL_ITEM_MOVE,
        DLL_ITEM_MISSION_REWARD,
        DLL_ITEM_MAIL,
        DLL_ITEM_BUY,				// 브이머니로 구입
        DLL_ITEM_BUY_STORE,				// 금액으로 구입
        DLL_ITEM_MONSTER_DROP,
        DLL_ITEM_SELL,
        DLL_ITEM_USE,					// 사용된 아이템 삭제
        DLL_ITEM_ENCHANT_NORMAL,
        DLL_ITEM_ENCHANT_BLESS,
        DLL_ITEM_LEVEL_UP,
        DLL_ITEM_GRADE_UP,
        DLL_ITEM_RANDOM_ATTR_CHANGE,
        DLL_ITEM_COMPOUND,
        DLL_ITEM_PARCEL_RECV,
        DLL_ITEM_PARCEL_UNPACK,
        DLL_ITEM_PARCEL_DELETE,
        DLL_ITEM_BASIC,
        DLL_ITEM_GIFT,
        DLL_ITEM_RANDOMCAPSULE,
        DLL_ITEM_EVENT,
        DLL_ITEM_MER_REWARD,
        DLL_ITEM_REVIVAL,
        DLL_ITEM_SKILL_LEARN,
        DLL_ITEM_SLOT_EXPAND,
        DLL_ITEM_SET_BIT,

        /// <summary>
        /// Blank lines only group members; DLL_ITEM_MONEY_GOLD_DUNGEON is 31, continuing from
        /// DLL_ITEM_SET_BIT at 30.
        /// </summary>
        DLL_ITEM_MONEY_GOLD_DUNGEON,
        DLL_ITEM_MONEY_EXP_DUNGEON,
        DLL_ITEM_MONEY_DAY_DUNGEON,
        DLL_ITEM_MONEY_EQUIP_DUNGEON,

        DLL_ITEM_MONEY_RAID_DUNGEON,

        /// <summary>
        /// The entrance-init reasons follow the same gold, exp, day, equip order as the dungeon
        /// money reasons above, so each is five places after its pair, for example gold 31 and 36.
        /// </summary>
        DLL_ITEM_MONEY_GOLD_DUNGEON_ENTRANCE_INIT,
        DLL_ITEM_MONEY_EXP_DUNGEON_ENTRANCE_INIT,
        DLL_ITEM_MONEY_DAY_DUNGEON_ENTRANCE_INIT,
        DLL_ITEM_MONEY_EQUIP_DUNGEON_ENTRANCE_INIT,

        DLL_ITEM_MONEY_RAID_DUNGEON_ENTRANCE_INIT,

        /// <summary>
        /// Only the day dungeon has a revival money reason, at 41.
        /// </summary>
        DLL_ITEM_MONEY_DAY_DUNGEON_REVIVAL,

        DLL_ITEM_QUEST_REWARD,
        DLL_ITEM_DAY_DUNGEON_REWARD,
        DLL_ITEM_RAID_DUNGEON_REWARD,

        // 레이드 티켓
        DLL_ITEM_RAID_DUNGEON_TICKET,

        /// <summary>
        /// The trailing comma is legal in C#, so a new member can be appended below.
        /// </summary>
        DLL_ITEM_DAY_DUNGEON_CLEANUP_TICKET,
    }
}

namespace Util_Network
{
    /// <summary>
    /// Sub-codes of the G2C_ITEM replies. Each takes the value of the ITEM_PROTOCOL request or
    /// notice it answers (named beside it), so the two enums share one numbering; IP_ITEM_COMPOSE_RET
    /// has no such code and takes the next free value.
    /// </summary>
    public enum j_enum_PACKET_COMMAND_TYPE
    {
        IP_ADD = 1,                                 // IP_INSERT
        IP_DEL = 2,                                 // IP_DELETE
        IP_CHANGE_FORCE = 4,                        // IP_MOVESLOT
        IP_CHANGE = 5,                              // IP_MOVEINVEN
        IP_MAX_COUNT = 6,                           // IP_EXSLOT
        IP_ADD_FORCE = 8,                           // IP_COLLECT
        IP_EQUIP = 15,                              // IP_PUTON
        IP_PUTOFF = 16,                             // IP_PUTOFF
        IP_ITEM_ENCHANT_RET = 19,                   // IP_ENCHANT
        IP_ITEM_ENCHANT_S_RET = 20,                 // IP_ENCHANT_BLESS
        IP_ITEM_LEVEL_RET = 22,                     // IP_LEVEL_UP
        IP_ITEM_LEVEL_TICK_COMPLETE = 23,           // IP_GRADE_UP
        IP_ITEM_SKILL_OPT_E = 26,                   // IP_SUB_OPTION_CHANGE_ALL
        IP_ITEM_SKILL_OPT_R = 27,                   // IP_SUB_OPTION_CHANGE_SELECT
        IP_ITEM_COMPOSE_TICK_COMPLETE = 28,         // IP_COMPOUND
        IP_ITEM_JOB_PROMOTION_TICK_COMPLETE = 29,   // IP_TRANSCEND
        IP_ITEM_SKILL_UP_RET = 30,                  // IP_SIGNATURE_SKILL_UP
        IP_ITEM_DECOM_RET = 31,                     // IP_DECOMPOSITION
        IP_ITEM_RANDOM_USE_SHOP = 32,               // IP_BUY_STORE_RANDOM_BOX_RESULT
        IP_ITEM_RANDOM_USE = 33,                    // IP_USE_ITEM_RANDOM_BOX_RESULT
        IP_ITEM_REWARD_ITEM = 34,                   // IP_LOOT
        IP_ITEM_TRADE_ASK = 40,                     // IP_TRADE_ASK
        IP_ITEM_TRADE_OPEN = 42,                    // IP_TRADE_OPEN
        IP_ITEM_TRADE_REGISTER_RET = 43,            // IP_TRADE_REGISTER_ITEM
        IP_ITEM_TRADE_DIA_REGISTER_RET = 44,        // IP_TRADE_REGISTER_DIAMOND
        IP_ITEM_TRADE_LOCK_RET = 45,                // IP_TRADE_LOCK_ITEM
        IP_ITEM_TRADE_DIA_LOCK_RET = 46,            // IP_TRADE_LOCK_DIAMOND
        IP_ITEM_TRADE_CONFIRM_RET = 47,             // IP_TRADE_CONFIRM_ITEM
        IP_ITEM_TRADE_DIA_CONFIRM_RET = 48,         // IP_TRADE_CONFIRM_DIAMOND
        IP_ITEM_TRADE_COMPLETE = 49,                // IP_TRADE_COMPLETE
        IP_ITEM_TRADE_CLOSE = 50,                   // IP_TRADE_CANCEL
        IP_ITEM_COMPOSE_RET = 52,
    }
}

/*
 * Item enums for equip slots, inventory kinds, item classes and subclasses, bit flags, grades and
 * payment kinds. Most are numbered by position from zero and end in an _END or _MAX count. Several
 * share names but not numbers: gold is ST_GOLD 12, ISC_GOLD 21 and PAYT_GOLD 1, so casting one
 * enum's value to another does not map like to like.
 */
namespace MiroZa
{
    // 아이템 장착 부위
    public enum SLOT_NUMBER
    {
        /// <summary>
        /// Earring and ring each take two positions here (SN_EARRING_2, SN_RING_2), while SLOT_TYPE
        /// has one of each, so SN_END is 14 although SLOT_TYPE has 12 slot kinds before ST_GOLD.
        /// </summary>
        SN_BASE = 0,
        SN_WEAPON,
        SN_HEAD,
        SN_CHEST,
        SN_GLOVE,
        SN_BOOTS,
        SN_BELT,
        SN_NECKLACE,
        SN_EARRING,
        SN_EARRING_2,
        SN_RING,
        SN_RING_2,
        SN_WING,
        SN_COSTUME,
        SN_END,
    };

    // 인벤토리 종류
    public enum INVEN_TYPE
    {
        IT_WEAR = 0,
        IT_BASE,
        IT_COSTUME,
        IT_MONEY,
        IT_MAIL,
        IT_AUCTION,
        IT_END,
        /// <summary>
        /// IT_END is 6; IT_BUYBACK and IT_DEFAULT sit at 254 and 255, outside that counted range
        /// and still within one byte.
        /// </summary>
        IT_BUYBACK = 254,
        IT_DEFAULT = 255
    }

    // 아이템 슬롯 정보
    public enum SLOT_TYPE
    {
        ST_BASE = 0,
        ST_WEAPON,
        ST_HEAD,
        ST_CHEST,
        ST_GLOVE,
        ST_BOOTS,
        ST_BELT,
        ST_NECKLACE,
        ST_EARRING,
        ST_RING,
        ST_WING,
        ST_COSTUME,
        ST_GOLD,
        ST_RED_DIAMOND,
        ST_BLUE_DIAMOND,
        ST_TOPAZ,
        ST_FRIEND_COIN,
        ST_MILEAGE,
        ST_HONOR_COIN,
        ST_GUILD_COIN,
        ST_END
    }

    // 아이템 대분류
    public enum ITEM_CLASS
    {
        IC_NIL = 0,
        IC_WEAPON,
        IC_ARMOR,
        IC_COSTUME,
        IC_ACCESSORY,
        IC_GENERAL,
        IC_MONEY,
        IC_END
    }

    // 아이템 중분류
    public enum ITEM_SUBCLASS
    {
        /// <summary>
        /// Blank lines group members but do not change numbering; ISC_WEAPON_ENCHANT_SCROLL
        /// continues from ISC_PK_POINT.
        /// </summary>
        ISC_NIL = 0,
        ISC_SWORD,
        ISC_SPEAR,
        ISC_LONGSWORD,
        ISC_WAND,
        ISC_GUN,
        ISC_HEAD,
        ISC_CHEST,
        ISC_GLOVE,
        ISC_BOOTS,
        ISC_BELT,
        ISC_NECKLACE,
        ISC_EARRING,
        ISC_RING,
        ISC_WING,
        ISC_COSTUME,
        ISC_POTION,
        ISC_SPIRIT_BULLET,
        ISC_SKILL_POINT_BOOK,
        ISC_DUNGEON_CLEANUP,
        ISC_MISC,
        ISC_GOLD,
        ISC_RED_DIAMOND,
        ISC_BLUE_DIAMOND,
        ISC_TOPAZ,
        ISC_FRIEND_COIN,
        ISC_MILEAGE,
        ISC_HONOR_COIN,
        ISC_GUILD_COIN,
        ISC_PK_POINT,

        ISC_WEAPON_ENCHANT_SCROLL,
        ISC_WEAPON_ENCHANT_SCROLL_BLESS,
        ISC_ARMOR_ENCHANT_SCROLL,
        ISC_ARMOR_ENCHANT_SCROLL_BLESS,
        ISC_ACCESSORY_ENCHANT_SCROLL,
        ISC_ACCESSORY_ENCHANT_SCROLL_BLESS,

        ISC_MAPHR,

        ISC_FLOATSTONE_WEAPON,
        ISC_FLOATSTONE_ARMOR,
        ISC_FLOATSTONE_ACCESSORY,

        ISC_RAID_DUNGEON_TICKET,
        ISC_QUEST,

        ISC_GRADE_UP_STONE_WEAPON,
        ISC_GRADE_UP_STONE_ARMOR,
        ISC_GRADE_UP_STONE_ACCESSORY,

        ISC_TRANSCEND_STONE,

        ISC_SIGNATURE_SKILL_UP_STONE,

        ISC_GUARDIAN_PIECE,
        ISC_GUARDIAN_CARD,
        ISC_GUARDIAN_SUMMON_TICKET,

        ISC_INFINITY_TOWER_DUNGEON_MOP_UP_TICKET,

        ISC_BUFF,
        ISC_TELEPORT_SCROLL,

        ISC_RANDOM_BOX_ITEM,
        ISC_RANDOM_BOX_GUARDIAN,

        ISC_END
    }

    // 아이템 비트
    public enum ITEM_BIT : uint
    {
        /// <summary>
        /// Single-bit flags sit from 0x1 up to 0x20000, plus IB_DELETED far above at 0x10000000;
        /// the uint base keeps such high bits unsigned.
        /// </summary>
        IB_PLURAL = 0x1,
        IB_SAVECOOL = 0x2,
        IB_BOUND = 0x4,
        IB_CHEAT = 0x8,
        IB_UNIQUE = 0x10,
        IB_QUEST = 0x20,
        IB_NODISCARD = 0x40,
        IB_DROPED = 0x80,
        IB_STORE = 0x100,
        IB_PAY = 0x200,
        IB_HIDDEN = 0x400,
        IB_IGNORERANK = 0x800,
        IB_RESERVED01 = 0x1000,
        IB_EFFECT_ON = 0x2000,
        IB_NOMIX = 0x4000,
        IB_NOAUCTION = 0x8000,	// etc 경매금지
        IB_NOTRADE = 0x10000,	// etc 거래금지
        IB_FAVORITE = 0x20000,
        IB_DELETED = 0x10000000,	// Server Only ( data integrity )
        /// <summary>
        /// IB_BOUNDMASK 0x10234 combines IB_NOTRADE, IB_PAY, IB_QUEST, IB_UNIQUE and IB_BOUND; an
        /// item matches when its bits ANDed with the mask are non-zero.
        /// </summary>
        IB_BOUNDMASK = 0x10234,
        /// <summary>
        /// IB_MERGEMASK adds IB_CHEAT (0x8) to the bound mask. IB_TRADEMASK has the same value, so
        /// .NET may print either name for it.
        /// </summary>
        IB_MERGEMASK = 0x1023c,
        IB_TRADEMASK = 0x1023c,
        /// <summary>
        /// IB_SELLMASK 0x10228 is IB_NOTRADE, IB_PAY, IB_QUEST and IB_CHEAT.
        /// </summary>
        IB_SELLMASK = 0x10228,
        IB_NODISCARDMASK = 0x40 | 0x200,
        /// <summary>
        /// IB_RESETMASK 0x12480 is IB_NOTRADE, IB_EFFECT_ON, IB_HIDDEN and IB_DROPED.
        /// </summary>
        IB_RESETMASK = 0x12480
    }

    // 아이템 등급
    public enum ITEM_GRADE
    {
        IG_NONE = 0,
        IG_C,
        IG_B,
        IG_A,
        IG_S,
        IG_R,
        IG_SR,
        /// <summary>
        /// IG_MAX is 7 and counts IG_NONE as well as the six grades.
        /// </summary>
        IG_MAX
    }

    // 결제 종류
    public enum PAYMENT_TYPE
    {
        PAYT_NIL = 0,
        PAYT_GOLD,
        PAYT_RED_DIAMOND,
        PAYT_BLUE_DIAMOND,
        PAYT_TOPAZ,
        PAYT_FRIEND_COIN,
        PAYT_MILEAGE,
        PAYT_HONOR_COIN,
        PAYT_GUILD_COIN,
        PAYT_PK_POINT,
        /// <summary>
        /// PAYT_CASH has no matching member in SLOT_TYPE or ITEM_SUBCLASS.
        /// </summary>
        PAYT_CASH,
        PAYT_END
    }
}

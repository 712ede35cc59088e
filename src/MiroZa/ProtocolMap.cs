/*
 * Map and NPC enums: per-map environment events, a high and a low NPC class, and NPC creation
 * conditions. The bit enums pair an index member with a flag member equal to one shifted left by
 * that index.
 */
namespace MiroZa
{
    // 특정맵 사용자 정의
    public enum MAP_ENV_INFO
    {
        MEI_BOSS_APPEARANCE = 0,
        MEI_BOSS_PHASE_TRANS,
        /// <summary>
        /// MEIF_BOSS_APPEARANCE (1) equals MEI_BOSS_PHASE_TRANS (1), so an index and a flag must
        /// not be mixed in one test.
        /// </summary>
        MEIF_BOSS_APPEARANCE = 0x00000001,
        MEIF_BOSS_PHASE_TRANS = 0x00000002
    }

    // NPC 정보
    // High derived class : proper logic
    public enum NPC_HIGH_CLASS
    {
        NHC_NIL = 0,
        NHC_NPC,
        NHC_MONSTER,
        NHC_COLLECT,
        NHC_OBJECT,
        NHC_ETC
    };

    //##
    // Low derived class : server sync
    // Server에서만 다루는 특성상 연동 밸런스에 영향을 주지 않음
    //##
    public enum NPC_LOW_CLASS
    {
        /// <summary>
        /// Blank lines do not change numbering; values run from NLC_NIL 0 to NLC_SUMMON 35, with
        /// NLC_RESERVED1 holding place 6.
        /// </summary>
        NLC_NIL = 0,
        NLC_MERCHANT,
        NLC_TRAINER,
        NLC_GOSSIP,
        NLC_QUEST,
        NLC_BANK,
        NLC_RESERVED1,
        NLC_OFFICIAL,
        NLC_MERCENARY,
        NLC_SPECIALTY,
        NLC_MAILBOX,
        NLC_RANDCAP_MACHINE,
        NLC_MONSTER,
        NLC_NAMED,
        NLC_BOSS,
        NLC_MAGIC,
        NLC_MINE,
        NLC_TIMEMINE,
        NLC_CHASEBOMB,
        NLC_CHEST,

        NLC_MINERAL,
        NLC_PLANT,

        NLC_COLLECT_AUTO,
        NLC_CHEST_ONCE,
        NLC_COLLECT_HIDE,
        NLC_COLLECT_COOPER,
        NLC_DOOR,
        NLC_LEVER,

        NLC_OBJECT,

        NLC_EXPLOSIVE,
        NLC_WINDOW,
        NLC_BUTTON,
        NLC_DOORAUTO,
        NLC_CHEST_FAKE,
        NLC_SOCIAL,
        NLC_SUMMON
    };

    // npc 존재 조건  
    public enum NPC_SBIT
    {
        NSB_CREATE_ANI = 0,
        NSB_CREATE_CHEAT,
        /// <summary>
        /// As with the map flags, NSBF_CREATE_ANI (1) equals NSB_CREATE_CHEAT (1).
        /// </summary>
        NSBF_CREATE_ANI = 0x00000001,
        NSBF_CREATE_CHEAT = 0x00000002
    };
}

/*
 * Connection-level enums: packet codes sent to the client, bounds for system and event codes,
 * server ports, disconnect reasons and build versions. Lobby (L2C_) and game (G2C_) codes share
 * one numbering.
 */
namespace MiroZa
{
    public enum G2C_PROTOCOL
    {
        G2C_TEST_PACKET = 0,
        L2C_CODE,
        L2C_CLOSE,
        L2C_R_ENTERLOBBY,
        L2C_R_REENTERLOBBY,
        L2C_R_EXITLOBBY,
        /// <summary>
        /// The five reserved members hold places 6 to 10, so G2C_CODE is 11; removing them would
        /// renumber every later code.
        /// </summary>
        L2C_RESERVED_01,
        L2C_RESERVED_02,
        L2C_RESERVED_03,
        L2C_RESERVED_04,
        L2C_RESERVED_05,
        G2C_CODE,
        G2C_R_PING,
        G2C_CLOSE,
        G2C_R_LOGIN,
        G2C_R_NEWPC,
        G2C_MYPCINFO,
        G2C_R_LOAD,
        G2C_LOADPC_ANS,
        G2C_R_START,
        G2C_R_RESTART,
        G2C_R_GAMEEXIT,
        G2C_MAPINFO,
        G2C_ETC,
        G2C_EVENT,
        G2C_SYSEVENTCODE,
        G2C_PING,
        G2C_CREATEPC,
        G2C_REMOVEPC,
        G2C_PCMOVE,
        G2C_SKILL,
        G2C_TARGET,
        G2C_GSTATE_OPTION,
        G2C_MSTATE_OPTION,
        G2C_BSTATE_OPTION,
        G2C_R_CHAT,
        G2C_ATTRIBUTE,
        G2C_CREATENPC,
        G2C_REMOVENPC,
        G2C_NPCMOVE,
        G2C_UPDATEATTR,
        G2C_ITEM,
        G2C_TELEPORT,
        G2C_QUEST,
        G2C_BUFF,
        G2C_PARTY,
        G2C_MESSAGE,
        G2C_FRIEND,
        G2C_MAIL,
        G2C_GUARDIAN,
        G2C_CRAFT,
        G2C_SYSTEM_GUIDE,
        G2C_ACHIEVEMENT,
        G2C_NOTICE,
        G2C_PK,
        G2C_ATTENDANCE,
        /// <summary>
        /// G2C_END is 56, the count of codes before it.
        /// </summary>
        G2C_END
    }

    // 에러코드
    public enum SYS_CODE
    {
        SYS_DEBUG = 0,
        SYS_NO_PING,
        SYS_TEST,
        /// <summary>
        /// SYS_END is fixed at 32 instead of following SYS_TEST (2), so it does not count the named
        /// codes.
        /// </summary>
        SYS_END = 32
    }

    public enum EVENT_CODE
    {
        EVENT_END = 32
    }

    // 서버 포트
    public enum SERVER_PORT
    {
        GAMESVR_PORT = 15101,
        LOBBYSVR_PORT = 15401
    }

    // 오류 처리
    public enum CLOSE_CONNECT
    {
        CC_NORMAL = 0,
        CC_KICK,
        CC_SAMEPLAYER,
        CC_SAMEUSER,
        CC_SPEEDHACK,
        CC_EXPIRED,
        CC_OVERPOPULATION,
        CC_SOCKETCLOSE,
        CC_RELOGINFORCOPYPLAYER,
        CC_MOVEHACK,
        CC_SERVERSHUTDOWN,
        CC_RELOGINFAILED,
        CC_CODECORRUPT,
        CC_CODEHACK,
        CC_PENDINGPACKET,
        CC_PING_TIMEOUT,
        CC_CHANGE_SERVER,
        CC_MER_REGISTER,
        /// <summary>
        /// Same-user reasons jump to 101 to 107, apart from the sequence ending at CC_MER_REGISTER
        /// 17.
        /// </summary>
        CC_SAMEUSER_1 = 101,
        CC_SAMEUSER_2,
        CC_SAMEUSER_3,
        CC_SAMEUSER_4,
        CC_SAMEUSER_5,
        CC_SAMEUSER_6,
        CC_SAMEUSER_7
    }

    public enum EXECUTE_VERSION
    {
        /// <summary>
        /// V_TS at 0 is the test build.
        /// </summary>
        V_TS = 0, // 테스트용
        V_KT,
        V_KR,     // 한국어
        V_JP,
        V_CN,
        V_EN
    }
}

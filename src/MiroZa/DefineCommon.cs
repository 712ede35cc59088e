/*
 * Shared enums for data length limits and for a character's class, realm, race and gender. Each
 * identity enum ends in an _END member whose value equals the count of real members before it, so
 * it can bound loops and size arrays.
 */
namespace MiroZa
{
    // 제약 조건 (데이터 길이)
    public enum LEN
    {
        /// <summary>
        /// Maximum and minimum lengths come in pairs where both exist, such as LEN_ID 50 with
        /// LEN_MIN_ID 2.
        /// </summary>
        LEN_ID = 50,
        LEN_MIN_ID = 2,
        LEN_PWD = 32,
        LEN_MIN_PWD = 1,
        LEN_NAME = 24,
        LEN_PCNAME = 14,
        LEN_MIN_PCNAME = 3,
        LEN_ITEMNAME = 30,
        LEN_FILENAME = 20, // ( mssql compatible )
        LEN_PATH = 128,	// ( mssql compatible )
        LEN_CHAT = 128,	// ( mssql compatible )
        LEN_NOTICE = 512,
        LEN_TITLE = 20,
        LEN_MSG = 200,
        LEN_QUESTTITLE = 30,
        LEN_IP = 15, // ( mssql compatible )
        /// <summary>
        /// The sample timestamp in the comment has 23 characters, so 32 leaves spare room.
        /// </summary>
        LEN_DATE = 32,  //"2005-02-15 09:57:38.740"
        LEN_RAND_ATTR = 15,
        LEN_RAND_SKILL = 9  // 1스킬당 2자리
    };

    // 클래스 종류
    public enum PC_CLASS
    {
        PC_EXILESS = 0,
        PC_LANCER,
        PC_EDGEWALKER,
        PC_GUNNER,
        /// <summary>
        /// PC_END is 4, the number of classes; PC_ALL is 5 and sits after it, so any range bounded
        /// by PC_END leaves it out.
        /// </summary>
        PC_END,
        PC_ALL
    }

    // 동족 종류
    public enum REALM_TYPE
    {
        RT_HUMAN = 0,
        RT_FURRY,
        RT_END
    };

    // 종족 종류
    public enum RACE_TYPE
    {
        RACET_MAIL = 0,
        RACET_FEMAIL,
        RACET_DWARF,
        RACET_ELF,
        RACET_END
    };

    // 성별 종류
    public enum GENDER_TYPE
    {
        GT_MALE = 0,
        GT_FEMALE,
        GT_END
    };
}

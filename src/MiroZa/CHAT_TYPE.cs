namespace MiroZa
{
    public enum CHAT_TYPE
    {
        /// <summary>
        /// CT_SIGHT is 0, so an unset chat type reads as sight chat.
        /// </summary>
        CT_SIGHT = 0,
        CT_WISPER,
        CT_ALL,
        CT_CHEAT,
        CT_CHANNEL,
        CT_PARTY,
        CT_SYSTEM,
        CT_GUILD,
        CT_NOTICE,
        /// <summary>
        /// The tab that shows every type. CT_MAX counts the types, so it sizes per-type arrays.
        /// </summary>
        CT_TOTAL,
        CT_MAX
    }
}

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
        CT_SYSTEM
    }
}

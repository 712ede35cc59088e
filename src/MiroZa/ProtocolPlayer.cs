namespace MiroZa
{
    // 이동 플레그
    public enum MOVE_FLAG
    {
        MF_RUN = 0,
        MF_WALK,
        MF_DASH,
        MF_RUSH,
        MF_RUSH_BOMBER,
        MF_COLLECT_START,
        MF_COLLECT_END,
        /// <summary>
        /// How a move was steered, for the move blend: by the pad or along a way.
        /// </summary>
        MF_PADMOVE,
        MF_WAYMOVE,
        /// <summary>
        /// MF_LAST is fixed at 1024, far past MF_COLLECT_END (6).
        /// </summary>
        MF_LAST = 1024,
    }

    // 새로운 플레이어 생성의 허락[ack]
    public enum NEWPLAYER_ANS
    {
        /// <summary>
        /// Zero is the error answer, so a default value never reads as NA_OK.
        /// </summary>
        NA_ERROR = 0,
        NA_OK,
        NA_WRONGCLASS,
        NA_OVERPLAYERNUM,
        NA_OCCUPIEDID,
        NA_WRONGPROPERTY,
        NA_NOTAVAILABLE
    }

    // Player Info
    public enum PLAYER_INFO
    {
        // bit
        PI_DELETED = 0,
        PI_BLOCK,
        PI_CAN_CHANGE_NAME,
        PI_END = 32,

        // flag
        PIF_DELETED = 1,
        /// <summary>
        /// PIF_ values are 1 &lt;&lt; the PI_ index, so PIF_DELETED (1) equals PI_BLOCK. Do not mix
        /// indices and flags.
        /// </summary>
        PIF_BLOCK = 2
    }
}

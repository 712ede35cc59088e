/*
 * State kinds, damage result flags and increase types.
 */
namespace MiroZa
{
    // 상태들의 종류
    public enum STATE_TYPE
    {
        _GS = 0,
        _MS,
        _BS,
        _SS,
        /// <summary>
        /// _S_END is 4, so _BS2 (5) and _BS3 (6) come after the end marker and fall outside any
        /// range bounded by it.
        /// </summary>
        _S_END,
        _BS2,
        _BS3
    };
    #region 데미지
    public enum DAMAGE_FLAG
    {
        DF_CRITICAL = 0x00000001,// 치명타
        DF_DODGE = 0x00000002,// 회피
        DF_MISS = 0x00000004,// 빗나감
        DF_BLOCK = 0x00000008,// 방어
        DF_FINISH = 0x00000010,// 피니쉬
        DF_SPIRIT_BULLET = 0x00000020,// 영혼탄 사용함
        DF_INBINCIBILITY = 0x00000040,// 무적상태
        DF_REFLECTION_DAMAGE_DIE = 0x00000080,// 반사 데미지로 인한 죽음
        DF_DOUBLE_DMG = 0x00000100,

        /// <summary>
        /// DFH_DAMAGE_ON sits at bit 16, apart from the result bits below.
        /// </summary>
        DFH_DAMAGE_ON = 0x00010000,

        /// <summary>
        /// Equals 0xE.
        /// </summary>
        DF_NORMAL_CHECK = (DF_DODGE | DF_MISS | DF_BLOCK)
    };
    #endregion

    public enum UP_TYPE
    {
        /// <summary>
        /// Numbering starts at 1, so 0 matches no member.
        /// </summary>
        UT_PT = 1,
        UT_PER = 2
    }
}

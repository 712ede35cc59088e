/// <summary>
/// IUT_NONE is 0, so an unset item field reads as no use.
/// </summary>
public enum ITEM_USE_TYPE //: int
{
	IUT_NONE					= 0,
	IUT_POTION_HP				= 1,				//HP 포션
	IUT_POTION_MP				= 2,				//MP 포션
	IUT_SKILL_POINT_BOOK		= 3,				//스킬 포인트 책
	IUT_GUARDIAN_CARD			= 4,				//가디언 카드
	IUT_RANDOM_BOX				= 5,				//랜덤 박스
}

/// <summary>
/// IDT_NORMAL is 0, which makes it the default value.
/// </summary>
public enum ITEM_DECOMPOSITION_TYPE //: int
{
	IDT_NORMAL			= 0,					//장비 분해
	IDT_GUARDIAN_CARD	= 1,					//가디언 카드 분해
}

/// <summary>
/// Scale steps valued 5 to 9; MSC_END, 10, is one past the last.
/// </summary>
public enum MAP_SCALE	//: int
{
	MSC_5				= 5,
	MSC_6				= 6,
	MSC_7				= 7,
	MSC_8				= 8,
	MSC_9				= 9,
	MSC_END				= 10,
}

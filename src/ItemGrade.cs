/// <summary>
/// Item and guardian grades, lowest first, as the grade byte holds them: 1 is normal (the N sell
/// tab), and legend and hero are the two that get an outline.
/// </summary>
public enum ItemGrade //: int
{
	INFERIOR				= 0,
	NORMAL					= 1,
	SUPERIOR				= 2,
	RARE					= 3,
	LEGEND					= 4,
	HERO					= 5,
}

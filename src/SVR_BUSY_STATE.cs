/// <summary>
/// Server busy levels 0 to 2 in rising order, then CANT (3) and CHECK (4).
/// </summary>
public enum SVR_BUSY_STATE //: int
{
	SVR_BUSY_STATE_LOW =        0,
	SVR_BUSY_STATE_MIDDLE =     1,
	SVR_BUSY_STATE_HIGH =       2,
	SVR_BUSY_STATE_CANT =       3,
	SVR_BUSY_STATE_CHECK =      4,
}

/// <summary>
/// RESPT_END (3) is the bound, and valid shapes are below it.
/// </summary>
public enum RESP_TYPE //: int
{
  	RESPT_NONE		= 0,
  	RESPT_RECTANGLE	= 1,
  	RESPT_CIRCLE	= 2,
	RESPT_END		= 3,			// MAX값 판단.
}

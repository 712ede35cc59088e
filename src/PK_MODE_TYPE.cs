/// <summary>
/// Mode indices 0 to 2, plus flags shifted from them: 1, 2 and 4.
/// </summary>
public enum PK_MODE_TYPE //: int
{
	PMT_ON				= 0,
	PMT_PARTY			= 1,
	PMT_GUILD			= 2,

	PMTF_ON			    = 1 << PMT_ON,
	PMTF_PARTY		    = 1 << PMT_PARTY,
	PMTF_GUILD		    = 1 << PMT_GUILD,
}

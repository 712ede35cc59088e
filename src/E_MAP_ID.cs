/// <summary>
/// Map ids that the loading screen has its own picture for. Map 1 is the town that the client
/// falls back to when the server sends map 0.
/// </summary>
public enum E_MAP_ID //: int
{
	E_MAP_TOWN				= 1,
	E_MAP_FIELD_BATTLE		= 2,
}

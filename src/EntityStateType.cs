/// <summary>
/// GState life bit as the dungeon screens test it; the values are MiroZa.CGS's.
/// </summary>
public static class EntityStateType
{
	public const long ALIVE		= 0;
	public const long DEAD		= (long)MiroZa.CGS.CGSF_DEAD;
}

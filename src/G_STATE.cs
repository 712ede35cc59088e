/// <summary>
/// GState bits as NetworkObject names them; the values are MiroZa.CGS's masks.
/// </summary>
public static class G_STATE
{
	public const long GE_STUN	= (long)MiroZa.CGS.CGSF_MOVEHALT;
}

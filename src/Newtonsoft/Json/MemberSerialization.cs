/*
 * Gives two member selection modes, OptOut and OptIn, where OptOut is zero and so the default.
 */
namespace Newtonsoft.Json
{
	public enum MemberSerialization
	{
		OptOut,
		OptIn
	}
}

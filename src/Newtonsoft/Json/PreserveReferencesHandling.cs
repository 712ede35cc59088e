/*
 * A flags enum in which All (3) combines Objects (1) and Arrays (2), and None is zero.
 */
using System;

namespace Newtonsoft.Json
{
	[Flags]
	public enum PreserveReferencesHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		All = 3
	}
}

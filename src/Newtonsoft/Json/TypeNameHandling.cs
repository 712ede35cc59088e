/*
 * A flags enum in which All (3) equals Objects plus Arrays, while Auto uses its own bit (4).
 */
using System;

namespace Newtonsoft.Json
{
	[Flags]
	public enum TypeNameHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		Auto = 4,
		All = 3
	}
}

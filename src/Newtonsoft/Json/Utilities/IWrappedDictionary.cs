/*
 * A non-generic dictionary view that also exposes the dictionary it wraps through
 * UnderlyingDictionary.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedDictionary : IDictionary, ICollection, IEnumerable
	{
		object UnderlyingDictionary { get; }
	}
}

/*
 * A non-generic list view that also exposes the collection it wraps through UnderlyingCollection.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedCollection : IList, ICollection, IEnumerable
	{
		object UnderlyingCollection { get; }
	}
}

// Stand-in for the rest of Json.NET for Unity (Newtonsoft.Json), of which src/Newtonsoft holds the enums,
// interfaces and delegates: the argument, node and contract types that those pieces name.
using System;

namespace Newtonsoft.Json.ObservableSupport
{
	public class AddingNewEventArgs : EventArgs
	{
	}

	public class NotifyCollectionChangedEventArgs : EventArgs
	{
	}

	public class PropertyChangingEventArgs : EventArgs
	{
	}
}

namespace Newtonsoft.Json.Schema
{
	public class ValidationEventArgs : EventArgs
	{
	}
}

namespace Newtonsoft.Json.Serialization
{
	public abstract class JsonContract
	{
	}
}

namespace Newtonsoft.Json.Converters
{
	internal interface IXmlNode
	{
	}
}

/*
 * An internal abstraction that exposes the metadata class Type tied to an attribute.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType { get; }
	}
}

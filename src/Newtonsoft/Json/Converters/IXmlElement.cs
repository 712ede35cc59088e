/*
 * Abstracts an XML element that can attach attribute nodes and look up the prefix for a namespace
 * URI.
 */
namespace Newtonsoft.Json.Converters
{
	internal interface IXmlElement : IXmlNode
	{
		void SetAttributeNode(IXmlNode attribute);

		string GetPrefixOfNamespace(string namespaceURI);
	}
}

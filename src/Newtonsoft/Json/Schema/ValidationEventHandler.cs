/*
 * A callback signature that receives the sender and a ValidationEventArgs for schema validation
 * events.
 */
namespace Newtonsoft.Json.Schema
{
	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}

/*
 * Decides how a schema without an id gets one: no id, the type name, or the assembly-qualified
 * name.
 */
namespace Newtonsoft.Json.Schema
{
	public enum UndefinedSchemaIdHandling
	{
		None,
		UseTypeName,
		UseAssemblyQualifiedName
	}
}

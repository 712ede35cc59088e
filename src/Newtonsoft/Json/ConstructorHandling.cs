/*
 * Chooses how objects get constructed: by the default rules, or also allowing non-public
 * parameterless constructors.
 */
namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{
		Default,
		AllowNonPublicDefaultConstructor
	}
}

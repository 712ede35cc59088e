/*
 * Gives three choices, Auto, Reuse or Replace, for handling existing object values while
 * populating them.
 */
namespace Newtonsoft.Json
{
	public enum ObjectCreationHandling
	{
		Auto,
		Reuse,
		Replace
	}
}

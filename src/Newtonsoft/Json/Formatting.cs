/*
 * Chooses the output layout: None writes compact text and Indented writes nested indentation.
 */
namespace Newtonsoft.Json
{
	public enum Formatting
	{
		None,
		Indented
	}
}

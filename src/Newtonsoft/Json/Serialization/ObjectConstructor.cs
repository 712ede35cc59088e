/*
 * A factory signature that builds an object from any number of arguments passed as a params object
 * array.
 */
namespace Newtonsoft.Json.Serialization
{
	public delegate object ObjectConstructor<T>(params object[] args);
}

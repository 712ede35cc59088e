/*
 * Holds reflection metadata for a member (the MemberInfo, a field-or-property flag and its Type),
 * plus delegates that convert an input value and create IJsonWrapper instances.
 */
namespace LitJson
{
    internal struct PropertyMetadata
    {
        public System.Reflection.MemberInfo Info;
        public bool IsField;
        public System.Type Type;
    }

    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
    public delegate IJsonWrapper WrapperFactory ();
}

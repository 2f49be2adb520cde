/*
 * Internal enum naming array, object, property and value context conditions.
 */
namespace MidaVel.Plugin.LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}

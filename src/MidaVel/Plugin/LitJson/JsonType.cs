/*
 * Kinds of JSON value, with None for no type and integers split into Int and Long.
 */
namespace MidaVel.Plugin.LitJson
{
	public enum JsonType
	{
		None,
		
		Object,
		Array,
		String,
		Int,
		Long,
		Float,
		Boolean
	}
}

/*
 * Importer conversions: a typed public form and an internal untyped object form.
 */
namespace MidaVel.Plugin.LitJson
{
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
	internal delegate object ImporterFunc (object input);
}

/*
 * Exporter callbacks: a typed public form and an internal object-typed form.
 */
namespace MidaVel.Plugin.LitJson
{
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
}

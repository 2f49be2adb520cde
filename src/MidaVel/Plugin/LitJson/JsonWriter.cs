using System.Text;

namespace MidaVel.Plugin.LitJson
{
	/// <summary>
	/// The LitJson package's writer, which also takes a value that is already JSON text.
	/// </summary>
	public class JsonWriter : global::LitJson.JsonWriter
	{
		public JsonWriter ()
		{
		}

		public JsonWriter (StringBuilder sb) : base (sb)
		{
		}

		/// <summary>
		/// Writes json, an already encoded JSON value, in place as the next value, so an object
		/// stays an object instead of becoming a quoted string.
		/// </summary>
		public void WriteObjectString (string json)
		{
			global::LitJson.JsonMapper.ToObject (json).ToJson (this);
		}
	}
}

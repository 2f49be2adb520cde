namespace MidaVel.Plugin.LitJson
{
	/// <summary>
	/// A parsed JSON value: the LitJson package's JsonData (string and int indexers, ToString, casts
	/// to bool/int/long/double/string), made by JsonMapper.ToObject(string).
	/// </summary>
	public class JsonData : global::LitJson.JsonData
	{
	}
}

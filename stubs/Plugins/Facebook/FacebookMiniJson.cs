// Replacement for Facebook.MiniJSON.Json, the JSON reader/writer bundled with the Facebook SDK.
// Really does: the same as MiniJSONDecode.Json (System.Text.Json underneath): objects come back as
// Dictionary<string,object>, arrays as List<object>, numbers as long or double; bad input gives null.
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return MiniJSONDecode.Json.Deserialize(json);
		}

		public static string Serialize(object obj)
		{
			return MiniJSONDecode.Json.Serialize(obj);
		}
	}
}

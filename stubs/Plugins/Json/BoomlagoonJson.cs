// Replacement for the Boomlagoon JSON classes (JSONObject, JSONArray, JSONValue, JSONValueType) that the
// game reads its mission file, saved mission state and the back end's replies with.
// Really does: Parse reads JSON text through System.Text.Json (JsonDocument) into these classes and
// returns null on bad input or the wrong top-level kind; values expose Str, Number (double), Obj,
// Array and Boolean (null/0/false when the value is of another type); ToString() gives JSON text back
// (strings keep their quotes; only quote, backslash and control characters are escaped). Objects keep
// their key order and enumerate as KeyValuePair<string, JSONValue>.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

public enum JSONValueType
{
	String,
	Number,
	Object,
	Array,
	Boolean,
	Null
}

public class JSONValue
{
	public JSONValueType Type { get; private set; }
	public string Str { get; private set; }
	public double Number { get; private set; }
	public JSONObject Obj { get; private set; }
	public JSONArray Array { get; private set; }
	public bool Boolean { get; private set; }

	internal JSONValue(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Type = JSONValueType.Object;
				Obj = new JSONObject(e);
				break;
			case JsonValueKind.Array:
				Type = JSONValueType.Array;
				Array = new JSONArray(e);
				break;
			case JsonValueKind.String:
				Type = JSONValueType.String;
				Str = e.GetString();
				break;
			case JsonValueKind.Number:
				Type = JSONValueType.Number;
				Number = e.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				Type = JSONValueType.Boolean;
				Boolean = e.ValueKind == JsonValueKind.True;
				break;
			default:
				Type = JSONValueType.Null;
				break;
		}
	}

	public override string ToString()
	{
		switch (Type)
		{
			case JSONValueType.Object: return Obj.ToString();
			case JSONValueType.Array: return Array.ToString();
			case JSONValueType.String:
				StringBuilder sb = new StringBuilder();
				JsonText.WriteString(sb, Str);
				return sb.ToString();
			case JSONValueType.Number: return JsonText.Number(Number);
			case JSONValueType.Boolean: return Boolean ? "true" : "false";
			default: return "null";
		}
	}
}

public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
{
	readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

	internal JSONObject(JsonElement e)
	{
		foreach (JsonProperty p in e.EnumerateObject())
			Add(p.Name, new JSONValue(p.Value));
	}

	/// <summary>Null when the text is not JSON or not an object.</summary>
	public static JSONObject Parse(string jsonString)
	{
		using (JsonDocument doc = JsonText.Parse(jsonString))
			return doc != null && doc.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(doc.RootElement) : null;
	}

	public void Add(string key, JSONValue value)
	{
		values[key] = value;
	}

	public bool ContainsKey(string key)
	{
		return values.ContainsKey(key);
	}

	/// <summary>Null when the key is missing.</summary>
	public JSONValue this[string key]
	{
		get
		{
			JSONValue value;
			return values.TryGetValue(key, out value) ? value : null;
		}
	}

	/// <summary>The string under key; null when it is missing or not a string.</summary>
	public string GetString(string key)
	{
		JSONValue value = this[key];
		return value == null ? null : value.Str;
	}

	/// <summary>The array under key; null when it is missing or not an array.</summary>
	public JSONArray GetArray(string key)
	{
		JSONValue value = this[key];
		return value == null ? null : value.Array;
	}

	public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
	{
		return values.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder("{");
		bool first = true;
		foreach (KeyValuePair<string, JSONValue> pair in values)
		{
			if (!first) sb.Append(',');
			first = false;
			JsonText.WriteString(sb, pair.Key);
			sb.Append(':').Append(pair.Value.ToString());
		}
		return sb.Append('}').ToString();
	}
}

public class JSONArray
{
	readonly List<JSONValue> values = new List<JSONValue>();

	internal JSONArray(JsonElement e)
	{
		foreach (JsonElement item in e.EnumerateArray())
			values.Add(new JSONValue(item));
	}

	/// <summary>Null when the text is not JSON or not an array.</summary>
	public static JSONArray Parse(string jsonString)
	{
		using (JsonDocument doc = JsonText.Parse(jsonString))
			return doc != null && doc.RootElement.ValueKind == JsonValueKind.Array ? new JSONArray(doc.RootElement) : null;
	}

	public int Length
	{
		get { return values.Count; }
	}

	public JSONValue this[int index]
	{
		get { return values[index]; }
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder("[");
		for (int i = 0; i < values.Count; i++)
		{
			if (i > 0) sb.Append(',');
			sb.Append(values[i].ToString());
		}
		return sb.Append(']').ToString();
	}
}

// Replacement for MiniJSON (namespace MiniJSONDecode), the small JSON reader/writer the game ships.
// Really does: Deserialize parses JSON text with System.Text.Json (JsonDocument) into plain objects,
// as MiniJSON does: objects Dictionary<string,object> (key order kept), arrays List<object>, numbers
// long when integral else double, strings, bools, null; bad input gives null. Serialize writes
// dictionaries, lists, strings, numbers (invariant culture), bools and null back to JSON text; any
// other value is written as the string of its ToString(). JsonText below is shared with the
// Boomlagoon-style JSONValue and Facebook.MiniJSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSONDecode
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return JsonText.Deserialize(json);
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			JsonText.WriteValue(sb, obj);
			return sb.ToString();
		}
	}
}

/// <summary>Parsing through JsonDocument and a tiny writer, shared by the JSON replacements.</summary>
internal static class JsonText
{
	static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

	/// <summary>Null when the text is not JSON.</summary>
	internal static JsonDocument Parse(string text)
	{
		if (text == null)
			return null;
		try { return JsonDocument.Parse(text.TrimStart('\uFEFF'), options); }
		catch (JsonException) { return null; }
	}

	internal static object Deserialize(string text)
	{
		using (JsonDocument doc = Parse(text))
			return doc == null ? null : ToObject(doc.RootElement);
	}

	internal static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> obj = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					obj[p.Name] = ToObject(p.Value);
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
					return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	internal static void WriteValue(StringBuilder sb, object value)
	{
		if (value == null)
			sb.Append("null");
		else if (value is string)
			WriteString(sb, (string)value);
		else if (value is bool)
			sb.Append((bool)value ? "true" : "false");
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, entry.Key.ToString());
				sb.Append(':');
				WriteValue(sb, entry.Value);
			}
			sb.Append('}');
		}
		else if (value is IList)
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in (IList)value)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteValue(sb, item);
			}
			sb.Append(']');
		}
		else if (value is char)
			WriteString(sb, value.ToString());
		else if (value is float)
			sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		else if (value is double || value is decimal)
			sb.Append(Number(Convert.ToDouble(value)));
		else if (value is int || value is uint || value is long || value is ulong || value is short || value is ushort || value is byte || value is sbyte)
			sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		else
			WriteString(sb, value.ToString());
	}

	internal static string Number(double d)
	{
		return d.ToString("R", CultureInfo.InvariantCulture);
	}

	/// <summary>Quoted; only the quote, the backslash and control characters are escaped.</summary>
	internal static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}
}

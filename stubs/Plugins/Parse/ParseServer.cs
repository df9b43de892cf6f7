// Stand-in for the game's Parse server (the hosted back end the Parse SDK talks to), run in-process.
// Really does: keeps rows per class name ("_User" holds the users), each with an objectId, createdAt,
// updatedAt and its fields; saves new rows and updates existing ones with the changed fields; answers
// queries (filters, orders, limit) and counts; signs users up (a taken username fails) and logs them
// in by username and password (a wrong password fails). When the environment variable PARSE_DATA_FILE
// names a file, rows are loaded from it on first use and written back to it after every change, so a
// later start sees them. The cloud function GetEventData answers from the event definitions that ship
// with the game (Resources text asset "Json/Event", an object keyed by event id, each with "hours"):
// the events run one after another for their "hours" each, in the order they appear in that file,
// starting at 1970-01-01 UTC and cycling; it returns the event the current UTC time falls in as
// {eventID, choosenIndex (its position), remainingMiliseconds (time left until its end)}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Parse
{
	internal static class ParseServer
	{
		internal class Row
		{
			public string objectId;
			public DateTime createdAt, updatedAt;
			public string password;
			public Dictionary<string, object> fields = new Dictionary<string, object>();

			/// <summary>A field's value; createdAt, updatedAt and objectId exist on every row. Null when missing.</summary>
			public object Get(string key)
			{
				if (key == "createdAt") return createdAt;
				if (key == "updatedAt") return updatedAt;
				if (key == "objectId") return objectId;
				object value;
				return fields.TryGetValue(key, out value) ? value : null;
			}

			public Row Copy()
			{
				return new Row { objectId = objectId, createdAt = createdAt, updatedAt = updatedAt, fields = new Dictionary<string, object>(fields) };
			}
		}

		static readonly object gate = new object();
		static Dictionary<string, List<Row>> classes;
		static readonly Random random = new Random();

		/// <summary>Creates the row (no objectId yet) or updates it with changes; returns its objectId.</summary>
		internal static string Save(string className, string objectId, Dictionary<string, object> changes)
		{
			lock (gate)
			{
				Row row = objectId == null ? Insert(className) : Rows(className).FirstOrDefault(r => r.objectId == objectId);
				if (row == null)
					throw new InvalidOperationException("Object not found: " + className + " " + objectId);
				foreach (KeyValuePair<string, object> change in changes)
					row.fields[change.Key] = change.Value;
				row.updatedAt = DateTime.UtcNow;
				Write();
				return row.objectId;
			}
		}

		/// <summary>Copies of the matching rows, ordered (key, descending) and limited (negative = no limit).</summary>
		internal static List<Row> Find(string className, Func<Row, bool> match, List<KeyValuePair<string, bool>> orders, int limit)
		{
			lock (gate)
			{
				IEnumerable<Row> rows = Rows(className).Where(match);
				IOrderedEnumerable<Row> ordered = null;
				foreach (KeyValuePair<string, bool> order in orders)
				{
					string key = order.Key;
					Comparer<object> comparer = Comparer<object>.Create(Compare);
					if (ordered == null)
						ordered = order.Value ? rows.OrderByDescending(r => r.Get(key), comparer) : rows.OrderBy(r => r.Get(key), comparer);
					else
						ordered = order.Value ? ordered.ThenByDescending(r => r.Get(key), comparer) : ordered.ThenBy(r => r.Get(key), comparer);
				}
				if (ordered != null)
					rows = ordered;
				if (limit >= 0)
					rows = rows.Take(limit);
				return rows.Select(r => r.Copy()).ToList();
			}
		}

		internal static int Count(string className, Func<Row, bool> match)
		{
			lock (gate)
				return Rows(className).Count(match);
		}

		/// <summary>Creates a "_User" row; fails when the username is taken. Returns its objectId.</summary>
		internal static string SignUp(string username, string password, Dictionary<string, object> fields)
		{
			lock (gate)
			{
				if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
					throw new InvalidOperationException("Cannot sign up a user without a username and password.");
				if (Rows("_User").Any(r => Equals(r.Get("username"), username)))
					throw new InvalidOperationException("Account already exists for this username.");
				Row row = Insert("_User");
				row.password = password;
				foreach (KeyValuePair<string, object> field in fields)
					row.fields[field.Key] = field.Value;
				row.fields["username"] = username;
				Write();
				return row.objectId;
			}
		}

		/// <summary>The user's row; fails when no user has that username and password.</summary>
		internal static Row LogIn(string username, string password)
		{
			lock (gate)
			{
				Row row = Rows("_User").FirstOrDefault(r => Equals(r.Get("username"), username) && r.password == password);
				if (row == null)
					throw new InvalidOperationException("Invalid username/password.");
				return row.Copy();
			}
		}

		internal static Dictionary<string, object> GetEventData(string eventJson, DateTime utcNow)
		{
			Dictionary<string, object> events = MiniJSONDecode.Json.Deserialize(eventJson) as Dictionary<string, object>;
			if (events == null)
				throw new InvalidOperationException("No event definitions (Resources Json/Event).");
			List<string> ids = new List<string>();
			List<long> durations = new List<long>();
			foreach (KeyValuePair<string, object> pair in events)
			{
				ids.Add(pair.Key);
				durations.Add((long)(Convert.ToDouble(((Dictionary<string, object>)pair.Value)["hours"], CultureInfo.InvariantCulture) * 3600000.0));
			}
			long cycle = durations.Sum();
			if (cycle <= 0)
				throw new InvalidOperationException("The events have no hours.");
			long t = (long)(utcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds % cycle;
			int index = 0;
			while (t >= durations[index])
			{
				t -= durations[index];
				index++;
			}
			return new Dictionary<string, object>
			{
				{ "eventID", ids[index] },
				{ "choosenIndex", (long)index },
				{ "remainingMiliseconds", durations[index] - t }
			};
		}

		internal static bool Equal(object a, object b)
		{
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
			return Equals(a, b);
		}

		/// <summary>Orders numbers by value, other values of one kind by their own order; missing values first.</summary>
		internal static int Compare(object a, object b)
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
			if (a is string && b is string)
				return string.CompareOrdinal((string)a, (string)b);
			if (a.GetType() == b.GetType() && a is IComparable)
				return ((IComparable)a).CompareTo(b);
			return string.CompareOrdinal(a.GetType().Name, b.GetType().Name);
		}

		/// <summary>For range filters: false when the two values cannot be ordered against each other.</summary>
		internal static bool Comparable(object a, object b)
		{
			return a != null && b != null && ((IsNumber(a) && IsNumber(b)) || a.GetType() == b.GetType());
		}

		static bool IsNumber(object o)
		{
			return o is int || o is long || o is double || o is float || o is short || o is byte || o is uint || o is ulong || o is decimal || o is sbyte || o is ushort;
		}

		static Row Insert(string className)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			char[] id = new char[10];
			for (int i = 0; i < id.Length; i++)
				id[i] = chars[random.Next(chars.Length)];
			Row row = new Row { objectId = new string(id), createdAt = DateTime.UtcNow };
			row.updatedAt = row.createdAt;
			Rows(className).Add(row);
			return row;
		}

		static List<Row> Rows(string className)
		{
			if (classes == null)
				Read();
			List<Row> rows;
			if (!classes.TryGetValue(className, out rows))
				classes[className] = rows = new List<Row>();
			return rows;
		}

		/// <summary>Host interface: forgets the rows in memory; the next call reads PARSE_DATA_FILE again (if set).</summary>
		internal static void Reset()
		{
			lock (gate)
				classes = null;
		}

		static string DataFile
		{
			get { return Environment.GetEnvironmentVariable("PARSE_DATA_FILE"); }
		}

		// File: {"<class>": [{"objectId", "createdAt", "updatedAt" (ISO 8601 UTC), "password" (users), "fields": {...}}]}
		static void Read()
		{
			classes = new Dictionary<string, List<Row>>();
			if (string.IsNullOrEmpty(DataFile) || !File.Exists(DataFile))
				return;
			Dictionary<string, object> data = MiniJSONDecode.Json.Deserialize(File.ReadAllText(DataFile)) as Dictionary<string, object>;
			if (data == null)
				return;
			foreach (KeyValuePair<string, object> cls in data)
			{
				List<Row> rows = new List<Row>();
				foreach (Dictionary<string, object> r in (List<object>)cls.Value)
				{
					rows.Add(new Row
					{
						objectId = (string)r["objectId"],
						createdAt = DateTime.Parse((string)r["createdAt"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
						updatedAt = DateTime.Parse((string)r["updatedAt"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
						password = r.ContainsKey("password") ? (string)r["password"] : null,
						fields = (Dictionary<string, object>)r["fields"]
					});
				}
				classes[cls.Key] = rows;
			}
		}

		static void Write()
		{
			if (string.IsNullOrEmpty(DataFile))
				return;
			Dictionary<string, object> data = new Dictionary<string, object>();
			foreach (KeyValuePair<string, List<Row>> cls in classes)
			{
				List<object> rows = new List<object>();
				foreach (Row r in cls.Value)
				{
					Dictionary<string, object> row = new Dictionary<string, object>
					{
						{ "objectId", r.objectId },
						{ "createdAt", r.createdAt.ToString("o", CultureInfo.InvariantCulture) },
						{ "updatedAt", r.updatedAt.ToString("o", CultureInfo.InvariantCulture) },
						{ "fields", r.fields }
					};
					if (r.password != null)
						row["password"] = r.password;
					rows.Add(row);
				}
				data[cls.Key] = rows;
			}
			File.WriteAllText(DataFile, MiniJSONDecode.Json.Serialize(data));
		}
	}
}

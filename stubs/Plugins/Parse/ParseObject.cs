// Stand-in for the Parse .NET/Unity SDK 1.x client classes ParseObject and ParseUser, as the game
// calls them, over the in-process ParseServer (no network).
// Really does: a ParseObject is one row of a class: fields set through the indexer, read with
// Get<T> (numbers converted, as the SDK does), saved with SaveAsync (a new object gets its ObjectId;
// an existing one sends only the fields changed since it was fetched or last saved). ParseUser is a
// row of "_User" with Username/Password: SignUpAsync creates it (a taken username fails) and makes
// it the CurrentUser; LogInAsync(username, password) fails on a wrong password and otherwise makes the
// stored user the CurrentUser. Each call does its work at once and returns a Task that completes on
// a worker thread (Task.Run), so continuations run off the main thread as with the real SDK; a
// failure gives a faulted task. With no connection (environment variable INTERNET_REACHABLE is "0")
// every call fails.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		readonly HashSet<string> changed = new HashSet<string>();

		public string ObjectId { get; internal set; }

		public ParseObject(string className)
		{
			this.className = className;
		}

		public object this[string key]
		{
			get { lock (fields) return fields[key]; }
			set
			{
				lock (fields)
				{
					fields[key] = value;
					changed.Add(key);
				}
			}
		}

		public T Get<T>(string key)
		{
			object value = this[key];
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public Task SaveAsync()
		{
			Dictionary<string, object> changes = TakeChanges();
			return Complete(() => ObjectId = ParseServer.Save(className, ObjectId, changes));
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		/// <summary>The changed fields, which then count as sent.</summary>
		internal Dictionary<string, object> TakeChanges()
		{
			lock (fields)
			{
				Dictionary<string, object> changes = new Dictionary<string, object>();
				foreach (string key in changed)
					changes[key] = fields[key];
				changed.Clear();
				return changes;
			}
		}

		/// <summary>A fresh object holding a stored row (a ParseUser for "_User").</summary>
		internal static ParseObject FromRow(string className, ParseServer.Row row)
		{
			ParseObject obj = className == "_User" ? new ParseUser() : new ParseObject(className);
			obj.ObjectId = row.objectId;
			foreach (KeyValuePair<string, object> field in row.fields)
				obj.fields[field.Key] = field.Value;
			return obj;
		}

		/// <summary>Runs work now; the task completes with its result, or faults with its exception, on a worker thread.</summary>
		internal static Task<T> Complete<T>(Func<T> work)
		{
			T result = default(T);
			ExceptionDispatchInfo error = null;
			System.Threading.Interlocked.Increment(ref PluginsHost.calls);
			System.Threading.Interlocked.Increment(ref PluginsHost.inFlight);
			try
			{
				if (Environment.GetEnvironmentVariable("INTERNET_REACHABLE") == "0")
					throw new InvalidOperationException("The Internet connection appears to be offline.");
				result = work();
			}
			catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
			Task<T> task = Task.Run(() =>
			{
				if (error != null)
					error.Throw();
				return result;
			});
			// Runs once the task's other continuations are queued (synchronous ones run last).
			task.ContinueWith(t => System.Threading.Interlocked.Decrement(ref PluginsHost.inFlight), TaskContinuationOptions.ExecuteSynchronously);
			return task;
		}
	}

	public class ParseUser : ParseObject
	{
		string password;

		public ParseUser() : base("_User")
		{
		}

		public static ParseUser CurrentUser { get; private set; }

		public static ParseQuery<ParseUser> Query
		{
			get { return new ParseQuery<ParseUser>("_User"); }
		}

		public string Username
		{
			get { return Get<string>("username"); }
			set { this["username"] = value; }
		}

		public string Password
		{
			set { password = value; }
		}

		public Task SignUpAsync()
		{
			Dictionary<string, object> changes = TakeChanges();
			return Complete(() =>
			{
				ObjectId = ParseServer.SignUp(changes.ContainsKey("username") ? changes["username"] as string : null, password, changes);
				CurrentUser = this;
				return ObjectId;
			});
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return Complete(() =>
			{
				ParseUser user = (ParseUser)FromRow("_User", ParseServer.LogIn(username, password));
				CurrentUser = user;
				return user;
			});
		}
	}
}

// Stand-in for the Parse SDK 1.x ParseQuery<T>, as the game calls it, over the in-process
// ParseServer (no network).
// Really does: each Where/Order/Limit call returns a new query with that condition added, as the SDK's
// queries are immutable. Filters: equal, not equal (also true when the field is missing), greater
// than, greater than or equal, less than or equal, contained in a list; numbers compare by value
// whatever their type. OrderBy/OrderByDescending start the ordering, ThenByDescending adds to it
// ("createdAt"/"updatedAt" exist on every row). FindAsync gives fresh objects of the matching rows
// (ordered, limited); CountAsync counts all matching rows. Tasks complete on a worker thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<ParseServer.Row, bool>> filters = new List<Func<ParseServer.Row, bool>>();
		readonly List<KeyValuePair<string, bool>> orders = new List<KeyValuePair<string, bool>>();
		int limit = -1;

		internal ParseQuery(string className)
		{
			this.className = className;
		}

		ParseQuery<T> Copy()
		{
			ParseQuery<T> q = new ParseQuery<T>(className);
			q.filters.AddRange(filters);
			q.orders.AddRange(orders);
			q.limit = limit;
			return q;
		}

		ParseQuery<T> Where(Func<ParseServer.Row, bool> filter)
		{
			ParseQuery<T> q = Copy();
			q.filters.Add(filter);
			return q;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(r => ParseServer.Equal(r.Get(key), value));
		}

		public ParseQuery<T> WhereNotEqualTo(string key, object value)
		{
			return Where(r => !ParseServer.Equal(r.Get(key), value));
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return Where(r => ParseServer.Comparable(r.Get(key), value) && ParseServer.Compare(r.Get(key), value) > 0);
		}

		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
		{
			return Where(r => ParseServer.Comparable(r.Get(key), value) && ParseServer.Compare(r.Get(key), value) >= 0);
		}

		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value)
		{
			return Where(r => ParseServer.Comparable(r.Get(key), value) && ParseServer.Compare(r.Get(key), value) <= 0);
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<TIn> list = values.ToList();
			return Where(r => list.Any(v => ParseServer.Equal(r.Get(key), v)));
		}

		public ParseQuery<T> OrderBy(string key)
		{
			ParseQuery<T> q = Copy();
			q.orders.Clear();
			q.orders.Add(new KeyValuePair<string, bool>(key, false));
			return q;
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			ParseQuery<T> q = Copy();
			q.orders.Clear();
			q.orders.Add(new KeyValuePair<string, bool>(key, true));
			return q;
		}

		public ParseQuery<T> ThenByDescending(string key)
		{
			ParseQuery<T> q = Copy();
			q.orders.Add(new KeyValuePair<string, bool>(key, true));
			return q;
		}

		public ParseQuery<T> Limit(int count)
		{
			ParseQuery<T> q = Copy();
			q.limit = count;
			return q;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseObject.Complete<IEnumerable<T>>(() =>
				ParseServer.Find(className, Matches, orders, limit).Select(row => (T)ParseObject.FromRow(className, row)).ToList());
		}

		public Task<int> CountAsync()
		{
			return ParseObject.Complete(() => ParseServer.Count(className, Matches));
		}

		bool Matches(ParseServer.Row row)
		{
			return filters.All(f => f(row));
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;

namespace MiniJSON
{
	/// <summary>
	/// Typed reads from the nodes Json.Deserialize gives (Dictionary&lt;string, object&gt;,
	/// List&lt;object&gt;, long, double, string, bool, null). Numbers may also arrive as numeric strings.
	/// A missing or unreadable value gives the default (0, null, the given default), or false from
	/// the out forms. Times are "yyyy-MM-dd HH:mm:ss" (server local time); time spans are seconds.
	/// </summary>
	public static class JsonUtil
	{
		private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

		public static bool GetIntValue(this IDictionary<string, object> node, string key, out int value)
		{
			return ToInt(Find(node, key), out value);
		}

		public static int GetIntValue(this IDictionary<string, object> node, string key, int defaultValue)
		{
			int value;
			// The default replaces only a failed read, so a stored 0 stays 0.
			return GetIntValue(node, key, out value) ? value : defaultValue;
		}

		public static int GetIntValue(this IDictionary<string, object> node, string key)
		{
			return GetIntValue(node, key, 0);
		}

		public static bool GetIntValue(this IList<object> array, int index, out int value)
		{
			return ToInt(Find(array, index), out value);
		}

		public static int GetIntValue(this IList<object> array, int index, int defaultValue)
		{
			int value;
			return GetIntValue(array, index, out value) ? value : defaultValue;
		}

		public static int GetIntValue(this IList<object> array, int index)
		{
			return GetIntValue(array, index, 0);
		}

		public static bool GetStringValue(this IDictionary<string, object> node, string key, out string value)
		{
			return ToString(Find(node, key), out value);
		}

		public static string GetStringValue(this IDictionary<string, object> node, string key, string defaultValue)
		{
			string value;
			return GetStringValue(node, key, out value) ? value : defaultValue;
		}

		public static string GetStringValue(this IDictionary<string, object> node, string key)
		{
			return GetStringValue(node, key, null);
		}

		public static string GetStringValue(this IList<object> array, int index)
		{
			string value;
			// Arrays have no out form here: a missing entry, or one holding an object or an array,
			// reads as null.
			return ToString(Find(array, index), out value) ? value : null;
		}

		/// <summary>
		/// true, a non-zero number, or the strings "true" / "1"; anything else (or nothing) is false.
		/// </summary>
		public static bool GetBooleanValue(this IDictionary<string, object> node, string key)
		{
			object raw = Find(node, key);
			if (raw is bool)
				return (bool)raw;
			string text = raw as string;
			if (text != null)
				return text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || text.Trim() == "1";
			int number;
			// A number is truncated before the zero test, so 0.5 reads as false and 1.5 as true.
			return ToInt(raw, out number) && number != 0;
		}

		/// <summary>
		/// The node under key when it is a T (a Dictionary&lt;string, object&gt;, a List&lt;object&gt;, a
		/// string...), otherwise default(T).
		/// </summary>
		public static T GetJsonNode<T>(this IDictionary<string, object> node, string key)
		{
			object raw = Find(node, key);
			// The test is on the stored type, so asking for int where the parser stored a long
			// gives 0.
			return raw is T ? (T)raw : default(T);
		}

		public static bool GetTimeValue(this IDictionary<string, object> node, string key, out DateTime value)
		{
			value = default(DateTime);
			string text = Find(node, key) as string;
			// Only strings are accepted, with the exact pattern; the result has
			// DateTimeKind.Unspecified and is not shifted to another zone.
			return text != null && DateTime.TryParseExact(text.Trim(), TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
		}

		public static DateTime GetTimeValue(this IDictionary<string, object> node, string key, DateTime defaultValue)
		{
			DateTime value;
			return GetTimeValue(node, key, out value) ? value : defaultValue;
		}

		public static bool GetTimeSpanValue(this IDictionary<string, object> node, string key, out TimeSpan value)
		{
			double seconds;
			bool found = ToDouble(Find(node, key), out seconds);
			value = found ? TimeSpan.FromSeconds(seconds) : TimeSpan.Zero;
			return found;
		}

		public static TimeSpan GetTimeSpanValue(this IDictionary<string, object> node, string key)
		{
			TimeSpan value;
			GetTimeSpanValue(node, key, out value);
			// A missing or unreadable key gives TimeSpan.Zero, indistinguishable from a stored 0.
			return value;
		}

		/// <summary>
		/// A JSON array (List&lt;object&gt;) of the values, for Json.Serialize.
		/// </summary>
		public static List<object> ToJsonArray<T>(this IEnumerable<T> values)
		{
			var array = new List<object>();
			// Elements are added as they are, in enumeration order.
			foreach (T value in values)
				array.Add(value);
			return array;
		}

		private static object Find(IDictionary<string, object> node, string key)
		{
			object value;
			// The null key is checked here because Dictionary.TryGetValue throws on a null key.
			if (node == null || key == null || node.TryGetValue(key, out value) == false)
				return null;
			return value;
		}

		private static object Find(IList<object> array, int index)
		{
			if (array == null || index < 0 || index >= array.Count)
				return null;
			return array[index];
		}

		private static bool ToInt(object raw, out int value)
		{
			double number;
			// The range check comes before the cast, so 3e9 or NaN reports false rather than
			// giving a wrapped value; the cast truncates toward zero, so -2.9 gives -2.
			if (ToDouble(raw, out number) && number >= int.MinValue && number <= int.MaxValue)
			{
				value = (int)number;
				return true;
			}
			value = 0;
			return false;
		}

		private static bool ToDouble(object raw, out double value)
		{
			value = 0;
			// Booleans are excluded, so true is never read as 1.
			if (raw == null || raw is bool)
				return false;
			if (raw is long || raw is int || raw is double || raw is float || raw is decimal || raw is short || raw is byte || raw is uint || raw is ulong)
			{
				value = Convert.ToDouble(raw, CultureInfo.InvariantCulture);
				return true;
			}
			string text = raw as string;
			// NumberStyles.Float allows a sign, a decimal point and an exponent ("1e3" gives 1000)
			// but not group separators, so "1,000" fails.
			return text != null && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		private static bool ToString(object raw, out string value)
		{
			value = null;
			// Objects and arrays are refused, so they never read as their type name; numbers and
			// booleans become invariant text, such as 2.5 as "2.5" and true as "True".
			if (raw == null || raw is IDictionary<string, object> || raw is IList<object>)
				return false;
			value = raw as string ?? Convert.ToString(raw, CultureInfo.InvariantCulture);
			return true;
		}
	}
}

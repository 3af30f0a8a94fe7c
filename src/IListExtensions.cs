/*
 * Null-tolerant search, join and read-only helpers for lists and sequences. Find builds on
 * FindIndex, and the two Join overloads share SafeToString, so null elements print as "null".
 * Where a List<T> variable is used, its own Find, FindIndex, FindAll and ConvertAll instance
 * methods are chosen over these extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class IListExtensions {
	public static T Find<T>(this IList<T> list, Predicate<T> match) {
		// default(T) is returned both for a missing list and for no match, so a stored default
		// value can't be told apart from a miss.
		if (list == null) {
			return default(T);
		}

		int index = list.FindIndex(match);
		if (index < 0) {
			return default(T);
		}

		return list[index];
	}

	public static int FindIndex<T>(this IList<T> list, Predicate<T> match) {
		if (list == null) {
			return -1;
		}

		for (int i = 0; i < list.Count; ++i) {
			if (match(list[i])) {
				return i;
			}
		}

		return -1;
	}

	public static IList<T> FindAll<T>(this IList<T> list, Predicate<T> match) {
		if (list == null) {
			return null;
		}

		List<T> foundOnes = new List<T>();

		for (int i = 0; i < list.Count; ++i) {
			T one = list[i];

			if (match(one)) {
				foundOnes.Add(one);
			}
		}

		return foundOnes;
	}

	public static string Join<T>(this IEnumerable<T> array) {
		return Join(array, ",");
	}

	public static string Join<T>(this IEnumerable<T> array, string separator) {
		if (array == null) {
			return "null";
		}

		StringBuilder builder = new StringBuilder();

		builder.Append('[');

		// Elements follow '[' with the separator only between them: {1, 2, 3} gives "[1,2,3]", an
		// empty sequence gives "[]", and a null one gives just "null".
		IEnumerator<T> q = array.GetEnumerator();
		if (q.MoveNext()) {
			builder.Append(SafeToString(q.Current));
			while (q.MoveNext()) {
				builder.Append(separator);
				builder.Append(SafeToString(q.Current));
			}
		}

		builder.Append(']');

		return builder.ToString();
	}

	private static string SafeToString(object subject) {
		if (subject == null) {
			return "null";
		}

		return subject.ToString();
	}

	public static bool IsNullOrEmpty<T>(this ICollection<T> array) {
		return array == null || array.Count <= 0;
	}

	public static bool IsOutOfIndex<T>(this ICollection<T> array, int subject) {
		return subject < 0 || subject >= array.Count;
	}

	public static IList<T> AsReadonly<T>(this IList<T> array) {
		if (array == null) {
			return null;
		}

		if (array.IsReadOnly) {
			return array;
		}

		return new System.Collections.ObjectModel.ReadOnlyCollection<T>(array);
	}

	public static IEnumerable<TOutput> ConvertAll<T, TOutput>(this IList<T> array, System.Converter<T, TOutput> converter) {
		// Runs lazily: converter calls, and any failure on a null list, happen only when the
		// result is enumerated.
		foreach (T element in array) {
			yield return converter.Invoke(element);
		}
	}
}

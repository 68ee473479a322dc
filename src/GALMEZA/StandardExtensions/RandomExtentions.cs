using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GALMEZA.StandardExtensions {
	public static class RandomExtentions {
		/// <summary> Return relatively random element in collection </summary>
		public static T Element<T>(this IEnumerable<T> collection) {
			// Enumerates the collection twice, once to count and once to index. An empty
			// collection returns default.
			var count = collection.Count();
			if (count <= 0) return default;
			return collection.ElementAt(Random.Range(0, count));
		}

		/// <summary> Same as Element, but on strings </summary>
		public static string Element(this IEnumerable<string> collection) {
			// An empty collection returns an empty string instead of null.
			var count = collection.Count();
			if(count <= 0) return "";
			return collection.ElementAt(Random.Range(0, count));
		}
	}
}

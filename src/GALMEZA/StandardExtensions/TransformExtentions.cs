using System;
using UnityEngine;

namespace GALMEZA.StandardExtensions {
	public static class TransformExtentions {
		/// <summary>
		/// Shared by all calls. It is reset at the start of each top-level iteration.
		/// </summary>
		private static int iterations;

		/// <summary>
		/// Recursive iterator on each child of parent (Debuging purpose)
		/// </summary>
		public static void IterateThroughChildren(this Transform obj, Action<Transform> function) {
			iterations = 0;
			IterateWithCount(obj, function);
			Debug.Log($"Iterated with total of {iterations} children objects", obj);
		}

		/// <summary>
		/// Depth-first, parent before children, and the count includes the root. A root with two
		/// children gives 3.
		/// </summary>
		private static void IterateWithCount(Transform obj, Action<Transform> function) {
			function.Invoke(obj);

			iterations++;
			foreach (Transform child in obj) {
				IterateWithCount(child, function);
			}
		}

        /// <summary>
        /// True only if each faces the other within maxAngle.
        /// </summary>
        public static bool IsLookingAtEachOther(this Transform obj1, Transform obj2, float maxAngle = 90)
        {
            return obj1.IsLookingAt(obj2,maxAngle) && obj2.IsLookingAt(obj1, maxAngle);
        }
        
        /// <summary> one object looks at other transform </summary>
        public static bool IsLookingAt(this Transform obj1, Transform obj2, float maxAngle = 90) {
            return obj1.IsLookingAt(obj2.position, maxAngle);
        }
        
        /// <summary> one object looks at other object </summary>
        public static bool IsLookingAt(this Transform obj, Vector3 position, float maxAngle = 90) {
            // The comparison is strict, so exactly maxAngle does not count. The default 90 means
            // anywhere in the front half-space.
            return Vector3.Angle(obj.forward, position - obj.position) < maxAngle;
        } 

	}
}

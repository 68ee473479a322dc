using System;
using UnityEngine;

namespace GALMEZA.StandardExtensions {
	/// <summary>
	/// Math functions. My library or some functions taken from other places, which are needed in every project. 
	/// </summary>
	public static class MathFunctions {

		#region Vectors

		/// returns angle of a vector in [0, 360)
		public static float Angle(this Vector2 vector) {
			// Measured clockwise from +Y: (0,1)=0, (1,0)=90, (0,-1)=180, (-1,0)=270.
			if (vector.x < 0) {
				return 360f - Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg * -1f;
			}
			return Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
		}

        // If any of vector's component are negative, return Vector2 with non-negative components.
        public static Vector2 ToFirstQuarter(this Vector2 vector) {
			return new Vector2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
		}

		public static float Integrate(AnimationCurve curve, float startTime, float endTime, int steps, bool multiplyByValue = false) {
			// Multiplies by the argument t, which gives ∫ t·curve(t) dt.
			if (multiplyByValue) {
				return Integrate(f => curve.Evaluate(f) * f, startTime, endTime, steps);
			} else {
				return Integrate(curve.Evaluate, startTime, endTime, steps);
			}
		}

        // y(x), [x_low, x_high]
		public static float Integrate(Func<float, float> f, float x_low, float x_high, int N_steps) {
			// Trapezoidal rule over N_steps intervals, so N_steps must be positive. For f(x)=x on
			// [0,2] with N=2: h=1, sum=(0+2)/2+1=2, result 2.
			float h = (x_high - x_low)/N_steps;
			float sum = (f(x_low) + f(x_high))/2;
			for(var i = 1; i < N_steps; i++) {
				sum += f(x_low + i*h);
			}
			return h*sum;
		}
        #endregion


        #region Vectors3
		/// <summary>
		/// Works per axis with SmoothDampAngle, so it wraps through 0: 350 to 10 moves 20 degrees,
		/// not 340.
		/// </summary>
		public static Vector3 SmoothDampEuler(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime) {
			Vector3 result;
			result.x = Mathf.SmoothDampAngle(current.x, target.x, ref velocity.x, smoothTime);
			result.y = Mathf.SmoothDampAngle(current.y, target.y, ref velocity.y, smoothTime);
			result.z = Mathf.SmoothDampAngle(current.z, target.z, ref velocity.z, smoothTime);
			return result;
		}

		public static Vector3 MultiplyVectors(Vector3 v, Vector3 w) {
			v.x *= w.x;
			v.y *= w.y;
			v.z *= w.z;
			return v;
		}

		/// Returns vector orthogonal to AB which is created by perpendicular from point E. AB is normalized automatically.
		/// |AE, n_AB> n_AB
		public static Vector3 NormalVectorToLine(Vector3 point, Vector3 linePoint1, Vector3 linePont2) {
			// Returns the perpendicular pointing from the line to the point. If both line points
			// coincide, the projection is zero and AE itself is returned.
			Vector3 n_AB = (linePont2 - linePoint1).normalized;
			Vector3 AE = point - linePoint1;

			return AE - Vector3.Project(AE, n_AB);
		}

		/// Returns projection of point on line.
		public static Vector3 NormalProjectionPointToLine(Vector3 point, Vector3 linePoint1, Vector3 linePont2) {
			Vector3 n_AB = (linePont2 - linePoint1).normalized;
			Vector3 AE = point - linePoint1;

			return linePoint1 + Vector3.Project(AE, n_AB);
		}

		public static Vector3 ResetY(this Vector3 vector) => SetY(vector, 0);

        public static Vector3 SetY(this Vector3 vector, float value) {
            vector.y = value;
            return vector;
        }

        public static Vector3 ClampRotation(this Vector3 vector)
        {
			// Maps each angle to [-180, 180). For example, 270 becomes -90 and 180 becomes -180.
			return new Vector3(
				Mathf.Repeat(vector.x + 180f, 360f) - 180f,
				Mathf.Repeat(vector.y + 180f, 360f) - 180f,
				Mathf.Repeat(vector.z + 180f, 360f) - 180f);
		}

		#endregion
	}
}

using System;

using UnityEngine;

namespace Telrolin.General {

	/// <summary>
	/// Describes a non-integer range with a given picking strategy
	/// </summary>
	[Serializable]
	public struct FloatRange {

		[Tooltip("Range start")]
		[SerializeField]
		private float min;

		[Tooltip("Range end")]
		[SerializeField]
		private float max;

		[Tooltip("Value picking strategy")]
		[SerializeField]
		private ValueStrategy valueStrategy;

		/// <summary>
		/// Raising min above max pulls max up to match, so min never exceeds max.
		/// </summary>
		public float Min {
			get => min;
			set {
				min = value;
				if (max < min)
					max = min;
			}
		}

		/// <summary>
		/// Lowering max below min pulls min down to match.
		/// </summary>
		public float Max {
			get => max;
			set {
				max = value;
				if (max < min)
					min = max;
			}
		}

		public ValueStrategy Strategy {
			get => valueStrategy;
			set => valueStrategy = value;
		}

		/// <summary>
		/// Sets the range to [a; b] or [b; a], whichever is correct
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public void Set (float a, float b) {

			//Choosing correct order
			if (a > b) {
				min = b;
				max = a;
			} else {
				min = a;
				max = b;
			}
		}

		/// <summary>
		/// Returns a point in the middle of the range
		/// </summary>
		public float Mid => (min + max) / 2f;

		/// <summary>
		/// Returns a random point in the range
		/// </summary>
		public float Random => UnityEngine.Random.Range(min, max);

		/// <summary>
		/// Returns the value, dependant on the selected strategy
		/// </summary>
		public float Value {
			// A strategy value outside the enum gives NaN.
			get {

				if (valueStrategy == ValueStrategy.MINIMUM) return Min;
				else if (valueStrategy == ValueStrategy.MAXIMUM) return Max;
				else if (valueStrategy == ValueStrategy.MIDDLE) return Mid;
				else if (valueStrategy == ValueStrategy.RANDOM) return Random;
					else return Single.NaN;
			}
		}

		/// <summary>
		/// Returns the length of the range
		/// </summary>
		public float Size => max - min;

		[Serializable]
		public enum ValueStrategy : int {

			MINIMUM = 0,
			MAXIMUM = 1,
			MIDDLE = 2,
			RANDOM = 3
		}

		#region Routines
		/// <summary>
		/// Returns a value corresponding to the relative position in the range: 0 stays for min, 0.5 for mid, 1 for max
		/// </summary>
		/// <param name="amount"></param>
		/// <returns></returns>
		public float Lerp (float amount) => min + Size * amount;

		/// <summary>
		/// Fits the value in the range
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float Fit (float value) => Mathf.Max(min, Mathf.Min(max, value));

		/// <summary>
		/// Calculates the pisition of value among the the range: 0=min, 0.5=mid, 1=max
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float Mass (float value) {

			// An empty range returns 0 to avoid dividing by zero.
			if (Min != Max)
				  return (value - Min) / Size;
			return 0;
		}

		/// <summary>
		/// Calculates the pisition of value among the the range: 0=min, 0.5=mid, 1=max
		/// </summary>
		/// <param name="value"></param>
		/// <param name="fit">will the value be fit into the range before applying</param>
		/// <returns></returns>
		public float Mass (float value, bool fit) => Mass(fit ? Fit(value) : value);
		#endregion

		#region Constructors
		/// <summary>
		/// Arguments are swapped when given in reverse order, so min &lt;= max always holds after
		/// construction.
		/// </summary>
		public FloatRange (float mn, float mx, ValueStrategy strategy = ValueStrategy.RANDOM) {

			//putting in correct order
			if (mn > mx) {

				float temp = mx;
				mx = mn;
				mn = temp;
			}

			min = mn;
			max = mx;

			valueStrategy = strategy;
		}
		#endregion

		public override string ToString () => "Float Range [" + min + " - " + max + "] (" + (Strategy == ValueStrategy.MINIMUM ? "MINIMUM" : (Strategy == ValueStrategy.MAXIMUM ? "MAXIMUM" : (Strategy == ValueStrategy.MIDDLE ? "MIDDLE" : (Strategy == ValueStrategy.RANDOM ? "RANDOM" : "NAN")))) + ")";
	}
}

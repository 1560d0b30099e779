using UnityEngine;

namespace Telrolin.General {

	/// <summary>
	/// Marks a flag-enum field, so its values can be combined.
	/// </summary>
	public class EnumFlagsAttribute : PropertyAttribute {
	}
}

using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A utility class for creating string values of numeric types.
    /// Remaining Unity 3.4-3.5 compatibility. Should be scrapped when not needed any more.
	/// </summary>
	public static class TextUtility
	{
		/// <summary>
		/// Converts an integer value to a formatted string representation.
		/// Since this numeric type can contain both negative or positive values,
		/// the string representation may or may not contain a minus sign. If positive,
		/// the sign is usually omitted. A minus sign is added only if the value is negative.
		/// </summary>
		/// <param name="pValue">The value to convert to a string representation.</param>
		/// <returns>A string representation of value.</returns>
		public static string FormatInteger(this int pValue)
		{
            // Only forwards the call; the actual formatting is in StringUtility.
            return StringUtility.FormatInteger(pValue);
		}
	}
}

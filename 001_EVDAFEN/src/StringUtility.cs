using System;
using System.Globalization;
using System.Text;

namespace EVDAFEN
{
	/// <summary>
	/// Helpers for reading and writing numbers in text, and for breaking text into lines.
	/// </summary>
	public static class StringUtility
	{
		/// <summary>
		/// True for a plain decimal number: an optional sign, digits, and an optional '.' with
		/// more digits. Exponents and thousands separators are not numeric here.
		/// </summary>
		public static bool IsNumeric(string pString)
		{
			if (string.IsNullOrEmpty(pString))
			{
				return false;
			}

			int index = 0;
			if (pString[0] == '-' || pString[0] == '+')
			{
				index++;
			}

			int digits = 0;
			bool hasPoint = false;
			for (; index < pString.Length; index++)
			{
				char c = pString[index];
				if (c >= '0' && c <= '9')
				{
					digits++;
				}
				else if (c == '.' && !hasPoint && digits > 0)
				{
					hasPoint = true;
				}
				else
				{
					return false;
				}
			}
			return digits > 0 && pString[pString.Length - 1] != '.';
		}

		/// <summary>
		/// Writes the integer with the digit grouping of the current language (for English
		/// 1234567 gives "1,234,567"); a minus sign only when negative.
		/// </summary>
		public static string FormatInteger(int pValue)
		{
			NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
			LanguageManager language = LanguageManager.Instance;

			string delimiter;
			if (language.TryGetText("num_digit_group_delimiter", out delimiter))
			{
				format.NumberGroupSeparator = delimiter;
			}
			string countText;
			int count;
			if (language.TryGetText("num_digit_group_count", out countText) && int.TryParse(countText, out count))
			{
				format.NumberGroupSizes = new int[] { count };
			}
			return pValue.ToString("N0", format);
		}

		/// <summary>
		/// Breaks the text at spaces so that no line is longer than pMaxLineLength characters,
		/// unless a single word is longer; existing line breaks are kept.
		/// </summary>
		public static string WordWrap(string pText, int pMaxLineLength)
		{
			StringBuilder result = new StringBuilder();
			string[] paragraphs = pText.Split('\n');
			for (int i = 0; i < paragraphs.Length; i++)
			{
				if (i > 0)
				{
					result.Append('\n');
				}

				int lineLength = 0;
				foreach (string word in paragraphs[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (lineLength > 0 && lineLength + 1 + word.Length > pMaxLineLength)
					{
						result.Append('\n');
						lineLength = 0;
					}
					else if (lineLength > 0)
					{
						result.Append(' ');
						lineLength++;
					}
					result.Append(word);
					lineLength += word.Length;
				}
			}
			return result.ToString();
		}
	}
}

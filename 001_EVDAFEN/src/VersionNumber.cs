using System;
using System.Globalization;

namespace EVDAFEN
{
	/// <summary>
	/// A version "Major.Minor.Revision.Build", compared part by part from Major down to Build.
	/// A value type, so a version not yet read (such as the server's before settings load) is
	/// 0.0.0.0 rather than null.
	/// </summary>
	public struct VersionNumber
	{
		public int Major;
		public int Minor;
		public int Revision;
		public int Build;

		/// <summary>
		/// Reads the text ToString writes. Missing or unreadable parts are 0, so null and ""
		/// give 0.0.0.0 and "1.3.10" gives 1.3.10.0.
		/// </summary>
		public VersionNumber(string pVersion)
		{
			string[] parts = string.IsNullOrEmpty(pVersion) ? new string[0] : pVersion.Split('.');
			Major = ReadPart(parts, 0);
			Minor = ReadPart(parts, 1);
			Revision = ReadPart(parts, 2);
			Build = ReadPart(parts, 3);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", Major, Minor, Revision, Build);
		}

		public static bool operator <(VersionNumber pLeft, VersionNumber pRight)
		{
			return Compare(pLeft, pRight) < 0;
		}

		public static bool operator >(VersionNumber pLeft, VersionNumber pRight)
		{
			return Compare(pLeft, pRight) > 0;
		}

		public static bool operator <=(VersionNumber pLeft, VersionNumber pRight)
		{
			return Compare(pLeft, pRight) <= 0;
		}

		public static bool operator >=(VersionNumber pLeft, VersionNumber pRight)
		{
			return Compare(pLeft, pRight) >= 0;
		}

		private static int Compare(VersionNumber pLeft, VersionNumber pRight)
		{
			if (pLeft.Major != pRight.Major)
			{
				return pLeft.Major.CompareTo(pRight.Major);
			}
			if (pLeft.Minor != pRight.Minor)
			{
				return pLeft.Minor.CompareTo(pRight.Minor);
			}
			if (pLeft.Revision != pRight.Revision)
			{
				return pLeft.Revision.CompareTo(pRight.Revision);
			}
			return pLeft.Build.CompareTo(pRight.Build);
		}

		private static int ReadPart(string[] pParts, int pIndex)
		{
			int value;
			if (pIndex < pParts.Length && int.TryParse(pParts[pIndex].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return 0;
		}
	}
}

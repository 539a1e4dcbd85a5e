using System.Security.Cryptography;
using System.Text;

namespace EVDAFEN
{
	/// <summary>
	/// Hashes for the save-data tamper check.
	/// </summary>
	public static class HashUtility
	{
		/// <summary>
		/// MD5 of the string's UTF-8 bytes as 32 lower-case hex digits.
		/// </summary>
		public static string MD5Sum(string pString)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(pString));
			StringBuilder result = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				result.Append(b.ToString("x2"));
			}
			return result.ToString();
		}
	}
}

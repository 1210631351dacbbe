/*
 * Signs a string as the lowercase hex SHA-256 hash of the UTF-8 bytes of signable, salt and key,
 * combined in that order by StringUtils.Concat, reusing one static encoder, hasher and buffer.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SyleRex.TG.Tools
{
	public static class Signature
	{
		private static StringBuilder sb = new StringBuilder();
		private static readonly UTF8Encoding encoding = new UTF8Encoding();
		private static readonly SHA256Managed sha256 = new SHA256Managed();
		
		private static string ToHex(byte[] bytes)
		{
			sb.Length = 0;
			for (int i = 0; i < bytes.Length; i++)
				sb.Append(Convert.ToString(bytes[i], 16).PadLeft(2, '0'));
			return sb.ToString().PadLeft(32, '0');
		}

		public static string ComputeSignature(string signable, string salt, string key)
		{
			string concatenated = StringUtils.Concat(signable, salt, key);
			byte[] concatenatedBytes = encoding.GetBytes(concatenated);
			return ToHex(sha256.ComputeHash(concatenatedBytes));
		}
	}
}

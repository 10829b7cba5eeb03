using System.Text;

namespace GARRAREX.Utils.Hashing
{
	/// <summary>
	/// MD5 of a text (its UTF-8 bytes), as 32 lower-case hex digits.
	/// </summary>
	public static class MD5
	{
		public static string GenerateHash(string text)
		{
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
				var builder = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					builder.Append(b.ToString("x2"));
				}

				return builder.ToString();
			}
		}
	}
}

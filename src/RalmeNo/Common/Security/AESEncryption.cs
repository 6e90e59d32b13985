// Project class (was missing): the RalmeNo cipher: AES for the game-server frames, keyed by the session token (the stand-in server links this same file).
using System;
using System.Security.Cryptography;
using System.Text;

namespace RalmeNo.Common.Security
{
	/// <summary>
	/// AES-256 in CBC mode with PKCS7 padding. The key is the SHA-256 digest of the key string
	/// (the session token), so both ends derive it from the token alone. Every call uses a fresh
	/// random IV, which is written in front of the cipher text: the result is IV (16 bytes)
	/// followed by the cipher blocks. On the wire the bytes travel as hex text.
	/// The stand-in server compiles this same file with GAME_SERVER defined, where the class is
	/// internal so that a program referencing both builds sees one AESEncryption.
	/// </summary>
#if GAME_SERVER
	internal static class AESEncryption
#else
	public static class AESEncryption
#endif
	{
		private const int IV_SIZE = 16;

		public static byte[] AES_Encrypt(string data, string key)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			using (Aes aes = CreateAes(key))
			{
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(data);
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
					byte[] result = new byte[IV_SIZE + cipher.Length];
					Buffer.BlockCopy(aes.IV, 0, result, 0, IV_SIZE);
					Buffer.BlockCopy(cipher, 0, result, IV_SIZE, cipher.Length);
					return result;
				}
			}
		}

		/// <summary>
		/// Throws CryptographicException when the bytes were not made with the same key (the
		/// padding check fails) or are not IV plus whole blocks.
		/// </summary>
		public static string AES_Decrypt(byte[] data, string key)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (data.Length < IV_SIZE * 2 || data.Length % IV_SIZE != 0)
				throw new CryptographicException("Cipher text must be an IV followed by whole AES blocks.");

			using (Aes aes = CreateAes(key))
			{
				byte[] iv = new byte[IV_SIZE];
				Buffer.BlockCopy(data, 0, iv, 0, IV_SIZE);
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, IV_SIZE, data.Length - IV_SIZE);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		/// <summary>
		/// Lower-case hex, two characters per byte.
		/// </summary>
		public static string ByteArrayToString(byte[] data)
		{
			StringBuilder hex = new StringBuilder(data.Length * 2);
			foreach (byte b in data)
				hex.Append(b.ToString("x2"));
			return hex.ToString();
		}

		/// <summary>
		/// Reads hex in either case. Throws FormatException for an odd length or a non-hex
		/// character.
		/// </summary>
		public static byte[] StringToByteArray(string hex)
		{
			if (hex == null)
				throw new ArgumentNullException("hex");
			if (hex.Length % 2 != 0)
				throw new FormatException("Hex text must have an even length.");

			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = (byte)((HexValue(hex[i * 2]) << 4) | HexValue(hex[i * 2 + 1]));
			return bytes;
		}

		private static int HexValue(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			throw new FormatException("Not a hex character: " + c);
		}

		private static Aes CreateAes(string key)
		{
			if (string.IsNullOrEmpty(key))
				throw new ArgumentException("The key (session token) is empty.", "key");

			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			using (SHA256 sha = SHA256.Create())
				aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
			return aes;
		}
	}
}

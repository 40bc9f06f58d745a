// Stands in for the game server: the wire format of the client's requests. A body is plain JSON
// (Content-Type mode=1) or AES-256-CBC (PKCS7, zero IV, UTF-8 key) over Base64 over gzip over
// UTF-8 JSON (mode=3), the layering of NetworkManager and AES256Cipher; answers go out plain.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
	public static class Wire
	{
		// The format the client's DateTime fields are read in.
		public const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";
		// Answers keep non-ASCII text (nicknames) as UTF-8 rather than \u escapes.
		public static readonly JsonSerializerOptions kJsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string Now()
		{
			return DateTime.Now.ToString(TimeFormat);
		}

		public static int GetMode(string strContentType)
		{
			if (strContentType == null)
			{
				return 0;
			}
			int iPos = strContentType.IndexOf("mode=");
			if (iPos < 0 || iPos + 5 >= strContentType.Length)
			{
				return 0;
			}
			return strContentType[iPos + 5] - '0';
		}

		public static string DecodeBody(byte[] byteBody, string strContentType, string strKey)
		{
			string strText = Encoding.UTF8.GetString(byteBody);
			if (GetMode(strContentType) != 3)
			{
				return strText;
			}
			string strBase64 = Encoding.UTF8.GetString(Cipher(strKey).DecryptCbc(Convert.FromBase64String(strText), new byte[16]));
			using (MemoryStream kIn = new MemoryStream(Convert.FromBase64String(strBase64)))
			using (GZipStream kZip = new GZipStream(kIn, CompressionMode.Decompress))
			using (MemoryStream kOut = new MemoryStream())
			{
				kZip.CopyTo(kOut);
				return Encoding.UTF8.GetString(kOut.ToArray());
			}
		}

		// The mode-3 layering in the other direction; the BP reference file is shipped in it.
		public static string Encode(string strJson, string strKey)
		{
			using (MemoryStream kOut = new MemoryStream())
			{
				using (GZipStream kZip = new GZipStream(kOut, CompressionMode.Compress))
				{
					byte[] byteJson = Encoding.UTF8.GetBytes(strJson);
					kZip.Write(byteJson, 0, byteJson.Length);
				}
				byte[] byteBase64 = Encoding.UTF8.GetBytes(Convert.ToBase64String(kOut.ToArray()));
				return Convert.ToBase64String(Cipher(strKey).EncryptCbc(byteBase64, new byte[16]));
			}
		}

		static Aes Cipher(string strKey)
		{
			Aes kAes = Aes.Create();
			kAes.Key = Encoding.UTF8.GetBytes(strKey);
			return kAes;
		}
	}
}

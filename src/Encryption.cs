/*
 * Signs request text with a lowercase hex MD5 digest, and turns config cache text into
 * DES-encrypted Base64 and back. Both DES methods build a fresh DES instance from the same static
 * key and IV, so DecryptDES reverses EncryptDES.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 请求签名（MD5）和配置缓存文件的加密（DES，Base64 文本）
/// </summary>
public class Encryption
{
	// DES 的密钥和初始向量（8 字节）
	private static readonly byte[] desKey = Encoding.ASCII.GetBytes("Cfg#Key8");
	/// <summary>
	/// Both arrays are 8 bytes, the length DES requires for its key and IV.
	/// </summary>
	private static readonly byte[] desIV = Encoding.ASCII.GetBytes("Cfg@IV08");

	/// <summary>
	/// 消息签名：UTF-8 字节的 MD5，小写十六进制
	/// </summary>
	public static string MakeMesssageCode(string str)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
			StringBuilder builder = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				// "x2" writes two lowercase hex digits per byte, so the 16-byte hash becomes 32
				// characters; byte 0x0A appends "0a".
				builder.Append(b.ToString("x2"));
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// DES 加密 UTF-8 文本，返回 Base64 文本
	/// </summary>
	public static string EncryptDES(string str)
	{
		using (DES des = DES.Create())
		{
			des.Key = desKey;
			des.IV = desIV;
			using (ICryptoTransform encryptor = des.CreateEncryptor())
			{
				byte[] data = Encoding.UTF8.GetBytes(str);
				// TransformFinalBlock pads to whole 8-byte blocks, so a 5-byte input yields one
				// 8-byte block, which is 12 Base64 characters.
				return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
			}
		}
	}

	/// <summary>
	/// EncryptDES 的逆运算：Base64 文本解密回 UTF-8 文本
	/// </summary>
	public static string DecryptDES(string str)
	{
		using (DES des = DES.Create())
		{
			des.Key = desKey;
			des.IV = desIV;
			using (ICryptoTransform decryptor = des.CreateDecryptor())
			{
				// Text that is not valid Base64 throws here, before any decryption runs.
				byte[] data = Convert.FromBase64String(str);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
			}
		}
	}
}

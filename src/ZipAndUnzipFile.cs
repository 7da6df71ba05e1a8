/*
 * Turns a string into its UTF-8 bytes compressed with GZip.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// 压缩签名后的请求（GZip）
/// </summary>
public class ZipAndUnzipFile
{
	/// <summary>
	/// 压缩：UTF-8 字节的 GZip
	/// </summary>
	public static byte[] yasuo(string str)
	{
		byte[] data = Encoding.UTF8.GetBytes(str);
		using (MemoryStream output = new MemoryStream())
		{
			// Disposing the GZip stream before ToArray writes its final block and trailer; reading
			// the buffer earlier would give truncated output.
			using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
			{
				gzip.Write(data, 0, data.Length);
			}
			return output.ToArray();
		}
	}
}

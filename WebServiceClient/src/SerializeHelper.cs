using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// XmlSerializer による直列化と復元を行います。
	/// </summary>
	[ComVisible(false)]
	public static class SerializeHelper
	{
		/// <summary>
		/// XML 文字列からオブジェクトを復元します。
		/// </summary>
		/// <typeparam name="T">復元する型。</typeparam>
		/// <param name="xml">XML 文字列 (ファイルのパスではありません)。</param>
		/// <returns>復元したオブジェクト。</returns>
		public static T XmlDeserialize<T>(string xml)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (StringReader reader = new StringReader(xml))
			{
				return (T)serializer.Deserialize(reader);
			}
		}

		/// <summary>
		/// ストリームからオブジェクトを復元します。ストリームは閉じません。
		/// </summary>
		/// <typeparam name="T">復元する型。</typeparam>
		/// <param name="stream">XML を読み出すストリーム。</param>
		/// <param name="encoding">XML のエンコーディング。</param>
		/// <returns>復元したオブジェクト。</returns>
		public static T XmlDeserialize<T>(Stream stream, Encoding encoding)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (StreamReader reader = new StreamReader(stream, encoding, true, 4096, true))
			{
				return (T)serializer.Deserialize(reader);
			}
		}

		/// <summary>
		/// ファイルからオブジェクトを復元します。
		/// </summary>
		/// <typeparam name="T">復元する型。</typeparam>
		/// <param name="path">ファイルのパス。</param>
		/// <param name="encoding">XML のエンコーディング。</param>
		/// <param name="compress">ファイルが GZip で圧縮されているかどうか。XmlSerialize で指定した値と同じにします。</param>
		/// <returns>復元したオブジェクト。</returns>
		public static T XmlDeserialize<T>(string path, Encoding encoding, bool compress)
		{
			using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				if (!compress)
				{
					return XmlDeserialize<T>(file, encoding);
				}

				using (GZipStream gzip = new GZipStream(file, CompressionMode.Decompress))
				{
					return XmlDeserialize<T>(gzip, encoding);
				}
			}
		}

		/// <summary>
		/// オブジェクトを XML にしてファイルに書き込みます。既存のファイルは上書きします。
		/// </summary>
		/// <param name="value">直列化するオブジェクト。</param>
		/// <param name="path">ファイルのパス。</param>
		/// <param name="encoding">XML のエンコーディング。</param>
		/// <param name="compress">GZip で圧縮して書き込むかどうか。</param>
		public static void XmlSerialize(object value, string path, Encoding encoding, bool compress)
		{
			XmlSerializer serializer = new XmlSerializer(value.GetType());
			using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				Stream stream = compress ? (Stream)new GZipStream(file, CompressionMode.Compress) : file;
				using (StreamWriter writer = new StreamWriter(stream, encoding))
				{
					serializer.Serialize(writer, value);
				}
			}
		}
	}
}

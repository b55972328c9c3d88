/*
 * Abstract event-data base for FTP operations that passes the response and contents straight to
 * AsyncWebEventArgs.
 */
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// <see cref="AsyncWebClient"/> クラスによって配布されたイベント情報の基本クラスを扱います。
	/// このクラスは抽象クラスです。
	/// </summary>
	[ComVisible(false)]
	public abstract class AsyncFtpEventArgs<TResponse, TContents> : AsyncWebEventArgs<TResponse, TContents>
		where TResponse : AsyncWebResponse
	{
		#region Constructor
		/// <summary>
		/// Forwards both arguments unchanged to the base constructor.
		/// </summary>
		public AsyncFtpEventArgs(TResponse response, TContents contents)
			: base(response, contents)
		{ }
		#endregion
	}
}

using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// 入出力データを伴う FTP サーバーからの応答情報を扱います。
	/// </summary>
	[ComVisible(false)]
	public class AsyncFtpResponse<TContents> : AsyncFtpResponse
	{
		#region Fields
		protected TContents _contents;
		#endregion

		#region Constructor
		public AsyncFtpResponse(AsyncWebRequest request, WebResponse response, TContents contents)
			: base(request, response)
		{
			this._contents = contents;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 入出力データを取得します。
		/// </summary>
		public TContents Contents
		{ get { return this._contents; } }
		#endregion
	}
}

/*
 * Exposes a download's result to COM through explicit interface members. Each member reads the
 * underlying response or the request every time it is called. Error wraps the request's error in a
 * new ExceptionInfo on each read, and that object's properties are null when there was no error.
 */
using System;

using System.ComponentModel;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	#region FtpDownloadFileResponseクラス

	[ComDefaultInterface(typeof(IFtpDownloadFileResponse))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpDownloadFileResponse : AsyncFtpResponse<FtpDownloadFileContents>, IFtpDownloadFileResponse
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpDownloadFileResponse(AsyncWebRequest request, System.Net.WebResponse response, FtpDownloadFileContents contents)
			: base(request, response, contents)
		{

		}

		#endregion
		//--------------------------------------------------
		#region プロパティ

		ExceptionInfo IFtpDownloadFileResponse.Error
		{
			get
			{
				return new ExceptionInfo(this._request.Error);
			}
		}
		Int32 IFtpDownloadFileResponse.ContentLength
		{
			get
			{
				// The 64-bit length is narrowed to int for COM clients, so lengths beyond the int
				// range do not fit.
				return (Int32)_response.ContentLength;
			}
		}

		WebHeaders IFtpDownloadFileResponse.Headers
		{
			get
			{
				return new WebHeaders(_response.Headers);
			}
		}

		String IFtpDownloadFileResponse.ResponseUri
		{
			get
			{
				return _response.ResponseUri.AbsoluteUri;
			}
		}

		Int32 IFtpDownloadFileResponse.StatusCode
		{
			get
			{
				// The stored response is cast to FtpWebResponse here, so this member needs an FTP
				// response.
				return (Int32)((System.Net.FtpWebResponse)this._response).StatusCode;
			}
		}

		#endregion
	}
	#endregion
}

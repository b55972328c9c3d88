/*
 * Wraps the WebResponse and contents of an FTP upload for COM clients through
 * IFtpUploadFileResponse. Each explicit member reads the request's error or the underlying
 * response at the moment it is accessed, so nothing is cached.
 */
using System;

using System.ComponentModel;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	#region FtpUploadFileResponseクラス

	[ComDefaultInterface(typeof(IFtpUploadFileResponse))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpUploadFileResponse : AsyncFtpResponse<FtpUploadFileContents>, IFtpUploadFileResponse
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpUploadFileResponse(AsyncWebRequest request, System.Net.WebResponse response, FtpUploadFileContents contents)
			: base(request, response, contents)
		{

		}

		#endregion
		//--------------------------------------------------
		#region プロパティ

		ExceptionInfo IFtpUploadFileResponse.Error
		{
			get
			{
				// Builds a new ExceptionInfo on each access from the request's current Error.
				return new ExceptionInfo(this._request.Error);
			}
		}
		Int32 IFtpUploadFileResponse.ContentLength
		{
			get
			{
				// Narrows the response's Int64 ContentLength to Int32.
				return (Int32)_response.ContentLength;
			}
		}

		WebHeaders IFtpUploadFileResponse.Headers
		{
			get
			{
				return new WebHeaders(_response.Headers);
			}
		}

		String IFtpUploadFileResponse.ResponseUri
		{
			get
			{
				return _response.ResponseUri.AbsoluteUri;
			}
		}

		Int32 IFtpUploadFileResponse.StatusCode
		{
			get
			{
				// Assumes the wrapped response is an FtpWebResponse; any other response type makes
				// this cast throw InvalidCastException.
				return (Int32)((System.Net.FtpWebResponse)this._response).StatusCode;
			}
		}

		#endregion
	}
	#endregion
}

/*
 * Holds the result of an FTP directory listing: the remote path, whether the listing carries
 * details, and its entries. FtpListDirectoryResponse pairs that listing with the request and the
 * raw FtpWebResponse. Its explicit interface members turn the framework response into COM-friendly
 * values such as Int32 lengths, header wrappers and URI strings.
 */
using System;

using System.ComponentModel;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	#region FtpListDirectoryContentsクラス

	[ComDefaultInterface(typeof(IFtpListDirectoryContents))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("RemotePath = {RemotePath}, Entries = {Entries.Count}, IsDetails = {IsDetails}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpListDirectoryContents : IFtpListDirectoryContents
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpListDirectoryContents()
		{
			// Starts as an empty string rather than null, so RemotePath can be read before
			// anything assigns it.
			this._remotePath = "";
		}

		#endregion
		//--------------------------------------------------
		#region プロパティ

		public String RemotePath
		{
			get
			{
				return this._remotePath;
			}
		}
		public Boolean IsDetails
		{
			get
			{
				return this._isDetails;
			}
		}

		public FtpListEntries Entries
		{
			get
			{
				return this._entries;
			}
		}

		#endregion

		//--------------------------------------------------
		#region フィールド

		protected String _remotePath;
		/// <summary>
		/// The fields are protected and have no setters here. Only a derived type or code in this
		/// assembly can fill them, so readers see a read-only snapshot.
		/// </summary>
		protected Boolean _isDetails;
		/// <summary>
		/// Nothing in this class assigns the entry list, so Entries stays null until a derived type
		/// sets it.
		/// </summary>
		protected FtpListEntries _entries;

		#endregion
	}
	#endregion

	#region FtpListDirectoryResponseクラス

	[ComDefaultInterface(typeof(IFtpListDirectoryResponse))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpListDirectoryResponse : AsyncFtpResponse<FtpListDirectoryContents>, IFtpListDirectoryResponse
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpListDirectoryResponse(AsyncWebRequest request, System.Net.WebResponse response, FtpListDirectoryContents contents)
			: base(request, response, contents)
		{

		}

		#endregion
		//--------------------------------------------------
		#region プロパティ

		ExceptionInfo IFtpListDirectoryResponse.Error
		{
			get
			{
				// Builds a new ExceptionInfo from the request's stored error on every read.
				return new ExceptionInfo(this._request.Error);
			}
		}
		Int32 IFtpListDirectoryResponse.ContentLength
		{
			get
			{
				// WebResponse.ContentLength is a long, and it is narrowed to Int32 for the COM
				// interface.
				return (Int32)_response.ContentLength;
			}
		}

		WebHeaders IFtpListDirectoryResponse.Headers
		{
			get
			{
				return new WebHeaders(_response.Headers);
			}
		}

		String IFtpListDirectoryResponse.ResponseUri
		{
			get
			{
				return _response.ResponseUri.AbsoluteUri;
			}
		}

		Int32 IFtpListDirectoryResponse.StatusCode
		{
			get
			{
				// The response must be an FtpWebResponse, or this cast throws
				// InvalidCastException. The FTP status enum is returned as its numeric code.
				return (Int32)((System.Net.FtpWebResponse)this._response).StatusCode;
			}
		}

		#endregion
	}
	#endregion
}

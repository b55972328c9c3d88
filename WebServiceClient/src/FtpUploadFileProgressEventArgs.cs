using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Event data for the progress of a transfer.
	/// </summary>
	[ComDefaultInterface(typeof(IFtpUploadFileProgressEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpUploadFileProgressEventArgs : AsyncFtpEventArgs<FtpUploadFileResponse, FtpUploadFileContents>, IFtpUploadFileProgressEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpUploadFileProgressEventArgs(FtpUploadFileResponse response, FtpUploadFileContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
}

using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Event data for the progress of a transfer.
	/// </summary>
	[ComDefaultInterface(typeof(IFtpDownloadFileProgressEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpDownloadFileProgressEventArgs : AsyncFtpEventArgs<FtpDownloadFileResponse, FtpDownloadFileContents>, IFtpDownloadFileProgressEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpDownloadFileProgressEventArgs(FtpDownloadFileResponse response, FtpDownloadFileContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
}

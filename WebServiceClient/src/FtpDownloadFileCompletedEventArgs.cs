using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Event data for a finished transfer.
	/// </summary>
	[ComDefaultInterface(typeof(IFtpDownloadFileCompletedEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpDownloadFileCompletedEventArgs : AsyncFtpEventArgs<FtpDownloadFileResponse, FtpDownloadFileContents>, IFtpDownloadFileCompletedEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpDownloadFileCompletedEventArgs(FtpDownloadFileResponse response, FtpDownloadFileContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
}

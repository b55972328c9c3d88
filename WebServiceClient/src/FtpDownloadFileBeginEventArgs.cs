using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Event data for the start of a transfer, raised before the data is copied.
	/// </summary>
	[ComDefaultInterface(typeof(IFtpDownloadFileBeginEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpDownloadFileBeginEventArgs : AsyncFtpEventArgs<FtpDownloadFileResponse, FtpDownloadFileContents>, IFtpDownloadFileBeginEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpDownloadFileBeginEventArgs(FtpDownloadFileResponse response, FtpDownloadFileContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
}

using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Event data for a finished transfer.
	/// </summary>
	[ComDefaultInterface(typeof(IFtpUploadFileCompletedEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpUploadFileCompletedEventArgs : AsyncFtpEventArgs<FtpUploadFileResponse, FtpUploadFileContents>, IFtpUploadFileCompletedEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpUploadFileCompletedEventArgs(FtpUploadFileResponse response, FtpUploadFileContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
}

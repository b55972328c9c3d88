using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Event data for the start of a transfer, raised before the data is copied.
	/// </summary>
	[ComDefaultInterface(typeof(IFtpUploadFileBeginEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpUploadFileBeginEventArgs : AsyncFtpEventArgs<FtpUploadFileResponse, FtpUploadFileContents>, IFtpUploadFileBeginEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpUploadFileBeginEventArgs(FtpUploadFileResponse response, FtpUploadFileContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
}

/*
 * Wraps the outcome of an asynchronous FTP directory listing for completion handlers. The
 * constructor passes the response and the parsed listing to the generic AsyncFtpEventArgs base,
 * which holds them. COM clients reach the object through IFtpListDirectoryCompletedEventArgs.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	[ComDefaultInterface(typeof(IFtpListDirectoryCompletedEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpListDirectoryCompletedEventArgs : AsyncFtpEventArgs<FtpListDirectoryResponse, FtpListDirectoryContents>, IFtpListDirectoryCompletedEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public FtpListDirectoryCompletedEventArgs(FtpListDirectoryResponse response, FtpListDirectoryContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
}

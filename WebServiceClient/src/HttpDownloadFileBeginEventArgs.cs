using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
    /// <summary>
    /// Event data for the start of a file download, raised after the response headers and before the file is opened; a handler may change Contents.FullPath.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IHttpDownloadFileBeginEventArgs))]
    [ComVisible(true)]
    public class HttpDownloadFileBeginEventArgs : AsyncHttpEventArgs<HttpDownloadFileResponse, HttpDownloadFileContents>, IHttpDownloadFileBeginEventArgs
    {
        public HttpDownloadFileBeginEventArgs(HttpDownloadFileResponse response, HttpDownloadFileContents contents)
            : base(response, contents)
        {
        }
    }
}

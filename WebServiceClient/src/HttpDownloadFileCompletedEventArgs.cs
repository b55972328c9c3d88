/*
 * Carries the response and the contents of a finished file download to the DownloadFileCompleted
 * handlers. It adds nothing to the base event arguments.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
    /// <summary>
    /// Event data for a finished file download.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IHttpDownloadFileCompletedEventArgs))]
    [ComVisible(true)]
    public class HttpDownloadFileCompletedEventArgs : AsyncHttpEventArgs<HttpDownloadFileResponse, HttpDownloadFileContents>, IHttpDownloadFileCompletedEventArgs
    {
        /// <summary>
        /// Passes both arguments unchanged to the base. The download request builds exactly one
        /// instance when it completes.
        /// </summary>
        public HttpDownloadFileCompletedEventArgs(HttpDownloadFileResponse response, HttpDownloadFileContents contents)
            : base(response, contents)
        {
        }
    }
}

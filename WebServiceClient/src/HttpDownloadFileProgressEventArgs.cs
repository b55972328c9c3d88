/*
 * Carries the response and the contents of a file download in progress to the DownloadFileProgress
 * handlers, adding nothing to the base.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
    /// <summary>
    /// Event data for the progress of a file download.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IHttpDownloadFileProgressEventArgs))]
    [ComVisible(true)]
    public class HttpDownloadFileProgressEventArgs : AsyncHttpEventArgs<HttpDownloadFileResponse, HttpDownloadFileContents>, IHttpDownloadFileProgressEventArgs
    {
        /// <summary>
        /// A new instance is built for each progress callback, but every instance shares one
        /// contents object whose Download value keeps changing.
        /// </summary>
        public HttpDownloadFileProgressEventArgs(HttpDownloadFileResponse response, HttpDownloadFileContents contents)
            : base(response, contents)
        {
        }
    }
}

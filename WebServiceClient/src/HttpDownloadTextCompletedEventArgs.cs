/*
 * Event arguments raised when a text download completes, exposed to COM through their interface;
 * they carry the response and the downloaded contents and add no members of their own.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IHttpDownloadTextCompletedEventArgs))]
    [ComVisible(true)]
    public class HttpDownloadTextCompletedEventArgs : AsyncHttpEventArgs<HttpDownloadTextResponse, HttpDownloadTextContents>, IHttpDownloadTextCompletedEventArgs
    {
        /// <summary>
        /// Passes both values unchanged to the base constructor.
        /// </summary>
        public HttpDownloadTextCompletedEventArgs(HttpDownloadTextResponse response, HttpDownloadTextContents contents)
            : base(response, contents)
        {
        }
    }
}

/*
 * Completion-event arguments for a thumbnail-info request, carrying the typed response and the
 * parsed contents to ThumbnailInfoCompleted handlers.
 */
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IThumbnailInfoCompletedEventArgs))]
    public class ThumbnailInfoCompletedEventArgs : AsyncHttpEventArgs<ThumbnailInfoResponse, ThumbnailInfoContents>, IThumbnailInfoCompletedEventArgs
    {
        public ThumbnailInfoCompletedEventArgs(ThumbnailInfoResponse response, ThumbnailInfoContents contents) : base(response, contents)
        {
        }

        public virtual bool LoggedIn
        {
            get
            {
                // Decided from the response headers each time the property is read, not stored
                // with the event.
                return NicoUserInfo.IsLoggedIn(_response.Headers);
            }
        }
    }
}

/*
 * Completion event arguments for a NicoVideo tag search; they carry the response and the parsed
 * contents and add a LoggedIn flag read from the response headers.
 */
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITagSearchCompletedEventArgs))]
    [ClassInterface(ClassInterfaceType.None)]
    public class TagSearchCompletedEventArgs : AsyncHttpEventArgs<TagSearchResponse, TagSearchContents>, ITagSearchCompletedEventArgs
    {
        public TagSearchCompletedEventArgs(TagSearchResponse response, TagSearchContents contents)
            : base(response, contents)
        {
        }

        public virtual bool LoggedIn
        {
            // Recomputed from the stored response's headers on every read rather than cached.
            get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
        }
    }
}

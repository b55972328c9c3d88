/*
 * Progress event arguments for a NicoVideo tag search, holding the same response, contents and
 * header-based LoggedIn flag as the completion arguments.
 */
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITagSearchProgressEventArgs))]
    [ComVisible(true)]
    public class TagSearchProgressEventArgs : AsyncHttpEventArgs<TagSearchResponse, TagSearchContents>, ITagSearchProgressEventArgs
    {
        public TagSearchProgressEventArgs(TagSearchResponse response, TagSearchContents contents)
            : base(response, contents)
        {
        }

        public virtual bool LoggedIn
        {
            // Evaluated again from the response headers on each read.
            get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
        }
    }
}

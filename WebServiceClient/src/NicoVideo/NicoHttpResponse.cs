using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    /// <summary>
    /// Marks responses that come from this site's HTTP requests; adds no members.
    /// </summary>
    [ComVisible(false)]
    public abstract class NicoHttpResponse<TContents> : AsyncHttpResponse<TContents>
    {
        public NicoHttpResponse(AsyncWebRequest request, WebResponse response, TContents contents) : base(request, response, contents)
        {
        }
    }
}

/*
 * Abstract completion-event arguments for HTTP requests; it passes a response and its parsed
 * contents to the general web event-args base and adds nothing.
 */
using System.Runtime.InteropServices;

namespace WebServiceClient
{
    [ComVisible(false)]
    public abstract class AsyncHttpEventArgs<TResponse, TContents> : AsyncWebEventArgs<TResponse, TContents> where TResponse  : AsyncWebResponse
    {
        public AsyncHttpEventArgs(TResponse response, TContents contents) : base(response, contents)
        {
        }
    }
}

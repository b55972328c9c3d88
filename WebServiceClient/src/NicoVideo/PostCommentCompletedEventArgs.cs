/*
 * Carries a comment-post response and its contents to event handlers and COM clients. All of the
 * behaviour comes from the AsyncHttpEventArgs base.
 */
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPostCommentCompletedEventArgs))]
	public class PostCommentCompletedEventArgs : AsyncHttpEventArgs<PostCommentResponse, PostCommentContents>, IPostCommentCompletedEventArgs
	{
		public PostCommentCompletedEventArgs(PostCommentResponse response, PostCommentContents contents)
			: base(response, contents)
		{
		}
	}
}

/*
 * Exception for a comment post that failed, derived from AsyncWebException. The four public
 * constructors follow the usual exception pattern. The two without a message argument pass
 * DefaultMessage to the base. The protected constructor takes SerializationInfo and, with
 * [Serializable], lets the exception be restored after serialization.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
	[Serializable]
	[ComVisible(false)]
	public class PostCommentException : AsyncWebException
	{
		public PostCommentException() :
			base(DefaultMessage)
		{
		}

		public PostCommentException(string message) :
			base(message)
		{
		}

		public PostCommentException(Exception innerException) :
			base(DefaultMessage, innerException)
		{
		}

		public PostCommentException(string message, Exception innerException) :
			base(message, innerException)
		{
		}

		protected PostCommentException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}

		/// <summary>
		/// Being protected, derived exception types can pass the same default text to their own
		/// base calls.
		/// </summary>
		protected const string DefaultMessage = @"コメントを投稿出来ませんでした。";
	}
}

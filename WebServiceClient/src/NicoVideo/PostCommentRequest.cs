using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// Request that posts one comment to a video's thread: it reads the thread (ticket, last
	/// number, message server), gets a post key, posts the chat element and raises
	/// PostCommentCompleted once when done.
	/// </summary>
	[ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class PostCommentRequest : NicoHttpRequest
	{
		protected PostCommentRequest.InternalContents _contents;
		private NicoServiceClient.PostCommentCompletedDelegate _postCommentCompleted;

		public PostCommentRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo) : base(initializer, userInfo)
		{
		}

		public override void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			lock (AsyncWebRequest._syncTask)
			{
				_contents = null;
				base.Dispose();
			}
		}

		public event NicoServiceClient.PostCommentCompletedDelegate PostCommentCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_postCommentCompleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_postCommentCompleted -= value;
			}
		}

		public override int TypeId
		{
			get
			{
				return (int)NicoRequestType.PostComment;
			}
		}

		/// <summary>
		/// position は動画の先頭からの位置 (ミリ秒、NicoCommentEntry.Position と同じ単位)、command はコマンド (空白区切り)。
		/// Must be called before GetResponse or BeginGetResponse.
		/// </summary>
		internal void SetParam(string videoId, int position, string command, string comment, bool anonymous)
		{
			_contents = new PostCommentRequest.InternalContents(videoId, position, command, comment, anonymous);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new PostCommentResponse(this, _response, _contents);
		}

		internal override AsyncWebResponse GetResponse()
		{
			if (_contents == null)
			{
				throw new InvalidOperationException();
			}
			return base.GetResponse();
		}

		internal override void BeginGetResponse()
		{
			if (_contents == null)
			{
				throw new InvalidOperationException();
			}
			base.BeginGetResponse();
		}

		/// <summary>
		/// Any failure, including an anonymous post to a community video
		/// (AnonymousPostException), leaves wrapped in PostCommentException; so does a post the
		/// message server answered with a status other than 0.
		/// </summary>
		protected override void RequestWorker()
		{
			try
			{
				RaiseExceptionIfCancelled();
				this.GetThread();
				if (_contents.IsCommunity && _contents.Anonymous)
				{
					throw new AnonymousPostException();
				}
				this.GetPostKey();
				this.PostChat();
			}
			catch (Exception exception)
			{
				throw new PostCommentException(exception);
			}
			if (_contents.Status != 0)
			{
				throw new PostCommentException();
			}
		}

		/// <summary>
		/// Reads the newest comment of the thread with a child comment request, which also gives
		/// the thread id, message server, community flag and thread key.
		/// </summary>
		protected void GetThread()
		{
			GetCommentRequest request = OpenChildRequest(typeof(GetCommentRequest), this) as GetCommentRequest;
			try
			{
				request.SetParam(_contents.VideoId, DateTime.MinValue, -1);
				GetCommentResponse response = request.GetResponse() as GetCommentResponse;
				RaiseExceptionIfImpracticality(response);
				_contents.SetThread(response.Contents);
			}
			finally
			{
				if (request != null)
				{
					request.Dispose();
				}
			}
		}

		/// <summary>
		/// The reply is "postkey=..."; an empty key means the site refused to give one (not
		/// logged in).
		/// </summary>
		protected void GetPostKey()
		{
			RaiseExceptionIfCancelled();
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("thread", _contents.ThreadId);
			param.Add("block_no", _contents.BlockNo);
			base.HttpGetResponse(_userInfo.Url.GetPostKey, _userInfo.Url.GetPostKeyReferer, HttpHelper.CreateUrlValues(param, Encoding.UTF8));
			Dictionary<string, string> values = HttpHelper.ParseUrlValues(GetResponseText().ToString(), Encoding.UTF8);
			string value;
			_contents.PostKey = values.TryGetValue("postkey", out value) ? value : "";
			_contents.UserId = NicoUserInfo.GetUserId(_response.Headers);
			if (_contents.PostKey == "")
			{
				throw new InvalidSessionException();
			}
		}

		/// <summary>
		/// Posts the chat element to the message server; vpos is in 1/100 s, and an anonymous
		/// comment carries the "184" command.
		/// </summary>
		protected void PostChat()
		{
			RaiseExceptionIfCancelled();
			string mail = _contents.Command;
			if (_contents.Anonymous)
			{
				mail = (mail == "") ? "184" : mail + " 184";
			}
			StringBuilder chat = new StringBuilder();
			chat.AppendFormat("<chat thread=\"{0}\" vpos=\"{1}\" mail=\"{2}\" ticket=\"{3}\" user_id=\"{4}\" postkey=\"{5}\"",
				HttpUtility.HtmlAttributeEncode(_contents.ThreadId), _contents.Position / 10, HttpUtility.HtmlAttributeEncode(mail),
				HttpUtility.HtmlAttributeEncode(_contents.Ticket), HttpUtility.HtmlAttributeEncode(_contents.UserId),
				HttpUtility.HtmlAttributeEncode(_contents.PostKey));
			if (_contents.IsPremium)
			{
				chat.Append(" premium=\"1\"");
			}
			chat.AppendFormat(">{0}</chat>", HttpUtility.HtmlEncode(_contents.Comment));
			base.HttpPostResponse(_contents.MessageServer, _userInfo.Url.PostCommentReferer, "text/xml", chat.ToString());
			PostResultXml result = SerializeHelper.XmlDeserialize<PostResultXml>(GetResponseText().ToString());
			_contents.Status = result.Result.Status;
			RaiseExceptionIfCancelled();
		}

		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (request == this)
			{
				lock (AsyncWebRequest._syncTask)
				{
					base.CloseResponse();
					PostCommentCompletedEventArgs e = new PostCommentCompletedEventArgs(new PostCommentResponse(this, _response, _contents), _contents);
					PostCommentRequest.CompletedInvoke(_invoker, this._postCommentCompleted, this, e);
					this._postCommentCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.PostCommentCompletedDelegate callback, NicoHttpRequest sender, PostCommentCompletedEventArgs args)
		{
			if (callback != null)
			{
				if (!(invoker != null && invoker.InvokeRequired))
				{
					callback(sender, args);
				}
				else
				{
					InvokerInvoke(invoker, new AsyncWebRequest.InvokeDelegate(() => callback(sender, args)), null);
				}
			}
		}

		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : PostCommentContents
		{
			private string _userId;
			private bool _isPremium;

			public InternalContents(string videoId, int position, string command, string comment, bool anonymous)
			{
				_videoId = (videoId != null) ? videoId : "";
				_position = position;
				_command = (command != null) ? command : "";
				_comment = (comment != null) ? comment : "";
				_anonymous = anonymous;
				_userId = "";
			}

			public new string PostKey
			{
				get
				{
					return _postKey;
				}
				set
				{
					_postKey = value;
				}
			}

			public string UserId
			{
				get
				{
					return _userId;
				}
				set
				{
					_userId = value;
				}
			}

			public bool IsPremium
			{
				get
				{
					return _isPremium;
				}
			}

			/// <summary>
			/// Comments is the number of the thread's newest comment, so the post key is asked for
			/// the block the next comment falls in.
			/// </summary>
			public void SetThread(GetCommentContents thread)
			{
				_threadId = thread.ThreadId;
				_messageServer = thread.MessageServer;
				_isCommunity = thread.IsCommunity;
				_threadKey = thread.ThreadKey;
				_isPremium = thread.IsPremium;
				_ticket = thread.Thread.CommentThread.Ticket;
				_comments = thread.Thread.CommentThread.Comments.MaxNo;
			}
		}
	}
}

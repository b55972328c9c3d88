/*
 * Describes one comment fetch. It holds the request conditions When and ResFrom, the video's
 * thread, server and key data that are filled in later, and the fetched thread. The public surface
 * is read-only, and values are written through the protected fields by the derived
 * InternalContents in GetCommentRequest. Until a thread is stored, Thread is null and ViewCount
 * and MylistCount read 0.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
#region GetCommentContents

	/// <summary>
	/// ニコニコ動画のコメント取得の内容。要求の条件 (When, ResFrom) と取得したスレッドを持ちます。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IGetCommentContents))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DebuggerDisplay("VideoId = {VideoId}, ThreadId = {ThreadId}, ResFrom = {ResFrom}")]
	public class GetCommentContents
		: IGetCommentContents
	{
	#region -Constructor
		/// <summary>
		/// デフォルトコンストラクタ。文字列は "" で初期化します。
		/// </summary>
		public GetCommentContents()
		{
			// _when starts at DateTime.MinValue, the marker for the latest comments. The bools and
			// _resFrom keep their defaults, false and 0.
			_videoId = "";
			_threadId = "";
			_optionalId = "";
			_nicosId = "";
			_messageServer = "";
			_threadKey = "";
			_waybackKey = "";
			_when = DateTime.MinValue;
		}
	#endregion
	
	#region -Properties
		public string VideoId {
			get { return _videoId; }
		}
		
		public string ThreadId {
			get { return _threadId; }
		}
		
		public string OptionalId {
			get { return _optionalId; }
		}
		
		public string NicoScriptId {
			get { return _nicosId; }
		}
		
		public bool IsPremium {
			get { return _isPremium; }
		}
		
		public string MessageServer {
			get { return _messageServer; }
		}
		
		/// <summary>
		/// コミュニティ・チャンネル動画で、スレッドキーが必要かどうか。
		/// </summary>
		public bool IsCommunity {
			get { return _isCommunity; }
		}
		
		public string ThreadKey {
			get { return _threadKey; }
		}
		
		public string WaybackKey {
			get { return _waybackKey; }
		}
		
		/// <summary>
		/// Falls back to 0 while no thread has been fetched, so callers need no null check;
		/// MylistCount below does the same.
		/// </summary>
		public int ViewCount {
			get { return _thread != null ? _thread.ViewCount : 0; }
		}
		
		public int MylistCount {
			get { return _thread != null ? _thread.MylistCount : 0; }
		}
		
		/// <summary>
		/// 取得したコメント。取得が終わるまでは null です。
		/// </summary>
		public NicoThread Thread {
			get { return _thread; }
		}
		
		/// <summary>
		/// この日時より前のコメントを取得します。DateTime.MinValue なら最新のコメントです。
		/// </summary>
		public DateTime When {
			get { return _when; }
		}
		
		/// <summary>
		/// COM には Unix 時間 (秒) で返します。最新の場合は 0 です。
		/// </summary>
		int IGetCommentContents.When {
			// MinValue maps to 0 instead of a converted time, so COM callers test for 0 to mean
			// latest. Any other date becomes Unix seconds through the local-time conversion, cut
			// to int by the cast.
			get { return _when == DateTime.MinValue ? 0 : (int)TimeHelper.LocaltimeToUnixtime(_when); }
		}
		
		/// <summary>
		/// 取得するコメントの開始番号。負の値なら最新から数えた件数です。
		/// </summary>
		public int ResFrom {
			get { return _resFrom; }
		}
	#endregion
	
	#region -Variables
		protected string _videoId;
		protected string _threadId;
		protected string _optionalId;
		protected string _nicosId;
		protected bool _isPremium;
		protected string _messageServer;
		protected bool _isCommunity;
		protected string _threadKey;
		protected string _waybackKey;
		/// <summary>
		/// Stays null until the fetch stores a parsed thread.
		/// </summary>
		protected NicoThread _thread;
		protected DateTime _when;
		protected int _resFrom;
	#endregion
	}

#endregion
}

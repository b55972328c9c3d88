/*
 * Holds the inputs and result of posting one comment: video and thread identifiers, keys, the
 * message server, counters, the command and the comment text. Every property is read-only except
 * Status, so callers can record a result after the post while the protected fields are filled by
 * derived code. PostResultXml is an XmlSerializer mapping for a "packet" reply. Its chat_result
 * element carries the thread, no and status attributes. Both classes have XmlAnyElement arrays
 * that collect child elements with no mapped member.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics;

namespace WebServiceClient.NicoVideo
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPostCommentContents))]
	[DebuggerDisplay("Comment = {Comment}, Status = {Status}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PostCommentContents : IPostCommentContents
	{
		/// <summary>
		/// Strings start as empty strings instead of null. The int fields start at zero and the
		/// bool fields start as false.
		/// </summary>
		public PostCommentContents()
		{
			this._videoId = "";
			this._threadId = "";
			this._threadKey = "";
			this._messageServer = "";
			this._ticket = "";
			this._postKey = "";
			this._command = "";
			this._comment = "";
		}

		public string VideoId
		{
			get
			{
				return this._videoId;
			}
		}

		public bool IsCommunity
		{
			get
			{
				return this._isCommunity;
			}
		}

		public string ThreadId
		{
			get
			{
				return this._threadId;
			}
		}

		public string ThreadKey
		{
			get
			{
				return this._threadKey;
			}
		}

		public int Comments
		{
			get
			{
				return this._comments;
			}
		}

		public string MessageServer
		{
			get
			{
				return this._messageServer;
			}
		}

		/// <summary>
		/// Integer division by 100, returned as text: 250 comments give "2", 99 give "0", and zero
		/// or a negative count gives "0".
		/// </summary>
		public string BlockNo
		{
			get
			{
				return ((this._comments > 0) ? (this._comments / 100) : 0).ToString();
			}
		}

		public string Ticket
		{
			get
			{
				return this._ticket;
			}
		}

		public string PostKey
		{
			get
			{
				return this._postKey;
			}
		}

		public int Position
		{
			get
			{
				return this._position;
			}
		}

		public bool Anonymous
		{
			get
			{
				return this._anonymous;
			}
		}

		public string Command
		{
			get
			{
				return this._command;
			}
		}

		public string Comment
		{
			get
			{
				return this._comment;
			}
		}

		public int Status
		{
			get
			{
				return this._status;
			}
			set
			{
				this._status = value;
			}
		}

		protected string _videoId;

		protected bool _isCommunity;

		protected string _threadId;

		protected string _threadKey;

		protected string _messageServer;

		protected int _comments;

		protected string _ticket;

		protected string _postKey;

		protected int _position;

		protected bool _anonymous;

		protected string _command;

		protected string _comment;

		protected int _status;
	}
	/// <summary>
	/// XmlRoot makes the serializer expect a root element named "packet". Result stays null if the
	/// packet has no chat_result child.
	/// </summary>
	[Serializable]
	[XmlRoot("packet")]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DebuggerDisplay("Status = {Result.Status}")]
	public class PostResultXml
	{
		[ComVisible(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Serializable]
		[DebuggerDisplay("Status = {Status}")]
		public class ResultXml
		{
			/// <summary>
			/// If the attribute is missing, Thread keeps its "" default, and No and Status stay 0.
			/// </summary>
			[XmlAttribute("thread")]
			public string Thread = "";

			[XmlAttribute("no")]
			public int No;

			[XmlAttribute("status")]
			public int Status;

			/// <summary>
			/// Child elements of chat_result that have no mapped member are collected here instead
			/// of being dropped.
			/// </summary>
			[XmlAnyElement]
			public System.Xml.XmlElement[] Any;
		}

		[XmlElement("chat_result", typeof(PostResultXml.ResultXml), IsNullable = false)]
		public PostResultXml.ResultXml Result;

		[XmlAnyElement]
		public System.Xml.XmlElement[] Any;
	}
}

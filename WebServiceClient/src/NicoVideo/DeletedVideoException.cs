using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画に登録されている動画動画が削除済みであることを例外処理によって通知します。
	/// </summary>
	[Serializable, ComVisible(false)]
	public class DeletedVideoException : AsyncWebException
	{
		#region Fields
		/// <summary>
		/// Used by every constructor that takes no message, including the one that carries the
		/// deletion status.
		/// </summary>
		protected const string DefaultMessage = "動画ファイルは削除されました。";
		protected NicoDeletedStatus _deletedStatus;
		protected string _errorCode;
		protected string _description;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="DeletedVideoException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DeletedVideoException() : base(DefaultMessage) { }
		/// <summary>
		/// <see cref="DeletedVideoException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DeletedVideoException(NicoDeletedStatus deletedStatus, string errorCode, string description) : base(DefaultMessage)
		{
			// Only this constructor sets the status, error code and description; all other
			// constructors leave them at their defaults, null for the strings.
			this._deletedStatus = deletedStatus;
			this._errorCode = errorCode;
			this._description = description;
		}
		/// <summary>
		/// <see cref="DeletedVideoException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		public DeletedVideoException(string message) : base(message) { }
		/// <summary>
		/// <see cref="DeletedVideoException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public DeletedVideoException(Exception innerException) : base(DefaultMessage, innerException) { }
		/// <summary>
		/// <see cref="DeletedVideoException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public DeletedVideoException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// シリアル化したデータを使用して、<see cref="DeletedVideoException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="context">転送元または転送先に関する情報。</param>
		/// <param name="info">スローされる例外に関するデータを保持。</param>
		protected DeletedVideoException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion

		/// <summary>
		/// These values are not added to the serialization data, so they are lost when the
		/// exception is deserialized.
		/// </summary>
		public NicoDeletedStatus Deleted
		{ get { return this._deletedStatus; } }
		public string ErrorCode
		{ get { return this._errorCode; } }
		public string Description
		{ get { return this._description; } }
	}
}

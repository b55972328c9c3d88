using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画の匿名コメントを禁じる仕様を例外処理によって通知します。
	/// </summary>
	[Serializable, ComVisible(false)]
	public class AnonymousPostException : AsyncWebException
	{
		#region Fields
		/// <summary>
		/// Used when no message is given, including the constructor that takes only an inner
		/// exception.
		/// </summary>
		protected const string DefaultMessage = "コミュニティ動画に匿名でコメントを投稿することはできません。";
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="AnonymousPostException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public AnonymousPostException() : base(DefaultMessage) { }
		/// <summary>
		/// <see cref="AnonymousPostException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		public AnonymousPostException(string message) : base(message) { }
		/// <summary>
		/// <see cref="AnonymousPostException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public AnonymousPostException(Exception innerException) : base(DefaultMessage, innerException) { }
		/// <summary>
		/// <see cref="AnonymousPostException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public AnonymousPostException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// シリアル化したデータを使用して、<see cref="AnonymousPostException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="context">転送元または転送先に関する情報。</param>
		/// <param name="info">スローされる例外に関するデータを保持。</param>
		protected AnonymousPostException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion
	}
}

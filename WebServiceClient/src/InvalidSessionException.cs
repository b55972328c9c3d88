using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient
{
	/// <summary>
	/// HTTP ログインが利用できない状態であることを通知します。
	/// </summary>
	[Serializable, ComVisible(false)]
	public class InvalidSessionException : AsyncWebException
	{
		#region Fields
		/// <summary>
		/// Used when no message is given, including the constructor that takes only an inner
		/// exception.
		/// </summary>
		protected const string DefaultMessage = "ログインしていないかセッションが無効です。";
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="InvalidSessionException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public InvalidSessionException() : base(DefaultMessage) { }
		/// <summary>
		/// <see cref="InvalidSessionException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		public InvalidSessionException(string message) : base(message) { }
		/// <summary>
		/// <see cref="InvalidSessionException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public InvalidSessionException(Exception innerException) : base(DefaultMessage, innerException) { }
		/// <summary>
		/// <see cref="InvalidSessionException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public InvalidSessionException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// シリアル化したデータを使用して、<see cref="InvalidSessionException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="context">転送元または転送先に関する情報。</param>
		/// <param name="info">スローされる例外に関するデータを保持。</param>
		protected InvalidSessionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion
	}
}

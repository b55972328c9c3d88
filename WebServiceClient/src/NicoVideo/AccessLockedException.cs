using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// サーバーへの短時間の連続アクセスを例外処理によって通知します。
	/// </summary>
	[Serializable, ComVisible(false)]
	public class AccessLockedException : AsyncWebException
	{
		#region Fields
		/// <summary>
		/// Used when no message is given, including the constructor that takes only an inner
		/// exception.
		/// </summary>
		protected const string DefaultMessage = "短時間の連続アクセスによりリクエストを拒否されました。";
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="AccessLockedException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public AccessLockedException() : base(DefaultMessage) { }
		/// <summary>
		/// <see cref="AccessLockedException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		public AccessLockedException(string message) : base(message) { }
		/// <summary>
		/// <see cref="AccessLockedException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public AccessLockedException(Exception innerException) : base(DefaultMessage, innerException) { }
		/// <summary>
		/// <see cref="AccessLockedException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">例外の原因になった Vista エラーを説明するエラー メッセージ。</param>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public AccessLockedException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// シリアル化したデータを使用して、<see cref="AccessLockedException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="context">転送元または転送先に関する情報。</param>
		/// <param name="info">スローされる例外に関するデータを保持。</param>
		protected AccessLockedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion
	}
}

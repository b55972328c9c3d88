using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient
{
	/// <summary>
	/// リクエストが中止されたことを通知します。
	/// </summary>
	[Serializable, ComVisible(false)]
	public class AbortRequestException : AsyncWebException
	{
		#region Fields
		/// <summary>
		/// Used when no message is given, including the constructor that takes only an inner
		/// exception.
		/// </summary>
		protected const string DefaultMessage = "リクエストが中止されました。";
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="AbortRequestException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public AbortRequestException() : base(DefaultMessage) { }
		/// <summary>
		/// <see cref="AbortRequestException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="innerException">現在の例外を発生させた例外。</param>
		public AbortRequestException(Exception innerException) : base(DefaultMessage, innerException) { }
		/// <summary>
		/// シリアル化したデータを使用して、<see cref="AbortRequestException"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="context">転送元または転送先に関する情報。</param>
		/// <param name="info">スローされる例外に関するデータを保持。</param>
		protected AbortRequestException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion
	}
}

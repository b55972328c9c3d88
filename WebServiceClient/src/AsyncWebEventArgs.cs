using System;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// <see cref="AsyncWebClient"/> クラスによって配布されたイベント情報の基本クラスを扱います。
	/// このクラスは抽象クラスです。
	/// </summary>
	[ComVisible(false)]
	public abstract class AsyncWebEventArgs<TResponse, TContents> : EventArgs
		where TResponse : AsyncWebResponse
	{
		#region Fields
		protected TResponse _response;
		protected TContents _contents;
		#endregion

		#region Constructor
		protected AsyncWebEventArgs(TResponse response, TContents contents)
			: base()
		{
			this._response = response;
			this._contents = contents;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 応答情報を取得します。
		/// </summary>
		public TResponse Response
		{ get { return this._response; } }

		/// <summary>
		/// 入出力データを取得します。
		/// </summary>
		public TContents Contents
		{ get { return this._contents; } }
		#endregion
	}
}

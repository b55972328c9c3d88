/*
 * Groups the cookie container, proxy and credentials that HTTP requests share, and copies them
 * with Clone.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// HTTP プロトコルで使用するクッキー、プロキシ、資格情報を保持します。
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter)), ComVisible(false)]
	public class HttpSessionInfo
	{
		#region Fields
		protected WebCookieContainer _cookies;
		protected NetProxy _proxy;
		protected NetCredential _credentials;
		#endregion

		#region Constructor
		/// <summary>
		/// 空のクッキー コンテナーを持ち、既定のプロキシを使用する <see cref="HttpSessionInfo"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public HttpSessionInfo()
		{
			this._cookies = new WebCookieContainer();
		}
		#endregion

		#region Properties
		/// <summary>
		/// 要求で共有するクッキー コンテナーを取得します。
		/// </summary>
		public WebCookieContainer Cookies
		{ get { return this._cookies; } }

		/// <summary>
		/// 要求に使用するプロキシを取得または設定します。null の場合はシステムの既定のプロキシを使用します。
		/// </summary>
		public NetProxy Proxy
		{
			get { return this._proxy; }
			set { this._proxy = value; }
		}

		/// <summary>
		/// 要求に使用する資格情報を取得または設定します。
		/// </summary>
		public NetCredential Credentials
		{
			get { return this._credentials; }
			set { this._credentials = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// 設定を複製します。クッキー コンテナーは複製せず、同じものを共有します。
		/// </summary>
		public HttpSessionInfo Clone()
		{
			// The object initializer replaces the container made by the constructor, so the copy
			// and this instance add and read cookies in one container. The proxy and credentials
			// are shared by reference too, so changing the settings of either object affects both.
			return new HttpSessionInfo()
			{
				_cookies = this._cookies,
				_proxy = this._proxy,
				_credentials = this._credentials
			};
		}
		#endregion
	}
}

/*
 * Holds the proxy, credentials and passive-mode flag used for FTP requests, with passive mode on
 * by default. Clone builds a new instance from the three current field values. Assigning a
 * property on the clone therefore leaves the original's fields unchanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// FTP プロトコルで使用するプロキシ、資格情報、転送モードを保持します。
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter)), ComVisible(false)]
	public class FtpSessionInfo
	{
		#region Fields
		protected NetProxy _proxy;
		protected NetCredential _credentials;
		protected bool _usePassive;
		#endregion

		#region Constructor
		/// <summary>
		/// パッシブ モードを使用する <see cref="FtpSessionInfo"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public FtpSessionInfo()
		{
			this._usePassive = true;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 要求に使用するプロキシを取得または設定します。null の場合はシステムの既定のプロキシを使用します。
		/// </summary>
		public NetProxy Proxy
		{
			get { return this._proxy; }
			set { this._proxy = value; }
		}

		/// <summary>
		/// 要求に使用する資格情報を取得または設定します。null の場合は匿名でログインします。
		/// </summary>
		public NetCredential Credentials
		{
			get { return this._credentials; }
			set { this._credentials = value; }
		}

		/// <summary>
		/// パッシブ モードを使用するかどうかを取得または設定します。
		/// </summary>
		public bool UsePassive
		{
			get { return this._usePassive; }
			set { this._usePassive = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// 設定を複製します。
		/// </summary>
		public FtpSessionInfo Clone()
		{
			// The object initializer can set the protected fields directly because the code runs
			// inside the class.
			return new FtpSessionInfo()
			{
				_proxy = this._proxy,
				_credentials = this._credentials,
				_usePassive = this._usePassive
			};
		}
		#endregion
	}
}

/*
 * Groups one HTTP and one FTP session-settings object. Both are created on construction, and
 * callers can replace either through the properties. Clone copies both through their own Clone
 * methods, and Dispose drops the references.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Basic 認証でのユーザー名およびパスワードを保持する <see cref="SessionInfo"/> クラスの新しい
	/// インスタンスを初期化します。。
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter)), ComVisible(false)]
	public class SessionInfo : IDisposable
	{
		#region Fields
		protected HttpSessionInfo _httpSessionInfo;
		protected FtpSessionInfo _ftpSessionInfo;
		#endregion

		#region Constructor
		public SessionInfo() : base()
		{
			this._httpSessionInfo = new HttpSessionInfo();
			this._ftpSessionInfo = new FtpSessionInfo();
		}
		#endregion

		#region Methods
		/// <summary>
		/// オブジェクトが保持しているリソースを解放します。
		/// </summary>
		public virtual void Dispose()
		{
			// Dispose only nulls the two references. Afterwards Http and Ftp return null, and
			// Clone, which calls Clone on both, must not be used.
			this._httpSessionInfo = null;
			this._ftpSessionInfo = null;
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Properties
		/// <summary>
		/// HTTP プロトコルで使用する情報を取得または設定します。
		/// </summary>
		public HttpSessionInfo Http
		{
			get { return this._httpSessionInfo; }
			set { this._httpSessionInfo = value; }
		}

		/// <summary>
		/// FTP プロトコルで使用する情報を取得または設定します。
		/// </summary>
		public FtpSessionInfo Ftp
		{
			get { return this._ftpSessionInfo; }
			set { this._ftpSessionInfo = value; }
		}

		/// <summary>
		/// 現在のインスタンスが保持するすべての文字列情報を複製します。
		/// </summary>
		/// <returns>複製された <see cref="SessionInfo"/> クラスのインスタンス。</returns>
		public SessionInfo Clone()
		{
			// The parameterless constructor first creates fresh objects, which the initializer
			// then replaces with clones, so both current parts must be non-null here.
			return new SessionInfo()
			{
				_httpSessionInfo = this._httpSessionInfo.Clone(),
				_ftpSessionInfo = this._ftpSessionInfo.Clone()
			};
		}
		#endregion
	}
}

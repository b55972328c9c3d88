/*
 * Wraps a System.Net NetworkCredential so that COM callers can read and set the user name,
 * password and domain, and can get per-target credentials back as new wrappers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// 基本認証などで使用する資格情報を扱います。
	/// </summary>
	[DebuggerDisplay("UserName = {UserName}, Domain = {Domain}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(INetCredential))]
	public class NetCredential : INetCredential
	{
		#region Fields
		protected NetworkCredential _credential;
		#endregion

		#region Constructor
		public NetCredential()
		{
			this._credential = new NetworkCredential();
		}

		/// <summary>
		/// Keeps the given object rather than a copy, so setting UserName or Password through this
		/// wrapper changes that NetworkCredential for everything that holds it.
		/// </summary>
		internal NetCredential(NetworkCredential credential)
		{
			this._credential = credential;
		}
		#endregion

		#region Properties
		internal NetworkCredential InternalObject
		{ get { return this._credential; } }

		public string Domain
		{
			get { return this._credential.Domain; }
			set { this._credential.Domain = value; }
		}

		public string UserName
		{
			get { return this._credential.UserName; }
			set { this._credential.UserName = value; }
		}

		public string Password
		{
			get { return this._credential.Password; }
			set { this._credential.Password = value; }
		}
		#endregion

		#region Methods
		public NetCredential GetCredential(string url, string authType)
		{
			// The URL string is parsed with new Uri, which throws UriFormatException for a
			// relative or malformed address.
			return new NetCredential(this._credential.GetCredential(new Uri(url), authType));
		}

		public NetCredential GetCredential(string host, int port, string authenticationType)
		{
			// Each call returns a new wrapper around whatever the inner GetCredential returns.
			return new NetCredential(this._credential.GetCredential(host, port, authenticationType));
		}
		#endregion
	}
}

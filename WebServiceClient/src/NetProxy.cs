/*
 * Wraps a System.Net WebProxy behind string-based members for COM, converting addresses between
 * strings and Uri objects.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// HTTP プロキシの設定を扱います。アドレスが空の場合は、プロキシを経由せずに直接接続します。
	/// </summary>
	[DebuggerDisplay("Address = {Address}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(INetProxy))]
	public class NetProxy : INetProxy
	{
		#region Fields
		protected WebProxy _proxy;
		#endregion

		#region Constructor
		public NetProxy()
		{
			this._proxy = new WebProxy();
		}
		#endregion

		#region Properties
		internal WebProxy InternalObject
		{ get { return this._proxy; } }

		public string Address
		{
			get { return (this._proxy.Address != null) ? this._proxy.Address.AbsoluteUri : ""; }
			// An empty or null value clears the address; any other value must parse as an absolute
			// URI, or new Uri throws.
			set { this._proxy.Address = string.IsNullOrEmpty(value) ? null : new Uri(value); }
		}

		public string[] BypassList
		{
			get { return this._proxy.BypassList; }
			set { this._proxy.BypassList = value; }
		}

		public bool BypassProxyOnLocal
		{
			get { return this._proxy.BypassProxyOnLocal; }
			set { this._proxy.BypassProxyOnLocal = value; }
		}

		public NetCredential Credentials
		{
			get
			{
				// Only NetworkCredential values are wrapped; any other ICredentials kind, or none
				// at all, reads as null. Each read makes a new wrapper over the same object.
				NetworkCredential credential = this._proxy.Credentials as NetworkCredential;
				return (credential != null) ? new NetCredential(credential) : null;
			}
			set { this._proxy.Credentials = (value != null) ? value.InternalObject : null; }
		}

		public bool UseDefaultCredentials
		{
			get { return this._proxy.UseDefaultCredentials; }
			set { this._proxy.UseDefaultCredentials = value; }
		}
		#endregion

		#region Methods
		public string GetProxy(string destination)
		{
			// destination must be an absolute URI string.
			return this._proxy.GetProxy(new Uri(destination)).AbsoluteUri;
		}

		public bool IsBypassed(string host)
		{
			return this._proxy.IsBypassed(new Uri(host));
		}
		#endregion
	}
}

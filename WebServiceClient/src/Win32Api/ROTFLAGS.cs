using System;
using System.Runtime.InteropServices;

namespace System.Runtime.InteropServices.ComTypes
{
	///<summary>IRunningObjectTable.RegisterのgrfFlags用のパラメータ</summary>
	/// <remarks>
	/// The .NET Framework reference assemblies and Mono's library do not hold this type, so the
	/// member ROTHelper passes is declared here with its Windows value.
	/// </remarks>
	[Flags, ComVisible(false)]
	public enum ROTFLAGS
	{
		/// <summary>
		/// The table keeps a strong reference, holding the object alive until it is revoked.
		/// </summary>
		ROTFLAGS_REGISTRATIONKEEPSALIVE = 0x1
	}
}

#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IHeaderNameValue

	/// <summary>
	/// ヘッダーのコレクションのインターフェース。
	/// </summary>
	[
	Guid( "5DA5CC2C-132A-400d-8387-180CAFFAC6CC" )
	]
	public interface IHeaderNameValue
	{
		/// <summary>
		/// ヘッダーの名前を取得する。
		/// </summary>
		[DispId( 1 )]
		string Name{ get; }

		/// <summary>
		/// ヘッダーの値を取得する。
		/// </summary>
		[DispId( 2 )]
		string Value{ get; }
	}

	#endregion
}

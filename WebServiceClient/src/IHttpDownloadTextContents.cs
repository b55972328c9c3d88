#region Using Directives

using System;
using System.Runtime.InteropServices;

using WebServiceClient.Text;

#endregion

namespace WebServiceClient
{
	#region IHttpDownloadTextContents

	/// <summary>
	/// テキストのダウンロードの結果の内容のインターフェース。
	/// </summary>
	[
	Guid( "A596CACD-9EBC-4492-88D4-304584FE93F9" )
	]
	public interface IHttpDownloadTextContents
	{
		/// <summary>
		/// URL。
		/// </summary>
		[DispId( 1 )]
		string Url{ get; }

		/// <summary>
		/// リファラー。
		/// </summary>
		[DispId( 2 )]
		string Referer{ get; }

		/// <summary>
		/// パラメータ。
		/// </summary>
		[DispId( 3 )]
		string Param{ get; }

		/// <summary>
		/// 複数行のテキストを格納する。
		/// </summary>
		[DispId( 4 )]
		ReadOnlyMultiLineString MultiLine{ get; }

		/// <summary>
		/// テキストの内容。
		/// </summary>
		[DispId( 5 )]
		string Text{ get; }
	}

	#endregion
}

#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

#endregion

namespace WebServiceClient
{
	#region IFormatAnalyzer

	/// <summary>
	/// フォーマット解析のインターフェース。
	/// </summary>
	[
	ComVisible(false),
	TypeConverter( typeof( ExpandableObjectConverter ) )
	]
	public interface IFormatAnalyzer : ICloneable
	{
		/// <summary>
		/// フォーマット。
		/// </summary>
		string Format { get; }

		/// <summary>
		/// 拡張子。
		/// </summary>
		string Extension { get; }

		/// <summary>
		/// フォーマットの解析が完了しているかどうか。
		/// </summary>
		bool IsCompleted { get; }

		/// <summary>
		/// フォーマットの解析状態をリセットする。
		/// </summary>
		/// <param name="format">フォーマット。</param>
		/// <param name="extension">拡張子。</param>
		void Reset( string format, string extension );

		/// <summary>
		/// データを解析して、フォーマットの解析が完了しているかどうかを取得する。
		/// </summary>
		/// <param name="binary">データ。</param>
		/// <param name="dateSize">データの長さ。</param>
		/// <param name="positon">フォーマットの解析用に取得するデータの先頭位置。</param>
		bool Analysis( ref byte[] binary , int dateSize , long positon );
	}

	#endregion
}

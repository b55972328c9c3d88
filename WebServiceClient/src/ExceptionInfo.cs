/*
 * Wraps an exception, which may be null, so COM clients can read its details as plain properties.
 * Every property reads the wrapped exception each time it is called and returns null when there is
 * none. InnerException wraps the next exception in a new ExceptionInfo on each read, so a client
 * can walk the chain one level per call until it gets null.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// 例外の情報を COM に公開します。
	/// </summary>
	[ComDefaultInterface(typeof(IExceptionInfo)),
	ComVisible(true), ClassInterface(ClassInterfaceType.None),
	TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("Type = {Type}, Message = {Message}")]
	public class ExceptionInfo : IExceptionInfo
	{
		#region Fields
		/// <summary>
		/// Set once by the constructor and only read after that; it may be null.
		/// </summary>
		protected Exception _exception;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="ExceptionInfo"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="exception">情報を公開する例外。null の場合は各プロパティが null を返します。</param>
		public ExceptionInfo(Exception exception)
		{
			this._exception = exception;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 例外の型の完全名を取得します。
		/// </summary>
		public string Type
		{ get { return (this._exception != null) ? this._exception.GetType().FullName : null; } }

		/// <summary>
		/// ヘルプ ファイルへのリンクを取得します。
		/// </summary>
		public string HelpLink
		{ get { return (this._exception != null) ? this._exception.HelpLink : null; } }

		/// <summary>
		/// 内部例外の情報を取得します。内部例外がない場合は null。
		/// </summary>
		public ExceptionInfo InnerException
		{ get { return (this._exception != null && this._exception.InnerException != null) ? new ExceptionInfo(this._exception.InnerException) : null; } }

		/// <summary>
		/// 例外を説明するメッセージを取得します。
		/// </summary>
		public string Message
		{ get { return (this._exception != null) ? this._exception.Message : null; } }

		/// <summary>
		/// 例外の原因となったアプリケーションまたはオブジェクトの名前を取得します。
		/// </summary>
		public string Source
		{ get { return (this._exception != null) ? this._exception.Source : null; } }

		/// <summary>
		/// 例外が発生した時点のスタック トレースを取得します。
		/// </summary>
		public string StackTrace
		{ get { return (this._exception != null) ? this._exception.StackTrace : null; } }
		#endregion

		#region Methods
		/// <summary>
		/// Unlike the properties, this returns an empty string rather than null when no exception
		/// is wrapped, so callers that print it never get null.
		/// </summary>
		public override string ToString()
		{ return (this._exception != null) ? this._exception.ToString() : ""; }
		#endregion
	}
}

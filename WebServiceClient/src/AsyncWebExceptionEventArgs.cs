/*
 * Carries a task id and the exception raised for it to event handlers. .NET callers get the
 * exception directly, and callers using the COM default interface get it wrapped in a new
 * ExceptionInfo.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// <see cref="AsyncWebClient"/> クラスによってスローされた例外を扱います。
	/// </summary>
	[ClassInterface(ClassInterfaceType.None),
	TypeConverter(typeof(ExpandableObjectConverter)),
	ComDefaultInterface(typeof(IAsyncWebExceptionEventArgs)),
	ComVisible(true), DebuggerDisplay("TaskId = {TaskId}")]
	public class AsyncWebExceptionEventArgs : EventArgs, IAsyncWebExceptionEventArgs
	{
		#region Fields
		protected int _taskId;
		protected Exception _exception;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="AsyncWebExceptionEventArgs"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public AsyncWebExceptionEventArgs(int taskId, Exception exception) : base()
		{
			// Both values are stored as given with no null check, so Error returns null if null
			// was passed in.
			this._taskId = taskId;
			this._exception = exception;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 非同期処理の一意な識別子を保持する整数を取得します。
		/// </summary>
		public virtual int TaskId
		{ get { return this._taskId; } }

		/// <summary>
		/// 非同期処理、及び <see cref="AsyncWebClient"/> クラスによって配布されたイベント
		/// で発生した例外を保持する <see cref="System.Exception"/> クラスが派生した任意の
		/// クラスを取得します。
		/// </summary>
		public virtual Exception Error
		{ get { return this._exception; } }
		/// <summary>
		/// Explicit implementation reached through IAsyncWebExceptionEventArgs. Each read builds a
		/// new ExceptionInfo from the stored exception, so repeated reads return distinct objects.
		/// </summary>
		ExceptionInfo IAsyncWebExceptionEventArgs.Error
		{ get { return new ExceptionInfo(this._exception); } }
		#endregion
	}
}

#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

#endregion

namespace WebServiceClient
{
	#region IWebClient

	/// <summary>
	/// Web 要求の送信のインターフェース。
	/// </summary>
	[
	ComVisible(false)
	]
	public interface IWebClient : IDisposable
	{
		/// <summary>
		/// 呼び出しの実行時に例外が発生した場合に発生するイベント。
		/// </summary>
		event WebClientBase.AsyncWebExceptionDelegate TaskException;

		/// <summary>
		/// イベントを呼び出しているコントロールを取得、設定する。
		/// </summary>
		ISynchronizeInvoke Invoker{ get; set; }

		/// <summary>
		/// フォーマットの解析を行うかどうかを取得、設定する。
		/// </summary>
		IFormatAnalyzer FormatAnalyzer{ get; set; }

		/// <summary>
		/// 同時に実行する最大数を取得、設定する。
		/// </summary>
		int MaxExecution{ get; set; }

		/// <summary>
		/// 要求数を取得する。
		/// </summary>
		int Requests{ get; }

		/// <summary>
		/// Web クライアントのタスク管理上の要求間隔 ( ミリ秒 ) を取得、設定する。
		/// </summary>
		int Interval{ get; set; }

		/// <summary>
		/// タスクを実行する最大数を取得する (定数)。
		/// </summary>
		int MaxExecutionLimit{ get; }

		/// <summary>
		/// 要求の最大数を取得する (定数)。
		/// </summary>
		int DefaultMaxRequest{ get; }

		/// <summary>
		/// タスクごとに与える要求の最大数を取得する (定数)。
		/// </summary>
		int DefaultMaxTypeRequest{ get; }

		/// <summary>
		/// タスクの待ち時間の初期値を取得する (定数)。
		/// </summary>
		int DefaultTaskWaitTime{ get; }

		/// <summary>
		/// 不正な要求の値を取得する (定数)。
		/// </summary>
		int DefaultRequestWaitTime{ get; }

		/// <summary>
		/// タスクの要求の間隔( ミリ秒 ) を取得する (定数)。
		/// </summary>
		int DefaultInterval{ get; }

		/// <summary>
		/// 指定したタスクをキャンセルする。
		/// </summary>
		/// <param name="taskId">タスク ID。</param>
		/// <returns>指定したタスクをキャンセルしたかどうか。</returns>
		bool Cancel( int taskId );

		/// <summary>
		/// 指定した種別タスクのキャンセル要求を発行する。
		/// </summary>
		/// <param name="typeId">種別 ID。</param>
		/// <returns>指定した種別タスクのキャンセル要求を発行したかどうか。</returns>
		bool CancelType( int typeId );

		/// <summary>
		/// 非同期処理のキャンセル要求を発行する。
		/// </summary>
		void CancelAll();

		/// <summary>
		/// すべてのタスクの待ち時間を設定する。
		/// </summary>
		/// <param name="waitTime">
		/// タスクの待ち時間がある場合はその待ち時間 ( ms )。
		/// タスクの待ち時間が指定されない場合は -1( System.Threading.Timeout.Infinite )。
		/// </param>
		void SetTaskWaitTimeAll( int waitTime );

		/// <summary>
		/// すべての要求の待ち時間を設定する。
		/// </summary>
		/// <param name="waitTime">
		/// 要求の待ち時間がある場合はその待ち時間 ( ms )。
		/// </param>
		void SetRequestWaitTimeAll( int waitTime );
	}

	#endregion
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using WebServiceClient.Collections;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画のコメント一覧を扱います。
	/// </summary>
	[ComDefaultInterface(typeof(INicoCommentEntries)),
	ComVisible(true), ClassInterface(ClassInterfaceType.None), 
	TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("Count = {Count}")]
	public class NicoCommentEntries : OrderedDictionary<int, NicoCommentEntry>, INicoCommentEntries
	{
		#region Fields
		/// <summary>
		/// コメントの最大通し番号を保持します。
		/// </summary>
		protected int _maxNo;
		/// <summary>
		/// コメントの最小通し番号を保持します。
		/// </summary>
		protected int _minNo;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="NicoCommentEntries"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public NicoCommentEntries() : base()
		{
			// Starts at 0 so the first Add always raises it; MaxNo therefore reads 0 while the
			// collection is empty.
			this._maxNo = 0;
			// Int32.MaxValue marks "no entry yet" so the first Add always lowers it; MinNo maps
			// this sentinel back to 0.
			this._minNo = Int32.MaxValue;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 指定した通し番号の <see cref="NicoCommentEntry"/> インスタンスを取得します。
		/// </summary>
		/// <param name="no">コメントの通し番号を表す整数。</param>
		public NicoCommentEntry this[int no]
		{ get { return this.GetValueOfKey(no); } }

		/// <summary>
		/// コメント通し番号の最小を表す整数を取得します。
		/// </summary>
		public int MinNo
		{ get { return (this._minNo != Int32.MaxValue) ? this._minNo : 0; } }

		/// <summary>
		/// コメント通し番号の最大を表す整数を取得します。
		/// </summary>
		public int MaxNo
		{ get { return this._maxNo; } }

		/// <summary>
		/// 先頭の <see cref="NicoCommentEntry"/> インスタンスを取得します。
		/// </summary>
		public NicoCommentEntry FirstComment
		{ get { return this.GetValueOfKey(this._minNo); } }

		/// <summary>
		/// 末尾の <see cref="NicoCommentEntry"/> インスタンスを取得します。
		/// </summary>
		public NicoCommentEntry LastComment
		{ get { return this.GetValueOfKey(this._maxNo); } }
		#endregion

		#region Methods
		/// <summary>
		/// 指定したキーと値をコレクションに挿入します。
		/// </summary>
		/// <param name="no">追加するコメントの通し番号を表す整数。</param>
		/// <param name="value">追加する <see cref="NicoCommentEntry"/> 構造体。</param>
		/// <returns>値が追加されたインデックスを表す整数。追加しなかった場合は -1。</returns>
		public override int Add(int no, NicoCommentEntry value)
		{
			// A duplicate number is ignored and returns -1, leaving the first entry and the
			// min/max bounds unchanged.
			if (!base.ContainsKey(no))
			{
				// Bounds are widened only on a real insert, so after adding 5, 2 and 9 MinNo is 2
				// and MaxNo is 9 regardless of order.
				this._maxNo = Math.Max(this._maxNo, no);
				this._minNo = Math.Min(this._minNo, no);
				return base.Add(no, value);
			}
			return -1;
		}

		/// <summary>
		/// Matches the DebuggerDisplay text so the debugger and logs show the same summary.
		/// </summary>
		public override string ToString()
		{ return String.Format("Count = {0}", base.Count); }
		#endregion
	}
}

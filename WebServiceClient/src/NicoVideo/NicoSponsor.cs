/*
 * Holds one sponsor record: name, point value, catchphrase, count and timestamp. The constructor
 * sets them all and no member changes them afterward, so instances are read-only to callers.
 * Sorting compares names.
 */
using System;
using System.Runtime.InteropServices;

using System.ComponentModel;
using System.Diagnostics;

namespace WebServiceClient.NicoVideo
{
	#region NicoSponsorクラス

	[ComDefaultInterface(typeof(INicoSponsor))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("VideoId = {VideoId}, Name = {Name}, Point = {Point}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class NicoSponsor : INicoSponsor, IComparable<NicoSponsor>
	{
		//--------------------------------------------------
		#region フィールド

		protected String _name;
		protected Int32 _point;
		protected String _catchphrase;
		protected Int32 _count;
		protected DateTime _timestamp;

		#endregion

		//--------------------------------------------------
		#region コンストラクタ

		public NicoSponsor(String name, Int32 point, String catchphrase, Int32 count, DateTime timestamp)
		{
			this._name = name;
			this._point = point;
			this._catchphrase = catchphrase;
			this._count = count;
			this._timestamp = timestamp;
		}

		#endregion

		//--------------------------------------------------
		#region プロパティ

		public String Name
		{
			get
			{
				return this._name;
			}
		}

		public Int32 Point
		{
			get
			{
				return this._point;
			}
		}

		public String Catchphrase
		{
			get
			{
				return this._catchphrase;
			}
		}
		public Int32 Count
		{
			get
			{
				return this._count;
			}
		}

		public DateTime Timestamp
		{
			get
			{
				return this._timestamp;
			}
		}

		#endregion
		//--------------------------------------------------
		#region インターフェース

		Int32 IComparable<NicoSponsor>.CompareTo(NicoSponsor sponsor)
		{
			// Uses String.CompareTo, which is culture-sensitive. A null name on this instance, or
			// a null argument, throws NullReferenceException instead of sorting first.
			return this._name.CompareTo(sponsor._name);
		}

		#endregion
	}
	#endregion
}

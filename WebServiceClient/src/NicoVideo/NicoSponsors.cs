/*
 * A read-only, indexable and enumerable list of NicoSponsor objects. Only code in this assembly
 * can add to it, through the internal Add. Callers can index it, count it and enumerate it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.ComponentModel;
using System.Diagnostics;

namespace WebServiceClient.NicoVideo
{
	#region NicoSponsorsクラス

	[ComDefaultInterface(typeof(INicoSponsors))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("Count = {Count}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class NicoSponsors : INicoSponsors, IEnumerable<NicoSponsor>
	{
		//--------------------------------------------------
		#region フィールド

		protected List<NicoSponsor> _sponsors;

		#endregion
		//--------------------------------------------------
		#region コンストラクタ

		public NicoSponsors()
		{
			// The list exists from construction, so Add and enumeration never meet a null list.
			_sponsors = new List<NicoSponsor>();
		}

		#endregion

		//--------------------------------------------------
		#region インデクサ

		public NicoSponsor this[Int32 index]
		{
			get
			{
				// An index outside 0..Count-1 throws ArgumentOutOfRangeException from List.
				return this._sponsors[index];
			}
		}

		#endregion

		//--------------------------------------------------
		#region プロパティ

		public Int32 Count
		{
			get
			{
				// Returns 0 if a derived type has cleared the list, instead of throwing.
				return (this._sponsors != null ? this._sponsors.Count : 0);
			}
		}

		#endregion
		//--------------------------------------------------
		#region パブリックメソッド

		internal void Add(NicoSponsor sponsor)
		{
			// No duplicate or null check is made; entries keep insertion order.
			this._sponsors.Add(sponsor);
		}

		#endregion
		//--------------------------------------------------
		#region インターフェース

		IEnumerator<NicoSponsor> IEnumerable<NicoSponsor>.GetEnumerator()
		{
			// Both enumerators read the live list, so an Add during enumeration makes List throw
			// InvalidOperationException.
			return this._sponsors.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._sponsors.GetEnumerator();
		}

		#endregion
	}
	#endregion
}

/*
 * Holds one advertisement record for a video as four values fixed at construction: a video ID, a
 * point count, a catchphrase and a level, each read back unchanged through a getter.
 */
using System;
using System.Runtime.InteropServices;

using System.ComponentModel;
using System.Diagnostics;

namespace WebServiceClient.NicoVideo
{
	#region NicoAdvertisementクラス

	/// <summary>
	/// ClassInterfaceType.None means COM sees no generated class interface, so COM callers reach
	/// these values only through INicoAdvertisement.
	/// </summary>
	[ComDefaultInterface(typeof(INicoAdvertisement))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("VideoId = {VideoId}, Point = {Point}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class NicoAdvertisement : INicoAdvertisement
	{
		//--------------------------------------------------
		#region フィールド

		protected String _videoId;
		/// <summary>
		/// The fields are protected and not readonly, so a derived class can change them after
		/// construction even though the properties have no setters.
		/// </summary>
		protected Int32 _point;
		protected String _catchphrase;
		protected Int32 _level;

		#endregion

		//--------------------------------------------------
		#region コンストラクタ

		public NicoAdvertisement(String videoId, Int32 point, String catchphrase, Int32 level)
		{
			this._videoId = videoId;
			this._point = point;
			this._catchphrase = catchphrase;
			this._level = level;
		}

		#endregion

		//--------------------------------------------------
		#region プロパティ

		public String VideoId
		{
			get
			{
				return this._videoId;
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

		public Int32 Level
		{
			get
			{
				return this._level;
			}
		}

		#endregion
	}
	#endregion
}

/*
 * Holds the result of an advertisement query: the raw reply text, the video ids and referer it
 * concerned, and the parsed advertisement list. The completion event data pairs that result with
 * its response. Every field starts as an empty string, empty array or empty collection, so readers
 * never see null before values arrive. The properties only read the protected fields, so only
 * derived types can assign them.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	#region GetAdvertisementContentsクラス

	[ComDefaultInterface(typeof(IGetAdvertisementContents))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("Count = {Advertisements.Count}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GetAdvertisementContents : IGetAdvertisementContents
	{
		//--------------------------------------------------
		#region フィールド

		protected String _rawData;
		protected String[] _videoIds;
		protected String _referer;
		protected NicoAdvertisements _advertisements;

		#endregion

		//--------------------------------------------------
		#region コンストラクタ

		public GetAdvertisementContents()
		{
			// Empty defaults keep RawData, VideoIds and Referer non-null, and keep the
			// DebuggerDisplay Count on Advertisements safe to evaluate.
			this._rawData = System.String.Empty;
			this._videoIds = new String[0];
			this._referer = System.String.Empty;
			this._advertisements = new NicoAdvertisements();
		}

		#endregion

		//--------------------------------------------------
		#region プロパティ

		public String RawData
		{
			get
			{
				return this._rawData;
			}
		}

		public String[] VideoIds
		{
			get
			{
				return this._videoIds;
			}
		}

		public String Referer
		{
			get
			{
				return this._referer;
			}
		}

		public NicoAdvertisements Advertisements
		{
			get
			{
				return this._advertisements;
			}
		}

		#endregion
	}
	#endregion

	#region GetAdvertisementCompletedEventArgsクラス

	/// <summary>
	/// Passes the typed response and these contents unchanged to the shared event-args base, so
	/// completion handlers get both through one argument.
	/// </summary>
	[ComDefaultInterface(typeof(IGetAdvertisementCompletedEventArgs))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class GetAdvertisementCompletedEventArgs : AsyncHttpEventArgs<GetAdvertisementResponse, GetAdvertisementContents>, IGetAdvertisementCompletedEventArgs
	{
		//--------------------------------------------------
		#region コンストラクタ

		public GetAdvertisementCompletedEventArgs(GetAdvertisementResponse response, GetAdvertisementContents contents)
			: base(response, contents)
		{

		}

		#endregion
	}
	#endregion
}

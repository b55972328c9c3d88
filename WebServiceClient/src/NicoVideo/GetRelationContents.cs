using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// Related videos of one video as one page of the reply lists them; Sort, Order and Page echo
	/// the query, Total counts every related video.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IGetRelationContents))]
	[DebuggerDisplay("VideoId = {VideoId}, Total = {Total}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GetRelationContents : IGetRelationContents
	{
		/// <summary>
		/// Strings start empty and the collection exists, so nothing reads null before a reply is
		/// parsed.
		/// </summary>
		public GetRelationContents()
		{
			this._rawData = "";
			this._videoId = "";
			this._threadId = "";
			this._relations = new NicoRelations();
		}

		public string RawData
		{
			get
			{
				return this._rawData;
			}
		}

		public string VideoId
		{
			get
			{
				return this._videoId;
			}
		}

		public string ThreadId
		{
			get
			{
				return this._threadId;
			}
		}

		public int Total
		{
			get
			{
				return this._total;
			}
		}

		public NicoRelationSort Sort
		{
			get
			{
				return this._sort;
			}
		}

		public NicoRelationOrder Order
		{
			get
			{
				return this._order;
			}
		}

		public int Page
		{
			get
			{
				return this._page;
			}
		}

		public NicoRelations Relations
		{
			get
			{
				return this._relations;
			}
		}

		protected string _rawData;

		protected string _videoId;

		protected string _threadId;

		protected int _total;

		protected NicoRelationSort _sort;

		protected NicoRelationOrder _order;

		protected int _page;

		protected NicoRelations _relations;
	}
}

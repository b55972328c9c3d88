using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
#if COM_EXPOSE
using System.Runtime.InteropServices.ComTypes;
#endif

namespace WebServiceClient.NicoVideo
{
	[DebuggerDisplay("VideoId = {VideoId}, ErrorCode = {ErrorCode}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IAllVideoInfoContents))]
	[ClassInterface(ClassInterfaceType.None)]
	public class AllVideoInfoContents : NicoFileInfo, IAllVideoInfoContents
	{
		protected NicoRequestFlags _step;
		protected string _errorCode;
		protected string _errorDescription;
		protected bool _loggedIn;
		protected string _userId;
		protected string _nickname;
		protected LocaleCode _localeCode;
		protected string _NgRv;
		protected string _hms;
		protected string _hmsp;
		protected string _hmst;
		protected string _hmstk;
		public AllVideoInfoContents()
		{
			_errorCode = "";
			_errorDescription = "";
			_userId = "";
			_nickname = "";
			_NgRv = "";
			_hms = "";
			_hmsp = "";
			_hmst = "";
			_hmstk = "";
		}
		public NicoRequestFlags Step {
			get { return _step; }
		}
		public string ErrorCode {
			get { return _errorCode; }
		}
		public string ErrorDescription {
			get { return _errorDescription; }
		}
		public bool LoggedIn {
			get { return _loggedIn; }
		}
		public string UserId {
			get { return _userId; }
		}
		public string Nickname {
			get { return _nickname; }
		}
		public LocaleCode LocaleCode {
			get { return _localeCode; }
		}
		int IAllVideoInfoContents.Length {
			get { return (int)_length.TotalSeconds; }
		}
		public string NgRv {
			get { return _NgRv; }
		}
		public string hms {
			get { return _hms; }
		}
		public string hmsp {
			get { return _hmsp; }
		}
		public string hmst {
			get { return _hmst; }
		}
		public string hmstk {
			get { return _hmstk; }
		}
	}
}

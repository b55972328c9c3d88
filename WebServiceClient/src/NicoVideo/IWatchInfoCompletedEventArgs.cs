using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	[Guid("D44E611A-3918-4A63-8A6E-68083CDC72C2")]
	public interface IWatchInfoCompletedEventArgs
	{
		[DispId(1)] WatchInfoResponse Response { get; }
		[DispId(2)] WatchInfoContents Contents { get; }
		[DispId(3)] bool LoggedIn { get; }
	}
}

/*
 * Describes, as read-only properties, the parsed contents of a video watch page for both COM and
 * .NET callers. The Guid fixes the interface identity, and each DispId gives late-bound callers a
 * fixed dispatch number. The deletion state is typed as NicoDeletedStatus and the tag list as
 * NicoTags.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	[Guid("6A5B29F6-102F-417a-9961-A95B793C3AC3")]
	public interface IWatchInfoContents
	{
		[DispId(1)]     DateTime AccessTime { get; }
		[DispId(2)]     NicoDeletedStatus Deleted { get; }
		[DispId(3)]     string VideoId { get; }
		[DispId(4)]     string ThreadId { get; }
		[DispId(5)]     string NicowariId { get; }
		[DispId(6)]     string CommunityId { get; }
		[DispId(7)]     string CommunityGlobalId { get; }
		[DispId(8)]     string Title { get; }
		[DispId(9)]     string Description { get; }
		[DispId(10)]    string Type { get; }
		[DispId(11)]    int Length { get; }
		[DispId(12)]    DateTime FirstRetrieve { get; }
		[DispId(13)]    string Category { get; }
		[DispId(14)]    bool IsOwnerThread { get; }
		[DispId(15)]    bool IsMymemory { get; }
		[DispId(16)]    bool IsMonetized { get; }
		[DispId(17)]    bool IsMessenger { get; }
		[DispId(18)]    bool IsR18 { get; }
		[DispId(19)]    bool IsCommunityVideo { get; }
		[DispId(20)]    bool IsCommunityThread { get; }
		[DispId(21)]    bool IsCommunityMember { get; }
		[DispId(22)]    bool ThreadPublic { get; }
		[DispId(23)]    bool IsChannel { get; }
		[DispId(24)]    bool IsRelatedVideo { get; }
		[DispId(25)]    string ThumbnailUrl { get; }
		[DispId(26)]    int ViewCount { get; }
		[DispId(27)]    int MylistCount { get; }
		/// <summary>
		/// Dispatch ids run from 1 to 28 with no gaps. A new property should take 29 onward,
		/// because a late-bound caller that cached an id would otherwise reach a different member.
		/// </summary>
		[DispId(28)]    NicoTags Tags { get; }
	}
}

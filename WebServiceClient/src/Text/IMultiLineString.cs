/*
 * Defines the editable multi-line text interface for COM and .NET callers: line-indexed access,
 * editing by character offset, and lookups between characters and lines. Each editing method
 * returns a MultiLineString, so a caller can make its next call on the result.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.Text
{
	[Guid("188BA738-B727-476b-A1E1-977C08F0E5D0")]
	public interface IMultiLineString
	{
		[DispId(1)] string this[int line] { get; set; }
		[DispId(2)] int Length { get; set; }
		[DispId(3)] int Lines { get; }

		[DispId(4)] MultiLineString Append(string value);
		[DispId(5)] MultiLineString AppendLine(string value);
		[DispId(6)] MultiLineString Insert(int index, string value, int count);
		[DispId(7)] MultiLineString Remove(int startIndex, int length);
		[DispId(8)] MultiLineString RemoveLine(int startIndex, int lines);
		[DispId(9)] MultiLineString Replace(string oldValue, string newValue, int startIndex, int length);

		[DispId(10)] char GetChar(int index);
		[DispId(11)] string ToString(int startIndex, int length);

		[DispId(12)] int GetLineLength(int lineIndex);
		[DispId(13)] int GetLineIndex(int lineIndex);
		[DispId(14)] int FindLineIndex(int index);
	}
}

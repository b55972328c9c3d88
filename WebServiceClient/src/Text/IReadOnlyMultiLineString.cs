/*
 * Defines a read-only view of multi-line text for COM and .NET callers, and adds CopyTo into a
 * caller's char array. Its dispatch ids are numbered separately, so GetChar is 4 here but 10 in
 * IMultiLineString.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.Text
{
	[Guid("9A8B8069-DA42-41b4-8499-CCF3A5292801")]
	public interface IReadOnlyMultiLineString
	{
		[DispId(1)] string this[int lineIndex] { get; }
		[DispId(2)] int Length { get; }
		[DispId(3)] int Lines { get; }

		[DispId(4)] char GetChar(int index);

		[DispId(5)] void CopyTo(int sourceIndex, char[] destination, int destinationIndex, int length);
		[DispId(6)] string ToString(int startIndex, int length);

		[DispId(7)] int GetLineLength(int lineIndex);
		[DispId(8)] int GetLineIndex(int lineIndex);
		[DispId(9)] int FindLineIndex(int index);
	}
}

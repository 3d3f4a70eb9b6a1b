/*
 * Public contract that exposes a single double value through getCharLevelMaxEdge.
 */
namespace GarbeLia.Core.Ebook.Engine.PDF
{
	public interface IPDFCharLevelInfo
	{
		double getCharLevelMaxEdge();
	}
}

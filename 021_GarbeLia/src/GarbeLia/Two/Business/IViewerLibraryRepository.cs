/*
 * Extends IActionRunner with a lookup from key to library id and per-book program detail.
 */
namespace GarbeLia.Two.Business
{
	public interface IViewerLibraryRepository : IActionRunner
	{
		int FindLibraryId(string key);

		Info.GarbeLia.Database.LibraryProgramDetailWrapper GetLibraryProgramDetail(int bookId);
	}
}

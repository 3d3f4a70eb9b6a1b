/*
 * Looks up library entries. It checks whether items exist and fetches the purchase device type,
 * the program detail and the book wrappers, with UI dispatch inherited.
 */
namespace GarbeLia.Two.Business
{
    public interface IViewerLibraryRepository : IUiDispatcher
    {
        /// <summary>
        /// This lookup takes the book id as a string, while the other lookups take it as an int.
        /// </summary>
        int FindLibraryId(string bookId);

        bool HasLibraryItem(int libraryId, int itemType, string bookId, int index);

        int GetPurchaseDeviceType(int bookId);

        Info.GarbeLia.Database.LibraryProgramDetailWrapper GetLibraryProgramDetail(int bookId);

        Info.GarbeLia.Database.BookWrapper GetBookInformation(int bookId);
    }
}

namespace GarbeLia.Core.Ebook.Book
{
    /// <summary>
    /// An author entry in BookDetail.Authors; nothing reads its members, so it has none.
    /// </summary>
    public class Author
    {
    }
}

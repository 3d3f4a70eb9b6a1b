/*
 * Name, Kana and Category strings for one author, all settable and unchecked.
 */
namespace GarbeLia.Core.Ebook.Book
{
    public class Author
    {
        public string Name { get; set; }

        public string Kana { get; set; }

        public string Category { get; set; }
    }
}

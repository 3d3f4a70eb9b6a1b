/*
 * Name and Kana strings for a genre, both settable and unchecked.
 */
namespace GarbeLia.Core.Ebook.Book
{
    public class Genre
    {
        public string Name { get; set; }

        public string Kana { get; set; }
    }
}

/*
 * Name and Kana strings for a publisher, both settable and unchecked.
 */
namespace GarbeLia.Core.Ebook.Book
{
    public class Publisher
    {
        public string Name { get; set; }

        public string Kana { get; set; }
    }
}

public sealed partial class BookRatingViewModel
{
    /// <summary>
    /// The rating goes to the book guide of the viewer that shows the book.
    /// </summary>
    private void SendRating(int bookId, int rating)
    {
        new ViewerBookguideClient().SetCurrentBookRate(bookId, rating);
    }
}

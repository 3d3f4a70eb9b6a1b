/// <summary>
/// A plain mutable holder for one book's title, author, publisher and ISBN, plus an enabled flag,
/// exposed through get and set method pairs rather than properties.
/// </summary>
internal sealed class BookMetadata
{
    private string title;

    private string author;

    private string publisher;

    private string isbn;

    /// <summary>
    /// Starts true, so a new entry counts as enabled until SetEnabled(false) is called.
    /// </summary>
    private bool enabled = true;

    public BookMetadata()
    {
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetAuthor()
    {
        return author;
    }

    public void SetAuthor(string value)
    {
        author = value;
    }

    public string GetPublisher()
    {
        return publisher;
    }

    public void SetPublisher(string value)
    {
        publisher = value;
    }

    public string GetIsbn()
    {
        return isbn;
    }

    public void SetIsbn(string value)
    {
        isbn = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }
}

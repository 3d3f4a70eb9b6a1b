/*
 * Holds a title string, set once by the constructor and readable only through Title.
 */
#region copy from Service.Dto.GroupingInfo

public sealed class BookTitle
{
    string title;

    public BookTitle(string title)
    {
        SetTitle(title);
    }
    public string Title
    {
        get { return title; }
    }

    void SetTitle(string title)
    {
        this.title = title;
    }
}

#endregion

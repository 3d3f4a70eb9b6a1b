/// <summary>
/// Text with a start and a length, fixed at construction. The constructor replaces the empty-string
/// default, so a null argument stays null.
/// </summary>
public sealed class TextSpan
{
    private int start;
    private int length;
    private string text = string.Empty;

    public TextSpan(string text, int start, int length)
    {
        this.text = text;
        this.start = start;
        this.length = length;
    }

    public string GetText()
    {
        return text;
    }

    public int GetStart()
    {
        return start;
    }

    public int GetLength()
    {
        return length;
    }
}

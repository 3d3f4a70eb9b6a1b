/// <summary>
/// Holds the path used when no format-specific source matches; SetValue ignores its argument, so
/// the path stays as constructed.
/// </summary>
internal sealed class FallbackContentSource : IStringHolder
{
    private string path;

    public FallbackContentSource(string path)
    {
        SetPath(path);
    }

    public string GetValue()
    {
        return path;
    }

    private void SetPath(string value)
    {
        path = value;
    }

    public void SetValue(string value)
    {
    }
}

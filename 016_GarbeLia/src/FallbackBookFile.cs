/// <summary>
/// Holds one path and returns it unchanged; unlike the other book-file holders, its path-taking
/// AccessStoredValue overload does nothing.
/// </summary>
internal sealed class FallbackBookFile : IValueHolder
{
    private string filePath;

    public FallbackBookFile(string path)
    {
        this.SetFilePath(path);
    }

    public string AccessStoredValue()
    {
        return this.filePath;
    }

    private void SetFilePath(string path)
    {
        this.filePath = path;
        return;
    }

    public void AccessStoredValue(string path)
    {
    }
}

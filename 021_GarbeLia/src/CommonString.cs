/// <summary>
/// Names shared by the user repository: its folder under the application data and the entropy
/// its key file is protected with.
/// </summary>
internal static class CommonString
{
    public const string BOOKSHELF_DIR = "Bookshelf";

    public const string KEY_ENTROPY = "YOUR-ENTROPY";
}

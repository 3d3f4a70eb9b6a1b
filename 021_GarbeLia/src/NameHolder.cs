/// <summary>
/// Mutable holder for a single name string.
/// </summary>
public sealed class NameHolder
{
    private string name;

    public NameHolder(string name)
    {
        Name = name;
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }
}

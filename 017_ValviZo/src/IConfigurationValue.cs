/// <summary>
/// Holds a string value that GetValue reads and SetValue replaces.
/// </summary>
internal interface IConfigurationValue
{
    string GetValue();

    void SetValue(string value);
}

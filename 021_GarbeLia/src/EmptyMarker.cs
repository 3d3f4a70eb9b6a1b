/// <summary>
/// A marker type with no state or members.
/// </summary>
internal sealed class EmptyMarker
{
    public EmptyMarker()
    {
    }
}

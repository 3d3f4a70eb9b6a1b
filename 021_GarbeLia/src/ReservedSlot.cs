/// <summary>
/// An empty sealed class with only a parameterless constructor, no state and no behavior.
/// </summary>
public sealed class ReservedSlot
{
    public ReservedSlot()
    {
    }
}

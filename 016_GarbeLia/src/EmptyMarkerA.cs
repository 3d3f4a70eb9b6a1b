/// <summary>
/// Declares an empty sealed class with no members or behavior.
/// </summary>
public sealed class EmptyMarkerA
{
}

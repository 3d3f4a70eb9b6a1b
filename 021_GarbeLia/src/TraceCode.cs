/// <summary>
/// Event ids of the viewer's log lines.
/// </summary>
internal static class TraceCode
{
    public const int Carrel = 0;
}

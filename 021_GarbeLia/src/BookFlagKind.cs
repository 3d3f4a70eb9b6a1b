/// <summary>
/// Which book flag IBookDataMapper.ApplyFlag sets; no caller names a kind.
/// </summary>
public enum BookFlagKind
{
}

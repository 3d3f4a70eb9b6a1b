/*
 * Carries a shelf offered for dropping and an accept flag that handlers set; the flag starts
 * false, so once this is raised the shelf is refused unless a handler accepts it.
 */
using System;
using GarbeLia.Two.Model;

/// <summary>
/// 書架放下前檢查參數
/// </summary>
public sealed class ShelfDropEventArgs : EventArgs
{
    /// <summary>
    /// 是否接受
    /// </summary>
    private bool accepted;
    /// <summary>
    /// 放下的書架
    /// </summary>
    private OneShelfInfo shelf;

    public ShelfDropEventArgs()
    {
    }

    public bool IsAccepted()
    {
        return accepted;
    }

    public void SetAccepted(bool value)
    {
        accepted = value;
    }

    public OneShelfInfo GetShelf()
    {
        return shelf;
    }

    public void SetShelf(OneShelfInfo value)
    {
        shelf = value;
    }
}

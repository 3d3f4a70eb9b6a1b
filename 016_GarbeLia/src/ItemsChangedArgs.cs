/*
 * Event data raised by ImageCache, carrying either the keys affected by an add or a request to
 * clear everything. The bool constructor supplies an empty key sequence, so GetItems is non-null
 * on that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemsChangedArgs : EventArgs
{
    private IEnumerable<string> items;
    private bool clearRequested;

    public ItemsChangedArgs(IEnumerable<string> items)
    {
        SetItems(items);
        SetClearRequested(false);
    }

    public ItemsChangedArgs(bool clearRequested)
    {
        SetItems(Enumerable.Empty<string>());
        SetClearRequested(clearRequested);
    }

    public IEnumerable<string> GetItems()
    {
        return items;
    }

    public void SetItems(IEnumerable<string> value)
    {
        items = value;
    }

    public bool IsClearRequested()
    {
        return clearRequested;
    }

    public void SetClearRequested(bool value)
    {
        clearRequested = value;
    }
}

/*
 * Adapts a delegate to the WPF IWeakEventListener interface. Events reach the delegate only from
 * StoreWeakEventManager, and its result reports whether the event was handled.
 */
using System;
using System.Windows;

internal sealed class WeakEventHandler : IWeakEventListener
{
    private Func<object, EventArgs, bool> handler;

    public WeakEventHandler(Func<object, EventArgs, bool> handler)
    {
        this.handler = handler;
    }

    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
        return managerType == typeof(StoreWeakEventManager) && handler(sender, e);
    }
}

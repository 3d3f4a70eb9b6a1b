/*
 * Delivers ImageCache change notifications through WPF's weak event pattern, so the cache does not
 * keep its listeners alive. Callers use the static AddListener and RemoveListener, which work on
 * the one manager registered for this type in the WeakEventManager base. The base calls
 * StartListening when it begins tracking a source and StopListening when it stops. Those methods
 * attach and detach EntityListenEvent on the cache's changed handler, and EntityListenEvent
 * forwards each event to the registered listeners through DeliverEvent.
 */
using System;
using System.Windows;


// ReSharper disable once CheckNamespace
internal sealed class StoreWeakEventManager : WeakEventManager
{

    private StoreWeakEventManager()
    {
    }

    /// <summary>
    /// このタイプの現在のマネージャを取得します。なければ生成します。
    /// </summary>
    /// <returns>指定されたタイプ用のWeakEventManagerのインスタンス</returns>
    private static StoreWeakEventManager CurrentManager()
    {
        Type managerType = typeof(StoreWeakEventManager);
        // The first call registers a new manager with SetCurrentManager, so later calls reuse it.
        StoreWeakEventManager manager = (StoreWeakEventManager)GetCurrentManager(managerType);

        // マネージャがなければ生成する
        if (manager == null)
        {
            manager = new StoreWeakEventManager();
            SetCurrentManager(managerType, manager);
        }
        return manager;
    }

    /// <summary>
    /// 指定されたイベント用のリスナーを指定されたエンティティに追加します。
    /// </summary>
    /// <param name="source">このイベントの原因となるソース</param>
    /// <param name="listener">The listener to add.</param>
    public static void AddListener(ImageCache source, IWeakEventListener listener)
    {
        CurrentManager().ProtectedAddListener(source, listener);
    }

    /// <summary>
    /// 指定されたエンティティについて指定されたイベントに対して、指定したリスナーを削除します。
    /// </summary>
    /// <param name="source">このイベントの原因となるソース</param>
    /// <param name="listener">削除するリスナー。</param>
    public static void RemoveListener(ImageCache source, IWeakEventListener listener)
    {
        CurrentManager().ProtectedRemoveListener(source, listener);
    }


    /// <summary>
    /// イベントソースで指定のイベントを受信開始します。
    /// </summary>
    /// <param name="source">このイベントの原因となるソース</param>
    protected override void StartListening(object source)
    {
        // A source that is not an ImageCache is ignored, so no handler is attached; StopListening
        // does the same on removal.
        ImageCache control = source as ImageCache;
        if (control == null)
            return;

        control.AddChangedHandler(EntityListenEvent);
    }

    /// <summary>
    /// ソースに対するリッスンを停止します。
    /// </summary>
    /// <param name="source">そのイベントの原因であるソース</param>
    protected override void StopListening(object source)
    {
        ImageCache control = source as ImageCache;
        if (control == null)
            return;

        control.RemoveChangedHandler(EntityListenEvent);
    }

    /// <summary>
    /// EventHandlerに渡す。
    /// </summary>
    private void EntityListenEvent(object sender, EventArgs e)
    {
        // Passing the sender lets the base deliver the event only to the listeners registered for
        // that source.
        DeliverEvent(sender, e);
    }
}

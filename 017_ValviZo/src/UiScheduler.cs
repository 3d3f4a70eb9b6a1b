using System;

/// <summary>
/// The queue through which background code posts work to the UI thread (UiDispatchQueue, created
/// on first use on the thread that posts first).
/// </summary>
internal static class UiScheduler
{
	private static UiDispatchQueue queue;

	public static void Post(Action action)
	{
		(queue ?? (queue = new UiDispatchQueue())).Enqueue(action);
	}
}

using System;
using System.Threading;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Holds a database's lock object from construction until Dispose, so one write runs at a time.
	/// </summary>
	public class CDatabaseLock : IDisposable
	{
		private object lockObject;

		public CDatabaseLock(object lockObject)
		{
			Monitor.Enter(lockObject);
			this.lockObject = lockObject;
		}

		public void Dispose()
		{
			if (lockObject != null)
			{
				Monitor.Exit(lockObject);
				lockObject = null;
			}
		}
	}
}

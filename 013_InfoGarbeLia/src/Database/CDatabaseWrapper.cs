using System;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Owns one open database file of the native core; p() is the handle its entry points take and
	/// GetLockObject() the object that CDatabaseLock holds around a write.
	/// </summary>
	public class CDatabaseWrapper : IDisposable
	{
		private IntPtr handle;

		public CDatabaseWrapper(string dbPath)
		{
			handle = Module1.OpenDatabase(dbPath);
		}

		internal IntPtr p()
		{
			return handle;
		}

		public object GetLockObject()
		{
			return Module1.LockOf(handle);
		}

		public void Dispose()
		{
			if (handle != IntPtr.Zero)
			{
				Module1.CloseDatabase(handle);
				handle = IntPtr.Zero;
			}
			GC.SuppressFinalize(this);
		}
	}
}

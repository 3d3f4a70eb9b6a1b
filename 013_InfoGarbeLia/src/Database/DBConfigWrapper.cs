/*
 * Two static methods send a library lock flag to Module1.hnh and read it back through Module1.hng.
 * Destroy and Dispose(bool) are empty, so Dispose() only suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace Info.GarbeLia.Database
{
	
	public class DBConfigWrapper : CCommonWrapper, IDisposable
	{
		private void Destroy()
		{
		}

		public static void setLibraryIsLocked([MarshalAs(UnmanagedType.U1)] bool isLocked)
		{
			Module1.hnh(isLocked);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool getLibraryIsLocked()
		{
			return Module1.hng();
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}
}

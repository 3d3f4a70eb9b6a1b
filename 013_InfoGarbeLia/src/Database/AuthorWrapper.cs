/*
 * Holds one author record as a numeric id, a display name and a kana reading, with CCommonWrapper
 * as its base; disposing it releases nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Info.GarbeLia.Database
{
	public class AuthorWrapper : CCommonWrapper, IDisposable
	{
		private int _author;
		public int author
		{
			get
			{
				return _author;
			}
			set
			{
				_author = value;
			}
		}

		private string _name;
		public string name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		private string _nameKana;
		public string nameKana
		{
			get
			{
				return _nameKana;
			}
			set
			{
				_nameKana = value;
			}
		}

		private void Destroy()
		{
		}

		/// <summary>
		/// This overload has no body, so Dispose() only calls it and then suppresses finalization.
		/// </summary>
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

/*
 * Holds one genre record as a numeric id, a name, a kana reading and a text genre code, with
 * CCommonWrapper as its base; disposing it releases nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Info.GarbeLia.Database
{
	public class GenreWrapper : CCommonWrapper, IDisposable
	{
		private int _genreId;
		public int genreId
		{
			get
			{
				return _genreId;
			}
			set
			{
				_genreId = value;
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

		/// <summary>
		/// The genre code is kept as a string, separate from the numeric genreId.
		/// </summary>
		private string _genreCode;
		public string genreCode
		{
			get
			{
				return _genreCode;
			}
			set
			{
				_genreCode = value;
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

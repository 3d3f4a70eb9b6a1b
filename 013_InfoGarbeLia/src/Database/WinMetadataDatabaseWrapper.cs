/*
 * Stores string values by key in the database opened at the given path; each call goes through
 * Module1 with the handle from db.p(), and pushString and writeString are plain aliases of
 * setString.
 */
using System;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// The user's key/value settings; the programs store them under three names.
	/// </summary>
	public class WinMetadataDatabaseWrapper : CCommonWrapper, IDisposable
	{
		private CDatabaseWrapper db;

		public WinMetadataDatabaseWrapper(string dbPath)
		{
			db = new CDatabaseWrapper(dbPath);
		}

		public string getString(string key) => Module1.GetMetadata(db.p(), key);

		public void setString(string key, string value) => Module1.SetMetadata(db.p(), key, value);

		public void pushString(string key, string value) => setString(key, value);

		public void writeString(string key, string value) => setString(key, value);

		public void Dispose()
		{
			db.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}

using System;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Licence keys, each kept encrypted under a key id for one member (as a hash) and one app. The
	/// programs call the same three jobs by different names and argument orders.
	/// </summary>
	public class LicenseDatabaseWrapper : CCommonWrapper, IDisposable
	{
		private CDatabaseWrapper db;

		public LicenseDatabaseWrapper(string dbPath)
		{
			db = new CDatabaseWrapper(dbPath);
		}

		public LicenseWrapper getLicense(string memberHash, string app) => Module1.GetLicense(db.p(), memberHash, app);

		public void addLicense(string memberHash, string app, string keyId, string key) => Module1.AddLicense(db.p(), memberHash, app, keyId, key);

		public void saveLicenseWrapper(string app, string memberHash, string keyId, string key) => addLicense(memberHash, app, keyId, key);

		public void insertLicense(string app, string key, string keyId) => addLicense("", app, keyId, key);

		public void deleteLicense(string memberHash, string app) => Module1.RemoveLicense(db.p(), memberHash, app);

		public void deleteLicenseWrapper(string app, string memberHash) => deleteLicense(memberHash, app);

		public void removeLicense(string app, string memberHash) => deleteLicense(memberHash, app);

		public void Dispose()
		{
			db.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}

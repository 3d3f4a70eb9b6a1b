/*
 * Sets up the CommonServiceLocator on SimpleIoc's default container and gives each registered
 * service a static getter. The static constructor runs once, before any getter is used, and binds
 * the services to fixed implementation types and then the repositories through
 * ReregisterRepositories. Repositories are bound by factory, so calling ReregisterRepositories
 * after the active database changes makes later lookups open the new file.
 */
using System.IO;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GarbeLia.Two.Business;

namespace GarbeLia.Two.ViewModel
{
	/// <summary>
	/// The sync host's services and the repositories of the library database in use.
	/// </summary>
	internal sealed class ViewModelLocator
	{
		static ViewModelLocator()
		{
			// ServiceLocator.Current resolves through this provider, so every getter below needs
			// it set before its first call; the static constructor ensures that.
			ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
			SimpleIoc.Default.Register<IAccountService, StubBookService>();
			SimpleIoc.Default.Register<ICloudSyncService, StandardSettings>();
			SimpleIoc.Default.Register<IDownloadService, DownloadQueue>();
			SimpleIoc.Default.Register<IThumbnailRepository, ThumbnailRepository>();
			SimpleIoc.Default.Register(() => new AccountsRevisionsDataRepository(Path.Combine(AppSettings.ZenlarenUserPath, "revisions.xml")));
			// Startup binds the repositories through the same method that a database switch calls,
			// so both paths register identical factories.
			ReregisterRepositories();
		}

		/// <summary>
		/// After the first resolution, SimpleIoc hands back one cached instance per registered
		/// type, so every caller of a getter shares it.
		/// </summary>
		public static IAccountService GetAccountService() { return ServiceLocator.Current.GetInstance<IAccountService>(); }

		public static ICloudSyncService GetCloudSyncService() { return ServiceLocator.Current.GetInstance<ICloudSyncService>(); }

		public static IDownloadService GetDownloadService() { return ServiceLocator.Current.GetInstance<IDownloadService>(); }

		public static IThumbnailRepository GetThumbnailRepository() { return ServiceLocator.Current.GetInstance<IThumbnailRepository>(); }

		public static AccountsRevisionsDataRepository GetAccountsRevisionsDataRepository() { return ServiceLocator.Current.GetInstance<AccountsRevisionsDataRepository>(); }

		public static ILibraryRepository GetLibraryRepository() { return ServiceLocator.Current.GetInstance<ILibraryRepository>(); }

		public static IViewerRepository GetViewerRepository() { return ServiceLocator.Current.GetInstance<IViewerRepository>(); }

		public static ICommonRepository GetCommonRepository() { return ServiceLocator.Current.GetInstance<ICommonRepository>(); }

		public static IUserRepository GetUserRepository() { return ServiceLocator.Current.GetInstance<IUserRepository>(); }

		public static ILCRepository GetLCRepository() { return ServiceLocator.Current.GetInstance<ILCRepository>(); }

		/// <summary>
		/// Not provided by the sync host; always null, and the shelf presets then take empty
		/// backgrounds.
		/// </summary>
		public static IBookShelfBackgroundService GetBookShelfBackgroundService() { return null; }

		/// <summary>
		/// Registers the repositories anew on the active database; each is built on first use.
		/// </summary>
		public static void ReregisterRepositories()
		{
			// Unregister first because registering an interface twice in SimpleIoc throws.
			SimpleIoc.Default.Unregister<ILibraryRepository>();
			// GetActiveDbPath runs inside the factory, so the path is read when the repository is
			// first resolved, not when this line runs.
			SimpleIoc.Default.Register<ILibraryRepository>(() => new LibraryRepository(AppSettings.GetActiveDbPath()));
			SimpleIoc.Default.Unregister<IViewerRepository>();
			SimpleIoc.Default.Register<IViewerRepository>(() => new ViewerRepository(AppSettings.GetActiveDbPath()));
			SimpleIoc.Default.Unregister<ICommonRepository>();
			SimpleIoc.Default.Register<ICommonRepository>(() => new CommonRepository(AppSettings.GetActiveDbPath()));
			SimpleIoc.Default.Unregister<IUserRepository>();
			SimpleIoc.Default.Register<IUserRepository>(() => new UserRepository(AppSettings.GetActiveDbPath()));
			SimpleIoc.Default.Unregister<ILCRepository>();
			// The user hash is read each time LicenseRepository invokes the delegate, not at
			// registration.
			SimpleIoc.Default.Register<ILCRepository>(() => new LicenseRepository(AppSettings.GetActiveDbPath(), () => AccountManager.GetInstance().GetUserHash()));
		}
	}
}

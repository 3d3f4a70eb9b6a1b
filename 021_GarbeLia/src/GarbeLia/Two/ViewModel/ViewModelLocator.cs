using System;

using GarbeLia.Two.Model;

using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace GarbeLia.Two.ViewModel
{
	/// <summary>
	/// This class contains static references to the services in the
	/// application and provides an entry point for the bindings.
	/// </summary>
	public sealed class ViewModelLocator
	{
		static ViewModelLocator()
		{
			// Runs once, before the first use of any static member, so services exist before any
			// getter resolves them.
			Initialize();
		}

		public ViewModelLocator()
		{
		}

		/// <summary>
		/// Gets the account service.
		/// </summary>
		public static IAccountService GetMainViewModel()
		{
			return ServiceLocator.Current.GetInstance<IAccountService>();
		}

		/// <summary>
		/// Gets the sync service.
		/// </summary>
		public static ICloudSyncService GetShelfPageViewModel()
		{
			return ServiceLocator.Current.GetInstance<ICloudSyncService>();
		}

		/// <summary>
		/// Gets the IPC repository.
		/// </summary>
		public static Business.IIpcRepository GetIpcRepository()
		{
			return ServiceLocator.Current.GetInstance<Business.IIpcRepository>();
		}

		/// <summary>
		/// Gets the viewer repository.
		/// </summary>
		public static Business.IViewerRepository GetViewerRepository()
		{
			return ServiceLocator.Current.GetInstance<Business.IViewerRepository>();
		}

		/// <summary>
		/// Gets the viewer library repository.
		/// </summary>
		public static Business.IViewerLibraryRepository GetViewerLibraryRepository()
		{
			return ServiceLocator.Current.GetInstance<Business.IViewerLibraryRepository>();
		}

		/// <summary>
		/// Gets the LC repository.
		/// </summary>
		public static Business.ILCRepository GetLCRepository()
		{
			return ServiceLocator.Current.GetInstance<Business.ILCRepository>();
		}

		/// <summary>
		/// Gets the user repository.
		/// </summary>
		public static Business.IUserRepository GetUserRepository()
		{
			return ServiceLocator.Current.GetInstance<Business.IUserRepository>();
		}

		/// <summary>
		/// Not provided; always null.
		/// </summary>
		public static IBookShelfBackground GetSettingsViewModel()
		{
			return null;
		}

		/// <summary>
		/// Not provided; always null.
		/// </summary>
		public static IBookDataMapper GetReaderViewModel()
		{
			return null;
		}

		public static void Cleanup()
		{
		}

		/// <summary>
		/// Registers the services.
		/// </summary>
		public static void Initialize()
		{
			CreateMainIf();
		}

		private static void CreateMainIf()
		{
			// Points ServiceLocator at SimpleIoc; the Get methods above depend on this having run.
			ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
			SimpleIoc.Default.Register<IAccountService, LoginService>();
			SimpleIoc.Default.Register<ICloudSyncService, SyncRepository>();
			ViewModelLocator.RegisterRepositories();
		}

		public static void RegisterRepositories()
		{
			// Unregister first because registering an interface twice in SimpleIoc throws; this
			// lets the method be called again.
			SimpleIoc.Default.Unregister<Business.IViewerRepository>();
			SimpleIoc.Default.Register<Business.IViewerRepository>(() =>
			{
				return new ViewerRepository(AppInfo.GetAppContext());
			});

			SimpleIoc.Default.Unregister<Business.IIpcRepository>();
			SimpleIoc.Default.Register<Business.IIpcRepository>(() =>
			{
				// Each factory is called on first resolve, not here, so AppInfo.GetAppContext()
				// must be ready by then.
				return new IpcRepositoryClient(AppInfo.GetAppContext(), null);
			});

			SimpleIoc.Default.Unregister<Business.IUserRepository>();
			SimpleIoc.Default.Register<Business.IUserRepository>(() =>
			{
				return new Business.UserRepository(AppInfo.GetAppContext());
			});

			SimpleIoc.Default.Unregister<Business.ILCRepository>();
			SimpleIoc.Default.Register<Business.ILCRepository>(() =>
			{
				// The device key is read each time the provider delegate runs, so it follows the
				// current account session.
				return new LicenseRepository(AppInfo.GetAppContext(), new LicenseRepository.DeviceKeyProvider(ViewModelLocator.GetBusinessRepositoryID));
			});

			SimpleIoc.Default.Unregister<Business.IViewerLibraryRepository>();
			SimpleIoc.Default.Register<Business.IViewerLibraryRepository>(() =>
			{
				return new LibraryRepository(AppInfo.GetAppContext());
			});
		}

		static private String GetBusinessRepositoryID()
		{
			return AccountSession.CreateCredentials().DeviceId;
		} // end of GetBusinessRepositoryID()
	}
}

/*
 * Makes MVVM Light's SimpleIoc the CommonServiceLocator provider, registers the services and
 * repositories, and exposes static getters that resolve them. The static constructor does this
 * registration on the first use of the class, except in the designer. All getters except
 * GetPlaceholderService go through ServiceLocator.Current, so they depend on RegisterServices
 * having set the provider. RegisterRepositories unregisters each repository interface before
 * registering a factory for it, so calling it again replaces the earlier factories.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GarbeLia.Two.Business;
using CommonServiceLocator;
using ViewerSDK;

namespace GarbeLia.Two.ViewModel
{
    /// <summary>
    /// DIのためのコンテナに視覚的にアクセスできるクラスです。
    /// </summary>
    public sealed class ViewModelLocator
    {
        static ViewModelLocator()
        {
            // In design mode nothing is registered and no provider is set, so the getters have
            // nothing to resolve against there.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            // Design時にStaticリソースへ値を参照可能にするため、ぎりぎりまで初期化を行わない
            Initialize();
        }

        public ViewModelLocator()
        {
        }

        public static IAccountService GetShellViewModel() { return ServiceLocator.Current.GetInstance<IAccountService>(); }
        public static ICloudSyncService GetReaderViewModel() { return ServiceLocator.Current.GetInstance<ICloudSyncService>(); }

        /// <summary>
        /// SimpleIoc keeps the instance it creates, so repeated calls return the same repository
        /// object until RegisterRepositories replaces the registration.
        /// </summary>
        public static IIpcRepository GetIpcRepository() { return ServiceLocator.Current.GetInstance<IIpcRepository>(); }

        public static IViewerRepository GetViewerRepository() { return ServiceLocator.Current.GetInstance<IViewerRepository>(); }
        public static IViewerCommonRepository GetViewerCommonRepository() { return ServiceLocator.Current.GetInstance<IViewerCommonRepository>(); }
        public static IViewerLibraryRepository GetViewerLibraryRepository() { return ServiceLocator.Current.GetInstance<IViewerLibraryRepository>(); }
        public static ILCRepository GetLcRepository() { return ServiceLocator.Current.GetInstance<ILCRepository>(); }
        public static IUserRepository GetUserRepository() { return ServiceLocator.Current.GetInstance<IUserRepository>(); }
        public static IBookShelfBackgroundSource GetPlaceholderService() { return null; }
        public static AnnotationService GetAnnotationService() { return ServiceLocator.Current.GetInstance<AnnotationService>(); }

        /// <summary>
        /// The body is empty, but calling any static member runs the static constructor, so calling
        /// this forces registration to happen at a chosen point.
        /// </summary>
        public static void EnsureInitialized()
        {
        }

        /// <summary>
        /// ビューワー終了時の後始末: the link to the bookshelf host is closed.
        /// </summary>
        public static void CleanupExe()
        {
            // Resolving the IPC repository here builds it if nothing has requested it yet, and
            // then calls Disconnect on it.
            GetIpcRepository().Disconnect();
        }

        /// <summary>
        /// モデルを生成する (初期化用)
        /// </summary>
        public static void Initialize()
        {
            RegisterServices();
        }

        private static void RegisterServices()
        {
            // The provider has to be set before any getter runs, because ServiceLocator.Current
            // resolves through this delegate.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Inversion Of Control - IOC として特定のモジュールを参照可能なように Register する。 - Begin ------
            SimpleIoc.Default.Register<IAccountService, LoginGateway>();
            SimpleIoc.Default.Register<ICloudSyncService, SyncGateway>();
            // Registered as a concrete class with no interface, so it is resolved by its own type
            // in GetAnnotationService.
            SimpleIoc.Default.Register<AnnotationService>();

            RegisterRepositories();
            // Inversion Of Control - IOC として特定のモジュールを参照可能なように Register する。 - End ------
        }

        /// <summary>
        /// モデルを初期化する
        /// </summary>
        public static void RegisterRepositories()
        {
            // Unregistering first clears any earlier registration and kept instance, so the next
            // Get call after a re-run builds a fresh object from the new factory.
            SimpleIoc.Default.Unregister<IViewerRepository>();
            SimpleIoc.Default.Register<IViewerRepository>(() => new ViewerRepository(AppConstants.GetMessenger()));

            SimpleIoc.Default.Unregister<IIpcRepository>();
            // The IPC repository receives the shared messenger and null as its second argument.
            SimpleIoc.Default.Register<IIpcRepository>(() => new IpcBookRepository(AppConstants.GetMessenger(), null));

            SimpleIoc.Default.Unregister<IUserRepository>();
            SimpleIoc.Default.Register<IUserRepository>(() => new UserRepository(AppConstants.GetMessenger()));

            SimpleIoc.Default.Unregister<ILCRepository>();
            // The method itself is passed as a delegate rather than its result, so SessionHost is
            // consulted only when the license repository invokes it.
            SimpleIoc.Default.Register<ILCRepository>(() => new LicenseRepository(AppConstants.GetMessenger(), GetViewerPackageFolderPath));

            SimpleIoc.Default.Unregister<IViewerLibraryRepository>();
            SimpleIoc.Default.Register<IViewerLibraryRepository>(() => new LibraryRepository(AppConstants.GetMessenger()));

            SimpleIoc.Default.Unregister<IViewerCommonRepository>();
            SimpleIoc.Default.Register<IViewerCommonRepository>(() => new CommonRepository(AppConstants.GetMessenger()));
        }


        private static string GetViewerPackageFolderPath()
        {
            // Reads the path from the SessionHost instance on each call; no value is cached here.
            return SessionHost.GetInstance().GetViewerPackageFolderPath();
        }
    }
}

/*
 * Sets up the MvvmCross container when the application starts and picks the start object. Types
 * whose names end in "Repository" or "Service" are first gathered as type lists for the managers.
 * Factories, services, repositories and the app-start type are then registered as lazy singletons
 * under their interfaces. CustomNavigationService is kept out of the bulk service registration and
 * built once as a single instance shared by two interfaces. The crash hook and the app start come
 * last because the app start is resolved from registrations made earlier in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.ApplicationModel;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Syncing.Implementations;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Managers;
using MeltaVo.Core.Managers.Impl;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core
{
    public class App : MvxApplication
    {
        /// <summary>
        /// Labels written before each value in the crash attachment text.
        /// </summary>
        private const string _versionHistory = "versionhistory";
        private const string _isFirstLaunchForCurrentBuild = "isfirstlaunchforcurrentbuild";

        public override void Initialize()
        {
            //Registering Managers
            List<Type> repositories = new List<Type>();
            List<Type> services = new List<Type>();
            // The managers receive these Type lists, not instances; each list is filled in the
            // order CreatableTypes yields the types.
            foreach (var repositoryType in CreatableTypes().EndingWith("Repository"))
            {
                repositories.Add(repositoryType);
            }
            foreach (var serviceType in CreatableTypes().EndingWith("Service"))
            {
                // The navigation service is left out here and in the bulk registration below, so
                // that only the instance built further down serves both navigation interfaces.
                if (serviceType != typeof(CustomNavigationService))
                {
                    services.Add(serviceType);
                }
            }

            Mvx.IoCProvider.RegisterSingleton<IAppManager>(new CoreAppManager(repositories, services));
            Mvx.IoCProvider.RegisterSingleton<IPushSyncManager>(new PushSyncManager(services));
            Mvx.IoCProvider.RegisterSingleton<IPullSyncManager>(new PullSyncManager(services));
            Mvx.IoCProvider.RegisterSingleton<IPullSyncTimerManager>(new PullSyncTimerManager());

            CreatableTypes()
                .EndingWith("Factory")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            CreatableTypes().EndingWith("Service")
                .Where(x => x != typeof(CustomNavigationService))
                .AsInterfaces()
                .RegisterAsLazySingleton();

            CreatableTypes()
                .EndingWith("Repository")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            CreatableTypes()
                .EndingWith("AppStart")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // A single instance is registered under IMvxNavigationService and then under
            // ICustomNavigationService, so MvvmCross and the app's own code navigate through the
            // same object.
            var customNavigationService = Mvx.IoCProvider.ConstructAndRegisterSingleton<IMvxNavigationService, CustomNavigationService>();
            Mvx.IoCProvider.RegisterSingleton(typeof(ICustomNavigationService), customNavigationService);

            EnrichCrashInformationWhenCrashHasOccurred();
            // Resolution has to come after every registration above, because AppStart's
            // constructor needs both navigation interfaces.
            RegisterAppStart(DependencyUtils.Resolve<IMvxAppStart>());
        }

        private void EnrichCrashInformationWhenCrashHasOccurred()
        {
            // AppCenter calls this callback for each crash report it sends and adds the returned
            // text file to it. The file holds two lines: "versionhistory: " followed by the
            // recorded versions joined with ", ", and "isfirstlaunchforcurrentbuild: " followed by
            // True or False.
            Microsoft.AppCenter.Crashes.Crashes.GetErrorAttachments = (report) =>
            {
                var versionInformation = $"{_versionHistory}: {string.Join(", ", VersionTracking.VersionHistory)}" +
                    $"\n{_isFirstLaunchForCurrentBuild}: {VersionTracking.IsFirstLaunchForCurrentBuild}";

                return new[] { ErrorAttachmentLog.AttachmentWithText(versionInformation, "versioninformation.txt") };
            };
        }
    }
}

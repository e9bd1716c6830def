using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android;
using MobileApi;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Code.LanguageSelection;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Start
{
    // The start (issue 11), as examples/AndroidHost does the host's part: the manifest's application and
    // launcher, then the app's own Setup, App, AppStart, navigation and presenter. The manifest's
    // MobileApiBaseUrl points at the backend on a free loopback port.
    [Collection(AppCollection.Name)]
    public class StartTests
    {
        // A fresh install shows Home as a guest, with its cards, and the first-visit language choice on top.
        [Fact]
        public async Task FreshInstallStartsAtHomeAsGuest()
        {
            var backend = await MobileApiServer.StartAsync("http://127.0.0.1:0");
            try
            {
                AppHarness.FreshInstall();
                StartApp(MobileApiServer.AddressOf(backend));
                Assert.True(AndroidHost.RunUntil(() => AndroidHost.CurrentActivity is LanguageSelectionModalActivity, TimeSpan.FromSeconds(60)));

                var main = Assert.Single(AndroidHost.Activities.OfType<MainActivity>());
                var home = Assert.Single(main.SupportFragmentManager.Fragments.OfType<HomeFragment>());
                var viewModel = Assert.IsType<HomeSubViewModel>(home.ViewModel);
                Assert.True(AndroidHost.RunUntil(() => viewModel.Items.Count > 0, TimeSpan.FromSeconds(30)));
                // The test thread is the app's main thread now: its looper runs what the call awaits.
                var user = Mvx.IoCProvider.Resolve<IUserService>().GetRegisteredUserAsync();
                Assert.True(AndroidHost.RunUntil(() => user.IsCompleted, TimeSpan.FromSeconds(10)));
                Assert.Null(user.Result);
            }
            finally
            {
                StopApp();
                await backend.StopAsync();
            }
        }

        private static void StartApp(string backendAddress)
        {
            var manifest = Path.Combine(Environment.GetEnvironmentVariable("MELTAVO_DATA_DIR"), "AndroidManifest.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(manifest));
            File.WriteAllText(manifest, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"))
                .Replace("http://127.0.0.1:5080/", backendAddress));
            AndroidHost.ManifestPath = manifest;
            AndroidHost.Reset();
            AndroidHost.StartApplication();
            AndroidHost.StartLauncherActivity();
        }

        private static void StopApp()
        {
            AndroidHost.Shutdown();
            AndroidHost.Reset();
            MvxAndroidSetupSingleton.ClearAllSingletons();
            MvxIoCProvider.ClearAllSingletons();
            SynchronizationContext.SetSynchronizationContext(null);
        }
    }
}

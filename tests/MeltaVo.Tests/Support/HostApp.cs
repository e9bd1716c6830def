using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Views;
using AndroidX.Fragment.App;
using Microsoft.AspNetCore.Builder;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.PincodeFields;
using MobileApi;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Code.Account;
using MeltaVo.Droid.Code.LanguageSelection;
using MeltaVo.Droid.Code.Main;
using Xunit;
using Activity = Android.App.Activity;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace MeltaVo.Tests.Support
{
    /// <summary>
    /// The app started as examples/AndroidHost starts it: the manifest's application and launcher activity on the
    /// Android host, against the replacement backend on a free loopback port, in a fresh data folder. The test
    /// thread becomes the app's main thread: everything the app does runs while the helpers below run its looper,
    /// so tests are synchronous and never await.
    /// </summary>
    public sealed class HostApp : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        public WebApplication Backend { get; private set; }
        public Store Store => MobileApiServer.StoreOf(Backend);

        /// <summary>A fresh install started from the launcher, run until Home shows (the first-visit language choice on top).</summary>
        public static HostApp Start()
        {
            var app = new HostApp();
            AppHarness.FreshInstall();
            app.Backend = MobileApiServer.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            app.Launch();
            app.WaitFor<LanguageSelectionModalActivity>();
            return app;
        }

        /// <summary>
        /// Ends the app and starts it again over the same stored data and backend, from the launcher or by the host's
        /// <paramref name="intent"/> (a tapped notification, a shortcut, a link); <paramref name="whileStopped"/> runs in between.
        /// </summary>
        public void Restart(Action whileStopped = null, Android.Content.Intent intent = null)
        {
            Stop();
            whileStopped?.Invoke();
            Launch(intent);
        }

        private void Launch(Android.Content.Intent intent = null)
        {
            var manifest = Path.Combine(Environment.GetEnvironmentVariable("MELTAVO_DATA_DIR"), "AndroidManifest.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(manifest));
            File.WriteAllText(manifest, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"))
                .Replace("http://127.0.0.1:5080/", MobileApiServer.AddressOf(Backend)));
            AndroidHost.ManifestPath = manifest;
            AndroidHost.Reset();
            ForgetStaticServices();
            AndroidHost.StartApplication();
            if (intent == null) AndroidHost.StartLauncherActivity();
            else AndroidHost.StartActivity(intent);
        }

        private static void Stop()
        {
            AndroidHost.Shutdown();
            AndroidHost.Reset();
            MvxAndroidSetupSingleton.ClearAllSingletons();
            MvxIoCProvider.ClearAllSingletons();
            SynchronizationContext.SetSynchronizationContext(null);
            ForgetStaticServices();
        }

        /// <summary>A new process starts without the services an earlier app resolved and kept in static fields (e.g. NavigationCommandUtils).</summary>
        internal static void ForgetStaticServices()
        {
            foreach (var field in typeof(MeltaVo.Core.App).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                         .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(f => f.FieldType.IsInterface && !f.IsInitOnly && !f.IsLiteral))
                field.SetValue(null, null);
        }

        public void Dispose()
        {
            Stop();
            Backend.StopAsync().GetAwaiter().GetResult();
            Backend.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        public T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        /// <summary>Runs the app's main looper until the condition holds; fails the test after the timeout.</summary>
        public void RunUntil(Func<bool> condition, string what = null)
            => Assert.True(AndroidHost.RunUntil(condition, Timeout), "timed out waiting for " + (what ?? "the app"));

        /// <summary>Runs the app until nothing more is queued or coming for a moment (animations, await continuations, REST calls).</summary>
        public void Settle() => AndroidHost.RunUntilIdle(TimeSpan.FromSeconds(10));

        /// <summary>Runs the app until the task is done and returns its result (a call into the app from the test).</summary>
        public T Await<T>(Task<T> task)
        {
            RunUntil(() => task.IsCompleted, "a call into the app");
            return task.GetAwaiter().GetResult();
        }

        public void Await(Task task)
        {
            RunUntil(() => task.IsCompleted, "a call into the app");
            task.GetAwaiter().GetResult();
        }

        public Activity Current => AndroidHost.CurrentActivity;

        /// <summary>Runs the app until an activity of type T is on top and returns it.</summary>
        public T WaitFor<T>() where T : Activity
        {
            RunUntil(() => AndroidHost.CurrentActivity is T && !AndroidHost.CurrentActivity.IsFinishing, typeof(T).Name);
            return (T)AndroidHost.CurrentActivity;
        }

        /// <summary>Runs the app until a fragment of type T shows in the activity on top (or in one of its fragments) and returns it.</summary>
        public T WaitForFragment<T>() where T : Fragment
        {
            T found = null;
            RunUntil(() => (found = Fragments(AndroidHost.CurrentActivity).OfType<T>().LastOrDefault(f => f.View != null)) != null, typeof(T).Name);
            return found;
        }

        private static IEnumerable<Fragment> Fragments(Activity activity)
        {
            if (!(activity is FragmentActivity fragmentActivity)) return Enumerable.Empty<Fragment>();
            return All(fragmentActivity.SupportFragmentManager.Fragments);

            static IEnumerable<Fragment> All(IEnumerable<Fragment> fragments)
                => fragments.SelectMany(f => new[] { f }.Concat(All(f.ChildFragmentManager.Fragments)));
        }

        /// <summary>Taps the view as a finger does (a disabled view takes no tap) and runs what follows.</summary>
        public void Click(View view)
        {
            if (Shown(view).Enabled) view.PerformClick();
            Settle();
        }

        /// <summary>
        /// Fails the test unless a finger could reach the view, and returns it: the view and all its parents visible
        /// and in a window (View.IsShown), that window the one on top: the top activity's, or the dialog of that
        /// activity showing over it.
        /// </summary>
        public static View Shown(View view)
        {
            Assert.NotNull(view);
            if (!view.IsShown) Assert.Fail($"tapped {Describe(view)}, which is not shown");
            var top = AndroidHost.CurrentActivity;
            var window = Dialog.Showing.LastOrDefault(d => d.OwnerActivity == top)?.Window ?? top?.Window;
            if (view.RootView != window?.DecorView) Assert.Fail($"tapped {Describe(view)}, which is not in the window on top ({window?.Context?.GetType().Name})");
            return view;
        }

        private static string Describe(View view)
        {
            var names = new List<string>();
            for (var v = view; v != null; v = v.Parent as View)
                names.Add(v.GetType().Name + (v.Id > 0 ? "#" + SafeName(v.Id) : "") + (v.Visibility != ViewStates.Visible ? "(" + v.Visibility + ")" : ""));
            return string.Join(" in ", names) + (view.IsAttachedToWindow ? "" : ", not in a window");
        }

        private static string SafeName(int id)
        {
            try { return AndroidHost.Resources.GetEntryName(id); } catch { return id.ToString(); }
        }

        /// <summary>The back key.</summary>
        public void Back()
        {
            AndroidHost.PressBack();
            Settle();
        }

        /// <summary>
        /// Taps the main screen's flyout item, found by its icon or its title key: the menu tab opens the flyout
        /// (unless it shows), then the item's row in it.
        /// </summary>
        public void OpenFlyoutItem(string iconOrTitleKey)
        {
            var main = OpenFlyout();
            RunUntil(() => FlyoutItem(main, iconOrTitleKey) != null, "flyout item " + iconOrTitleKey);
            Click(FlyoutItem(main, iconOrTitleKey));
        }

        /// <summary>Taps the button of type T in the flyout's header (a guest's create account or log in), opening the flyout first.</summary>
        public void ClickFlyoutHeaderButton<T>() where T : View
        {
            var main = OpenFlyout();
            Click(Flyout(main).OfType<T>().First());
        }

        /// <summary>The main screen with its flyout open: the menu tab opens it unless it shows.</summary>
        private MainActivity OpenFlyout()
        {
            var main = WaitFor<MainActivity>();
            if (!((MeltaVo.Core.Code.Main.MainViewModel)main.ViewModel).IsFlyoutMenuVisible) Click((View)main.FindViewById<MileFen.Droid.Source.Molecules.TabBars.TabBar>(MeltaVo.Droid.Resource.Id.tab_bar).ToggleButtons[0]);
            return main;
        }

        /// <summary>The flyout's row with the icon or the title of the key, or null while it shows none.</summary>
        public NavigationalListItem FlyoutItem(Activity main, string iconOrTitleKey)
        {
            var title = Resolve<MeltaVo.Core.Code.Common.Services.Text.ITextService>().Format(iconOrTitleKey, MeltaVo.Core.Code.Common.Services.Text.TextType.Title);
            return FlyoutItems(main).FirstOrDefault(i => i.LeftImageResource == iconOrTitleKey || string.Equals(i.Text, title, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The item rows the flyout menu shows.</summary>
        public static IEnumerable<NavigationalListItem> FlyoutItems(Activity main) => Flyout(main).OfType<NavigationalListItem>();

        private static IEnumerable<View> Flyout(Activity main)
            => ViewsOf<View>(main).Where(v => v.Tag is DepthTag { Name: "FlyoutMenu" }).SelectMany(Descendants);

        /// <summary>Types into an input field as the user does (any of the design system's fields).</summary>
        public void Type(BaseInputField field, string text)
        {
            field.EditText.Text = text;
            Settle();
        }

        /// <summary>Types a PIN into the PIN field on top, as the user does.</summary>
        public void TypePincode(string pincode)
        {
            var field = ViewsOf<PincodeField>(Current).Single();
            field.EditText.Text = pincode;
            Settle();
        }

        /// <summary>The views of type T in the activity's window (its fragments included).</summary>
        public static IEnumerable<T> ViewsOf<T>(Activity activity) where T : View
            => Descendants(activity.Window.DecorView).OfType<T>();

        /// <summary>The view and all views inside it.</summary>
        public static IEnumerable<View> Descendants(View view)
        {
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Descendants(group.GetChildAt(i)))
                        yield return child;
        }

        /// <summary>Closes the first-visit language choice with its continue button.</summary>
        public void CloseLanguageChoice()
        {
            var modal = WaitFor<LanguageSelectionModalActivity>();
            Click(ViewsOf<MileFen.Droid.Source.Molecules.Buttons.DefaultButtons.BaseDefaultButton>(modal).First());
            WaitFor<MainActivity>();
        }

        /// <summary>
        /// From Home as a guest: the flyout's login button, the login screen (username, password, its button),
        /// then the PIN 1234 twice on the PIN setup screen; ends at Home as the logged-in user.
        /// </summary>
        public void LogIn(string username, string password)
        {
            if (Current is LanguageSelectionModalActivity) CloseLanguageChoice();
            ClickFlyoutHeaderButton<SecondaryLargeDefaultButton>();
            var login = WaitFor<LoginActivity>();
            var fields = ViewsOf<ActionInputFieldWithFeedback>(login).ToList();
            Type(fields[0], username);
            Type(fields[1], password);
            Click(login.FindViewById<View>(MeltaVo.Droid.Resource.Id.buttonRegister));
            WaitFor<PincodeSetupActivity>();
            TypePincode("1234");
            TypePincode("1234");
            // Home follows (a start modal such as a changed privacy statement may come on top of it)
            RunUntil(() => !(Current is PincodeSetupActivity) && AndroidHost.Activities.Any(a => a is MainActivity && !a.IsFinishing), "Home after the PIN setup");
            Assert.NotNull(Await(Resolve<IUserService>().GetRegisteredUserAsync()));
        }
    }
}

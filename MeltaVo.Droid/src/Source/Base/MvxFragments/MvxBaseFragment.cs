/*
 * Base for fragments with bound layouts, state kept outside the bundle, and keyboard detection.
 * OnSaveInstanceState moves each bundle entry the save-and-restore service wants into that
 * service, under an identifier for the fragment's type, and leaves only that identifier in the
 * bundle. OnCreate reads the identifier back and fills RestoredData. OnCreateView inflates
 * LayoutResource with bindings into RootView. A subclass that calls SetViewToDetectKeyboardChanges
 * gets OnKeyboardShown and OnKeyboardHidden from the view's layout passes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;

namespace MeltaVo.Droid.Source.Base.MvxFragments
{
    /// <summary>
    /// Base of the old fragments: inflates LayoutResource with bindings into RootView, restores the
    /// saved data of the fragment type, and reports keyboard changes of a chosen view.
    /// </summary>
    public abstract class MvxBaseFragment<T> : MvxFragment<T>, IBaseFragment where T : class, IMvxViewModel
    {
        private const string _bundleKeyUniqueIdentifier = "UniqueIdentifier";
        private View _mainViewForKeyboardChanges;
        /// <summary>
        /// Height of the watched view without the keyboard; it is 0 until the view is first
        /// measured.
        /// </summary>
        private int _viewHeight;

        /// <summary>
        /// Null unless an identifier was found in the bundle and the service returned data.
        /// </summary>
        protected RestoredData RestoredData;

        protected View RootView { get; private set; }

        /// <summary>
        /// Subclasses override this with their layout id; the base returns 0.
        /// </summary>
        public virtual int LayoutResource => 0;

        public bool IsKeyboardVisible { get; private set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (savedInstanceState != null && savedInstanceState.ContainsKey(_bundleKeyUniqueIdentifier))
            {
                var uniqueIdentifier = savedInstanceState.GetString(_bundleKeyUniqueIdentifier);
                if (!string.IsNullOrEmpty(uniqueIdentifier))
                    RestoredData = DependencyUtils.Resolve<ISaveAndRestoreService>()?.RestoreForIdentifier(uniqueIdentifier);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet(inflater);
            RootView = this.BindingInflate(LayoutResource, null);
            return RootView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            var service = DependencyUtils.Resolve<ISaveAndRestoreService>();
            // Without the service or any entries, nothing is moved and no identifier is written,
            // so OnCreate later restores nothing.
            if (service == null || outState == null || outState.IsEmpty || outState.KeySet() == null)
                return;
            var saveData = new RestoredData();
            // Iterates a copy of the keys because the loop removes entries from the bundle.
            foreach (var key in outState.KeySet().ToList())
            {
                if (!service.IsKeyWeWantToStore(key, _bundleKeyUniqueIdentifier))
                    continue;
                var value = outState.Get(key);
                // A null value is dropped, but its key is still removed from the bundle.
                if (value != null)
                    saveData.Add(key, value);
                outState.Remove(key);
            }
            var uniqueIdentifier = service.GetUniqueIdentifierForType(GetType());
            outState.PutString(_bundleKeyUniqueIdentifier, uniqueIdentifier);
            service.SaveForIdentifier(uniqueIdentifier, saveData);
        }

        /// <summary>
        /// The presentation attribute declared on the fragment class, or null.
        /// </summary>
        public virtual MvxBasePresentationAttribute PresentationAttribute()
        {
            // Searches inherited attributes too and takes the first one found.
            return GetType().GetCustomAttributes(typeof(MvxBasePresentationAttribute), true).FirstOrDefault() as MvxBasePresentationAttribute;
        }

        public virtual Fragment GetCurrentlyShownFragment()
        {
            return this;
        }

        /// <summary>
        /// Same rule as BaseView: the first non-zero height is the height without keyboard, a shrink
        /// of more than 100 pixels counts as a shown keyboard.
        /// </summary>
        protected void SetViewToDetectKeyboardChanges(View view)
        {
            _mainViewForKeyboardChanges = view;
            if (_mainViewForKeyboardChanges != null)
                _mainViewForKeyboardChanges.ViewTreeObserver.GlobalLayout += OnGlobalLayout;
        }

        private async void OnGlobalLayout(object sender, EventArgs e)
        {
            if (_viewHeight == 0 && _mainViewForKeyboardChanges != null && _mainViewForKeyboardChanges.Height != 0)
                _viewHeight = _mainViewForKeyboardChanges.Height;
            if (_viewHeight <= 0)
                return;
            // For example, with 1800 as the height without the keyboard, a height of 1650 counts
            // as shown since 1650 < 1700, and a height of 1750 counts as hidden again.
            if (_mainViewForKeyboardChanges.Height < _viewHeight - 100)
            {
                // Further layout passes while the view stays shrunk don't raise the event again.
                if (IsKeyboardVisible) return;
                IsKeyboardVisible = true;
                // The flag changes before the 30 ms wait, so layout passes during the wait already
                // see the new state.
                await Task.Delay(30);
                OnKeyboardShown();
            }
            else if (IsKeyboardVisible)
            {
                IsKeyboardVisible = false;
                await Task.Delay(30);
                OnKeyboardHidden();
            }
        }

        public virtual void OnKeyboardShown() { }

        public virtual void OnKeyboardHidden() { }
    }
}

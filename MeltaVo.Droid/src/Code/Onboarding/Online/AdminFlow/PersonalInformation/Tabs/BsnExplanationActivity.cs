/*
 * Shows a modal screen whose header text, colours, close icon and back actions all come from
 * BsnExplanationViewmodel through MvvmCross bindings. OnCreate inflates the layout, looks up the
 * header and scroll view, and then binds them, so the bindings require both views to be found
 * first. While the screen is in the foreground the header reacts to scrolling of the content.
 * OnResume attaches that scroll effect, and OnPause and OnDestroy detach it.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Common.ScrollView;
using MileFen.Droid.Source.Molecules.HeaderContents;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    /// <summary>
    /// AdjustResize makes the window shrink when the soft keyboard opens, and StateHidden keeps the
    /// keyboard closed when the screen first appears.
    /// </summary>
    [Activity(Label = "BsnExplanationActivity", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class BsnExplanationActivity : BaseSinglePageModalActivity<BsnExplanationViewmodel>
    {
        // Private constants.

        // Private static properties.

        // Private properties.

        private HeaderText _headerText;
        /// <summary>
        /// Typed as the base ScrollView even though OnCreate assigns a NoScrollOnFocusScrollView,
        /// which must therefore derive from it.
        /// </summary>
        private Android.Widget.ScrollView _scrollView;

        // Constructor.

        // Public static properties.

        // Public properties.

        // Protected properties.

        // Public static methods.
        // Public methods.
        // Internal and protected methods.

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.bsn_explanation_activity);
            _headerText = FindViewById<HeaderText>(Resource.Id.bsn_explenation_activity_header_text);
            // The id really is spelled "explenation" here and on the header lookup, and it must
            // match the layout resource exactly.
            _scrollView = FindViewById<NoScrollOnFocusScrollView>(Resource.Id.bsn_explenation_activity_scrollview);
            SetDataBinding();
        }

        protected override void OnPause()
        {
            RemoveScrollEffect();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            // Also runs here because OnPause already removed the effect, so the header may be
            // asked to remove it a second time.
            RemoveScrollEffect();
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_headerText != null && _scrollView != null)
            {
                // The effect is re-attached on every resume because OnPause detaches it. With
                // fade-out on, the header content fades as the scroll view scrolls.
                _headerText.AddScrollEffectToHeaderContent(_scrollView, isContentFadeOutOnScroll: true);
            }
        }

        // Private static methods.
        // Private methods.

        private void SetDataBinding()
        {
            // BackCommand drives both the header's left button and the navigation bar's left
            // button, and TitleColor tints three targets, so one view-model change updates all of
            // them together.
            BindingContext.CreateBindingSet<BsnExplanationActivity, BsnExplanationViewmodel>()
                .Bind(_headerText.HeaderContent.TextField).For(p => p.Text).To(vm => vm.SubTitleText)
                .Bind(_headerText).For(p => p.BackgroundColor).To(vm => vm.HeaderBackgroundColor)
                .Bind(_headerText.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand)
                .Bind(_headerText).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose)
                .Bind(_headerText.NavigationBar.TextField).For(p => p.TextTintColor).To(vm => vm.TitleColor)
                .Bind(_headerText.NavigationBar.LeftImageButton).For(p => p.ImageTintIdle).To(vm => vm.TitleColor)
                .Bind(_headerText.NavigationBar.LeftImageButton).For(p => p.ClickCommand).To(vm => vm.BackCommand)
                .Bind(_headerText.HeaderContent.TextField).For(p => p.TextTintColor).To(vm => vm.TitleColor)
            .Apply();
        }

        private void RemoveScrollEffect()
        {
            // Uses the same null guard as OnResume, so nothing is removed if either view was never
            // found.
            if (_headerText != null && _scrollView != null)
            {
                _headerText.RemoveScrollEffectToHeaderContent(true);
            }
        }

        // Event handlers.

        // Others.
    }
}

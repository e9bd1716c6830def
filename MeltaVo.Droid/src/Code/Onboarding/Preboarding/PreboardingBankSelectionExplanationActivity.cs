/*
 * Shows a modal screen that explains bank selection during preboarding, using
 * PreboardingBankSelectionExplanationViewModel. OnCreate sets the layout, finds the header, the
 * scroll view and five list items by id, and then runs styling, behaviour and data binding in that
 * order. Each of those steps uses the fields found just before it. Only the header is bound to the
 * view model: its subtitle text, the click on its left navigation button, and that button's image.
 * The list items get no bindings in this class.
 */
using Android.App;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Common.ScrollView;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListItems;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding
{
    [Activity(Label = nameof(PreboardingBankSelectionExplanationActivity), WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class PreboardingBankSelectionExplanationActivity : BaseSinglePageModalActivity<PreboardingBankSelectionExplanationViewModel>
    {
        /// <summary>
        /// The header is tied to _scrollView in SetBehaviour and gets its three bindings in
        /// SetDataBinding.
        /// </summary>
        private HeaderText _headerText;
        private NoScrollOnFocusScrollView _scrollView;
        private ListItem _listItemUsedBulletOne;
        private ListItem _listItemUsedBulletTwo;
        private ListItem _listItemUnusedBulletOne;
        private ListItem _listItemUnusedBulletTwo;
        private ListItem _listItemUnusedBulletThree;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before the FindViewById calls below; without it each lookup
            // would return null and the later steps would fail.
            SetContentView(Resource.Layout.activity_preboarding_bank_selection_explanation);

            _headerText = FindViewById<HeaderText>(Resource.Id.header);
            _scrollView = FindViewById<NoScrollOnFocusScrollView>(Resource.Id.scrollView);
            _listItemUnusedBulletOne = FindViewById<ListItem>(Resource.Id.list_item_unused_bullet_one);
            _listItemUnusedBulletTwo = FindViewById<ListItem>(Resource.Id.list_item_unused_bullet_two);
            _listItemUnusedBulletThree = FindViewById<ListItem>(Resource.Id.list_item_unused_bullet_three);
            _listItemUsedBulletOne = FindViewById<ListItem>(Resource.Id.list_item_used_bullet_one);
            _listItemUsedBulletTwo = FindViewById<ListItem>(Resource.Id.list_item_used_bullet_two);

            // These calls run after all the lookups because each method reads the fields assigned
            // above.
            SetStyling();
            SetBehaviour();
            SetDataBinding();
        }

        private void SetStyling()
        {
            // Lets each bullet's text wrap onto several lines instead of being held to one.
            _listItemUnusedBulletOne.TextField.MultipleLines = true;
            _listItemUnusedBulletTwo.MultipleTextLines = true;
            _listItemUnusedBulletThree.TextField.MultipleLines = true;

            _listItemUsedBulletOne.MultipleTextLines = true;
            _listItemUsedBulletTwo.MultipleTextLines = true;
        }

        private void SetBehaviour()
        {
            // Links the header to the scroll view, so the header content reacts as _scrollView
            // scrolls.
            _headerText.AddScrollEffectToHeaderContent(_scrollView);
        }

        private void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet<PreboardingBankSelectionExplanationActivity, PreboardingBankSelectionExplanationViewModel> set = this.CreateBindingSet<PreboardingBankSelectionExplanationActivity, PreboardingBankSelectionExplanationViewModel>();

            set.Bind(_headerText.HeaderContent.TextField).For(x => x.Text).To(vm => vm.ScreenSubtitleText);
            // The binding names the "Click" event, so a tap on the left navigation button runs
            // BackCommand.
            set.Bind(_headerText.NavigationLeftImageButton).For("Click").To(vm => vm.BackCommand);
            set.Bind(_headerText).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);

            // The bindings declared on the set take effect only once Apply is called.
            set.Apply();
        }
    }
}

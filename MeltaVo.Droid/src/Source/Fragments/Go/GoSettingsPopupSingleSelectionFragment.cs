/*
 * Shows a white rounded popup that lists quit reasons as check-mark rows, plus a text field whose
 * visibility is bound to TextInputVisible. The rows are rebuilt from ViewModel.ReasonTableItems at
 * creation and on every DataChanged event. A row click runs that item's command with its index,
 * and each row's check state comes from its item's IsSelected when it is built. The activity's
 * ViewPager padding is adjusted for the keyboard, using the root height recorded at the first
 * layout pass after creation. Event handlers are attached in OnResume and removed in OnPause.
 */
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Model.Go;
using MeltaVo.Core.ViewModels.Go.ActivateDeactivate;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Converters.VisibilityConverters;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using System;
using System.Linq;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using Color = Android.Graphics.Color;

namespace MeltaVo.Droid.Source.Fragments.Go
{
    public class GoSettingsPopupSingleSelectionFragment : MvxBaseFragment<GoSettingsPopupSingleSelectionSubViewModel>
    {
        // android widgets
        private LinearLayout contentWrapper;
        private LinearLayout listItemWrapper;
        private AppCompatEditText quitReasonEditText;
        /// <summary>
        /// Pixel paddings, computed from dp in OnCreateView.
        /// </summary>
        private int topPadding = 0;
        private int sidePadding = 0;
        /// <summary>
        /// Taken from the activity, outside this fragment's view; the keyboard callbacks change its
        /// padding.
        /// </summary>
        private ManagableViewPager _viewPager;
        /// <summary>
        /// Root height captured at the first layout pass after OnCreateView; OnKeyboardShown
        /// measures against it.
        /// </summary>
        private int heightBeforeKeyboard;
        /// <summary>
        /// Set true in OnCreateView so that only the next global layout records
        /// heightBeforeKeyboard.
        /// </summary>
        private bool layoutChanged;

        public override int LayoutResource => Resource.Layout.fragment_go_settings_popup_single_selection;

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            contentWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.fgssp_div_content_wrapper);
            listItemWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.fgsp_list_item_wrapper);
            quitReasonEditText = RootView.FindViewById<AppCompatEditText>(Resource.Id.fgssp_ed_additional_info);
            _viewPager = Activity.FindViewById<ManagableViewPager>(Resource.Id.fg_viewpager);
            // 30 dp and 20 dp in pixels, e.g. 60 and 40 px at density 2.0; 30 dp is used for top
            // and bottom, 20 dp for the sides.
            topPadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 30, Resources.DisplayMetrics);
            sidePadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Resources.DisplayMetrics);

            contentWrapper.Background = SetRoundedBackgroundCorner();

            CreateListItemsFromModels();

            // bind to viewmodel
            MvxFluentBindingDescriptionSet<GoSettingsPopupSingleSelectionFragment, GoSettingsPopupSingleSelectionSubViewModel> set = this.CreateBindingSet<
                GoSettingsPopupSingleSelectionFragment, GoSettingsPopupSingleSelectionSubViewModel>();
            set.Bind(quitReasonEditText).For(p => p.Visibility).To(vm => vm.TextInputVisible)
                .WithConversion(BooleanToVisibleValueConverter.Name);
            set.Apply();

            SetViewToDetectKeyboardChanges(_viewPager);
            // Arms the one-time height capture in OnGlobalLayoutChanged.
            layoutChanged = true;

            return RootView;
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel.DataChanged += OnDataChanged;
            RootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            contentWrapper.Click += OnContenWrapperClicked;
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel.DataChanged -= OnDataChanged;
            RootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            contentWrapper.Click -= OnContenWrapperClicked;
        }

        public override void OnKeyboardShown()
        {
            base.OnKeyboardShown();

            // The pager's top padding becomes the difference between the root's current height and
            // the height recorded at first layout; the sides stay at 20 dp and the bottom at 30
            // dp.
            var padding = RootView.Height - heightBeforeKeyboard;

            _viewPager.SetPadding(sidePadding, padding, sidePadding, topPadding);
        }

        public override void OnKeyboardHidden()
        {
            base.OnKeyboardHidden();

            // Restores the resting padding: 30 dp top and bottom, 20 dp on the sides.
            _viewPager.SetPadding(sidePadding, topPadding, sidePadding, topPadding);
        }

        private void OnContenWrapperClicked(object sender, EventArgs e)
        {
            // A tap on the popup background hides the keyboard and takes focus off the reason
            // field.
            KeyboardUtilities.HideKeyboard(RootView, this.Context);
            quitReasonEditText.ClearFocus();
        }

        private void CreateListItemsFromModels()
        {
            // Clearing first keeps repeated rebuilds from appending duplicate rows.
            listItemWrapper.RemoveAllViews();

            foreach(GoQuitReasonTableItem settingItem in ViewModel.ReasonTableItems)
            {
                ListItemWidgetView newListItemWidgetView = new ListItemWidgetView(Context)
                {
                    Orientation = Orientation.Vertical,
                    Type = ListItemWidget.ListItemType.AlwaysVisibleCheckMark,
                    TitleText = settingItem.TitleText
                };

                // Each foreach iteration has its own settingItem, so every row's handler runs its
                // own item's command with that item's index.
                newListItemWidgetView.Click += (sender, e) =>
                {
                    settingItem.ControlClickedCommand.Execute(settingItem.Index);
                };

                // The check state is copied from the model only when rows are built; a later
                // selection change appears when DataChanged triggers a rebuild.
                newListItemWidgetView.ItemOn = settingItem.IsSelected;
                listItemWrapper.AddView(newListItemWidgetView);
            }
        }

        private GradientDrawable SetRoundedBackgroundCorner()
        {
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor((int)Color.White);
            gradientDrawable.SetCornerRadius(10);

            return gradientDrawable;
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            CreateListItemsFromModels();
        }

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            // Records the height once per OnCreateView; later layouts, such as those after the
            // keyboard appears, leave it unchanged.
            if(layoutChanged)
            {
                layoutChanged = false;
                heightBeforeKeyboard = RootView.Height;
            }

        }
    }
}

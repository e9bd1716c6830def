/*
 * Shows the rejection screen, restyles its primary button at creation, and routes both exits to
 * the view model. The header's left button runs BackCommand, while the hardware back key runs
 * BackToHomeCommand. The header handler is attached in OnResume and removed in OnPause.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Droid.Source.Factories.DrawableFactory;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Go
{
    [Activity(Label = "Go Rejected", ConfigurationChanges = ConfigChanges.Orientation
              | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden
              | SoftInput.AdjustPan)]
    public class GoRejectedView : BaseView<GoRejectedViewModel>
    {
        AutoSizingHeaderWidgetView _header;
        
        public GoRejectedView() : base(Resource.Layout.Go_GoRejectedView)
        { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _header = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.Go_Reject_HeaderWidget);
            var primaryButton = FindViewById<Button>(Resource.Id.widget_button_primary_button);
            var drawableFactory = DependencyUtils.Resolve<IDrawableFactory>();
            // Either lookup can return null, in which case the button keeps its layout background.
            if (drawableFactory != null && primaryButton != null)
            {
                primaryButton.SetBackground(drawableFactory.GetPrimaryButtonBackground(this, 0));    
            };
        }

        public override bool HandleBackPress()
        {
            // The command is started but not awaited, and true is returned immediately.
            ViewModel?.BackToHomeCommand?.ExecuteAsync();
            return true;
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            // Paired with the removal in OnPause, so the handler is never attached twice.
            _header.OnLeftButtonClicked += OnHeaderLeftButtonClicked;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _header.OnLeftButtonClicked -= OnHeaderLeftButtonClicked;
        }
        
        private async void OnHeaderLeftButtonClicked(object sender, EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }
    }
}

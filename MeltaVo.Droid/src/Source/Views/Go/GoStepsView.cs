/*
 * Shows the steps screen in portrait, restyles its primary button and, for one operation company,
 * recolours the title, description and first step number. The header's left button and the
 * hardware back key both run BackCommand. The header handler exists only between OnResume and
 * OnPause.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MeltaVo.Core;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Droid.Source.Factories.DrawableFactory;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Go
{
    [Activity(Label = "Go Steps", ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
    public class GoStepsView : BaseView<GoStepsViewModel>
    {
        AutoSizingHeaderWidgetView _header;

        public GoStepsView() : base(Resource.Layout.Go_GoStepsView)
        { }

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            
            var primaryButton = FindViewById<AppCompatButton>(Resource.Id.widget_button_primary_button);
            var drawableFactory = DependencyUtils.Resolve<IDrawableFactory>();
            // Skipped when no drawable factory is registered or the button is absent from the
            // layout.
            if (drawableFactory != null && primaryButton != null)
            {
                primaryButton.SetBackground(drawableFactory.GetPrimaryButtonBackground(this, 0));    
            };

            _header = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.Go_GoStepsView_HeaderWidget);

            // Only this company value gets the blueInCircle colour; every other company keeps the
            // colours from the layout.
            if (CompanyUtils.Current == OperationCompany.SwissCare)
            {
                var titleText = FindViewById<TextView>(Resource.Id.Go_GoStepsView_Title);
                var descriptionText = FindViewById<TextView>(Resource.Id.Go_GoStepsView_Description);
                var stepText = FindViewById<TextView>(Resource.Id.Go_GoStepsView_StepNumber1);
                // ContextCompat.GetColor returns a packed ARGB int, which is wrapped in Color for
                // SetTextColor.
                var color = new Color(ContextCompat.GetColor(this, Resource.Color.blueInCircle));
                
                titleText.SetTextColor(color);
                descriptionText.SetTextColor(color);
                stepText.SetTextColor(color);
            }
        }

        public override bool HandleBackPress()
        {
            // Not awaited; true is returned at once, whatever the command does.
            ViewModel?.BackCommand?.ExecuteAsync();
            return true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Attached here and removed in OnPause, so it is attached at most once per resume.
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

/*
 * Shows the card detail screen for GoCardDetailViewModel in portrait, with its choice-selection
 * section always hidden.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MeltaVo.Core.ViewModels.Go;

namespace MeltaVo.Droid.Source.Views.Go
{
    [Activity(Label = "Go Card Detail", ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = Android.Views.SoftInput.StateHidden | Android.Views.SoftInput.AdjustPan)]
    public class GoCardDetailView : BaseView<GoCardDetailViewModel>
    {
        public GoCardDetailView() : base(Resource.Layout.Go_GoCardDetailView)
        {}
        
        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            
            var selectChoiceLayout = FindViewById<LinearLayout>(Resource.Id.Go_GoCardDetail_SelectChoiceLayout);
            // Gone rather than Invisible, so the section takes no space and the surrounding views
            // close up around it.
            selectChoiceLayout.Visibility = Android.Views.ViewStates.Gone;
        }
    }
}

/*
 * Hosts a portrait screen for GoExplanationViewModel that binds only its header and ties the
 * header's scroll effect to the scroll view. OnCreate sets the layout, caches the views and binds
 * the header. The scroll effect is added on resume and removed on pause, so it is not left
 * attached while the screen is hidden.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Code.GoSignup;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;

namespace MeltaVo.Droid.Code.GoSignup;

[Activity(
    Label = "RejectedGoSignupActivity", 
    ScreenOrientation = ScreenOrientation.Portrait,
    WindowSoftInputMode = SoftInput.AdjustResize)]
public class GoExplanationActivity : BaseActivity<GoExplanationViewModel>
{
    private Header _header;
    private Container _containerContent;
    private ScrollView _scrollView;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.GoExplanationActivity);
        _header = FindViewById<Header>(Resource.Id.GoExplanationActivity_Header);
        _containerContent = FindViewById<Container>(Resource.Id.GoExplanationActivity_Content);
        _scrollView = FindViewById<ScrollView>(Resource.Id.GoExplanationActivity_ScrollView);

        SetDataBinding();
    }

    protected override void OnResume()
    {
        // The effect is attached before base.OnResume and removed before base.OnPause below, so
        // each resume adds it once and each pause takes it away again.
        AddScrollEffectToHeaderContent();
        
        base.OnResume();
    }

    protected override void OnPause()
    {
        RemoveScrollEffectToHeader();
        
        base.OnPause();
    }

    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<GoExplanationActivity, GoExplanationViewModel>();
        set.Bind(_header)
            .For(p => p.LeftImageButtonResource)
            .To(vm => vm.ImageResourceBack);
        set.Bind(_header)
            .For(p => p.LeftImageButtonCommand)
            .To(vm => vm.BackCommand);
        set.Bind(_header)
            .For(p => p.BackgroundColor)
            .To(vm => vm.HeaderBackGroundColor);
        set.Bind(_header.NavigationBar)
            .For(p => p.HideDivider)
            .To(vm => vm.ShowHeaderDivider)
            .WithConversion<InversedBooleanValueConverter>();
        // Apply activates every binding declared above; a binding added after this call would not
        // take effect.
        set.Apply();
    }
    
    public void AddScrollEffectToHeaderContent()
    {
        // False is passed here and on removal, keeping the two calls symmetric; the null check
        // makes this a no-op if the header was never found.
        _header?.AddScrollEffectToHeaderContent(_scrollView, false);
    }

    public void RemoveScrollEffectToHeader()
    {
        _header?.RemoveScrollEffectToHeaderContent(false);
    }
}

/*
 * Shows a portrait screen whose header is bound to a GoAssessmentViewModel and reacts to the
 * scroll view beneath it. OnCreate sets the layout, caches the views, then styles them and wires
 * the bindings, so both of those steps rely on the fields being set first. The header's scroll
 * effect is attached in OnResume and detached in OnPause, so it is only active while the screen is
 * in the foreground.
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
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Droid.Code.Common.Converters;
using TextAlignment = MileFen.Core.Enums.TextAlignment;

namespace MeltaVo.Droid.Code.GoSignup;

[Activity(
    Label = "GoAssessmentActivity", 
    ScreenOrientation = ScreenOrientation.Portrait,
    WindowSoftInputMode = SoftInput.AdjustResize)]
public class GoAssessmentActivity : BaseActivity<GoAssessmentViewModel>
{
    /// <summary>
    /// Cached by OnCreate; the scroll-effect methods use null checks, so calling them before that
    /// does nothing.
    /// </summary>
    private Header _header;
    private Container _containerContent;
    private ScrollView _scrollView;
    private TitleSTextField _textFieldTitle;
    private BodyLTextField _textFieldBody;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        
        // The layout must be set before any FindViewById call, otherwise each lookup returns null.
        SetContentView(Resource.Layout.GoAssessmentActivity);
        _header = FindViewById<Header>(Resource.Id.GoAssessmentActivity_Header);
        _scrollView = FindViewById<ScrollView>(Resource.Id.GoAssessmentActivity_ScrollView);
        _containerContent = FindViewById<Container>(Resource.Id.GoAssessmentActivity_Content);
        _textFieldTitle = FindViewById<TitleSTextField>(Resource.Id.GoAssessmentActivity_TextFieldTitle);
        _textFieldBody = FindViewById<BodyLTextField>(Resource.Id.GoAssessmentActivity_TextFieldBody);

        SetStyling();
        SetDataBinding();
    }

    protected override void OnResume()
    {
        AddScrollEffectToHeaderContent();
        
        base.OnResume();
    }

    protected override void OnPause()
    {
        RemoveScrollEffectToHeader();
        
        base.OnPause();
    }

    private void SetStyling()
    {
        MakeStatusBarTransparent();
        
        // With a transparent status bar the content would start underneath it, so the top padding
        // adds the status bar height to a fixed 60; a 24 dp status bar gives 84.
        var statusBarHeight = ActivityUtils.GetStatusBarHeightInDp();
        _containerContent.PaddingTop = (float)statusBarHeight + 60f;

        _textFieldTitle.TextAlignment = TextAlignment.Center;
        _textFieldBody.TextAlignment = TextAlignment.Center;
    }
    
    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<GoAssessmentActivity, GoAssessmentViewModel>();
        set.Bind(_header)
            .For(p => p.LeftImageButtonResource)
            .To(vm => vm.ImageResourceBack);
        set.Bind(_header)
            .For(p => p.LeftImageButtonCommand)
            .To(vm => vm.BackCommand);
        set.Bind(_header)
            .For(p => p.BackgroundColor)
            .To(vm => vm.HeaderBackGroundColor);
        // The view model says whether to show the divider while the bar takes whether to hide it,
        // so the converter flips the value: ShowHeaderDivider true yields HideDivider false.
        set.Bind(_header.NavigationBar)
            .For(p => p.HideDivider)
            .To(vm => vm.ShowHeaderDivider)
            .WithConversion<InversedBooleanValueConverter>();
        set.Apply();
    }
    
    public void AddScrollEffectToHeaderContent()
    {
        _header?.AddScrollEffectToHeaderContent(_scrollView, false);
    }

    public void RemoveScrollEffectToHeader()
    {
        _header?.RemoveScrollEffectToHeaderContent(false);
    }
}

/*
 * Shows the login-information request confirmation screen and binds it to its view model through
 * MvvmCross. OnCreate inflates the layout, looks up two containers, then styles them and applies
 * the binding. The order matters because the bound ImageResource setter writes to the scroll-view
 * container, which must already be found.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Containers;
using MeltaVo.Core.Code.RequestLoginInformation;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;
using static Java.Util.Jar.Attributes;

namespace MeltaVo.Droid.Code.RequestLoginInformation;

using Common;
using MvvmCross.Binding.BindingContext;

[Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "Request Login Information Confirmation")]
public class RequestLoginInformationConfirmationActivity : BaseActivity<RequestLoginInformationConfirmationViewModel>
{
    private MileFen.Droid.Source.Molecules.Containers.Container _scrollViewRootContainer;
    private MileFen.Droid.Source.Molecules.Containers.Container _containerBottom;

    private string _imageResource;

    public string ImageResource
    {
        get => _imageResource;
        set
        {
            _imageResource = value;
            // An empty or null image gives the content 65 units of top padding, and any non-empty
            // resource sets it to 0. For example, "" gives 65 and a set resource name gives 0.
            _scrollViewRootContainer.PaddingTop = !string.IsNullOrEmpty(_imageResource) ? 0 : 65;
        } 
    }

    #region Lifecycle
    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.RequestLoginInformationConfirmationActivity);

        _scrollViewRootContainer = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.scrollViewRootContainer);
        _containerBottom = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.containerBottom);

        SetStyling();
        SetDataBinding();
    }
    #endregion
        
    #region Private Methods
    private void SetStyling()
    {
        MakeStatusBarTransparent();

        // The height comes in dp and is cast to float for the container's padding property.
        var systemBarHeightDp = ActivityUtils.GetStatusBarHeightInDp();
        _containerBottom.PaddingTop = (float)systemBarHeightDp;
    }

    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<RequestLoginInformationConfirmationActivity, RequestLoginInformationConfirmationViewModel>();

        // Feeds the view model's image resource into ImageResource, whose setter recomputes the
        // top padding on each update.
        set.Bind(this).For(v => v.ImageResource).To(vm => vm.ImageResource);

        set.Apply();
    }
    #endregion
}

/*
 * Shows the biometrics setup screen: it inflates the layout, finds the header, the illustration,
 * the text container and two title fields, then styles, binds and lays them out in that order.
 * Data binding ties the header's close button image, tint and click to the view model, so closing
 * the page is handled there. The layout depends on CompanyUtils.Current. The illustration is
 * placed either below the header or at the top of the parent, and is sized from the header height
 * or from a quarter of the display height. For Yacht, the large title is also narrowed to 60% of
 * the display width.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MeltaVo.Core;
using MeltaVo.Core.Code.Account;
using MeltaVo.Droid.Code.Common;
using System.Drawing;
using Source = MileFen.Droid.Source;

namespace MeltaVo.Droid.Code.Account
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden, Label = "BiometricsSetupActivity")]
    public class BiometricsSetupActivity : BaseActivity<BiometricsSetupViewModel>
    {
        /// <summary>
        /// These views come from biometrics_setup_activity and are assigned in OnCreate; the Set*
        /// methods read them, so they must run after the lookups.
        /// </summary>
        private MileFen.Droid.Source.Molecules.Headers.Header _header;
        private MileFen.Droid.Source.Atoms.ImageViews.ImageView _imageViewIllustration;
        private MileFen.Droid.Source.Molecules.Containers.Container _textFieldsContainer;
        private MileFen.Droid.Source.Atoms.TextFields.TitleLTextField _largeTextField;
        private MileFen.Droid.Source.Atoms.TextFields.TitleMTextField _mediumTextField;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.biometrics_setup_activity);

            _header = FindViewById<MileFen.Droid.Source.Molecules.Headers.Header>(Resource.Id.header);
            _imageViewIllustration = FindViewById<MileFen.Droid.Source.Atoms.ImageViews.ImageView>(Resource.Id.imageViewIllustration);
            _textFieldsContainer = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.textFieldsContainer);
            _largeTextField = FindViewById<MileFen.Droid.Source.Atoms.TextFields.TitleLTextField>(Resource.Id.largeTextField);
            _mediumTextField = FindViewById<MileFen.Droid.Source.Atoms.TextFields.TitleMTextField>(Resource.Id.mediumTextField);


            // Styling, binding and behaviour run after every lookup because each one dereferences
            // these fields, and GetImageViewHeight reads _header.
            SetStyling();
            SetDataBinding();
            SetBehaviour();
        }

        private void SetStyling()
        {
            MakeStatusBarTransparent();
            _header.BackgroundColor = Color.Transparent;
            _header.NavigationBar.DividerBackgroundColor = Color.Transparent;
        }

        private void SetDataBinding()
        {
            // The set collects the three header bindings, and none of them takes effect until
            // Apply is called.
            var set = this.CreateBindingSet<BiometricsSetupActivity, BiometricsSetupViewModel>();

            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);
            set.Bind(_header.NavigationBar.LeftImageButton).For(v => v.ClickCommand).To(vm => vm.ClosePageCommand);
            set.Bind(_header.NavigationBar).For(x => x.TextAndButtonTintColor).To(vm => vm.ImageButtonCloseTintColor);

            set.Apply();
        }

        private void SetBehaviour()
        {
            // Computed once here; for Daldaren it reads the header height during OnCreate, which
            // may still be zero before layout, and the height-changed command below corrects it
            // later.
            var height = GetImageViewHeight();
            // One LayoutParams object is shared by the branches below, and each branch adds its
            // own positioning rule. If CompanyUtils.Current matches no branch, these params are
            // never assigned and the illustration keeps its layout-file params.
            var imageViewLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, (int)height);

            if (CompanyUtils.Current == OperationCompany.Daldaren)
            {
                imageViewLayoutParams.AddRule(LayoutRules.Below, Resource.Id.header);
                _textFieldsContainer.PaddingTop = 0;
                _imageViewIllustration.LayoutParameters = imageViewLayoutParams;
                // Later header height changes resize the illustration through
                // ExecuteHeaderHeightChanged, which replaces the possibly zero height computed
                // above.
                _header.HeightChangedCommand = new MvxCommand<float>(ExecuteHeaderHeightChanged);
            }

            if (CompanyUtils.Current == OperationCompany.TaldeVex)
            {
                imageViewLayoutParams.AddRule(LayoutRules.Below, Resource.Id.header);
                _imageViewIllustration.LayoutParameters = imageViewLayoutParams;
            }

            if (CompanyUtils.Current == OperationCompany.Yacht)
            {
                // For Yacht, the illustration is anchored to the top of the parent instead of
                // below the header.
                imageViewLayoutParams.AddRule(LayoutRules.AlignParentTop);
                _imageViewIllustration.LayoutParameters = imageViewLayoutParams;

                var textLabelLayout = _largeTextField.LayoutParameters;

                // MainDisplayInfo.Width is in pixels, the same unit as LayoutParams.Width. On a
                // 1080 px wide display the title gets (int)(1080 * 0.6) = 648 px.
                var displayWidth = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Width;
                var withForTextLabel = displayWidth * 0.6;

                textLabelLayout.Width = (int)withForTextLabel;

                _largeTextField.LayoutParameters = textLabelLayout;
            }
        }

        /// <summary>
        /// Reassigning LayoutParameters after editing Height makes the view lay out again. The
        /// float is truncated, so 180.7 becomes 180.
        /// </summary>
        private void ExecuteHeaderHeightChanged(float height)
        {
            var layoutParameters = _imageViewIllustration.LayoutParameters;
            layoutParameters.Height = (int)height;
            _imageViewIllustration.LayoutParameters = layoutParameters;
        }

        /// <summary>
        /// Returns the illustration height in pixels. Daldaren uses the header's current height,
        /// Yacht and TaldeVex use a quarter of the display height (2400 px gives 600), and any
        /// other company gets 0.
        /// </summary>
        private double GetImageViewHeight()
        {
            double height = 0;

            if (CompanyUtils.Current == OperationCompany.Daldaren)
            {
                height = _header.Height;
            }

            if (CompanyUtils.Current == OperationCompany.Yacht || CompanyUtils.Current == OperationCompany.TaldeVex)
            {
                var screenHeight = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Height;
                height = screenHeight * 0.25;
            }

            return height;
        }
    }
}

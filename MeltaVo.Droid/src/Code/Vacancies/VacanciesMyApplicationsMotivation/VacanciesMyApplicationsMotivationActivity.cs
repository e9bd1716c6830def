/*
 * Shows a portrait-only modal screen for a job application's motivation and wires its header to
 * the view model. After the base creation and the layout are set up, one binding set connects the
 * header's left button and second right button to their click commands and their icon resources.
 */
namespace MeltaVo.Droid.Code.Vacancies.VacanciesMyApplicationsMotivation
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using MvvmCross.Binding.BindingContext;
    using MileFen.Droid;
    using MileFen.Droid.Source.Molecules.Headers;
    using MeltaVo.Core.Code.Vacancies.VacanciesMyApplicationsMotivation;
    using MeltaVo.Droid.Code.Common.Modals;

    using Resource = global::MeltaVo.Droid.Resource;

    /// <summary>
    /// Portrait-only modal. The soft keyboard resizes the window and starts hidden.
    /// </summary>
    [Activity(Label = "VacanciesMyApplicationsMotivationActivity", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class VacanciesMyApplicationsMotivationActivity : BaseSinglePageModalActivity<VacanciesMyApplicationsMotivationViewModel>
    {

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must be set before FindViewById can find the header.
            SetContentView(Resource.Layout.activity_vacancies_my_applications_motivation);
            var headerView = FindViewById<Header>(Resource.Id.header);
            // Typed on this activity and its view model, so the property expressions below are
            // checked at compile time.
            var bindingSet = this.CreateBindingSet<VacanciesMyApplicationsMotivationActivity, VacanciesMyApplicationsMotivationViewModel>();
            // The left header button runs BackCommand and the second right button runs
            // ShareCommand.
            bindingSet.Bind(headerView.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            // The icons are bound as well, so the view model chooses which images the buttons
            // show.
            bindingSet.Bind(headerView).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);
            bindingSet.Bind(headerView.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm => vm.ShareCommand);
            bindingSet.Bind(headerView).For(v => v.SecondRightImageButtonResource).To(vm => vm.ImageResourceShare);
            // None of the bindings above take effect until Apply is called.
            bindingSet.Apply();
        }


    }
}

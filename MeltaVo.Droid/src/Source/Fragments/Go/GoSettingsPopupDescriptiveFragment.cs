/*
 * Shows a white rounded popup whose content comes from GoSettingsPopupDescriptiveSubViewModel,
 * with a header image clipped to rounded top corners and a second button whose visibility is bound
 * to the view model. The popup type is the only state kept across recreation. OnSaveInstanceState
 * writes it as JSON, and when saved state exists OnCreateView reads it back and passes it to the
 * view model's SetContent.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.ViewModels.Go.ActivateDeactivate;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Converters.VisibilityConverters;

using Color = Android.Graphics.Color;

namespace MeltaVo.Droid.Source.Fragments.Go
{
    public class GoSettingsPopupDescriptiveFragment : MvxBaseFragment<GoSettingsPopupDescriptiveSubViewModel>
    {
        /// <summary>
        /// Bundle key under which the popup type's JSON is written and read back.
        /// </summary>
        private const string _keyGoSettingsPopupType = "GoSettingsPopupType";

        // android widgets
        private AppCompatButton firstButton;
        private AppCompatButton secondButton;
        private LinearLayout contentWrapper;
        private ImageView imageView;

        public override int LayoutResource => Resource.Layout.fragment_go_settings_popup_base;

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            firstButton = RootView.FindViewById<AppCompatButton>(Resource.Id.fsgsp_txt_first_button);
            secondButton = RootView.FindViewById<AppCompatButton>(Resource.Id.fsgsp_txt_second_button);
            contentWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.fsgsp_div_content_wrapper);
            imageView = RootView.FindViewById<ImageView>(Resource.Id.fcgsp_multiselection_img_logo);

            contentWrapper.Background = SetRoundedBackgroundCorner();
            CreateRoundedImageView();

            // bind to viewmodel
            MvxFluentBindingDescriptionSet<GoSettingsPopupDescriptiveFragment, GoSettingsPopupDescriptiveSubViewModel> set = this.CreateBindingSet<
                GoSettingsPopupDescriptiveFragment, GoSettingsPopupDescriptiveSubViewModel>();
            // IsSecondButtonHidden goes through BooleanToGoneValueConverter to become the button's
            // visibility.
            set.Bind(secondButton).For(p => p.Visibility).To(vm => vm.IsSecondButtonHidden)
                .WithConversion(BooleanToGoneValueConverter.Name);
            set.Apply();

            // Restoring happens only when the fragment is recreated with saved state; on a first
            // creation nothing is read back.
            if(savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }

            return RootView;
        }
        public override void OnSaveInstanceState(Bundle outState)
        {
            // The enum is serialized to a JSON string so it can be stored in the bundle as text.
            outState.PutString(_keyGoSettingsPopupType, JsonConvert.SerializeObject(ViewModel.GoSettingsPopupType));
            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstanceState(RestoredData restoredData)
        {
            if(restoredData == null)
            {
                return;
            }

            var serialized = restoredData.GetString(_keyGoSettingsPopupType);
            // A missing or empty entry leaves the view model untouched.
            if(!string.IsNullOrEmpty(serialized))
            {
                var type = JsonConvert.DeserializeObject<GoSettingsPopupType>(serialized);
                // SetContent runs on a thread-pool task and is not awaited, so OnCreateView
                // returns before the content is set.
                Task.Run(async () => await ViewModel.SetContent(type));
            }
        }

        private GradientDrawable SetRoundedBackgroundCorner()
        {
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor((int)Color.White);
            // The radius is in pixels, not dp, so the corners look smaller on denser screens.
            gradientDrawable.SetCornerRadius(10);

            return gradientDrawable;
        }

        private void CreateRoundedImageView()
        {
            // The layout's image must be a BitmapDrawable; any other drawable type makes this cast
            // throw.
            var bitmap = ((Android.Graphics.Drawables.BitmapDrawable)imageView.Drawable).Bitmap;
            int height = bitmap.Height;
            int width = bitmap.Width;

            // Create the new bitmap with the same width and height as original bitmap
            Android.Graphics.Bitmap output = Android.Graphics.Bitmap.CreateBitmap(width, height, Android.Graphics.Bitmap.Config.Argb8888);

            // Prepare the rounded corners
            Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(output);
            Android.Graphics.Paint paint = new Android.Graphics.Paint();
            Android.Graphics.Rect rect = new Android.Graphics.Rect(0, 0, width, height);
            var rectF = new Android.Graphics.RectF(rect);
            var round = 10;

            // Apply the rounded corners
            paint.AntiAlias = true;
            // The opaque rounded rectangle drawn here serves as a mask for the image.
            canvas.DrawRoundRect(rectF, round, round, paint);

            // These two rectangles fill the lower half of the mask, squaring off the bottom
            // corners so only the top two stay rounded.
            canvas.DrawRect(0, height / 2, width / 2, height, paint);
            canvas.DrawRect(width / 2, height / 2, width, height, paint);

            // Get the source bitmap and crop it as a rectangle
            paint.SetXfermode(new Android.Graphics.PorterDuffXfermode(Android.Graphics.PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap(bitmap, rect, rect, paint);


            imageView.SetImageBitmap(output);
        }
    }
}

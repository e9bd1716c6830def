/*
 * Extends the base input field by forcing its edit text onto one line and adding a hidden square
 * image to its input container. The image is 40 dp on each side, padded on all sides by the
 * style's image padding, with both sizes converted from dp to pixels. The image stays hidden until
 * a caller shows it through ImageView.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Molecules.InputFields;
using MileFen.Core.Resources.Styles.InputFields;
using MileFen.Droid.Source.Extentions;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.InputFields
{
    /// <summary>
    /// A single-line input field with an optional image at its end.
    /// </summary>
    public class InputField : BaseInputField, IInputField
    {
        private ImageView _imageView;

        public InputField(Context context) : base(context) { }
        protected InputField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public InputField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public InputField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IImageView ImageView => _imageView;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            EditText.SetSingleLine(true);
            var size = (int)Context.DpToPixels(40);
            // Both sides of the square use the same converted 40 dp size, and the image starts
            // hidden so it takes no space until a caller shows it.
            _imageView = new ImageView(Context) { IsHidden = true, LayoutParameters = new LinearLayout.LayoutParams(size, size) };
            var padding = (int)Context.DpToPixels(InputFieldStyles.InputFieldStyle.PaddingImage);
            _imageView.SetPadding(padding, padding, padding, padding);
            // AddView appends, so the image goes after whatever the container already holds once
            // the base has been built.
            InputContainer.AddView(_imageView);
        }
    }
}

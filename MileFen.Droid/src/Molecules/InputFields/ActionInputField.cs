/*
 * Adds a trailing image button to the base input row and ties the button's command and image to
 * two properties. The button starts hidden and appears once a non-empty image resource is set.
 * ClickCommand and ImageButton read through to the button, so ConstructComponent must have run
 * first.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.InputFields;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MileFen.Droid.Source.Molecules.InputFields
{
    /// <summary>
    /// An input field with an image button at its end (show password, clear, search...); the
    /// button runs ClickCommand.
    /// </summary>
    public class ActionInputField : BaseInputField, IActionInputField
    {
        private ImageButton _imageButton;

        public ActionInputField(Context context) : base(context) { }
        protected ActionInputField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ActionInputField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ActionInputField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IImageButton ImageButton => _imageButton;

        public IMvxAsyncCommand ClickCommand { get => _imageButton.ClickCommand; set => _imageButton.ClickCommand = value; }

        public string ImageResource
        {
            get => _imageButton.ImageResource;
            set
            {
                _imageButton.ImageResource = value;
                // A null or empty resource hides the button again, so clearing the resource also
                // takes it out of view.
                _imageButton.IsHidden = string.IsNullOrEmpty(value);
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            EditText.SetSingleLine(true);
            _imageButton = new ImageButton(Context) { IsHidden = true, ShownByImage = true };
            // Added after the EditText, whose weight of 1 fills the rest of the row, so the button
            // sits at the row's end.
            InputContainer.AddView(_imageButton);
        }
    }
}

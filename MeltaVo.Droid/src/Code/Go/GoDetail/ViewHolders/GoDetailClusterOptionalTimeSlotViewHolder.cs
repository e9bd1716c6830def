/*
 * Holds one optional time-slot row with a selection checkbox toggle and a feedback text field. It
 * only finds its views and styles them: named checkbox images for the checked and unchecked idle
 * states, a disabled tint, and one text colour for the feedback. It has the same first-row padding
 * rule as the mandatory slot row.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using MileFen.Droid.Source.Atoms.FeedbackTextFields;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;
using Color = Android.Graphics.Color;
using MeltaVo.Core.Code.Go.Common;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.TextFields;

namespace MeltaVo.Droid.Code.Go.GoDetail.ViewHolders
{
    public class GoDetailClusterOptionalTimeSlotViewHolder : ListViewViewHolder
    {
        private readonly FeedbackTextField _feedback;
        private readonly Container _container;
        private readonly Card _card;
        private readonly ImageToggleButtonSmall _toggleSelected;

        private bool _isFirstItem;
        /// <summary>
        /// The first row gets 20 units of top padding and later rows get 5.
        /// </summary>
        public bool IsFirstItem
        {
            get => _isFirstItem;
            set
            {
                _isFirstItem = value;
                _container.PaddingTop = _isFirstItem ? 20f : 5f;
            }
        }

        public GoDetailClusterOptionalTimeSlotViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            _container = view.FindViewById<Container>(Resource.Id.container);
            _toggleSelected = view.FindViewById<ImageToggleButtonSmall>(Resource.Id.selectedToggle);
            _feedback = view.FindViewById<FeedbackTextField>(Resource.Id.feedbackText);

            SetStyling();
        }

        private void SetStyling()
        {
            // The toggle images are given by resource name for the checked and unchecked idle
            // states.
            _toggleSelected.ImageResourceCheckedIdle = "checkbox_selected";
            _toggleSelected.ImageResourceUncheckedIdle = "checkbox_idle";
            _toggleSelected.ImageTintDisabled = new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, SolneriaColors.UIGrey20);

            // The strikethrough and idle states get the same body-S text colour, so striking text
            // through does not change its colour.
            _feedback.TextColorStrikethrough = _feedback.TextColorIdle = TextFieldStyles.BodySTextFieldStyle.TextColor;
        }
    }
}

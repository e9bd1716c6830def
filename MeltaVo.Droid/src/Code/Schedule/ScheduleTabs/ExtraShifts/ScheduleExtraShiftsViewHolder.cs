/*
 * Holds the views of one extra-shift row. Binding and styling are deferred until a data context
 * exists. The countdown text is set directly from the row's ExtraShift each time
 * UpdateCountdownText is called, rather than through a binding.
 */
using Android.Views;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Schedule.Common;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ExtraShifts
{
    public class ScheduleExtraShiftsViewHolder : ListViewViewHolder
    {
        private readonly ImageView _navigationImageView;
        private readonly DefaultDivider _divider;

        public readonly BodySTextField _shiftCountdownTextView;

        public ScheduleExtraShiftsViewHolder(View view, IMvxAndroidBindingContext bindingContext) : base(view, bindingContext)
        {
            _navigationImageView = view.FindViewById<ImageView>(Resource.Id.extrashiftsNavigationImageView);
            _divider = view.FindViewById<DefaultDivider>(Resource.Id.extrashiftDivider);
            _shiftCountdownTextView = view.FindViewById<BodySTextField>(Resource.Id.extraShiftCountDownTextView);

            // DelayBind defers these steps until the holder has a data context to bind against.
            this.DelayBind(() =>
            {
                SetBindings();
                SetStyling();
            });
        }

        private void SetStyling()
        {
            _navigationImageView.ImageResource = "arrows_chevron_right";
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<ScheduleExtraShiftsViewHolder, ExtraShift>();
            
            set.Bind(_navigationImageView).For(x => x.ImageTintColor)
                .To(m => m.ImageTintColor);
            
            set.Apply();
        }

        public void UpdateCountdownText()
        {
            // A null data context leaves the text unchanged, while one of another type makes the
            // cast throw.
            var extraShift = (ExtraShift)DataContext;

            if (extraShift != null)
            {
                _shiftCountdownTextView.Text = extraShift.CountdownTitle;
                // Invalidate asks for a redraw so the new countdown shows at once.
                _shiftCountdownTextView.Invalidate();
            }
        }
    }
}

/*
 * Holds one carousel item that shows a JobApplication, keeping references to its date and title
 * text fields. The item's bindings are set up only when a data context arrives.
 */
using System;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Atoms.TextFields;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyPreviousMotivations;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDirectApplyPreviousMotivations
{
    public class VacanciesDirectApplyPreviousMotivationsViewHolder : MvxRecyclerViewHolder
    {
        private readonly BodyMTextField _dateTextField;
        private readonly TitleSTextField _titleTextField;

        public VacanciesDirectApplyPreviousMotivationsViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _dateTextField = itemView.FindViewById<BodyMTextField>(Resource.Id.dateTextField);
            _titleTextField = itemView.FindViewById<TitleSTextField>(Resource.Id.titleTextField);
            // The title is capped at two lines so that long titles do not stretch the carousel
            // item.
            _titleTextField.MaxLines = 2;

            // DelayBind postpones SetBindings until the holder receives its DataContext, which is
            // the JobApplication shown by this item.
            this.DelayBind(() =>
            {
                SetBindings();
            });
        }

        /// <summary>
        /// The Xamarin runtime uses this constructor when it wraps an existing Java object, so it
        /// does no view lookup or binding of its own.
        /// </summary>
        protected VacanciesDirectApplyPreviousMotivationsViewHolder(nint handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<VacanciesDirectApplyPreviousMotivationsViewHolder, Core.Code.Vacancies.Common.JobApplication>();
        
            // The date field's text tint follows the item's ImageTintColor.
            set.Bind(_dateTextField)
                .For(x => x.TextTintColor)
                .To(m => m.ImageTintColor);

            set.Apply();
        }
    }
}

/*
 * Extends the feedback input field with a list of criteria items shown below the field. Each
 * ConstructComponent calls its base first, so the children end up in this order: the input row,
 * the feedback text, then this list. Setting CriteriaItems stores the list and hands the same
 * reference to the list view, which renders it through the criteria item adapter.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MileFen.Core.Definitions.Molecules.InputFields;
using MileFen.Core.Models.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.InputFields.Adapters;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MileFen.Droid.Source.Molecules.InputFields
{
    /// <summary>
    /// An action input field with a feedback text and, below it, the list of criteria the text
    /// must meet (password rules and the like), shown through the criteria item adapter.
    /// </summary>
    public class ActionInputFieldWithCriteriaWithFeedback : ActionInputFieldWithFeedback, IActionInputFieldWithCriteria
    {
        private ListView _criteriaListView;
        private IList<CriteriaItem> _criteriaItems;

        public ActionInputFieldWithCriteriaWithFeedback(Context context) : base(context) { }
        protected ActionInputFieldWithCriteriaWithFeedback(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ActionInputFieldWithCriteriaWithFeedback(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ActionInputFieldWithCriteriaWithFeedback(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IList<CriteriaItem> CriteriaItems
        {
            get => _criteriaItems;
            set
            {
                _criteriaItems = value;
                // Needs ConstructComponent to have created the list view; the getter returns the
                // stored reference.
                _criteriaListView.Items = value;
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            _criteriaListView = new ListView(Context) { EnableEmptyView = false, Spacing = 0 };
            // The binding context wraps an inflater from this view's Context, so MvvmCross can
            // bind the adapter's item views.
            _criteriaListView.Adapter = new CriteriaItemAdapter(this)
            {
                BindingContext = new MvxAndroidBindingContext(Context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(Context)))
            };
            AddView(_criteriaListView);
        }
    }
}

/*
 * Holds one week header row in the cluster list and adjusts only its top padding, depending on
 * whether it is the first row.
 */
using Android.Views;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Go.GoDetail.ViewHolders
{
    public class GoDetailClusterWeekViewHolder : ListViewViewHolder
    {
        private Container _containerTextField;
        private bool _isFirstItem;
        /// <summary>
        /// The first week gets no top padding and later weeks get 20 units. The null check skips
        /// the padding change if the container was not found in the row layout.
        /// </summary>
        public bool IsFirstItem
        {
            get => _isFirstItem;
            set
            {
                _isFirstItem = value;
                if (_containerTextField != null)
                {
                    _containerTextField.PaddingTop = _isFirstItem ? 0f : 20f;
                }
            }
        }

        public GoDetailClusterWeekViewHolder(View view, IMvxAndroidBindingContext bindingContext) :
            base(view, bindingContext)
        {
            _containerTextField = view.FindViewById<Container>(Resource.Id.textFieldsContainer);
        }
    }
}

/*
 * Recycler adapter for the bank selection list. Each cell is inflated from a bound layout with its
 * own binding context and wrapped in a SignBankSelectionViewHolder, and each bind lets that holder
 * refresh its bank logo after the base binding has run.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs;
using MeltaVo.Droid.Code.Common;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.ListViews;
using AndroidX.RecyclerView.Widget;
using Android.Views;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    public class SignBankSelectionAdapter : ListViewAdapter
    {
        public SignBankSelectionAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A fresh binding context per cell, sharing the adapter's inflater holder, keeps each
            // row's bindings apart. attachToParent is false because the RecyclerView adds the view
            // itself.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = context.BindingInflate(MeltaVo.Droid.Resource.Layout.sign_bank_selection_cell, parent, false);
            return new SignBankSelectionViewHolder(view, context)
            {
                Id = MeltaVo.Droid.Resource.Layout.sign_bank_selection_cell
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Positions at or past ItemCount return without binding: position 5 in a four-item
            // list leaves the holder untouched.
            if (position >= ItemCount) return;

            base.OnBindViewHolder(holder, position);

            if (holder is SignBankSelectionViewHolder customHolder)
            {
                customHolder.UpdateView();
            }
        }
    }
}

/*
 * RecyclerView adapter for the job type selection list. It inflates the same item layout for every
 * view type, and passes each holder its own binding context together with the command supplied at
 * construction.
 */
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.GoSignup.Tabs;

namespace MeltaVo.Droid.Code.GoSignup.Tabs;

public class JobTypesSelectionListViewAdapter : ListViewAdapter
{
    private readonly IMvxAsyncCommand _selectorClickedCommand;

    public JobTypesSelectionListViewAdapter(IMvxAndroidBindingContext bindingContext, IMvxAsyncCommand selectorClickedCommand) : base(bindingContext)
    {
        _selectorClickedCommand = selectorClickedCommand;
    }

    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // Each row gets a new binding context built from the parent's context and the shared
        // inflater holder, so every item binds on its own.
        MvxAndroidBindingContext bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

        View view = bindingContext.BindingInflate(Resource.Layout.item_workarrangement_jobtype, parent, false);

        // The holder's Id is set to the layout resource id, and the selector command is passed on
        // to every row.
        return new JobTypesSelectionViewHolder(view, bindingContext, _selectorClickedCommand) { Id = Resource.Layout.item_workarrangement_jobtype };
    }
}

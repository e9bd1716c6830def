/*
 * Builds the rows of the expense detail attachment list. Each row gets its own binding context and
 * is inflated with bindings from the attachment item layout. Its list item is then given the brand
 * colour and clicks are turned off. Finally the row is wrapped in an
 * ExpensesDetailAttachmentViewHolder tagged with that layout id.
 */
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Core.Resources.ColorSets;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Code.Expenses.ExpensesSubmit
{
  // **********************************************************************
  // Class ExpensesDetailAttachmentAdapter.cs
  //
  // UI
  // **********************************************************************
  public class ExpensesDetailAttachmentAdapter : ListViewAdapter
  {
    // **********************************************************************
    // Constructor
    // **********************************************************************
    public ExpensesDetailAttachmentAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
    {
    }

    // **********************************************************************
    // Override methods
    // **********************************************************************
    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
      // A new binding context for each row is made from the parent's Android context and the
      // adapter's inflater holder, which keeps each row's bindings apart from the others.
      IMvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
      // attachToRoot is false because the RecyclerView attaches the row view itself.
      View view = context.BindingInflate(Resource.Layout.item_expenses_detail_attachment, parent, false);

      DefaultDivider divider = view.FindViewById<DefaultDivider>(Resource.Id.divider);
      NavigationalListItem navigationalListItem = view.FindViewById<NavigationalListItem>(Resource.Id.navigationalListItem);

      // The styling runs only when the inflated layout holds both the divider and the list item;
      // if either is missing, the row keeps its default look.
      if (divider != null && navigationalListItem != null)
      {
        navigationalListItem.TextColor = ColorSetsBrand.BrandSet1;
        navigationalListItem.LeftImageTintColor = ColorSetsBrand.BrandSet1;
        navigationalListItem.Clickable = false;
      }

      var viewHolder = new ExpensesDetailAttachmentViewHolder(view, context) { Id = Resource.Layout.item_expenses_detail_attachment };
      return viewHolder;
    }
  }
}

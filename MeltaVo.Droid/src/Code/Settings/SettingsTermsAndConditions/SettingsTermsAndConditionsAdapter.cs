/*
 * Creates the terms and conditions list rows. Each created row gets a fresh binding context on the
 * parent's context, sharing the adapter's layout inflater holder. It also gets a
 * SettingsTermsAndConditionsViewHolder around the inflated listitem_settingstermsandconditions
 * layout.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsTermsAndConditions
{
    public class SettingsTermsAndConditionsAdapter : ListViewAdapter
    {
        public SettingsTermsAndConditionsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            return new SettingsTermsAndConditionsViewHolder(bindingContext.BindingInflate(Resource.Layout.listitem_settingstermsandconditions, parent, false), bindingContext);
        }
    }
}

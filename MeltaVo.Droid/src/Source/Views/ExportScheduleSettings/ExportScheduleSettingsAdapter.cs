/*
 * Adds a footer row to the shared settings adapter, shown only while the setting is not supported.
 * ItemCount, GetItemViewType, OnCreateViewHolder and OnBindViewHolder all check
 * IsSettingSupported, so the footer takes the last position only while that flag is false. The
 * constructor builds one footer text view, and every footer holder reuses it. The
 * IsSettingSupported setter also shows or hides that view, so the flag and the footer stay in
 * step.
 */
using Android.Content;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.ViewModels.ExportScheduleSettings;
using MeltaVo.Droid.Source.Base.AppSettings;
using MeltaVo.Droid.Source.Base.AppSettings.ViewHolders;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Views.ExportScheduleSettings
{
    public class ExportScheduleSettingsAdapter : AppSettingsAdapter
    {
        /// <summary>
        /// View type id for the footer row. It must differ from every view type the base adapter
        /// returns, or OnCreateViewHolder would send base rows to the footer branch.
        /// </summary>
        private const int ViewTypeFooter = 3;

        /// <summary>
        /// Built once and passed to every footer holder, so the footer's look and visibility live
        /// on this one view and are not bound per position.
        /// </summary>
        private readonly AppCompatTextView mFooterView;
        private bool mIsSupported;

        public ExportScheduleSettingsAdapter(Context context) : base(context)
        {
            mFooterView = CreateFooterView(context);
        }

        private AppCompatTextView CreateFooterView(Context context)
        {
            var footer = new AppCompatTextView(context);
            var margin = context.Resources.GetDimensionPixelSize(Resource.Dimension.padding_small);
            footer.SetPadding(margin, margin, margin, margin);
            var subHeaderFontSize = context.Resources.GetDimensionPixelSize(Resource.Dimension.text_size_small);
            footer.SetTextSize(ComplexUnitType.Px, subHeaderFontSize);
            footer.SetTextColorResource(context, Resource.Color.legacy_text_color_disabled);
            footer.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            footer.Gravity = GravityFlags.Center;
            return footer;
        }

        /// <summary>
        /// Example: with 4 base rows and IsSettingSupported false, the count is 5 and position 4 is
        /// the footer. With the flag true, the count stays at 4.
        /// </summary>
        public override int ItemCount => base.ItemCount + (IsSettingSupported ? 0 : 1);

        public override int GetItemViewType(int position)
        {
            // Only the last position can be the footer, and only while the flag is false. Every
            // other position keeps the base adapter's type.
            if (position == ItemCount - 1 && !IsSettingSupported)
                return ViewTypeFooter;

            return base.GetItemViewType(position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == ViewTypeFooter)
                return new AppSettingFooterViewHolder(mFooterView);
            return base.OnCreateViewHolder(parent, viewType);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var itemViewType = GetItemViewType(position);
            // The footer view is fully set up when it is created, so it has nothing to bind per
            // position and is kept out of the base binding.
            if (itemViewType == ViewTypeFooter)
            {
                // nop
            }
            else
                base.OnBindViewHolder(holder, position);
        }

        public bool IsSettingSupported
        {
            get { return mIsSupported; }
            set
            {
                mIsSupported = value;
                // Gone when supported and Visible otherwise, which matches whether ItemCount
                // includes the footer row.
                mFooterView.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }
    }
}

/*
 * Feeds the explanation list: a leading row showing the body text, then one row per chapter from
 * the base adapter, with chapter titles also used as sticky headers. ItemCount, GetItemViewType
 * and GetItem shift every position by one against the base items, so position 0 is the body-text
 * row and position n shows base item n-1. OnCreateViewHolder picks a layout and holder type from
 * the view type. OnBindViewHolder fills each holder by its type and renders chapter explanations
 * as styled HTML in a web view.
 */
using System.Drawing;
using System.Globalization;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Colors;
using MileFen.Core.Resources.Styles.TextFields;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews.StickyHeaderListView;
using MeltaVo.Core.Code.Onboarding.Online.Common;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs
{
    public class VudListViewAdapter : BaseStickyHeaderListViewAdapter
    {
        /// <summary>
        /// View type of the body-text row. Position 0 always gets it; other positions take the base
        /// adapter's types, where 0 means a chapter title row.
        /// </summary>
        private const int TYPE_HEADER = 3;
        private readonly string _bodyText = string.Empty;

        public VudListViewAdapter(IMvxAndroidBindingContext bindingContext, string bodyText) : base(bindingContext)
        {
            _bodyText = bodyText;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context on the parent's context, sharing the
            // adapter's layout inflater holder.
            IMvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            switch (viewType)
            {
                case TYPE_HEADER:
                    View headerView = context.BindingInflate(Resource.Layout.VUD_explanation_page_header_item, parent, false);
                    return new VudListViewHeaderViewHolder(headerView, context) { Id = viewType };
                
                case 0:
                    View groupHeaderView = context.BindingInflate(Resource.Layout.VUD_explanation_page_currentitem, parent, false);
                    return new VudItemHeaderViewHolder(groupHeaderView, context) { Id = viewType };
                
                default:
                    View cellView = context.BindingInflate(Resource.Layout.VUD_explanation_page_item, parent, false);
                    return new VudItemViewHolder(cellView, context) { Id = viewType };
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Base binding runs first. The switch then fills what the layouts don't bind, keyed on
            // the holder type created in OnCreateViewHolder.
            base.OnBindViewHolder(holder, position);
            switch (holder)
            {
                case VudItemHeaderViewHolder itemHeaderViewHolder:
                    SetStickyHeaderData(itemHeaderViewHolder.ItemView, position);
                    break;

                case VudListViewHeaderViewHolder headerViewHolder:
                {
                    BodyLTextField headerTextView =
                        headerViewHolder.ItemView.FindViewById<BodyLTextField>(Resource.Id.VUDExplanationHeaderBody);
                    headerTextView.Text = _bodyText;
                    SetStickyHeaderData(headerViewHolder.ItemView, position);
                    break;
                }

                case VudItemViewHolder vudItemViewHolder:
                {
                    // The position is a view position, and GetItem subtracts one, so row 3 reads
                    // base item 2.
                    if (GetItem(position) is VudChapter vudChapter)
                    {
                        // A line height in CSS pixels. It is written below with InvariantCulture,
                        // so it always reads 24.8 and never 24,8 under cultures that use a decimal
                        // comma.
                        float lineHeight = 24.8f;

                        //letter-spacing, line-height
                        string styles = "<html>" +
                                        $"<head>" +
                                        $"<style type=\"text/css\"> " +
                                        $"ol li {{ margin-left: -15px; }}" +
                                        //Font-family, font-size
                                        $"@font-face {{" +
                                        $"font-family: MyFont; " +
                                        $"src: url('file:///android_asset/Graphik-Regular.ttf')" +
                                        $"}}" +
                                        $"body {{" +
                                        $"font-family: MyFont;" +
                                        $"font-size: 16px;" +
                                        $"}}" +
                                        $"</style>" +
                                        $"</head>" +
                                        $"<body>" +
                                        $"<div style=\"color: {HexConverter(TextFieldStyles.BodyMTextFieldStyle.TextColor)}; letter-spacing: 0px; line-height: {lineHeight.ToString(CultureInfo.InvariantCulture)}px;\">{vudChapter.Explanation}</div>" +
                                        $"</body>" +
                                        $"</html>";

                        // The transparent background lets the row's own background show through,
                        // and the web view is kept unfocusable so it does not take focus from the
                        // list. The HTML is loaded as a string, with the font file referenced by
                        // its asset URL.
                        WebView webView = vudItemViewHolder.ItemView.FindViewById<WebView>(Resource.Id.vudChapterExplanationWebView);
                        webView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                        webView.Focusable = false;
                        webView.FocusableInTouchMode = false;
                        webView.LoadDataWithBaseURL("", styles, "text/html", "utf-8", null);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Writes the red, green and blue channels as two uppercase hex digits each and drops
        /// alpha; for example, 255, 128, 0 becomes #FF8000.
        /// </summary>
        private static string HexConverter(System.Drawing.Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        public override int GetStickyHeaderLayout(int headerPosition)
        {
            // Position 0 is the body-text row and uses that row's layout; every other header uses
            // the chapter title layout.
            if (headerPosition == 0)
            {
                return Resource.Layout.VUD_explanation_page_header_item;
            }
            
            return Resource.Layout.VUD_explanation_page_currentitem;
        }

        public override void SetStickyHeaderData(View header, int headerPosition)
        {
            // The body-text row has no chapter title; its text is set in OnBindViewHolder instead.
            if (headerPosition == 0)
            {
                return;
            }
            TitleSTextField headerTextView = header.FindViewById<TitleSTextField>(Resource.Id.listItemTitle);
            Container container = header.FindViewById<Container>(Resource.Id.listItemContainer);

            // A missing view or a non-chapter item leaves the header unchanged.
            if (headerTextView != null && container != null && GetItem(headerPosition) is VudChapter vudChapter)
            {
                container.BackgroundColor = (RgnColor)vudChapter.HeaderBackgroundColor;
                headerTextView.Text = vudChapter.Title;
                headerTextView.TextTintColor = vudChapter.TextFieldTextTintColor;
            }
        }

        public override void StickyHeaderClicked(int headerPosition)
        {
            
        }

        public override int ItemCount => base.ItemCount + 1; // To display first cell with body text
        public override int GetItemViewType(int position)
        {
            return position == 0 ? TYPE_HEADER : base.GetItemViewType(position);
        }

        /// <summary>
        /// Converts a view position to an item index by subtracting one, so view position 1 returns
        /// item 0. Position 0 returns item 0 as well (none while no chapters are loaded), and it is
        /// not a chapter row.
        /// </summary>
        public override object GetItem(int viewPosition)
        {
            if (viewPosition == 0)
            {
                return base.ItemCount > 0 ? base.GetItem(viewPosition) : null;
            }
            
            return base.GetItem(viewPosition - 1);
        }
    }
}

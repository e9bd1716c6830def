/*
 * Holds a section title row whose separator line can be shown or removed through ShowLine.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Views.Network.CompanyDetail {
    public class NetworkTitleViewHolder : RecyclerView.ViewHolder {
        private View seperatorView;
        private bool showLine;

        public NetworkTitleViewHolder(View view) : base(view) {
            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.title);
            seperatorView = view.FindViewById<View>(Resource.Id.separator);
        }

        /// <summary>
        /// The setter applies the change at once: true makes the separator Visible, false sets it
        /// Gone so it takes no layout space. Until ShowLine is assigned the getter returns false
        /// while the separator keeps the layout's own visibility.
        /// </summary>
        public bool ShowLine
        {
            get
            {
                return showLine;
            }
            set
            {
                showLine = value;

                if (showLine)
                {
                    seperatorView.Visibility = ViewStates.Visible;
                } else
                {
                    seperatorView.Visibility = ViewStates.Gone;
                }
            }
        }

        public AppCompatTextView TitleTextView { get; private set; }
    }
}

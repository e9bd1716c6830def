/*
 * Displays one contact row in the company details list and turns its taps into view-model
 * commands. The row view runs itemClickedCommand and the star wrapper runs localClickedCommand,
 * each with the Contact currently set on the holder. SetLocal switches the star between a filled
 * icon in the theme's accent color and an outlined one in its secondary color; both colors are
 * read once when the holder is built.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model.Network;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Views.Network.CompanyDetail {
    public class NetworkContactViewHolder : RecyclerView.ViewHolder {
        private ImageView _starView;
        private LinearLayout _starViewWrapper;
        private LinearLayout _nameViewWrapper;
        private View _view;
        private Context _context;
        private Color _localColor;
        private Color _normalColor;
        
        private IMvxCommand localClickedCommand;
        private IMvxCommand itemClickedCommand;

        public NetworkContactViewHolder(View view, Context context, IMvxCommand localClickedCommand, IMvxCommand itemClickedCommand) : base(view) {
            _context = context;
            this.localClickedCommand = localClickedCommand;
            this.itemClickedCommand = itemClickedCommand;

            _nameViewWrapper = view.FindViewById<LinearLayout>(Resource.Id.name_view_wrapper);
            _view = view;

            _localColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.accent);
            _normalColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.secondary);

            NameTextView = view.FindViewById<AppCompatTextView>(Resource.Id.name);
            FunctionTextView = view.FindViewById<AppCompatTextView>(Resource.Id.function);
            CircleNameTextView = view.FindViewById<AppCompatTextView>(Resource.Id.circle_name);

            _starView = view.FindViewById<ImageView>(Resource.Id.star);
            _starViewWrapper = view.FindViewById<LinearLayout>(Resource.Id.star_wrapper);

            // Handlers are attached once per holder, not per bind; since Contact is read when a
            // tap happens, a recycled holder reports its current contact.
            InitializeAndAttachEvents(view, _starViewWrapper);
        }

        public AppCompatTextView CircleNameTextView { get; private set; }
        public AppCompatTextView NameTextView { get; private set; }
        public AppCompatTextView FunctionTextView { get; private set; }
        /// <summary>
        /// Must be set when the row is bound; until then both click handlers pass null to their
        /// command.
        /// </summary>
        public NetworkContact Contact { get; set; }
        public LinearLayout StarViewWrapper { get { return _starViewWrapper; } }

        /// <summary>
        /// Sets both the drawable and its tint on each call, so a recycled holder switching from
        /// local to not local shows no leftover filled star.
        /// </summary>
        public void SetLocal(bool isLocal) {
            if (isLocal) {
                _starView.SetDrawableByName(_context, "ic_star");
                _starView.SetColorFilter(_localColor);
            } else {
                _starView.SetDrawableByName(_context, "ic_star_border");
                _starView.SetColorFilter(_normalColor);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Removes the same two handlers InitializeAndAttachEvents added, so the views stop
                // calling into this holder.
                _starViewWrapper.Click -= OnFavoriteClick;
                _view.Click -= OnViewClick;
            }

            base.Dispose(disposing);
        }


        private void InitializeAndAttachEvents(View view, LinearLayout starViewWrapper) {
            view.Click += OnViewClick;
            starViewWrapper.Click += OnFavoriteClick;
        }

        private void OnFavoriteClick(object sender, EventArgs e) {
            // Commands are null-checked, so a holder built without one ignores that tap.
            localClickedCommand?.Execute(Contact);
        }

        private void OnViewClick(object sender, EventArgs e) {
            itemClickedCommand?.Execute(Contact);
        }
    }
}

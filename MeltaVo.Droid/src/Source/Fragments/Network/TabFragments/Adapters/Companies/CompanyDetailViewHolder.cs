/*
 * Holds the views of one company row, which are looked up once from the inflated layout. A tap
 * anywhere on the row runs the navigation command with whatever Company the adapter bound last.
 * The constructor attaches the click handler through InitializeView, and Dispose detaches it.
 */
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;

using Android.Views;
using Android.Widget;

using MvvmCross.Commands;

using MeltaVo.Core.Model.Network;
using System;
using MeltaVo.Core.Model;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Companies
{
    public class CompanyDetailViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// May be null, in which case OnViewClick does nothing.
        /// </summary>
        private IMvxAsyncCommand<Company> _navigateCommand;

        private View _view;

        public CompanyDetailViewHolder(View view, IMvxAsyncCommand<Company> navigateCommand) : base(view)
        {
            _view = view;
            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.titleTextView);
            CurrentlyActiveEmployeeTextView = view.FindViewById<AppCompatTextView>(Resource.Id.currentlyActiveEmployeeTextView);
            EmployeeWorkedTextView = view.FindViewById<AppCompatTextView>(Resource.Id.employeeWorkedTextView);
            MarkerIcon = view.FindViewById<ImageView>(Resource.Id.markerIcon);
            Wrapper = view.FindViewById<LinearLayout>(Resource.Id.wrapper);
            _navigateCommand = navigateCommand;

            InitializeView(_view);
        }

        /// <summary>
        /// The adapter writes this on every bind, and the click handler reads it at tap time. It
        /// stays null until the first bind.
        /// </summary>
        public Company Company
        {
            get;set;
        }

        public LinearLayout Wrapper
        {
            get;
            private set;
        }

        public AppCompatTextView TitleTextView
        {
            get;
            private set;
        }

        public AppCompatTextView CurrentlyActiveEmployeeTextView
        {
            get;
            private set;
        }

        public AppCompatTextView EmployeeWorkedTextView
        {
            get;
            private set;
        }

        public ImageView MarkerIcon
        {
            get;
            private set;
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is detached only when disposing is true.
            if (disposing)
            {
                _view.Click -= OnViewClick;
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes the whole root view clickable and gives it a drawable background, then subscribes
        /// the handler that Dispose removes.
        /// </summary>
        private void InitializeView(View view)
        {
            view.Clickable = true;
            view.Background = ContextCompat.GetDrawable(view.Context, Resource.Drawable.selector_base9);
            view.Click += OnViewClick;

        }

        private void OnViewClick(object sender, EventArgs e)
        {
            // The command receives Company as it is at the moment of the tap, even if it is still
            // null.
            _navigateCommand?.Execute(Company);
        }
    }
}

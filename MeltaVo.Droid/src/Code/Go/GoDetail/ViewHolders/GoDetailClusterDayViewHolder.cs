/*
 * Holds one day row in the cluster list: a centred date and day label above a nested list of that
 * day's time slots. Binding is deferred through DelayBind. Once a GoClusterDay data context is
 * set, it creates the time-slot adapter, binds ClusterJobs into the nested list and applies the
 * styling. OnAttachedToWindow reconnects the adapter and items if the adapter has been cleared,
 * and Dispose clears it.
 */
using System.Collections.Generic;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Droid.Code.Go.GoDetail.Adapters;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using TextAlignment = MileFen.Core.Enums.TextAlignment;

namespace MeltaVo.Droid.Code.Go.GoDetail.ViewHolders
{
    public class GoDetailClusterDayViewHolder : ListViewViewHolder
    {
        private Container _textFieldsContainer;
        private BodyMTextField _date;
        private BodySTextField _day;
        private MileFen.Droid.Source.Molecules.ListViews.ListView _timeSlotsListView;
        private GoClusterTimeSlotsAdapter _adapter;
        private List<GoClusterJob> _clusterJobs;

        /// <summary>
        /// The setter pushes the list straight into the nested list view, so the binding drives the
        /// time-slot rows.
        /// </summary>
        public List<GoClusterJob> ClusterJobs
        {
            get => _clusterJobs;
            set
            {
                _clusterJobs = value;
                _timeSlotsListView.Items = _clusterJobs;
            }
        }

        public GoDetailClusterDayViewHolder(View view, IMvxAndroidBindingContext bindingContext) : base(view, bindingContext)
        {
            _textFieldsContainer = view.FindViewById<Container>(Resource.Id.text_fields_container);
            _date = view.FindViewById<BodyMTextField>(Resource.Id.date);
            _day = view.FindViewById<BodySTextField>(Resource.Id.day);
            _timeSlotsListView = view.FindViewById<MileFen.Droid.Source.Molecules.ListViews.ListView>(Resource.Id.timeSlotsListView);

            // The adapter and bindings are created only once a data context exists, and the
            // adapter gets null if the context is not an Android binding context.
            this.DelayBind(() =>
            {
                _adapter = new GoClusterTimeSlotsAdapter(BindingContext as IMvxAndroidBindingContext);
                _timeSlotsListView.Adapter = _adapter;

                var set = this.CreateBindingSet<GoDetailClusterDayViewHolder, GoClusterDay>();

                set
                .Bind(this)
                .For(p => p.ClusterJobs)
                .To((GoClusterDay vm) => vm.ClusterJobs);

                set.Apply();

                SetStyling();
            });
        }

        public override void OnAttachedToWindow()
        {
            // A null adapter means it was cleared, for example by Dispose. Reattaching restores
            // the adapter first and then the cached jobs.
            if (_timeSlotsListView.Adapter == null)
            {
                _timeSlotsListView.Adapter = _adapter;
                // We have to add the items after the adapter. If not the item renderer will be laid out in the wrong order.
                _timeSlotsListView.Items = _clusterJobs;
            }
            base.OnAttachedToWindow();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the adapter here is what triggers the reattach in OnAttachedToWindow if
                // this holder is shown again.
                if (_timeSlotsListView != null)
                    _timeSlotsListView.Adapter = null;
            }
            base.Dispose(disposing);
        }

        private void SetStyling()
        {
            _day.TextAlignment = TextAlignment.Center;
            _date.TextAlignment = TextAlignment.Center;
            // Gives the date and day block 20 units of space above it.
            _textFieldsContainer.PaddingTop = 20f;
        }
    }
}

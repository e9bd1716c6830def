/*
 * Holds one mandatory time-slot row: it binds the text field to the GoJob's FormattedTime as soon
 * as it is built. Its top padding depends on whether the row is the first in its list.
 */
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Cards;
using MeltaVo.Core.Code.Go.Common;

namespace MeltaVo.Droid.Code.Go.GoDetail.ViewHolders
{
    public class GoDetailClusterMandatoryTimeSlotViewHolder : ListViewViewHolder
    {
        private Container _container;
        private Card _card;
        private BodyMTextField _mandatoryTimeTextField;
        private bool _isFirstItem;

        /// <summary>
        /// The first row gets 20 units of top padding and later rows get 5, so the first slot sits
        /// further from the day header.
        /// </summary>
        public bool IsFirstItem
        {
            get => _isFirstItem;
            set
            {
                _isFirstItem = value;
                _container.PaddingTop = _isFirstItem ? 20f : 5f;
            }
        }

        public GoDetailClusterMandatoryTimeSlotViewHolder(View view, IMvxAndroidBindingContext context) : base(
            view, context)
        {
            _container = view.FindViewById<Container>(Resource.Id.container);
            _card = view.FindViewById<Card>(Resource.Id.card);
            _mandatoryTimeTextField = view.FindViewById<BodyMTextField>(Resource.Id.mandatoryTimeFieldText);

            // Bound in the constructor rather than deferred, so the binding set is applied as soon
            // as the holder exists.
            SetDataBinding();
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<GoDetailClusterMandatoryTimeSlotViewHolder, GoJob>();

            set
                .Bind(_mandatoryTimeTextField)
                .For(f => f.Text)
                .To((GoJob vm) => vm.FormattedTime);

            set.Apply();
        }
    }
}

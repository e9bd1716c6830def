/*
 * Shows a title or finished entry of the onboarding overview timeline as a flat card with an
 * optional translucent white overlay. Bindings, styling and behaviour are set up in a delayed
 * block once a data context exists. The card colour, entry type, flow type and overlay visibility
 * all come from the TimelineEntity. The entry type and the flow type both feed one padding rule
 * for the root container, which is recomputed whenever either of them changes.
 */
using System.Drawing;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Common.Models;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Droid.Code.Common.Converters;

namespace MeltaVo.Droid.Code.Onboarding.Online.Overview
{
    public class FlowTitleViewHolder : ListViewViewHolder
    {
        private readonly Card _card;
        private readonly View _cardOverlay;
        private readonly Container _containerRoot;
        private readonly TitleSTextField _textFieldTitle;
        private readonly View _bodyTextFillView;

        private Color _cardBackgroundColor;
        private TimelineEntityType _entityType;
        private OnlineFlowType _onlineFlowType;

        public Color CardBackgroundColor
        {
            get => _cardBackgroundColor;
            set
            {
                _cardBackgroundColor = value;
                // Guards against the card being absent from the layout; the colour is kept either
                // way.
                if (_card != null)
                {
                    _card.BackgroundColor = _cardBackgroundColor;
                }
            }
        }
        
        public TimelineEntityType EntityType
        {
            get => _entityType;
            set
            {
                _entityType = value;
                // Both setters recompute the padding from both fields, so the final padding
                // depends only on the final pair of values, not on which binding lands last.
                UpdatePaddingsRootContainer();
            }
        }

        public OnlineFlowType OnlineFlowType
        {
            get => _onlineFlowType;
            set
            {
                _onlineFlowType = value;
                UpdatePaddingsRootContainer();
            }
        }

        public FlowTitleViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            _card = view.FindViewById<Card>(Resource.Id.flowInfoCard);
            _cardOverlay = view.FindViewById<View>(Resource.Id.flowInfoCardOverlay);
            _containerRoot = view.FindViewById<Container>(Resource.Id.containerFlowTitle);
            _textFieldTitle = view.FindViewById<TitleSTextField>(Resource.Id.title);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<FlowTitleViewHolder, TimelineEntity>();
                set.Bind(this).For(v => v.CardBackgroundColor).To(vm => vm.BackgroundColor);
                set.Bind(this).For(v => v.EntityType).To(vm => vm.EntityType);
                set.Bind(this).For(v => v.OnlineFlowType).To(vm => vm.OnlineFlowType);
                set.Bind(_cardOverlay).For(v => v.Visibility).To(vm => vm.OpacityOverlayVisible).WithConversion(BooleanToVisibleValueConverter.Name);

                set.Apply();

                SetStyling();
                SetBehaviour();
            });
        }

        private void SetStyling()
        {
            _card.Spacing = 0f;
            _card.BorderWidth = 0f;
            _card.VerticalSideBarWidth = (float)new OpcoOverrideDimension( 0, 0, 0);
            _card.PaddingTop = 0;
            _card.PaddingBottom = 0;

            // Solidify overlay view by forcing background to the shape of the view as the call is not applied otherwise
            var overlayShape = new GradientDrawable();
            var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            // The code treats CornerRadius as dp and scales it by display density into the pixels
            // the drawable expects; for example, 8 dp at density 2.0 becomes 16 px.
            float calculatedCornerRadius = (float)TypedValue.ApplyDimension(ComplexUnitType.Dip, _card.CornerRadius, metrics);
            overlayShape.SetCornerRadius(calculatedCornerRadius);
            _cardOverlay.Background = overlayShape;
            // The tint makes the shape white, and the alpha set next lets the card show partly
            // through that white.
            _cardOverlay.Background.SetTint(Color.White.ToArgb());
            // 0.75 * 255 = 191.25, which the int cast truncates to 191 of 255.
            var transparency = 0.75 * 255;
            _cardOverlay.Background.SetAlpha((int)transparency);
            _card.PaddingLeft = (float)new OpcoOverrideDimension( 0, 20, 0);
        }

        private void SetBehaviour()
        {
            _textFieldTitle.MaxLines = 2;
        }

        private void UpdatePaddingsRootContainer()
        {
            // If the layout has no root container, padding is left alone.
            if (_containerRoot == null)
                return;

            // The final step gets 20 below and none above. Other entries get 20 above only in an
            // identification flow.
            if (_entityType == TimelineEntityType.Finished)
            {
                _containerRoot.PaddingTop = 0;
                _containerRoot.PaddingBottom = 20;
            }
            else
            {
                // For example, a Step entry in IdentificationFlow gets 20 top and 0 bottom, while
                // the same entry in any other flow type gets 0 and 0.
                _containerRoot.PaddingTop = OnlineFlowType == OnlineFlowType.IdentificationFlow ? 20 : 0;
                _containerRoot.PaddingBottom = 0;
            }
        }
    }
}

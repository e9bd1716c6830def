/*
 * Binds one step card of the onboarding overview list to its TimelineEntity and forwards its two
 * button taps to commands supplied by the adapter. The constructor looks up the child views, then
 * defers binding until a data context exists. Inside that delayed block the card colour and
 * animation visibility are bound, followed by styling and click wiring. Each tap runs the matching
 * command with the holder's DataContext as it is at tap time, so a recycled holder acts on the
 * item it currently shows.
 */
using System.Drawing;
using System.Threading.Tasks;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Colors;
using MileFen.Droid.Source.Atoms.AnimationViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Online.Overview;

namespace MeltaVo.Droid.Code.Onboarding.Online.Overview
{
    public class FlowStepInfoViewHolder : ListViewViewHolder
    {
        /// <summary>
        /// Read at tap time rather than captured, so assigning a different command to either field
        /// later changes what the buttons run.
        /// </summary>
        public IMvxAsyncCommand<TimelineEntity> ButtonStartSubflowClickCommand;
        public IMvxAsyncCommand<TimelineEntity> SecondButtonClickCommand;

        private PrimarySmallDefaultButton _buttonAction;
        private SecondarySmallDefaultButton _buttonSecondAction;
        private Card _card;
        private AnimationView _animationView;
        private BodyMTextField _textFieldTitle;
        private Container _containerButton;
        private Color _cardBackgroundColor;
        private bool _animationVisible;

        public Color CardBackgroundColor
        {
            get => _cardBackgroundColor;
            set
            {
                _cardBackgroundColor = value;
                // The card may be absent from the layout; the value is still stored, so the getter
                // reports what was bound.
                if (_card != null)
                {
                    _card.BackgroundColor = _cardBackgroundColor;
                }
            }
        }

        public bool AnimationVisible
        {
            get => _animationVisible;
            set
            {
                _animationVisible = value;

                if (_animationView == null)
                    return;

                if (_animationVisible)
                {
                    _animationView.Visibility = ViewStates.Visible;
                    // State is only written when it differs, so rebinding the same value leaves
                    // the animation's state untouched.
                    if (_animationView.State != MileFen.Core.Enums.AnimationViewState.Play)
                    {
                        _animationView.State = MileFen.Core.Enums.AnimationViewState.Play;
                    }
                }
                else
                {
                    // Gone rather than Invisible, so the hidden animation takes no space in the
                    // card.
                    _animationView.Visibility = ViewStates.Gone;
                    if (_animationView.State != MileFen.Core.Enums.AnimationViewState.Pause)
                    {
                        _animationView.State = MileFen.Core.Enums.AnimationViewState.Pause;
                    }
                }
            }
        }

        public FlowStepInfoViewHolder(View view, IMvxAndroidBindingContext context,
            IMvxAsyncCommand<TimelineEntity> buttonStartSubflowClickCommand,
            IMvxAsyncCommand<TimelineEntity> secondButtonClickCommand) : base(view, context)
        {
            ButtonStartSubflowClickCommand = buttonStartSubflowClickCommand;
            SecondButtonClickCommand = secondButtonClickCommand;
            _card = view.FindViewById<Card>(Resource.Id.flowInfoCard);
            _buttonAction = view.FindViewById<PrimarySmallDefaultButton>(
                Resource.Id.btnSubflowAction);
            _buttonSecondAction = view.FindViewById<SecondarySmallDefaultButton>(
                Resource.Id.btnSubflowSecondAction);
            _animationView = view.FindViewById<AnimationView>(Resource.Id.animationViewTimelineStep);
            _textFieldTitle = view.FindViewById<BodyMTextField>(Resource.Id.title);
            _containerButton = view.FindViewById <Container>(Resource.Id.containerButton);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<FlowStepInfoViewHolder, TimelineEntity>();
                set.Bind(this).For(v => v.CardBackgroundColor).To(vm => vm.BackgroundColor);
                set.Bind(this).For(v => v.AnimationVisible).To(vm => vm.AnimationVisible);

                set.Apply();

                // Runs after set.Apply() inside the delayed block, so the views are styled and
                // wired once the first data context is available.
                SetStyling();
                SetBehaviour();
            });
        }

        private void SetStyling()
        {
            _textFieldTitle.MaxLines = 2;
            // Reserves space below the buttons equal to the primary button's idle shadow height.
            _containerButton.PaddingBottom = _buttonAction.ShadowHeightIdle;
        }

        private void SetBehaviour()
        {
            _animationView.Loop = true;
            _buttonAction.ClickCommand = new MvxAsyncCommand(ExecuteButtonClickedCommand);
            _buttonSecondAction.ClickCommand = new MvxAsyncCommand(ExecuteSecondButtonClickedCommand);
        }

        private async Task ExecuteButtonClickedCommand()
        {
            // DataContext as TimelineEntity yields null when the context is some other type, and
            // that null is what the command receives.
            await ButtonStartSubflowClickCommand?.ExecuteAsync(DataContext as TimelineEntity);
        }

        private async Task ExecuteSecondButtonClickedCommand()
        {
            await SecondButtonClickCommand?.ExecuteAsync(DataContext as TimelineEntity);
        }
    }
}

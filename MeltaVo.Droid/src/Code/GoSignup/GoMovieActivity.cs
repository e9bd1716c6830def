/*
 * Plays a video full screen through MediaManager and keeps a custom control bar in step with it.
 * The view model pushes VideoUrl through a binding, and the setter starts playback on the shared
 * CrossMediaManager.Current and checks the play/pause toggle. OnResume subscribes the view and
 * player events, and OnPause stops playback and removes the same handlers, so they fire only while
 * the screen is in front. Player callbacks are posted to the UI thread to move the seek bar and
 * time labels. After three position updates the header and control bar fade out, and tapping the
 * video fades them back in.
 */
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Droid.Source.Animation;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.GoSignup;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common;
using System.Drawing;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MediaManager;
using MediaManager.Media;
using MediaManager.Playback;
using MediaManager.Player;
using MediaManager.Video;
using MvvmCross.Binding.BindingContext;
using System;
using MvvmCross.Commands;
using System.Linq.Expressions;

namespace MeltaVo.Droid.Code.GoSignup
{
    [Activity(Label = "RejectedGoSignupActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class GoMovieActivity : BaseActivity<GoMovieViewModel>
    {
        /// <summary>
        /// This text is shown in the position label whenever the player stops, loads or fails.
        /// </summary>
        private const string StartTime = "00:00";

        /// <summary>
        /// Counts position updates since the bar was last shown. The bar fades out when the count
        /// reaches exactly 3, and a tap that shows the bar resets it to 0.
        /// </summary>
        private int _counterToHideControlBar;
        private readonly Animator _animator = new();

        private Header _header;
        private MileFen.Droid.Source.Molecules.Containers.Container _containerContent;
        private MileFen.Droid.Source.Molecules.Containers.Container _containerControl;
        private MediaManager.Platforms.Android.Video.VideoView _playerView;
        private ToggleButton _togglePauseStart;
        private TextView _textFieldDuration;
        private TextView _textFieldPosition;
        private AppCompatSeekBar _seekBar;
        private RelativeLayout _videoWrapper;

        private string _videoUrl;
        /// <summary>
        /// A null or empty URL only unchecks the toggle; any other value checks it and starts
        /// playing that URL. The setter reads _togglePauseStart, so it must not run before OnCreate
        /// has looked that view up.
        /// </summary>
        public string VideoUrl
        {
            get { return _videoUrl; }
            set
            {
                _videoUrl = value;
                if(string.IsNullOrEmpty(_videoUrl))
                {
                    if (_togglePauseStart.Checked)
                        _togglePauseStart.Toggle();
                }
                else
                {
                    if (!_togglePauseStart.Checked)
                        _togglePauseStart.Toggle();
                    CrossMediaManager.Current.Play(_videoUrl);
                }
            }
        }
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.meltavo_go_movie);

            _header = FindViewById<Header>(Resource.Id.go_movie_header)!;

            _containerContent = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.gosignup_fragment_container_content)!;
            _containerControl = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.meltavo_go_video_layout_container)!;
            _playerView = FindViewById<MediaManager.Platforms.Android.Video.VideoView>(Resource.Id.gosignup_fragment_video_view)!;
            _videoWrapper = FindViewById<RelativeLayout>(Resource.Id.gosignup_fragment_video_wrapper)!;
            _textFieldPosition = FindViewById<TextView>(Resource.Id.meltavo_go_video_layout_timer_start)!;
            _textFieldDuration = FindViewById<TextView>(Resource.Id.meltavo_go_video_layout_timer_end)!;
            _seekBar = FindViewById<AppCompatSeekBar>(Resource.Id.meltavo_go_video_layout_seekbar)!;
            _togglePauseStart = FindViewById<ToggleButton>(Resource.Id.meltavo_go_video_layout_pause_play_toggle)!;

            SetStyling();
            SetBehaviour();
            // Binding is applied last because pushing VideoUrl starts playback, which needs the
            // toggle found above and the player view attached in SetBehaviour.
            SetDataBinding();
        }

        //Screen lifecycle
        protected override void OnResume()
        {
            base.OnResume();
            // Each handler added here is removed in OnPause, so every resume adds it exactly once
            // to the shared player.
            _videoWrapper.Click += OnVideoOverlayClicked;
            _seekBar.ProgressChanged += OnProgressChanged;
            _togglePauseStart.Click += OnPlayPauseButtonClicked;

            CrossMediaManager.Current.PositionChanged += OnPositionChanged;
            CrossMediaManager.Current.BufferedChanged += OnBufferingChanged;
            CrossMediaManager.Current.StateChanged += OnStatusChanged;
            CrossMediaManager.Current.MediaItemFailed += OnMediaFailed;
            CrossMediaManager.Current.MediaItemFinished += OnMediaItemFinished;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Playback is stopped, not paused, when the screen leaves the foreground, and the
            // toggle is reset to match.
            CrossMediaManager.Current.Stop();
            _togglePauseStart.Checked = false;
            _videoWrapper.Click -= OnVideoOverlayClicked;
            _seekBar.ProgressChanged -= OnProgressChanged;
            _togglePauseStart.Click -= OnPlayPauseButtonClicked;

            CrossMediaManager.Current.PositionChanged -= OnPositionChanged;
            CrossMediaManager.Current.BufferedChanged -= OnBufferingChanged;
            CrossMediaManager.Current.StateChanged -= OnStatusChanged;
            CrossMediaManager.Current.MediaItemFailed -= OnMediaFailed;
            CrossMediaManager.Current.MediaItemFinished -= OnMediaItemFinished;
        }

        private void SetBehaviour()
        {
            // Routes the shared player's video output into this screen's view, fitted inside it,
            // at normal speed.
            CrossMediaManager.Current.MediaPlayer.VideoAspect = VideoAspectMode.AspectFit;
            CrossMediaManager.Current.MediaPlayer.VideoView = _playerView;
            CrossMediaManager.Current.Speed = 1f;
            _counterToHideControlBar = 0;
        }

        private void SetStyling()
        {
            MakeStatusBarTransparent();
            var statusBarHeight = ActivityUtils.GetStatusBarHeightInDp();
            _containerContent.PaddingTop = (float)statusBarHeight;
            _header.BackgroundColor = Color.Transparent;
            _header.NavigationBar.HideDivider = true;
            _header.NavigationBar.LeftImageButton.ImageTintIdle = new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
            // The three-argument FromArgb gives an opaque dark grey bar behind the controls.
            _containerControl.BackgroundColor = Color.FromArgb(36,36,36);
           
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<GoMovieActivity, GoMovieViewModel>();
            // Binds the activity's own VideoUrl property, so each value from the view model goes
            // through the setter above.
            bindingSet.Bind(this).For(p => p.VideoUrl).To(vm => vm.VideoUrl);
            bindingSet.Apply();
        }

        private void OnPositionChanged(object sender, PositionChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                // Progress is kept in whole seconds, floored, so 75.9 s gives 75. The label shows
                // the Minutes and Seconds components, for example 01:15. Errors are logged instead
                // of escaping the posted action.
                try
                {
                    // Update the UI from the UI thread. Important!
                    _seekBar.Progress = Convert.ToInt32(Math.Floor(CrossMediaManager.Current.Position.TotalSeconds));
                    _textFieldPosition.Text = $"{CrossMediaManager.Current.Position.Minutes:00}:{CrossMediaManager.Current.Position.Seconds:00}";
                    // Only the third update after a reset hides the bar. Later updates pass 3 and
                    // do nothing until a tap resets the counter.
                    _counterToHideControlBar++;
                    if(_counterToHideControlBar == 3)
                        FadeOutControlBar();
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace("GoVideoView", "OnPlayingChanged exception", e);
                }
            });
        }

        private void OnBufferingChanged(object sender, BufferedChangedEventArgs args)
        {
            RunOnUiThread(() =>
            {
                // Buffered time is also in seconds, but Convert.ToInt32 rounds to the nearest
                // value instead of flooring, so 75.6 gives 76.
                try
                {
                    // Update the UI from the UI thread. Important!
                    _seekBar.SecondaryProgress = Convert.ToInt32(args.Buffered.TotalSeconds);
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace("GoVideoView", "OnBufferingChanged exception", e);
                }
            });
        }

        private void OnStatusChanged(object sender, StateChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                // Stopped, Loading and Failed reset the bar and label to zero. Buffering and
                // Playing refresh Max, the position and both labels. Any other state leaves them
                // as they are.
                switch (e.State)
                {
                    case MediaPlayerState.Stopped:
                    case MediaPlayerState.Loading:
                    case MediaPlayerState.Failed:
                        _seekBar.Progress = 0;
                        _seekBar.SecondaryProgress = 0;
                        _textFieldPosition.Text = $"{StartTime}";
                        _textFieldPosition.Text = $"{StartTime}";
                        break;
                    case MediaPlayerState.Buffering:
                    case MediaPlayerState.Playing:
                        // Max is set in seconds so it shares the unit used for Progress and for
                        // seeking; for example, a duration of 125.6 s gives 126.
                        _seekBar.Max = Convert.ToInt32(CrossMediaManager.Current.Duration.TotalSeconds);
                        _seekBar.Progress = Convert.ToInt32(Math.Floor(CrossMediaManager.Current.Position.TotalSeconds));
                        _textFieldPosition.Text = $"{CrossMediaManager.Current.Position.Minutes:00}:{CrossMediaManager.Current.Position.Seconds:00}";
                        _textFieldDuration.Text = $"{CrossMediaManager.Current.Duration.Minutes:00}:{CrossMediaManager.Current.Duration.Seconds:00}";
                        break;
                }
            });
        }

        private void OnProgressChanged(object sender, SeekBar.ProgressChangedEventArgs args)
        {
            // Setting Progress from code also raises this event, so the FromUser check keeps each
            // position update from seeking the player to where it already is.
            if (args.FromUser)
            {
                CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(args.Progress));
            }
        }

        private void OnVideoOverlayClicked(object sender, EventArgs e)
        {
            // The bar is marked Invisible only when its fade-out completes, so a tap during the
            // fade still counts as visible. Showing the bar resets the counter, so it hides again
            // after three more position updates.
            if (_containerControl.Visibility == ViewStates.Invisible)
            {
                FadeInControlBar();
                _counterToHideControlBar = 0;
            }
            else
            {
                FadeOutControlBar();
            }
        }

        private void OnMediaItemFinished(object sender, MediaItemEventArgs e)
        {
            // The player is stopped before the view model is told, with true, that the movie
            // finished.
            CrossMediaManager.Current.Stop();
            ViewModel.IsMovieFinishedCommand.Execute(true);
        }

        private async void OnPlayPauseButtonClicked(object sender, EventArgs args)
        {
            // PlayPause chooses play or pause from the player's own state, while the tap itself
            // flips the toggle's checked state.
            await CrossMediaManager.Current.PlayPause();
        }

        private async void OnMediaFailed(object sender, MediaItemFailedEventArgs e)
        {
            await ViewModel.OnMediaFailedCommand.ExecuteAsync();
        }

        private void FadeOutControlBar()
        {
            // Fades the header and control bar to alpha 0 with a duration of 1000, then marks each
            // one Invisible in its completion callback, which is the state OnVideoOverlayClicked
            // checks.
            _animator.DoAnimation(_header, AnimationType.Fade, 0f, 1000, 0, () =>
            {
                _header.Visibility = ViewStates.Invisible;
            });
            _animator.DoAnimation(_containerControl, AnimationType.Fade, 0f, 1000, 0, () =>
            {
                _containerControl.Visibility = ViewStates.Invisible;
            });
        }

        private void FadeInControlBar()
        {
            // Both views are made Visible first, because an Invisible view is not drawn and its
            // fade back to alpha 1 would not be seen.
            _containerControl.Visibility = ViewStates.Visible;
            _header.Visibility = ViewStates.Visible;

            _animator.DoAnimation(_header, AnimationType.Fade, 1f, 1000, 0);
            _animator.DoAnimation(_containerControl, AnimationType.Fade, 1f, 1000, 0);
        }

    }
}

/*
 * Plays the video at the view model's VideoUrl through the shared CrossMediaManager player and
 * drives a custom overlay made of the header, seek bar, position and duration labels, and
 * play/pause toggle. OnCreate initialises the player with this activity, looks up the widgets,
 * then starts playback. OnResume and OnPause attach and detach every UI and player event handler
 * as matching pairs, and OnPause also stops playback. The position, buffering and state handlers
 * pass their widget updates through RunOnUiThread. The overlay fades itself out after three
 * position updates, and a tap on the video toggles it.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MediaManager;
using MediaManager.Media;
using MediaManager.Platforms.Android.Video;
using MediaManager.Playback;
using MediaManager.Player;
using MediaManager.Video;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Droid.Source.Widgets;
using VideoView = MediaManager.Platforms.Android.Video.VideoView;

namespace MeltaVo.Droid.Source.Views.DaldarenGo
{
    [Activity(Label = "Go Video", ConfigurationChanges = ConfigChanges.Orientation
              | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden
              | SoftInput.AdjustPan)]
    public class GoVideoView : BaseView<GoVideoViewModel>
    {
        VideoView playerView;
        AutoSizingHeaderWidgetView header;
        RelativeLayout videoLayout;
        LinearLayout controlBar;
        TextView textViewPosition;
        TextView textViewDuration;
        AppCompatSeekBar seekBar;
        ToggleButton buttonPlayPause;

        /// <summary>
        /// Counts position updates since the overlay was last shown. The auto-fade fires when it
        /// reaches exactly 3, and it is reset to 0 only at setup or when a tap shows the overlay
        /// again.
        /// </summary>
        int _counterToHideControlBar;
        /// <summary>
        /// True once the overlay has been hidden by a tap or by a finished fade;
        /// OnVideoOverlayClicked reads it to choose between showing and hiding.
        /// </summary>
        bool _controlBarIsHidden;

        public GoVideoView() : base(Resource.Layout.Go_GoVideoView)
        {}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Runs before the widget lookups and SetupVideoPlayer, so the player is initialised
            // with this activity before its MediaPlayer is configured.
            CrossMediaManager.Current.Init(this);

            playerView = FindViewById<VideoView>(Resource.Id.common_MD_movie_player);
            header = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.Go_GoVideoView_HeaderWidget);
            videoLayout = FindViewById<RelativeLayout>(Resource.Id.Go_GoVideoView_VideoLayout);
            controlBar = FindViewById<LinearLayout>(Resource.Id.Go_GoVideoView_ControlBar);
            textViewPosition = FindViewById<TextView>(Resource.Id.Go_GoVideoView_TextViewPosition);
            textViewDuration = FindViewById<TextView>(Resource.Id.Go_GoVideoView_TextViewDuration);
            seekBar = FindViewById<AppCompatSeekBar>(Resource.Id.Go_GoVideoView_Seekbar);
            buttonPlayPause = FindViewById<ToggleButton>(Resource.Id.Go_GoVideoView_ButtonPlayPause);

            // This is async void, so OnCreate returns without waiting for Play to finish.
            SetupVideoPlayer();
        }

        private async void SetupVideoPlayer()
        {
            _counterToHideControlBar = 0;
            // Flips the play/pause toggle once at startup; OnPause later forces it back to
            // unchecked.
            buttonPlayPause.Toggle();
            CrossMediaManager.Current.MediaPlayer.VideoAspect = VideoAspectMode.AspectFit;
            // The aspect mode and target view are assigned before Play, so playback renders into
            // playerView and is scaled to fit.
            CrossMediaManager.Current.MediaPlayer.VideoView = playerView;
            await CrossMediaManager.Current.Play(ViewModel.VideoUrl);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Each += here has a matching -= in OnPause, so no handler fires while the activity is
            // paused. A missing removal would add the handler a second time on the next resume.
            header.OnLeftButtonClicked += OnBackButtonClicked;
            videoLayout.Click += OnVideoOverlayClicked;
            seekBar.ProgressChanged += OnProgressChanged;
            buttonPlayPause.Click += OnPlayPauseButtonClicked;
            CrossMediaManager.Current.PositionChanged += OnPositionChanged;
            CrossMediaManager.Current.BufferedChanged += OnBufferingChanged;
            CrossMediaManager.Current.StateChanged += OnStatusChanged;
            CrossMediaManager.Current.MediaItemFailed += OnMediaFailed;
            CrossMediaManager.Current.MediaItemFinished += OnMediaItemFinished;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Playback stops and the toggle is unchecked whenever the activity leaves the
            // foreground. Play is called only from OnCreate, so this class does not start playback
            // again on resume.
            CrossMediaManager.Current.Stop();
            buttonPlayPause.Checked = false;

            header.OnLeftButtonClicked -= OnBackButtonClicked;
            videoLayout.Click -= OnVideoOverlayClicked;
            seekBar.ProgressChanged -= OnProgressChanged;
            buttonPlayPause.Click -= OnPlayPauseButtonClicked;
            CrossMediaManager.Current.PositionChanged -= OnPositionChanged;
            CrossMediaManager.Current.BufferedChanged -= OnBufferingChanged;
            CrossMediaManager.Current.StateChanged -= OnStatusChanged;
            CrossMediaManager.Current.MediaItemFailed -= OnMediaFailed;
            CrossMediaManager.Current.MediaItemFinished -= OnMediaItemFinished;
        }

        private void OnPositionChanged(object sender, PositionChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    // Progress is in whole seconds, matching the seekBar.Max set in
                    // OnStatusChanged. For example, a position of 95.7 s gives Progress 95 and the
                    // label 01:35, built from the TimeSpan's Minutes and Seconds components.
                    seekBar.Progress = Convert.ToInt32(Math.Floor(CrossMediaManager.Current.Position.TotalSeconds));
                    textViewPosition.Text = string.Format("{0:00}:{1:00}",
                        CrossMediaManager.Current.Position.Minutes,
                        CrossMediaManager.Current.Position.Seconds);
                    // Because the test is ==, the fade runs once, at the third update, and does
                    // not run again until a tap resets the counter.
                    _counterToHideControlBar++;
                    if (_counterToHideControlBar == 3)
                    {
                        FadeOutControlBar();
                    }
                }
                catch (Exception exception)
                {
                    LogTrace.TaggedTrace(nameof(GoVideoView), "OnPlayingChanged exception", exception);
                }
            });
        }

        private void OnProgressChanged(object sender, SeekBar.ProgressChangedEventArgs args)
        {
            // FromUser separates drags from the programmatic Progress writes in OnPositionChanged
            // and OnStatusChanged, so those writes do not seek back to the current position.
            if (args.FromUser)
            {
                // Progress maps directly to seconds because Max is the duration in seconds;
                // dragging to 42 seeks to 0:42.
                CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(args.Progress));
            }
        }

        private void OnBufferingChanged(object sender, BufferedChangedEventArgs args)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    // The buffered amount is shown on the seek bar's secondary track, on the same
                    // seconds scale as Progress.
                    seekBar.SecondaryProgress = Convert.ToInt32(args.Buffered.TotalSeconds);
                }
                catch (Exception exception)
                {
                    LogTrace.TaggedTrace(nameof(GoVideoView), "OnBufferingChanged exception", exception);
                }
            });
        }

        private void OnStatusChanged(object sender, StateChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                // Stopped, Failed and Loading clear the bar and both labels, so no stale position
                // stays on screen while nothing is playing.
                if (e.State == MediaPlayerState.Stopped || e.State == MediaPlayerState.Failed
                                                        || e.State == MediaPlayerState.Loading)
                {
                    seekBar.Progress = 0;
                    seekBar.SecondaryProgress = 0;
                    textViewPosition.Text = "00:00";
                    textViewDuration.Text = "00:00";
                }
                else if (e.State == MediaPlayerState.Buffering || e.State == MediaPlayerState.Playing)
                {
                    // Max is set here from the player's current Duration each time the state
                    // becomes Buffering or Playing. Convert.ToInt32 rounds to the nearest value,
                    // so a 120.6 s duration gives Max 121, while Progress uses Floor.
                    seekBar.Max = Convert.ToInt32(CrossMediaManager.Current.Duration.TotalSeconds);
                    seekBar.Progress = Convert.ToInt32(Math.Floor(CrossMediaManager.Current.Position.TotalSeconds));
                    textViewPosition.Text = string.Format("{0:00}:{1:00}",
                        CrossMediaManager.Current.Position.Minutes,
                        CrossMediaManager.Current.Position.Seconds);
                    textViewDuration.Text = string.Format("{0:00}:{1:00}",
                        CrossMediaManager.Current.Duration.Minutes,
                        CrossMediaManager.Current.Duration.Seconds);
                }
            });
        }

        private void OnVideoOverlayClicked(object sender, EventArgs e)
        {
            if (_controlBarIsHidden)
            {
                // Zero-duration animations restore full opacity at once, in case FadeOutControlBar
                // left alpha at 0. The counter reset makes the auto-fade start over after three
                // more position updates.
                controlBar.Animate().Alpha(1f).SetDuration(0);
                header.Animate().Alpha(1f).SetDuration(0);
                controlBar.Visibility = ViewStates.Visible;
                header.Visibility = ViewStates.Visible;
                _counterToHideControlBar = 0;
                _controlBarIsHidden = false;
            }
            else
            {
                // Hides at once instead of fading, and leaves the counter as it is.
                controlBar.Animate().Alpha(0f).SetDuration(0);
                header.Animate().Alpha(0f).SetDuration(0);
                controlBar.Visibility = ViewStates.Invisible;
                header.Visibility = ViewStates.Invisible;
                _controlBarIsHidden = true;
            }
        }

        private void OnMediaItemFinished(object sender, MediaItemEventArgs e)
        {
            // This handler does not go through RunOnUiThread; it stops the player and starts
            // VideoCompletedCommand without awaiting it.
            CrossMediaManager.Current.Stop();
            ViewModel?.VideoCompletedCommand?.ExecuteAsync();
        }

        private async void OnPlayPauseButtonClicked(object sender, EventArgs args)
        {
            await CrossMediaManager.Current.PlayPause();
        }

        private async void OnMediaFailed(object sender, MediaItemFailedEventArgs e)
        {
            // Navigates back first, then shows the general error text with an empty title through
            // IAppInteraction, if one resolves.
            await ViewModel?.BackCommand?.ExecuteAsync();

            // Small delay to make sure the error message is shown on the view we are going back to
            await Task.Delay(500);

            DependencyUtils.Resolve<IAppInteraction>()?.ShowMessage(string.Empty, ViewModel.GeneralErrorText, null);
        }

        private async void FadeOutControlBar()
        {
            // Fades both bars over 1000 ms, then, after an equal delay, marks them hidden and
            // makes them invisible. The flag is set only at the end, so a tap during the fade
            // still sees the overlay as shown.
            controlBar.Animate().Alpha(0f).SetDuration(1000);
            header.Animate().Alpha(0f).SetDuration(1000);
            await Task.Delay(1000);
            _controlBarIsHidden = true;
            controlBar.Visibility = ViewStates.Invisible;
            header.Visibility = ViewStates.Invisible;
        }

        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // The header's back button runs BackCommand; the player itself is stopped by OnPause
            // when the activity leaves.
            await ViewModel?.BackCommand?.ExecuteAsync();
        }
    }
}

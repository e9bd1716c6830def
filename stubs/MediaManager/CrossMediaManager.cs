// Stands in for Plugin.MediaManager (CrossMediaManager, IMediaManager, its player, event arguments and the Android
// VideoView): a media player. Nothing plays here; the player keeps its state and raises StateChanged as a real one
// would on play, pause and stop.
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Widget;
using MediaManager.Media;
using MediaManager.Playback;
using MediaManager.Player;
using MediaManager.Video;

namespace MediaManager.Media
{
    public interface IMediaItem
    {
        string MediaUri { get; }
    }

    public class MediaItem : IMediaItem
    {
        public MediaItem(string mediaUri) { MediaUri = mediaUri; }

        public string MediaUri { get; }
    }

    public class MediaItemEventArgs : EventArgs
    {
        public MediaItemEventArgs(IMediaItem mediaItem) { MediaItem = mediaItem; }

        public IMediaItem MediaItem { get; }
    }

    public class MediaItemFailedEventArgs : MediaItemEventArgs
    {
        public MediaItemFailedEventArgs(IMediaItem mediaItem, Exception exception, string message) : base(mediaItem)
        {
            Exeption = exception;
            Message = message;
        }

        public Exception Exeption { get; }
        public string Message { get; }
    }
}

namespace MediaManager.Player
{
    public enum MediaPlayerState { Stopped, Loading, Buffering, Playing, Paused, Failed }

    public interface IMediaPlayer
    {
        VideoAspectMode VideoAspect { get; set; }

        Android.Views.View VideoView { get; set; }
    }
}

namespace MediaManager.Video
{
    public enum VideoAspectMode { None, AspectFit, AspectFill }
}

namespace MediaManager.Playback
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(MediaPlayerState state) { State = state; }

        public MediaPlayerState State { get; }
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(TimeSpan position) { Position = position; }

        public TimeSpan Position { get; }
    }

    public class BufferedChangedEventArgs : EventArgs
    {
        public TimeSpan Buffered { get; }
    }
}

namespace MediaManager.Platforms.Android.Video
{
    public class VideoView : FrameLayout
    {
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace MediaManager
{
    public interface IMediaManager
    {
        IMediaPlayer MediaPlayer { get; }
        MediaPlayerState State { get; }
        TimeSpan Position { get; }
        TimeSpan Duration { get; }
        float Speed { get; set; }

        event EventHandler<StateChangedEventArgs> StateChanged;
        event EventHandler<PositionChangedEventArgs> PositionChanged;
        event EventHandler<BufferedChangedEventArgs> BufferedChanged;
        event EventHandler<MediaItemEventArgs> MediaItemFinished;
        event EventHandler<MediaItemFailedEventArgs> MediaItemFailed;

        void Init();
        void Init(Context context);
        Task<IMediaItem> Play(string uri);
        Task<bool> PlayPause();
        Task Stop();
        Task SeekTo(TimeSpan position);
    }

    public class MediaManagerImplementation : IMediaManager
    {
        private class Player : IMediaPlayer
        {
            public VideoAspectMode VideoAspect { get; set; }
            public Android.Views.View VideoView { get; set; }
        }

        private IMediaItem _current;

        public IMediaPlayer MediaPlayer { get; } = new Player();
        public MediaPlayerState State { get; private set; } = MediaPlayerState.Stopped;
        /// <summary>
        /// Position never advances on its own in this stub: only Play, Stop and SeekTo change it,
        /// and only SeekTo raises PositionChanged, whereas the plugin keeps reporting progress
        /// while media plays.
        /// </summary>
        public TimeSpan Position { get; private set; }
        public TimeSpan Duration { get; private set; }
        public float Speed { get; set; } = 1f;
        public bool IsInitialized { get; private set; }

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<PositionChangedEventArgs> PositionChanged;
        /// <summary>
        /// This stub never raises BufferedChanged, MediaItemFinished or MediaItemFailed, unlike the
        /// plugin, which raises them as media buffers, ends or fails.
        /// </summary>
        public event EventHandler<BufferedChangedEventArgs> BufferedChanged;
        public event EventHandler<MediaItemEventArgs> MediaItemFinished;
        public event EventHandler<MediaItemFailedEventArgs> MediaItemFailed;

        public void Init() => IsInitialized = true;

        public void Init(Context context) => IsInitialized = true;

        private void SetState(MediaPlayerState state)
        {
            if (State == state) return;
            State = state;
            StateChanged?.Invoke(this, new StateChangedEventArgs(state));
        }

        /// <summary>
        /// The state jumps from Loading straight to Playing, with no Buffering step, and Duration
        /// stays zero, unlike the plugin, which opens the media and reports its real length.
        /// </summary>
        public Task<IMediaItem> Play(string uri)
        {
            _current = new MediaItem(uri);
            Position = TimeSpan.Zero;
            SetState(MediaPlayerState.Loading);
            SetState(MediaPlayerState.Playing);
            return Task.FromResult(_current);
        }

        public Task<bool> PlayPause()
        {
            if (State == MediaPlayerState.Playing)
                SetState(MediaPlayerState.Paused);
            else if (_current != null)
                SetState(MediaPlayerState.Playing);
            return Task.FromResult(_current != null);
        }

        public Task Stop()
        {
            Position = TimeSpan.Zero;
            SetState(MediaPlayerState.Stopped);
            return Task.CompletedTask;
        }

        public Task SeekTo(TimeSpan position)
        {
            Position = position < TimeSpan.Zero ? TimeSpan.Zero : position;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(Position));
            return Task.CompletedTask;
        }
    }

    public static class CrossMediaManager
    {
        private static readonly Lazy<IMediaManager> _implementation = new Lazy<IMediaManager>(() => new MediaManagerImplementation());

        public static IMediaManager Current => _implementation.Value;
    }
}

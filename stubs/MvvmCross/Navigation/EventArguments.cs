// Stands in for MvvmCross (MvvmCross.Navigation.EventArguments): arguments of the navigation events.
using System;
using System.Threading;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public enum NavigationMode
    {
        None,
        Show,
        Close
    }

    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; set; }
        NavigationMode Mode { get; set; }
        CancellationToken CancellationToken { get; }
        bool Cancel { get; set; }
    }

    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(NavigationMode mode, CancellationToken cancellationToken = default)
        {
            Mode = mode;
            CancellationToken = cancellationToken;
        }

        public MvxNavigateEventArgs(IMvxViewModel viewModel, NavigationMode mode, CancellationToken cancellationToken = default)
            : this(mode, cancellationToken)
        {
            ViewModel = viewModel;
        }

        public IMvxViewModel ViewModel { get; set; }
        public NavigationMode Mode { get; set; }
        public CancellationToken CancellationToken { get; }
        public bool Cancel { get; set; }
    }

    public class ChangePresentationEventArgs : EventArgs
    {
        public ChangePresentationEventArgs(MvxPresentationHint hint, CancellationToken cancellationToken = default)
        {
            Hint = hint;
            CancellationToken = cancellationToken;
        }

        public MvxPresentationHint Hint { get; set; }
        public bool? Result { get; set; }
        public bool Cancel { get; set; }
        public CancellationToken CancellationToken { get; }
    }
}

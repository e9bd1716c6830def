// Stands in for MvvmCross (MvvmCross.ViewModels / MvvmCross.Presenters.Hints): presentation hints
// that the navigation service hands to the view presenter.
using System;
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace MvvmCross.ViewModels
{
    public abstract class MvxPresentationHint
    {
        protected MvxPresentationHint() : this(new MvxBundle())
        {
        }

        protected MvxPresentationHint(MvxBundle body)
        {
            Body = body ?? new MvxBundle();
        }

        protected MvxPresentationHint(IDictionary<string, string> hints) : this(new MvxBundle(hints))
        {
        }

        public MvxBundle Body { get; private set; }
    }

    /// <summary>Asks the presenter to close the view of the given view model.</summary>
    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; private set; }
    }
}

namespace MvvmCross.Presenters.Hints
{
    public class MvxPagePresentationHint : MvxPresentationHint
    {
        public MvxPagePresentationHint(Type viewModel)
        {
            ViewModel = viewModel;
        }

        public MvxPagePresentationHint(Type viewModel, MvxBundle body) : base(body)
        {
            ViewModel = viewModel;
        }

        public Type ViewModel { get; set; }
    }

    public class MvxPopPresentationHint : MvxPresentationHint
    {
        public MvxPopPresentationHint(Type viewModelToPopTo, bool animated = true)
        {
            ViewModelToPopTo = viewModelToPopTo;
            Animated = animated;
        }

        public Type ViewModelToPopTo { get; }
        public bool Animated { get; }
    }

    public class MvxPopToRootPresentationHint : MvxPresentationHint
    {
        public MvxPopToRootPresentationHint(bool animated = true)
        {
            Animated = animated;
        }

        public bool Animated { get; }
    }

    public class MvxRemovePresentationHint : MvxPresentationHint
    {
        public MvxRemovePresentationHint(Type viewModelToRemove)
        {
            ViewModelToRemove = viewModelToRemove;
        }

        public Type ViewModelToRemove { get; }
    }
}

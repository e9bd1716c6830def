using System;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace MeltaVo.Droid.Source.Presenter
{
    /// <summary>
    /// Fragment presenter hooks: view change notices, fragment tags by type, and clearing the last
    /// history entry.
    /// </summary>
    public interface ICustomFragmentsPresenter
    {
        event EventHandler<ViewChangedEventArgs> OnViewChanged;

        string GetFragmentTag(Type fragmentType);

        void ClearLastNavigationHistory();
    }

    /// <summary>
    /// Activities that want callbacks around a fragment change: before the change, during it, and
    /// after it is done.
    /// </summary>
    public interface IFragmentInstantiationObservingActivity
    {
        void OnBeforeFragmentChanging(Fragment fragment, MvxFragmentPresentationAttribute attribute);

        void OnFragmentChanging(Fragment fragment, MvxFragmentPresentationAttribute attribute);

        void OnFragmentChanged(Fragment fragment, MvxFragmentPresentationAttribute attribute);
    }
}

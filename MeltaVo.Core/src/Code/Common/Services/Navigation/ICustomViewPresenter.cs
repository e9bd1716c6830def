/*
 * Exposes the view model on screen, whether the root page is visible, and a view-change event.
 */
using MvvmCross.ViewModels;
using System;

namespace MeltaVo.Core.Code.Common.Services.Navigation
{
    public interface ICustomViewPresenter
    {
        IMvxViewModel CurrentViewModel { get; }
        bool IsRootPageVisible { get; }
        event EventHandler OnViewChanged;
    }
}

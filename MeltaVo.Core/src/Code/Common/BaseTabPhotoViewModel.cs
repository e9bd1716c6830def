/*
 * Base for tab screens that take a photo: it holds a TakePhoto delegate set from outside, hides
 * the blocking loader each time the tab appears, and on a missing camera logs, shows a general
 * error toast, then closes the parent flow.
 */
using MeltaVo.Core.Utils;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common
{
  public abstract class BaseTabPhotoViewModel : BaseTabViewModel
  {
    private bool _showBlockingLoader;
    public Func<Task> TakePhoto { get; set; }
    public bool ShowBlockingLoader
    {
      get => _showBlockingLoader;
      set => SetProperty(ref _showBlockingLoader, value);
    }

    /// <summary>
    /// A new command object is built on every read of this property.
    /// </summary>
    public IMvxAsyncCommand CameraNotFoundCommand => new MvxAsyncCommand(ExecuteCameraNotFoundCommandAsync);
    public virtual string FileName { get; set; }

    public override void TabAppeared()
    {
      base.TabAppeared();
      ShowBlockingLoader = false;
    }

    public virtual async Task ExecuteCameraNotFoundCommandAsync()
    {
      LogTrace.TaggedTrace(GetType().Name, "Camera not found so abort flow");
      await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteCameraNotFoundCommandAsync));
      await PublishCloseParent();
    }
  }
}

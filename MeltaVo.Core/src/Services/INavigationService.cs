/*
 * Checks whether the user may open a view model type, either by itself or against a given list of
 * user roles. It also builds a navigation command from push-notification launch info, and fetches
 * an external URL for a navigation type through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Services
{
    public interface INavigationService
    {
        Task<bool> IsUserAllowedAsync(Type viewModelType);
        bool IsUserAllowed(Type viewModelType, List<MeltaVo.Core.Code.Common.Models.UserRole> userRoles);
        Task<IMvxCommand> CreateNavigateCommand(PushNotificationLaunchInfo launchInfo);
        Task GetExternalUrl(NavigationType navigationType,
            Func<string, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);
    }
}

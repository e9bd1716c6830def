/*
 * Decides which view models the current user may open, and builds navigation commands. The
 * constructor scans the assembly of the instance's runtime type once. For each concrete class
 * whose name ends in ViewModel, it caches the roles granted by its AllowedUserRole attributes.
 * IsUserAllowed and IsUserAllowedAsync look a type up in that cache and intersect its roles with
 * the user's roles. Other methods turn push-notification launch info into a command, falling back
 * from shortcuts to the inbox service, and ask the server for an external URL.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services.Messages;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Navigate;
using MeltaVo.Core.Services.Rest.Responses.Navigate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

    public class NavigationService : INavigationService
    {
        public const string TechnicalComponentName3DShortcuts = "3Dshortcuts";
        private const string _urlNavigateCreateUrl = "navigate/createUrl";

        [MvxInject] public IInboxService InboxMessageService { get; set; }

        [MvxInject] public INavigationCommandFactory NavigationCommandFactory { get; set; }

        [MvxInject] public IMobileApiService MobileApiService { get; set; }

        /// <summary>
        /// Filled only by the constructor; a type missing from it, such as a view model from
        /// another assembly, is treated as not allowed.
        /// </summary>
        private Dictionary<Type, List<UserRole>> Permissions { get; set; } = new Dictionary<Type, List<UserRole>>();

        public NavigationService()
        {
            // GetType() returns the runtime type, so an instance of a subclass would scan the
            // subclass's own assembly.
            Assembly assembly = GetType().GetTypeInfo().Assembly;
            var viewModels = assembly.DefinedTypes.Where((x => IsViewModel(x)));
            foreach (var typeInfo in viewModels)
            {
                List<UserRole> rolesForType = GetRolesForType(typeInfo);
                Permissions.Add(typeInfo.AsType(), rolesForType);
            }
        }

        async Task INavigationService.GetExternalUrl(NavigationType navigationType, Func<string, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new NavigateUrlRequest()
            {
                navigationType = navigationType.GetDescriptionFromEnumValue()
            };
            
            // The navigation type is sent as its enum description, and on Success only the
            // returned url string is passed on.
            DataServiceResult<NavigateUrlResponse> result = await MobileApiService.ExecutePostAsync<NavigateUrlResponse>(_urlNavigateCreateUrl, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.url);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        public async Task<IMvxCommand> CreateNavigateCommand(PushNotificationLaunchInfo launchInfo)
        {
            // This is an exact, case-sensitive match; "inbox" opens the general inbox screen
            // without loading any shortcuts.
            if (launchInfo.ActionId == "inbox")
            {
               return NavigationCommandFactory.Create(AppScreen.InboxGeneral, NavigationService.TechnicalComponentName3DShortcuts);
            }

            var homeMessageService = DependencyUtils.Resolve<IHomeMessageService>();
            var shortcuts = await homeMessageService.GetShortcutsAsync(NavigationService.TechnicalComponentName3DShortcuts);

            // The first shortcut whose Identifier equals the ActionId wins; when none matches, the
            // inbox service builds the command from the launch info.
            foreach (var shortcutNavigation in shortcuts.ShortcutNavigations)
            {
                if (shortcutNavigation.Identifier == launchInfo.ActionId)
                {
                    return shortcutNavigation.NavigationCommand;
                }
            }
            return InboxMessageService.CreateNavigateCommand(launchInfo);
        }

        public async Task<bool> IsUserAllowedAsync(Type viewModelType)
        {
            // Types that are not view models are refused before the user's roles are fetched,
            // which avoids that lookup.
            if (IsViewModel(viewModelType.GetTypeInfo()))
            {
                var userRoles = await DependencyUtils.Resolve<IUserService>().GetCurrentUserRolesAsync();
                return IsUserAllowed(viewModelType, userRoles);
            }

            return false;
        }

        public bool IsUserAllowed(Type viewModelType, List<UserRole> userRoles)
        {
            if (IsViewModel(viewModelType.GetTypeInfo()) && userRoles != null)
            {
                Permissions.TryGetValue(viewModelType, out var allowedRoles);

                if (allowedRoles != null)
                {
                    // A view model with no usable AllowedUserRole attribute maps to an empty list,
                    // so it is closed to every user.
                    if (allowedRoles.Count == 0)
                    {
                        return false;
                    }

                    // Holding any one of the allowed roles is enough; a null userRoles list is
                    // refused by the check above.
                    if (userRoles.Intersect(allowedRoles).Any())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsViewModel(TypeInfo typeInfo)
        {
            return typeInfo.IsClass && !typeInfo.IsAbstract && typeInfo.Name.EndsWith("ViewModel", StringComparison.Ordinal);
        }

        private List<UserRole> GetRolesForType(TypeInfo typeInfo)
        {
            // Passing false means attributes declared only on a base class are not counted for the
            // derived view model.
            var attributes = typeInfo.GetCustomAttributes(typeof(AllowedUserRole), false);
            List<UserRole> rolesForType = new List<UserRole>();

            foreach (var attr in attributes)
            {
                // Roles are matched by name; one the user's role set cannot hold (TravelExpenses)
                // is left out.
                if (attr is AllowedUserRole allowedUserRole && Enum.TryParse(allowedUserRole.Role.ToString(), out UserRole role))
                {
                    rolesForType.Add(role);
                }
            }
            return rolesForType;
        }
    }
}

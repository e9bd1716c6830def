/*
 * Asks the mobile API to create an external URL for a navigation type and reports the outcome
 * through one of two callbacks.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Navigate;
using MeltaVo.Core.Services.Rest.Responses.Navigate;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Utils.ExternalNavigation
{
  public static class ExternalNavigationUtils
  {
    #region Constants

    private const string _urlNavigateCreateUrl = "navigate/createUrl";

    #endregion

    #region Fields

    private static IMobileApiService _mobileApiService;

    #endregion

    #region PublicMethods

    public static async Task GetExternalUrlAsync(NavigationType navigationType,
      Func<string, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
    {
      // The API service is resolved on first use and kept in a static field shared by all calls.
      if (_mobileApiService == null)
      {
        _mobileApiService = DependencyUtils.Resolve<IMobileApiService>();
      }

      NavigateUrlRequest request = new NavigateUrlRequest
      {
        navigationType = navigationType.GetDescriptionFromEnumValue()
      };

      DataServiceResult<NavigateUrlResponse> result =
          await _mobileApiService.ExecutePostAsync<NavigateUrlResponse>(_urlNavigateCreateUrl,
          request);

      // Only ServiceStatus.Success passes the returned url to onSuccessAsync; every other status
      // goes to onFailureAsync, and the call completes after the chosen callback does.
      if (result.Status == ServiceStatus.Success)
      {
        await onSuccessAsync(result.Data.url);
      }
      else
      {
        await onFailureAsync(result.Status);
      }
    }
    #endregion
  }
}

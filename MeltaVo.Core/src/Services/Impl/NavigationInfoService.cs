/*
 * Saves navigation state under a string key: storing serializes the value with the MvvmCross JSON
 * converter from the container and inserts the text into the repository. Loading reads that text
 * back and deserializes it to the requested type, so callers must load with the type they stored.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using MvvmCross.IoC;
using Newtonsoft.Json;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
	public class NavigationInfoService : INavigationInfoService
	{
		[MvxInject]
		public INavigationInfoRepository NavigationInfoRepository { get; set; }

		#region Non UI Access

		/// <summary>
		/// Explicit interface implementation, reachable only through an INavigationInfoService
		/// reference.
		/// </summary>
		async Task INavigationInfoService.StoreNavigationInfo<T>(string key, T navigationInfo)
		{
			var serialized = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().SerializeObject(navigationInfo);

			await this.NavigationInfoRepository.InsertAsync(key, serialized);
		}

		async Task<T> INavigationInfoService.LoadNavigationInfo<T>(string key)
		{
			var serialized = await this.NavigationInfoRepository.LoadAsync(key);

			return DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().DeserializeObject<T>(serialized);
		}

		#endregion
	}
}

/*
 * Stores and loads values of any type under string keys by serializing them to JSON and saving the
 * text in the navigation info repository. The JSON converter is resolved on first use and then
 * reused.
 */
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
	public class TemporaryDataService : ITemporaryDataService
	{
		[MvxInject]
		public INavigationInfoRepository NavigationInfoRepository { get; set; }

		private IMvxJsonConverter _jsonConverter;

		private IMvxJsonConverter GetJsonConverter()
		{
			if (_jsonConverter == null)
			{
				_jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
			}

			return _jsonConverter;
		}

		public async Task StoreSelection<T>(string key, T selection)
		{
			// The loaded value is discarded. Only the following insert writes the serialized
			// selection.
			await NavigationInfoRepository.LoadAsync(key);
			string serialized = GetJsonConverter().SerializeObject(selection);
			await NavigationInfoRepository.InsertAsync(key, serialized);
		}

		public async Task<T> LoadSelection<T>(string key)
		{
			string serialized = await NavigationInfoRepository.LoadAsync(key);
			return GetJsonConverter().DeserializeObject<T>(serialized);
		}
	}
}

using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Repositories;

namespace MeltaVo.Core.Services.Impl
{
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
    /// <summary>
    /// Adds the running app version to the version history (SQLite); a version already listed is
    /// not added twice.
    /// </summary>
    public class VersionHistoryService : IVersionHistoryService
    {
        private readonly IVersionHistoryRepository _versionHistoryRepository;
        private readonly IDeviceInfoService _deviceInfoService;

        public VersionHistoryService(IVersionHistoryRepository versionHistoryRepository, IDeviceInfoService deviceInfoService)
        {
            _versionHistoryRepository = versionHistoryRepository;
            _deviceInfoService = deviceInfoService;
        }

        public async Task UpdateVersionHistoryAsync()
        {
            var version = _deviceInfoService?.Version;
            if (version == null)
            {
                return;
            }

            await _versionHistoryRepository.AddVersionAsync(version);
        }
    }
}

/*
 * Collects the interface types of the given repository and service implementations, then resolves
 * them through DependencyUtils whenever the app initializes or resets. Initialization fills the
 * caches of those services that are AbstractCacheable. Reinitialization empties every resolvable
 * repository, resets those caches, and clears saved vacancy status and device registration data.
 * Resolution happens at call time, so the interfaces must be registered in the container before
 * InitAsync or Reinitialize runs.
 */
namespace MeltaVo.Core.Managers.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MeltaVo.Core.Code.Common.Syncing.Interfaces;
    using MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService;
    using MeltaVo.Core.Repositories;
    using MeltaVo.Core.Services;
    using MeltaVo.Core.Utils;

    public class CoreAppManager : IAppManager
    {
        /// <summary>
        /// Namespace prefixes matched against interface full names to pick which interface of an
        /// implementation is used as its resolution key.
        /// </summary>
        private const string MeltaVoCoreRepositoriesPackageName = "MeltaVo.Core.Repositories";
        private const string MeltaVoCoreServicesPackageName = "MeltaVo.Core.Services";
        private const string MileFenRepositoriesPackageName = "MileFen.Core.Repositories";

        private ISavedVacanciesStatusService _savedVacanciesStatusService;
        /// <summary>
        /// Resolved on first access and kept; if resolution gives null, it is tried again on the
        /// next access.
        /// </summary>
        private ISavedVacanciesStatusService SavedVacanciesStatusService
        {
            get
            {
                if (_savedVacanciesStatusService == null)
                {
                    _savedVacanciesStatusService = DependencyUtils.Resolve<ISavedVacanciesStatusService>();
                }
                return _savedVacanciesStatusService;
            }
        }

        private IDeviceRegistrationService _deviceRegistrationService;
        private IDeviceRegistrationService DeviceRegistrationService
        {
            get
            {
                if (_deviceRegistrationService == null)
                {
                    _deviceRegistrationService = DependencyUtils.Resolve<IDeviceRegistrationService>();
                }
                return _deviceRegistrationService;
            }
        }

        private readonly List<Type> _repositoryTypes = new List<Type>();
        private readonly List<Type> _serviceTypes = new List<Type>();

        /// <summary>
        /// For each implementation only the first matching interface is kept; types with no match
        /// are skipped, so the lists may be shorter than the inputs.
        /// </summary>
        public CoreAppManager(List<Type> repositoryImplTypes, List<Type> serviceImplTypes)
        {
            foreach (Type implType in repositoryImplTypes)
            {
                Type interfaceType = GetRepositoryInterfaceType(implType.GetInterfaces());

                if (interfaceType == null)
                {
                    continue;
                }

                _repositoryTypes.Add(interfaceType);
            }

            foreach (Type implType in serviceImplTypes)
            {
                Type interfaceType = GetServiceInterfaceType(implType.GetInterfaces()); ;

                if (interfaceType == null)
                {
                    continue;
                }

                _serviceTypes.Add(interfaceType);
            }
        }

        async Task IAppManager.InitAsync()
        {
            // Awaited one by one, so each cache update finishes before the next starts.
            foreach (AbstractCacheable cacheableService in CacheableServices)
            {
                await cacheableService.UpdateCacheAsync();
            }
        }

        async Task IAppManager.Reinitialize()
        {
            // Repositories are emptied first, then caches reset, then the two standalone services
            // cleared.
            foreach (IBaseRepository repository in BaseRepositories)
            {
                await repository.DeleteAllAsync();
            }

            foreach (AbstractCacheable cacheableService in CacheableServices)
            {
                cacheableService.ResetCache();
            }

            // Guards the case where resolution gave null.
            if (SavedVacanciesStatusService != null)
            {
                SavedVacanciesStatusService.ClearAllData();
            }

            if (DeviceRegistrationService != null)
            {
                await DeviceRegistrationService.ResetAsync();
            }
        }

        /// <summary>
        /// Builds a new list on every access by resolving each stored service interface and keeping
        /// only instances that are AbstractCacheable.
        /// </summary>
        private List<AbstractCacheable> CacheableServices
        {
            get
            {
                List<AbstractCacheable> list = new List<AbstractCacheable>();

                foreach (Type serviceType in _serviceTypes)
                {
                    AbstractCacheable service = DependencyUtils.Resolve(serviceType) as AbstractCacheable;

                    if (service != null)
                    {
                        list.Add(service);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Same pattern for repositories, keeping only instances that implement IBaseRepository.
        /// </summary>
        private List<IBaseRepository> BaseRepositories
        {
            get
            {
                List<IBaseRepository> list = new List<IBaseRepository>();

                foreach (Type repositoryType in _repositoryTypes)
                {
                    IBaseRepository repository = DependencyUtils.Resolve(repositoryType) as IBaseRepository;

                    if (repository != null)
                    {
                        list.Add(repository);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Returns the first interface that is not IBaseRepository itself and either extends
        /// IBaseRepository or has a full name starting with one of the two repository prefixes; the
        /// order of GetInterfaces decides which one wins when several qualify.
        /// </summary>
        private Type GetRepositoryInterfaceType(IEnumerable<Type> types)
        {
            foreach (Type type in types)
            {
                if (type == typeof(IBaseRepository))
                {
                    continue;
                }

                if (type.GetInterfaces().Contains(typeof(IBaseRepository)))
                {
                    return type;
                }

                if (type.FullName.StartsWith(MeltaVoCoreRepositoriesPackageName)
                    && type != typeof(IBaseRepository))
                {
                    return type;
                }

                if (type.FullName.StartsWith(MileFenRepositoriesPackageName)
                    && type != typeof(IBaseRepository))
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first interface whose full name starts with the services prefix and passes
        /// the exclusion checks, or null when none does.
        /// </summary>
        private Type GetServiceInterfaceType(IEnumerable<Type> types)
        {
            foreach (Type type in types)
            {
                if (type.FullName.StartsWith(MeltaVoCoreServicesPackageName)
                    && (type != typeof(IPullSyncable) || type != typeof(IPushSyncable))
                    && type != typeof(AbstractCacheable))
                {
                    return type;
                }
            }

            return null;
        }
    }
}

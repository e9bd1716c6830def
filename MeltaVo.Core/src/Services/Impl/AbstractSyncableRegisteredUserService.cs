/*
 * Gates a pull sync: Sync runs the subclass's DoSync only when a fully registered user exists and
 * the navigation service reports an unexpired token. Otherwise it returns true without syncing.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    public abstract class AbstractSyncableRegisteredUserService : IPullSyncable
    {
        async Task<bool> IPullSyncable.Sync()
        {
            var shouldSync = DependencyUtils.Resolve<IUserService>().HasFullyRegisteredUser()
                          && !DependencyUtils.Resolve<ICustomNavigationService>().IsTokenExpired;

            return !shouldSync || await DoSync();
        }

        protected abstract Task<bool> DoSync();
    }
}

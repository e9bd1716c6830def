/*
 * Declares a single asynchronous yes-or-no check, IsTokenExpiredAsync, which callers await before
 * acting.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Code.Common.Services.TokenExpired
{
	public interface ITokenExpiredService
	{
		Task<bool> IsTokenExpiredAsync();
	}
}

/*
 * Builds MvvmCross commands that navigate to an AppScreen. One overload takes only an origin
 * string; the other takes an analyticsNavigateWithWhat label plus NavigationParameters for the
 * target.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Base;
using MeltaVo.Core.Code.Expenses;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.Common.ExpensesService;
using MeltaVo.Core.Commands.NavigateCommands;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Factories
{
    public interface INavigationCommandFactory
    {
        IMvxCommand Create(AppScreen item, string paramNavigateOrigin);
        IMvxCommand Create(AppScreen item, string analyticsNavigateWithWhat, NavigationParameters parameters);
    }
}

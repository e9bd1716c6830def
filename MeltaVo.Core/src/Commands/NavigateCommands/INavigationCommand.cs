/*
 * Lets a command expose the view-model type it navigates to as a Type, so code can check the
 * target.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Expenses;
using MeltaVo.Core.Code.Expenses.ExpensesSubmit;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public interface INavigationCommand
    {
        Type TargetViewModel { get; }
    }
}

/*
 * Extends the MvvmCross navigation service with a CleanNavigate family whose overloads match the
 * Navigate overloads one for one. Targets can be given as a view model instance, a Type, a path
 * string or a generic type argument, each with or without a parameter and with or without a
 * result. AppOpenedNavigatorService calls CleanNavigate when it sends the user to the unlock
 * screen on resume or from a shortcut, and calls the inherited Navigate elsewhere.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.Navigation
{
    public interface ILanvevexNavigationService : IMvxNavigationService
    {
        /// <summary>
        /// Instance-based overloads navigate to a view model object that already exists, optionally
        /// passing it a parameter.
        /// </summary>
        Task<bool> CleanNavigate(
           IMvxViewModel viewModel,
           IMvxBundle presentationBundle = null,
           CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> CleanNavigate<TParameter>(
          IMvxViewModel<TParameter> viewModel,
          TParameter param,
           IMvxBundle presentationBundle = null,
          CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Overloads that return a result constrain TResult to a reference type, as the matching
        /// Navigate overloads do.
        /// </summary>
        Task<TResult> CleanNavigate<TResult>(
           IMvxViewModelResult<TResult> viewModel,
           IMvxBundle presentationBundle = null,
          CancellationToken cancellationToken = default(CancellationToken)) where TResult : class;

        Task<TResult> CleanNavigate<TParameter, TResult>(
          IMvxViewModel<TParameter, TResult> viewModel,
          TParameter param,
          IMvxBundle presentationBundle = null,
          CancellationToken cancellationToken = default(CancellationToken)) where TResult : class;

        /// <summary>
        /// Type- and path-based overloads let callers name the target at runtime, as the command
        /// utilities here do with typeof(...).
        /// </summary>
        Task<bool> CleanNavigate(
          Type viewModelType,
          IMvxBundle presentationBundle = null,
          CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> CleanNavigate<TParameter>(
           Type viewModelType,
           TParameter param,
           IMvxBundle presentationBundle = null,
           CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> CleanNavigate(
           string path,
           IMvxBundle presentationBundle = null,
           CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> CleanNavigate<TParameter>(
            string path,
           TParameter param,
           IMvxBundle presentationBundle = null,
           CancellationToken cancellationToken = default(CancellationToken));

        Task<TResult> CleanNavigate<TParameter, TResult>(
            string path,
           TParameter param,
           IMvxBundle presentationBundle = null,
          CancellationToken cancellationToken = default(CancellationToken)) where TResult : class;

        /// <summary>
        /// Generic overloads fix the target type at compile time; the where clauses make the
        /// parameter and result types match the view model.
        /// </summary>
        Task<bool> CleanNavigate<TViewModel>(
          IMvxBundle presentationBundle = null,
          CancellationToken cancellationToken = default(CancellationToken))
          where TViewModel : IMvxViewModel;

        Task<bool> CleanNavigate<TViewModel, TParameter>(
            TParameter param,
          IMvxBundle presentationBundle = null,
          CancellationToken cancellationToken = default(CancellationToken))
          where TViewModel : IMvxViewModel<TParameter>;

        Task<TResult> CleanNavigate<TViewModel, TResult>(
           IMvxBundle presentationBundle = null,
         CancellationToken cancellationToken = default(CancellationToken))
         where TViewModel : IMvxViewModelResult<TResult>
         where TResult : class;

        Task<TResult> CleanNavigate<TViewModel, TParameter, TResult>(
            TParameter param,
           IMvxBundle presentationBundle = null,
         CancellationToken cancellationToken = default(CancellationToken))
         where TViewModel : IMvxViewModel<TParameter, TResult>
         where TResult : class;
    }
}

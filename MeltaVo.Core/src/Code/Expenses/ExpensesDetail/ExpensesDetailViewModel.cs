/*
 * Shows one expense declaration read-only. Prepare takes the declaration and week from the
 * navigation parameter. The Declaration setter copies the declaration's attachments into
 * Attachments, and that setter also refreshes NoAttachments. SaveStateToBundle and
 * ReloadFromBundle keep Declaration and ScreenTitle across view-model recreation by storing them
 * as JSON under fixed keys. Tapping an attachment serializes it and navigates to the preview
 * screen, marked as not deletable. The AllowedUserRole attribute ties the screen to the
 * TravelExpenses role.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.ExpensesPreview;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using Xamarin.Essentials;

namespace MeltaVo.Core.Code.Expenses.ExpensesDetail
{
    [AllowedUserRole(UserRole.TravelExpenses)]
    public class ExpensesDetailViewModel : BaseViewModel, IMvxViewModel<ExpensesDetailsNavigationParameter>
    {
        private readonly IMvxJsonConverter _mvxJsonConverter;
        public const string AnalyticsComponentName = "expensesdetail";

        public ExpensesDetailViewModel(IMvxJsonConverter mvxJsonConverter)
        {
            _mvxJsonConverter = mvxJsonConverter;
        }

        public string AssignmentText
        {
            // The labels are looked up through TextService on every read, not cached.
            get => TextService.Get("expenses.detail.assignment.title", Code.Common.Services.Text.TextType.Title);
        }

        public string TotalTravelExpensesText
        {
            get => TextService.Get("expenses.detail.amount.title", Code.Common.Services.Text.TextType.Title);
        }

        public string AttachmentTitle
        {
            get => TextService.Get("expenses.detail.attachments.title", Code.Common.Services.Text.TextType.Title);
        }

        /// <summary>
        /// This is true both when Attachments is null and when it is empty.
        /// </summary>
        public bool NoAttachments
        {
            get => Attachments == null || Attachments.Count == 0;
        }

        private string _screenTitle;
        public string ScreenTitle
        {
            get
            {
                return _screenTitle;
            }
            set
            {
                _screenTitle = value;
                RaisePropertyChanged(() => ScreenTitle);
            }
        }

        private ExpensesDeclaration _declaration;
        public ExpensesDeclaration Declaration
        {
            get
            {
                return _declaration;
            }
            set
            {
                _declaration = value;
                RaisePropertyChanged(() => Declaration);
                // Attachments holds the same list reference as the declaration. A null declaration
                // sets it to null and NoAttachments becomes true. Later changes to
                // Declaration.Attachments itself are not re-announced.
                Attachments = _declaration?.Attachments;
            }
        }

        private List<ExpensesAttachment> _attachments;
        public List<ExpensesAttachment> Attachments
        {
            get
            {
                return _attachments;
            }
            set
            {
                _attachments = value;
                RaisePropertyChanged(() => Attachments);
                RaisePropertyChanged(() => NoAttachments);
            }
        }

        public override string GetAnalyticsComponentName()
            => AnalyticsComponentName;

        public IMvxAsyncCommand<ExpensesAttachment> AttachmentClickCommand
        {
            // Each read of the property builds a new command instance.
            get => new MvxAsyncCommand<ExpensesAttachment>(ExecuteAttachmentClickCommandAsync);
        }

        public void Prepare(ExpensesDetailsNavigationParameter parameter)
        {
            // A null parameter leaves both Declaration and ScreenTitle null. The title is the
            // week's ToString text, such as its date range, year and week number.
            Declaration = parameter?.Declaration;
            ScreenTitle = parameter?.Week?.ToString();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            if (bundle == null)
            {
                return;
            }

            if (Declaration != null)
            {
                // Only non-JsonIgnore members are written, so the formatted display properties are
                // not stored. Nested attachments, including their upload fields, are written. The
                // title is stored as a JSON string literal, quotes included, and is decoded again
                // on reload.
                bundle.Data["Declaration"] = _mvxJsonConverter?.SerializeObject(Declaration);
            }
            if (ScreenTitle != null)
            {
                bundle.Data["ScreenTitle"] = _mvxJsonConverter?.SerializeObject(ScreenTitle);
            }
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            if (state?.Data == null)
            {
                return;
            }

            // A missing key, an empty value or a null deserialization result leaves the current
            // value in place. Restoring Declaration runs its setter, so Attachments and
            // NoAttachments are rebuilt too.
            if (state.Data.ContainsKey("Declaration"))
            {
                string jsonDeclaration = state.Data["Declaration"];
                if (!string.IsNullOrEmpty(jsonDeclaration))
                {
                    var declaration = _mvxJsonConverter?.DeserializeObject<ExpensesDeclaration>(jsonDeclaration);
                    if (declaration != null)
                    {
                        Declaration = declaration;
                    }
                }
            }

            if (state.Data.ContainsKey("ScreenTitle"))
            {
                string jsonScreenTitle = state.Data["ScreenTitle"];
                if (!string.IsNullOrEmpty(jsonScreenTitle))
                {
                    var screenTitle = _mvxJsonConverter?.DeserializeObject<string>(jsonScreenTitle);
                    if (screenTitle != null)
                    {
                        ScreenTitle = screenTitle;
                    }
                }
            }
        }

        private async Task ExecuteAttachmentClickCommandAsync(ExpensesAttachment item)
        {
            if (item == null)
            {
                return;
            }

            // The attachment is handed to the preview as a JSON string rather than as an object
            // reference, together with IsDeletable false.
            await NavigationService.Navigate<ExpensesPreviewViewModel, ExpensesPreviewNavigationParameter>(
                new ExpensesPreviewNavigationParameter
                {
                    ExpensesAttachmentAsJson = _mvxJsonConverter.SerializeObject(item),
                    IsDeletable = false
                });
        }
    }
}

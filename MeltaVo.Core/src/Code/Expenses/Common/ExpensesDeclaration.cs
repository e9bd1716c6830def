/*
 * Represents one expense declaration as it arrives from the backend. Raw fields are combined with
 * JsonIgnore display properties that turn Status, ReasonRejectedStatus, ExpensesType and Amount
 * into localized text, a color and an icon. The text comes from an ITextService resolved in the
 * constructor. Display values are recomputed on every get, and the plain auto-properties raise no
 * change notification. Only IsExpanded notifies, through MvvmCross SetProperty, so a list can
 * toggle a row open and closed.
 */
using System.Collections.Generic;
using System.Drawing;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Utils.Molecules.InputFields;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public class ExpensesDeclaration : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// {0} is filled with the enum member's name. For example, ExpensesType.Unknown yields
        /// "expenses.declaration.type.Unknown.title".
        /// </summary>
        private const string _expensesTypeTextKey = "expenses.declaration.type.{0}.title";
        private readonly ITextService _textService;
        private bool _isExpanded;

        /// <summary>
        /// The text service is resolved here rather than injected. Instances built by the mapper or
        /// by JSON deserialization through the parameterless constructor therefore get it as well.
        /// </summary>
        public ExpensesDeclaration()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        public string DeclarationId { get; set; }

        public string Name { get; set; }

        public ExpensesDeclarationStatus Status { get; set; }

        public ExpensesReasonRejectedStatus ReasonRejectedStatus { get; set; }

        public double Amount { get; set; }

        public ExpensesType ExpensesType { get; set; }

        public List<ExpensesAttachment> Attachments { get; set; }

        public bool IsExpanded
        {
            get => _isExpanded;
            // SetProperty raises PropertyChanged only when the new value differs from the stored
            // one.
            set => SetProperty(ref _isExpanded, value);
        }

        /// <summary>
        /// JsonSerializer for Newtonsoft.Json.
        /// JsonIgnoreAttribute = Ignore when sending request to Backend
        /// </summary>

        [JsonIgnore]
        public string FormattedExpensesType
        {
            get
            {
                // Enum ToString gives the member name, which is dropped into the key template
                // before the lookup as Title text.
                var typeTextKey = string.Format(_expensesTypeTextKey, ExpensesType.ToString());
                return _textService.Get(typeTextKey, TextType.Title);
            }
        }

        [JsonIgnore]
        public string FormattedAmount
        {
            get
            {
                // Amount is a double and is cast to decimal before formatting. A NaN or infinite
                // value makes that cast throw OverflowException. The result is prefixed with a
                // euro sign and a space.
                return $"€ {FinanceInputFieldUtils.FormatAmount((decimal)Amount)}";
            }
        }

        [JsonIgnore]
        public string FormattedStatus
        {
            get
            {
                // Each listed status has its own label key. A value outside these six returns an
                // empty string rather than a lookup.
                switch (Status)
                {
                    case ExpensesDeclarationStatus.Received:
                        return _textService.Get("expenses.declaration.status.received.label", TextType.Label);
                    case ExpensesDeclarationStatus.ToBeApproved:
                        return _textService.Get("expenses.declaration.status.tobeapproved.label", TextType.Label);
                    case ExpensesDeclarationStatus.Approved:
                        return _textService.Get("expenses.declaration.status.approved.label", TextType.Label);
                    case ExpensesDeclarationStatus.Disapproved:
                        return _textService.Get("expenses.declaration.status.disapproved.label", TextType.Label);
                    case ExpensesDeclarationStatus.Revoked:
                        return _textService.Get("expenses.declaration.status.revoked.label", TextType.Label);
                    case ExpensesDeclarationStatus.Removed:
                        return _textService.Get("expenses.declaration.status.removed.label", TextType.Label);
                    default:
                        return string.Empty;
                }
            }
        }

        [JsonIgnore]
        public string StatusExplanation
        {
            get
            {
                // This follows the same per-status pattern as FormattedStatus, but it returns body
                // text.
                switch (Status)
                {
                    case ExpensesDeclarationStatus.Received:
                        return _textService.Get("expenses.declaration.status.explanation.received.body", TextType.Body);
                    case ExpensesDeclarationStatus.ToBeApproved:
                        return _textService.Get("expenses.declaration.status.explanation.tobeapproved.body", TextType.Body);
                    case ExpensesDeclarationStatus.Approved:
                        return _textService.Get("expenses.declaration.status.explanation.approved.body", TextType.Body);
                    case ExpensesDeclarationStatus.Disapproved:
                        // For a disapproved declaration the text depends on the rejection reason.
                        // If the mapper never set a reason, the field keeps the enum's default
                        // value. Unmatched reasons give an empty string.
                        switch (ReasonRejectedStatus)
                        {
                            case ExpensesReasonRejectedStatus.InvalidAmount:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.amount.body", TextType.Body);
                            case ExpensesReasonRejectedStatus.InvalidDeclaration:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.declaration.body", TextType.Body);
                            case ExpensesReasonRejectedStatus.InvalidBurdenOfProof:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.burdenofproof.body", TextType.Body);
                            case ExpensesReasonRejectedStatus.AttachmentUnreadable:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.attachmentunreadable.body", TextType.Body);
                            case ExpensesReasonRejectedStatus.DifferentExpenses:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.differentexpenses.body", TextType.Body);
                            case ExpensesReasonRejectedStatus.ExpensesPaid:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.expensespaid.body", TextType.Body);
                            case ExpensesReasonRejectedStatus.InvaldExpensesWeek:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.expensesweek.body", TextType.Body);
                            case ExpensesReasonRejectedStatus.InvalidAttachmentWeek:
                                return _textService.Get("expenses.declaration.status.explanation.disapproved.invalid.attachmentweek.body", TextType.Body);
                            default:
                                return string.Empty;
                        }
                    case ExpensesDeclarationStatus.Revoked:
                        return _textService.Get("expenses.declaration.status.explanation.revoked.body", TextType.Body);
                    case ExpensesDeclarationStatus.Removed:
                        return _textService.Get("expenses.declaration.status.explanation.removed.body", TextType.Body);
                    default:
                        return string.Empty;
                }
            }
        }

        [JsonIgnore]
        public Color StatusColor
        {
            get
            {
                // Approved, and every status not listed (ToBeApproved, for instance), share
                // BrandSet39. Disapproved, Removed and Revoked share BrandSet27, and Received gets
                // BrandSet40.
                switch (Status)
                {
                    case ExpensesDeclarationStatus.Approved:
                        return ColorSetsBrand.BrandSet39;
                    case ExpensesDeclarationStatus.Disapproved:
                    case ExpensesDeclarationStatus.Removed:
                    case ExpensesDeclarationStatus.Revoked:
                        return ColorSetsBrand.BrandSet27;
                    case ExpensesDeclarationStatus.Received:
                        return ColorSetsBrand.BrandSet40;
                    default:
                        return ColorSetsBrand.BrandSet39;
                }
            }
        }

        [JsonIgnore]
        public string ImageResourceStatus
        {
            get
            {
                // Every declaration returns the same check icon, whatever its status.
                return "basic_task_check";
            }
        }

        [JsonIgnore]
        public string StatusExplanationTitle
        {
            get
            {
                // This heading is fixed and does not depend on Status.
                return _textService.Get("expenses.overview.what.does.this.mean.label", TextType.Label);
            }
        }
    }
}

/*
 * Expenses support entry that fixes the contact type and takes its title, subtitle and no-info
 * text from inherited text sources.
 */
using System;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Support.Enums;

namespace MeltaVo.Core.Model.Support
{
    public class SupportExpensesInfo : SupportContactInfoItem
    {
        public override string Title => ExpensesSupportName;
        public override SupportContactType ContactType => SupportContactType.ExpensesSupport;
        /// <summary>
        /// string.Format with no arguments means the localized subtitle must contain no {0}-style
        /// placeholders.
        /// </summary>
        public override string SubTitle => string.Format(Text.Get("support.contact.expenses.subtitle"), Array.Empty<object>());
        public override string NoInfoText => Text.Get("support.contact.noinfo.general.label");
    }
}

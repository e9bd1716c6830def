/*
 * Event data reported after payslips finish loading: a success flag, a status message, whether
 * more can be loaded, and a payslip list. The two-argument constructor builds the success case
 * with an empty message. The payslip view model fills AddedPayslips with its full sorted list
 * after each load.
 */
using MeltaVo.Core.Model;
using System;
using System.Collections.Generic;

namespace MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels.Events
{
    public class FinanceMoreResultsLoadedEventArgs : EventArgs
    {
        public FinanceMoreResultsLoadedEventArgs(bool hasMoreMessages, List<Payslip> addedPayslips)
                : this(true, string.Empty, hasMoreMessages, addedPayslips) { }

        public FinanceMoreResultsLoadedEventArgs(bool succeeded, string message, bool hasMore, List<Payslip> addedPayslips)
        {
            Succeeded = succeeded;
            StatusMessage = message;
            HasMoreToLoad = hasMore;
            AddedPayslips = addedPayslips;
        }

        public bool HasMoreToLoad { get; private set; }

        public bool Succeeded { get; private set; }

        public List<Payslip> AddedPayslips { get; private set; }

        public string StatusMessage { get; private set; }
    }
}

/*
 * Navigation command that opens the finance screen for one kind of payment content. The chosen
 * PaymentType is both the navigation parameter handed to FinanceSubViewModel and the source of the
 * analytics target name, while the analytics "with what" text goes straight to the base
 * constructor.
 */
using System;
using MeltaVo.Core.SubViewModels.Finance;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public class NavigateToPaymentsCommand : AbstractNavigateToCommand<SubViewModels.Finance.PaymentType>
    {
        private readonly SubViewModels.Finance.PaymentType mPaymentType;

        public NavigateToPaymentsCommand(SubViewModels.Finance.PaymentType paymentType,
            string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat)
        {
            mPaymentType = paymentType;
        }

        /// <summary>
        /// Every PaymentType opens this same view model; only the parameter tells it which content
        /// to show.
        /// </summary>
        protected override Type GetViewModelType()
        {
            return typeof(FinanceSubViewModel);
        }

        protected override SubViewModels.Finance.PaymentType GetNavigateParameter()
        {
            return mPaymentType;
        }

        protected override string AnalyticsNavigateToWhat
        {
            get
            {
                switch (mPaymentType)
                {
                    case SubViewModels.Finance.PaymentType.FinancePayments:
                        return "payment";
                    case SubViewModels.Finance.PaymentType.FinancePayslips:
                        return "payslip";
                    case SubViewModels.Finance.PaymentType.FinanceAnnuals:
                        return "annualstatement";
                    // Reached only by a PaymentType value outside the three named members.
                    default:
                        return "finance";
                }
            }
        }
    }
}

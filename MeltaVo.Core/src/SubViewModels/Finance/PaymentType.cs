/*
 * The three finance sections a navigation can open: payments, payslips and annual statements.
 */
namespace MeltaVo.Core.SubViewModels.Finance
{
    public enum PaymentType
    {
        FinancePayments,
        FinancePayslips,
        FinanceAnnuals
    }
}

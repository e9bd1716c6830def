/*
 * Turns the finance REST response objects into the Payment, Payslip and AnnualStatement models.
 * The two Create overloads wrap a search response's total and map its item list through a list
 * method. Each list method returns an empty list for a null input and keeps only the non-null
 * results of its single-item mapper, which returns null only for a null entry. The single-item
 * mappers copy fields one to one, except payslip status and period type, which go through
 * ToEnumFromDescription with New and Week passed as defaults.
 */
using System.Collections.Generic;  
using MeltaVo.Core.Services.Rest.Responses.Finances; 
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Finances.Common.FinanceService
{
    public static class FinanceMapper
    {
        /// <summary>
        /// Requires a non-null response, since total is read directly; a null items list still
        /// yields an empty Items list through CreatePayments.
        /// </summary>
        public static SearchPaymentsResult Create(PaymentsSearchResponse response)
        {
            return new SearchPaymentsResult
            {
                Total = response.total,
                Items = CreatePayments(response.items)
            };
        }

        public static List<Payment> CreatePayments(List<PaymentItemJson> paymentItemJsons)
        {
            var payments = new List<Payment>();

            // Returning an empty list rather than null lets callers iterate Items without a null
            // check.
            if (paymentItemJsons == null)
            {
                return payments;
            }

            foreach (var paymentItemJson in paymentItemJsons)
            {
                var payment = CreatePayment(paymentItemJson);
                // CreatePayment returns null only for a null entry, so null entries are dropped: a
                // list of [a, null, b] maps to two payments.
                if (payment != null)
                {
                    payments.Add(payment);
                }
            }

            return payments;
        }

        /// <summary>
        /// Plain field copy with no conversion or validation of the values.
        /// </summary>
        public static Payment CreatePayment(PaymentItemJson paymentItemJson)
        {
            if (paymentItemJson == null)
            {
                return null;
            }

            var payment = new Payment
            {
                PayDate = paymentItemJson.paymentDate,
                Amount = paymentItemJson.amount,
                BankNumber = paymentItemJson.bankNumber,
                Benificiant = paymentItemJson.beneficiant,
                Description = paymentItemJson.description
            };

            return payment;
        }

        /// <summary>
        /// Same contract as the payments overload: the response must be non-null, while a null
        /// items list becomes an empty Items list.
        /// </summary>
        public static SearchPayslipsResult Create(PayslipsSearchResponse response)
        {
            return new SearchPayslipsResult
            {
                Total = response.total,
                Items = CreatePayslips(response.items)
            };
        }

        public static List<Payslip> CreatePayslips(List<PayslipItemJson> payslipItemJsons)
        {
            var payslips = new List<Payslip>();

            if (payslipItemJsons == null)
            {
                return payslips;
            }

            foreach (var paslipItemJson in payslipItemJsons)
            {
                var payslip = CreatePayslip(paslipItemJson);
                if (payslip != null)
                {
                    payslips.Add(payslip);
                }
            }

            return payslips;
        }

        public static Payslip CreatePayslip(PayslipItemJson payslipItemJson)
        {
            if (payslipItemJson == null)
            {
                return null;
            }

            // Only the parsed document id, dates, period and enum fields are set;
            // DocumentAsBase64String stays unset here.
            var payslip = new Payslip
            {
                DocumentId = payslipItemJson.documentId,
                CreationDate = payslipItemJson.creationDate,
                CreationWeek = payslipItemJson.creationWeek,
                FiscalYear = payslipItemJson.fiscalYear,
                Period = payslipItemJson.period,
                PayslipStatus = payslipItemJson.payslipStatus.ToEnumFromDescription(PayslipStatus.New),
                PeriodType = payslipItemJson.periodType.ToEnumFromDescription(PeriodType.Week)
            };

            return payslip;
        }

        /// <summary>
        /// Unlike payments and payslips, annual statements have no search wrapper with a total; the
        /// list is mapped directly, with the same null handling.
        /// </summary>
        public static List<AnnualStatement> CreateAnnualStatements(List<AnnualStatementJson> annualStatementsJson)
        {
            var annualStatements = new List<AnnualStatement>();

            if (annualStatementsJson == null)
            {
                return annualStatements;
            }

            foreach (var annualStatementJson in annualStatementsJson)
            {
                var annualStatement = CreateAnnualStatement(annualStatementJson);
                if (annualStatement != null)
                {
                    annualStatements.Add(annualStatement);
                }
            }

            return annualStatements;
        }

        public static AnnualStatement CreateAnnualStatement(AnnualStatementJson annualStatementJson)
        {
            if (annualStatementJson == null)
            {
                return null;
            }

            // Only the document id and fiscal year are carried over.
            var annualStatement = new AnnualStatement();
            annualStatement.DocumentId = annualStatementJson.documentId;
            annualStatement.FiscalYear = annualStatementJson.fiscalYear;
            return annualStatement;
        }
    }
}

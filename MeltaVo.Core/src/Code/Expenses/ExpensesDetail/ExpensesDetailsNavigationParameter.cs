/*
 * Carries the chosen expense declaration and its week to the expense detail screen as one
 * navigation argument.
 */
using Newtonsoft.Json;
using MeltaVo.Core.Code.Expenses.Common;

namespace MeltaVo.Core.Code.Expenses.ExpensesDetail {
    public class ExpensesDetailsNavigationParameter {

        public ExpensesDeclaration Declaration { get; set; }

        public ExpensesWeek Week { get; set; }

    }
}

/*
 * Extends a payslip week with a payment list that starts empty; AddPayment appends without
 * checking for null or duplicates.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model
{
	public class PaymentWeek : PayslipWeek
	{
		public
			PaymentWeek(string key)
			: base(key)
		{
			Payments = new List<Payment>();
		}


		#region "Public Propreties"
		
		public List<Payment> Payments { get; private set; }
		#endregion

		public void AddPayment(Payment payment)
		{
			Payments.Add(payment);
		}
	}
}

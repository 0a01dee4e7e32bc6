/*
 * Carries the payment method, its type and whether the e-check option shows (on by default).
 */
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels
{
	public class PaymentMethodViewModelParameters
	{
		public PaymentMethod PaymentMethod { get; set; }
		public bool ShowEcheck { get; set; } = true;
		public PaymentMethodType PaymentMethodType { get; set; }
	}

}

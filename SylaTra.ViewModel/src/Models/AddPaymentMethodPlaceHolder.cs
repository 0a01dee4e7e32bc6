using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// The last entry of a payment method list, which opens the screen to add a new method.
    /// </summary>
    public class AddPaymentMethodPlaceHolder : PaymentMethod
    {
    }
}

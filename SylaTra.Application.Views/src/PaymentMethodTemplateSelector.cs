using SylaTra.ViewModel.Models;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public class PaymentMethodTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PaymentMethodTemplate { get; set; }
        public DataTemplate AddPaymentMethodTemplate { get; set; }

        /// <summary>
        /// The AddPaymentMethodPlaceHolder at the end of a payment method list is drawn as the
        /// "add" entry; every other item as the method itself.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is AddPaymentMethodPlaceHolder ? AddPaymentMethodTemplate : PaymentMethodTemplate;
        }
    }
}

using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    // View models that navigation (ShowViewModel<T>, Navigate<T>) and text lookups (GetText<T>)
    // name, but that are not written yet. Each comes with the job issue for that view model, which
    // replaces its declaration here with the real class.
    public class AddFundsViewModel : BaseFormsViewModel { }
    public class AddPaymentMethodViewModel : BaseFormsViewModel { }
    public class CheckoutViewModel : BaseFormsViewModel { }
    public class EditPaymentMethodViewModel : BaseFormsViewModel { }
    public class InputModalViewModel : BaseFormsViewModel { }
    public class InvoicesPaymentOptionsViewModel : BaseFormsViewModel { }
    public class LoginViewModel : BaseFormsViewModel { }
    public class MFAViewModel : BaseFormsViewModel { }
    public class MealMoneyAutoPaySettingsViewModel : BaseFormsViewModel { }
    public class PaymentDetailViewModel : BaseFormsViewModel { }
    public class ProductDetailViewModel : BaseFormsViewModel { }
    public class RefundStudentBalanceViewModel : BaseFormsViewModel { }
    public class ScheduledPaymentsViewModel : BaseFormsViewModel { }
    public class StoreViewModel : BaseFormsViewModel { }
    public class StudentDetailViewModel : BaseFormsViewModel { }
    public class StudentSettingsViewModel : BaseFormsViewModel { }
    public class TransferStudentBalanceViewModel : BaseFormsViewModel { }
    public class ValueAddStudentsViewModel : BaseFormsViewModel { }
}

namespace SylaTra.ViewModel
{
    // Like the ones above; the pay invoices page looks for its view model in this namespace.
    public class PayInvoicesViewModel : BaseFormsViewModel { }
}

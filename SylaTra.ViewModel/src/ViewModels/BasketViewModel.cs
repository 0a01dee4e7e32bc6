/*
 * Runs a shopping basket screen. It reloads the session basket through the endpoint client and
 * groups the items into per-client table sections for a list. From there the user can change
 * quantities, delete items, fund a student's meal payments, manage a donation product, open
 * invoice payment options or go to checkout. Shared state lives mostly in SessionState (basket,
 * students, districts, event items) and in the cached Products list, which LoadBasket and
 * UpdateDonationItem fill and which checkout, product detail and the donation range check read.
 * Server calls go through DoApiWorkAsync: a work delegate runs first, then a completion callback
 * that checks IsFaulted, logs by exception type, may log out and shows a dialog. After a basket
 * change the code rebuilds TableSections through UpdateBasketItems, and other pages hand values
 * back through ApplyQueryAttributes using ParameterHelper keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.FeatureFlags;
using SylaTra.FeatureFlags.Common;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;
using TinyMessenger;
using Xamarin.Forms;
using static SylaTra.Application.Common.SystemConfiguration;
using Basket = SylaTra.Application.Common.Models.Basket;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Implements IQueryAttributable so Shell navigation delivers query values to
    /// ApplyQueryAttributes; loading is driven by the overridden Start and the two Refresh methods
    /// of RefreshableFormsViewModel.
    /// </summary>
    public class BasketViewModel : RefreshableFormsViewModel, IQueryAttributable
    {
        /// <summary>
        /// Filled by Ioc.TryResolve in the constructor; the dialog and the messenger are then
        /// called throughout without null checks, so both registrations have to exist before this
        /// view model is built.
        /// </summary>
        private readonly IMessageDialog _messageDialog;
        private readonly ITinyMessengerHub _messenger;
        private ICommand _basketItemSelectedCommand;
        private ICommand _checkoutCommand;
        private ICommand _closeCommand;
        private ICommand _closeModalCommand;
        private ICommand _deleteItemCommand;
        private ICommand _shopNowCommand;
        private bool _isModalShowing;
        private string _modalText;
        /// <summary>
        /// Looked up once per instance and used only as the prefix of Log.Debug and Log.Error
        /// messages in this class.
        /// </summary>
        private string ViewModelText = TextProvider.GetText<BasketViewModel>("M3eKx7DlyL");
        private decimal _programFees;
        private ICommand _showModalCommand;
        /// <summary>
        /// Stays null until UpdateDonationItem finds a donation product; LoadBasket only searches
        /// for donations while it is null, so once set it is not looked up again by later
        /// refreshes.
        /// </summary>
        private DonationProduct _donationProduct;
        /// <summary>
        /// The ListView handed in as the checkout command parameter; ApplyQueryAttributes reads its
        /// ItemsSource and scrolls it after an out-of-stock error.
        /// </summary>
        private ListView _basketListView;
        private ICommand _quantityDecreaseCommand;
        private ICommand _quantityIncreaseCommand;
        private string _donationNameText;
        private ViewType _viewType;
        /// <summary>
        /// The custom amount typed into the input modal's OnChange handler, held here until
        /// ApplyQueryAttributes writes it into the other-amount entry when the modal returns.
        /// </summary>
        private decimal _amountModified;

        public string PageTitle { get; } = TextProvider.GetText<BasketViewModel>("wssACkCId6");
        /// <summary>
        /// Cache of full product records for store basket items. LoadBasket adds any product it
        /// does not find, UpdateDonationItem adds the donation product, and nothing here removes
        /// entries. BasketTableSection, CheckoutCommand, BasketItemSelectedCommand and the donation
        /// range check all read from it.
        /// </summary>
        public List<Product> Products { get; set; } = new List<Product>();

        /// <summary>
        /// The view always starts in list mode; messenger and dialog are resolved before anything
        /// else can use them.
        /// </summary>
        public BasketViewModel()
        {
            Ioc.TryResolve(out _messenger);
            Ioc.TryResolve(out _messageDialog);
            ViewType = ViewType.List;
        }

        public decimal ProgramFees
        {
            get { return _programFees; }
            set
            {
                _programFees = value;
                RaisePropertyChanged(() => ProgramFees);
            }
        }

        /// <summary>
        /// Backing field for TableSections; it is created lazily by the getter rather than here.
        /// </summary>
        public ObservableCollection<BasketTableSection> _tableSections;

        public ObservableCollection<BasketTableSection> TableSections
        {
            // On the first read an empty collection is created and assigned through the setter,
            // which raises a change notification. Reading the property before the first basket
            // load therefore gives an empty collection rather than null.
            get
            {
                if (_tableSections == null)
                {
                    TableSections = _tableSections = new ObservableCollection<BasketTableSection>();
                }
                return _tableSections;
            }

            set
            {
                _tableSections = value;
                RaisePropertyChanged(() => TableSections);
            }
        }

        /// <summary>
        /// Pops one page off the navigation stack through the resolved INavigationService, unlike
        /// BackCommand, which may pop to the root.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new Command(async () => { await Ioc.Resolve<INavigationService>().PopAsync(); }));

        /// <summary>
        /// Checkout is refused for an empty basket and for any store item marked IsOutOfStock.
        /// Example: one section holding only invoice items and one holding a store item with
        /// IsOutOfStock true gives false. The check walks TableSections, not the session basket, so
        /// it only sees stock flags after UpdateBasketItems has rebuilt the sections.
        /// </summary>
        public bool AllowedCheckout
        {
            get
            {
                if (SessionState.Basket.BasketItems.Any())
                {
                    foreach (var tableSection in TableSections)
                    {
                        // The is var pattern always matches; it only names the filtered store
                        // items, so the real test is that the section contains at least one
                        // StoreBasketItem.
                        if (tableSection.FirstOrDefault(x => x is StoreBasketItem) is StoreBasketItem && tableSection?.Where(x => x is StoreBasketItem)?.Cast<StoreBasketItem>() is var storeItems)
                        {
                            foreach (var item in storeItems)
                            {
                                if (item.IsOutOfStock)
                                {
                                    return false;
                                }
                            }
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Kept equal to Total. Both read the live session basket, so they must be re-raised
        /// whenever SessionState.Basket is replaced.
        /// </summary>
        public decimal SubTotal => Total;

        /// <summary>
        /// Sums each item's SubTotal; an empty basket gives 0. Example: items with subtotals 2.50
        /// and 7.00 give 9.50.
        /// </summary>
        public decimal Total => SessionState.Basket.BasketItems.Sum(x => x.SubTotal);

        public bool IsModalShowing
        {
            get { return _isModalShowing; }
            set
            {
                _isModalShowing = value;
                RaisePropertyChanged(() => IsModalShowing);
            }
        }

        public string ModalText
        {
            get { return _modalText; }
            set
            {
                _modalText = value;
                RaisePropertyChanged(() => ModalText);
            }
        }

        public DonationProduct DonationProduct
        {
            get { return _donationProduct; }
            set
            {
                _donationProduct = value;
                RaisePropertyChanged(() => DonationProduct);
            }
        }

        /// <summary>
        /// Goes to the store route when StoreEnabled is true and to the funds route otherwise; both
        /// are absolute Shell routes, so the basket page is replaced rather than stacked on.
        /// </summary>
        public ICommand ShopNowCommand =>
            _shopNowCommand ?? (_shopNowCommand = new AsyncCommand(async () =>
            {
                if (StoreEnabled)
                {
                    await Shell.Current.GoToAsync("//main/store");
                }
                else
                {
                    await Shell.Current.GoToAsync("//main/funds");
                }
            }));

        /// <summary>
        /// The setter takes a district key, not display text: it finds the matching district name
        /// in AssociatedDistricts and formats it into the DonationName text. An unknown key formats
        /// an empty name. The getter returns the formatted text, not the value that was set.
        /// </summary>
        public string DonationNameText
        {
            get { return _donationNameText; }
            set
            {
                var districtName = SessionState.AssociatedDistricts.Where(p => p.DistrictKey == value).Select(c => c.DistrictName).FirstOrDefault();
                _donationNameText = TextProvider.GetText<BasketViewModel>("DonationName", districtName ?? string.Empty);
                RaisePropertyChanged(() => DonationNameText);
            }
        }

        /// <summary>
        /// Raised by string name rather than by expression, unlike the other properties here.
        /// </summary>
        public ViewType ViewType
        {
            get { return _viewType; }
            set
            {
                _viewType = value;
                RaisePropertyChanged("ViewType");
            }
        }

        /// <summary>
        /// Opens the in-page modal with the command parameter as its text; CloseModalCommand below
        /// only hides it and leaves ModalText as it was.
        /// </summary>
        public ICommand ShowModalCommand =>
            _showModalCommand ?? (_showModalCommand = new Command<string>(text =>
            {
                IsModalShowing = true;
                ModalText = text;
            }));

        public ICommand CloseModalCommand =>
            _closeModalCommand ?? (_closeModalCommand = new Command(() => { IsModalShowing = false; }));

        /// <summary>
        /// Takes the ListView as the command parameter and keeps it for later scrolling. It passes
        /// on only cached products whose key matches a store basket item, both through
        /// ParameterHelper under Products and as the navigation parameter. The filter is a deferred
        /// query, so it runs against whatever the basket holds when the checkout page enumerates
        /// it.
        /// </summary>
        public ICommand CheckoutCommand =>
            _checkoutCommand ?? (_checkoutCommand = new Command<ListView>(async lv =>
            {
                BasketListView = lv;
                var productsToConvert = Products.Where(x => SessionState.Basket.BasketItems.Any(b => b is StoreBasketItem basketItem && basketItem.ProductKey == x.ProductKey));
                ParameterHelper.Instance.SetParameter("Products", productsToConvert);

                await ShowViewModel<CheckoutViewModel>(productsToConvert);
            }));

        /// <summary>
        /// Only store items react. The product is looked up in the cached Products inside
        /// DoWorkAsync; if the work succeeded and a product was found, the detail page opens with
        /// the product key and the basket item key. Otherwise the error branch runs, which also
        /// happens when the product simply is not cached, in which case no exception is logged but
        /// the dialog is still shown.
        /// </summary>
        public ICommand BasketItemSelectedCommand => _basketItemSelectedCommand ?? (_basketItemSelectedCommand = new AsyncCommand<BasketItem>(async item =>
            {
                Product product = null;
                if (item is StoreBasketItem storeItem)
                {
                    await this.DoWorkAsync(() =>
                        {
                            product = Products.FirstOrDefault(x => x.ProductKey == storeItem.ProductKey);
                        },
                        async args =>
                        {
                            if (!args.IsFaulted && product != null)
                            {
                                var parameters = new ProductDetailViewModelParameters(product?.ProductKey, item?.BasketItemKey);
                                await ShowViewModel<ProductDetailViewModel>(parameters);
                            }
                            else
                            {
                                // Only NotAuthenticatedException leads to logout; the other listed
                                // types are only logged, and unlisted types fall through without a
                                // log line. The error dialog below is shown in every case,
                                // including after logout.
                                switch (args.Exception?.InnerException)
                                {
                                    case OperationCanceledException _:
                                        Log.Debug(ViewModelText + " BasketItemSelectedCommand. Operation Cancelled");
                                        break;
                                    case NotAuthenticatedException _:
                                        Log.Debug(ViewModelText + " BasketItemSelectedCommand. Not Authenticated. Logging out");
                                        Logout(true);
                                        break;
                                    case CommunicationFailureException _:
                                        Log.Debug(ViewModelText + " BasketItemSelectedCommand. Communication failure");
                                        break;
                                    case JsonServiceException jsonServiceException:
                                        Log.Debug(ViewModelText + " BasketItemSelectedCommand Json Service Exception: " +
                                                  jsonServiceException.Message);
                                        break;
                                }

                                _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("Vf2wgYLDMD"),
                                    TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                            }
                        },
                        false);
                }
            })
        );

        /// <summary>
        /// The getter returns a new list built from SessionState.Students, or an empty list when
        /// that is null, so changing the returned list does not change the session; the setter
        /// writes straight through to the session.
        /// </summary>
        public IList<Student> Students
        {
            get { return SessionState.Students?.ToList() ?? new List<Student>(); }
            set
            {
                SessionState.Students = value;
                RaisePropertyChanged(() => Students);
            }
        }

        /// <summary>
        /// Asks for confirmation first; the callback receives the chosen button as a number and
        /// only the value 1 goes on to DeleteBasketItem, any other value leaves the basket
        /// untouched. QuantityDecreaseCommand also routes here when a quantity would drop below
        /// one.
        /// </summary>
        public ICommand DeleteItemCommand => _deleteItemCommand ?? (_deleteItemCommand = new Command<BasketItem>(item =>
        {
            _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("WxSxvwP0jT"),
                TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"),
                TextProvider.GetText<BasketViewModel>("bWd4vKXrVJ"),
                async arg =>
                {
                    if (arg != 1)
                    {
                        return;
                    }

                    await DeleteBasketItem(item);
                },
                new[] {TextProvider.GetText<AddStudentViewModel>("zzGqA08pC9")});
        }));

        private bool _drawerOpen;

        /// <summary>
        /// Opened by AddFundsCommand and closed by AddToCartCommand after a successful add.
        /// </summary>
        public bool DrawerOpen
        {
            get { return _drawerOpen; }
            set { SetProperty(ref _drawerOpen, value); }
        }

        private Student _student;

        /// <summary>
        /// The student being funded in the drawer; AddToCartCommand reads its ClientKey and
        /// StudentSID.
        /// </summary>
        public Student Student
        {
            get { return _student; }
            set { SetProperty(ref _student, value); }
        }

        private Command _addFundsCommand;

        /// <summary>
        /// Opens the drawer for the basket item's student, builds a fresh FundStudent with
        /// LoadFundAmount, then preselects the item's current price. LoadFundAmount must run first
        /// because the preset list is read from the new model. Example: presets 10, 20 and 50 with
        /// a price of 35 find no match, so IsOtherAmount is true and 35 goes into the other-amount
        /// entry.
        /// </summary>
        public Command AddFundsCommand
        {
            get
            {
                return _addFundsCommand ?? (_addFundsCommand = new Command<BasketItem>(async item =>
                {
                    DrawerOpen = true;
                    Student = item?.Student;
                    LoadFundAmount(Student);
                    var amountList = FundStudent.FundingAmountList.Where(p => p.Amount == item.Price).ToList();
                    var customSelectedAmount = new FundingAmount()
                    {
                        Amount = item.Price,
                        StudentKey = item?.Student?.StudentSID,
                        IsOtherAmount = amountList.Count == 0
                    };
                    // Runs the edit variant rather than AmountTappedCommand, so the amount is
                    // selected without opening the input modal.
                    AmountEditTappedCommand.Execute(customSelectedAmount);
                }));
            }
        }

        private Command _editInvoiceCommand;

        /// <summary>
        /// Reacts only to invoice basket items. It fetches all outstanding invoices and picks the
        /// one whose InvoiceKey equals the item's BasketItemId and whose ClientKey matches. That
        /// invoice gets its commands attached by UpdateInvoice, then the payment options page opens
        /// with both the invoice and the basket item. No match, or a fault other than
        /// authentication, ends silently without a dialog.
        /// </summary>
        public Command EditInvoiceCommand
        {
            get
            {
                return _editInvoiceCommand ?? (_editInvoiceCommand = new Command<BasketItem>(async item =>
                {
                    Invoice response = null;
                    List<Invoice> responses = null;
                    if (item is InvoiceBasketItem basketItem)
                    {
                        await this.DoApiWorkAsync(client =>
                            {
                                responses = client.GetOutstandingInvoices(SessionState.SecurityContext.SessionToken).ToList();
                            }, async args =>
                            {
                                if (args.IsFaulted)
                                {
                                    // An expired session is logged as an error, reported to the
                                    // event tracker when one is registered, and ends in logout;
                                    // the return keeps the invoice lookup from running afterwards.
                                    if (args.Exception?.InnerException is NotAuthenticatedException notAuthenticatedException)
                                    {
                                        Log.Error("[BasketViewModel] EditInvoiceCommand. Not Authenticated. Logging out", notAuthenticatedException);
                                        if (Ioc.TryResolve(out IEventTracker tracker))
                                        {
                                            tracker.TrackEvent("NotAuthenticatedException", new Dictionary<string, string>()
                                            {
                                                { "Method", "EditInvoiceCommand" },
                                                { "Exception", $"{notAuthenticatedException}" }
                                            });
                                        }
                                        Logout(true);
                                        return;
                                    }
                                }
                                // Also covers a faulted call, where the list was never assigned.
                                if (responses != null)
                                {
                                    response = responses.FirstOrDefault(d => d.InvoiceKey == basketItem.BasketItemId && d.ClientKey == basketItem.ClientKey);
                                    if (response != null)
                                    {
                                        UpdateInvoice(response, this);
                                        var parameter = new InvoicesPaymentOptionsParameter()
                                        {
                                            Invoice = response,
                                            InvoiceBasketItem = basketItem
                                        };

                                        await ShowViewModel<InvoicesPaymentOptionsViewModel>(parameter);
                                    }
                                }
                            });
                    }
                }));
            }
        }

        /// <summary>
        /// Shared helper that prepares an invoice for display. It attaches a tap command and a
        /// selection command, sets AutoPaySubscriptionSelected from whether AutopaySubscriptionKey
        /// is present, and flags the last line item. The view model argument is used only to
        /// navigate when the invoice is tapped.
        /// </summary>
        internal static void UpdateInvoice(Invoice invoice, BaseFormsViewModel viewModel)
        {
            // Tapping opens payment options with only the invoice, no basket item, and only when
            // CanSelectPaymentOptions is true.
            invoice.OnInvoiceSelectedCommand = new AsyncCommand<Invoice>(async (tappedInvoice) =>
            {
                var parameter = new InvoicesPaymentOptionsParameter() { Invoice = tappedInvoice };

                if (tappedInvoice.CanSelectPaymentOptions)
                {

                    await viewModel.ShowViewModel<InvoicesPaymentOptionsViewModel>(parameter);
                }
            });

            // Recomputes payment option fields when selection changes. The branches compare
            // against localized texts from TextProvider, so they only match when the invoice's
            // texts were set from the same lookups.
            invoice.OnSelectionChangedCommand = new Command<Invoice>(invoice =>
            {
                // Invoices with a developer subscription key and no autopay subscription key only
                // switch between the autopay-subscribed flag and paying in full; they never reach
                // the automatic plan setup below.
                if (!String.IsNullOrEmpty(invoice.DeveloperSubscriptionKey) &&
                    String.IsNullOrEmpty(invoice.AutopaySubscriptionKey))
                {
                    if (invoice.IsSelected)
                    {
                        // Already showing the autopay-subscribed text: only the flag is set and
                        // the texts are kept.
                        if (invoice.PaymentOptionText == TextProvider.GetText<PayInvoicesViewModel>(
                                "AutopaySubscribed"))
                        {
                            invoice.AutoPaySubscriptionSelected = true;
                        }
                        else if (invoice.PaymentModeText ==
                                 TextProvider.GetText<PayInvoicesViewModel>("PayInFull"))
                        {
                            invoice.SelectedPaymentOption = "Full";
                            invoice.PaymentOptionText =
                                TextProvider.GetText<PayInvoicesViewModel>("PayInFull");
                            invoice.InstallmenOrSubscriptiontText = null;
                        }
                    }
                }
                else
                {
                    // All other invoices: when selected, the autopay-subscribed, pay-in-full and
                    // automatic-plan cases are tried in that order and the first match wins.
                    if (invoice.IsSelected)
                    {
                        if (invoice.PaymentOptionText ==
                            TextProvider.GetText<PayInvoicesViewModel>("AutopaySubscribed"))
                        {
                            invoice.AutoPaySubscriptionSelected = true;
                            invoice.PaymentOptionText =
                                TextProvider.GetText<PayInvoicesViewModel>("AutopaySubscribed");
                        }
                        else if (invoice.PaymentModeText ==
                                 TextProvider.GetText<PayInvoicesViewModel>("PayInFull"))
                        {
                            invoice.SelectedPaymentOption = "Full";
                            invoice.NextInstallmentDueText = null;
                            invoice.InstallmenOrSubscriptiontText = null;
                        }
                        else if (invoice.CanSetupAutoPay &&
                                 invoice.PaymentModeText !=
                                 TextProvider.GetText<PayInvoicesViewModel>("PayInFull"))
                        {
                            invoice.SelectedPaymentOption = "Automatic";
                            invoice.SelectedInstallmentPlanKey =
                                invoice.PaymentSchedule.ScheduleKey;
                            invoice.PaymentOptionText =
                                TextProvider.GetText<PayInvoicesViewModel>(
                                    "AutomaticPaymentPlan");
                            // The next-due line is built from the schedule details, with the
                            // amount passed through CurrencyHelper.ToCurrency and the date
                            // formatted as abbreviated month, two-digit day and four-digit year;
                            // missing details give null arguments.
                            invoice.NextInstallmentDueText = TextProvider.GetText<PayInvoicesViewModel>(
                                "NextInstallmentDueText",
                                CurrencyHelper.ToCurrency(invoice.PaymentScheduleDetails?.NextDueAmount, false),
                                invoice.PaymentScheduleDetails?.NextDueDate.ToString("MMM dd, yyyy"));
                        }
                    }
                    else
                    {
                        // On deselection the autopay flag again mirrors whether an autopay
                        // subscription key exists.
                        if (!String.IsNullOrEmpty(invoice.AutopaySubscriptionKey))
                        {
                            invoice.AutoPaySubscriptionSelected = true;
                        }
                        else
                        {
                            invoice.AutoPaySubscriptionSelected = false;
                        }
                    }
                }
            });

            // Sets the initial autopay flag when the commands are attached, before any selection
            // change happens.
            if (!String.IsNullOrEmpty(invoice.AutopaySubscriptionKey))
            {
                invoice.AutoPaySubscriptionSelected = true;
            }
            else
            {
                invoice.AutoPaySubscriptionSelected = false;
            }

            // Marks only the final line item with IsLastItem; null Items or an empty list leave
            // every item unchanged.
            if (invoice?.Items?.LastOrDefault() is var lastItem && lastItem != null)
            {
                lastItem.IsLastItem = true;
            }
        }

        private FundingModel _fundStudent;

        /// <summary>
        /// The funding model shown in the drawer; LoadFundAmount replaces it with a new instance
        /// each time funds are added.
        /// </summary>
        public FundingModel FundStudent
        {
            get { return _fundStudent; }
            set { SetProperty(ref _fundStudent, value); }
        }

        /// <summary>
        /// True only for a positive FundAmount; a null FundStudent makes the lifted comparison
        /// false. It gates AddToCartCommand and is re-raised through the model's
        /// OnAmountChangedCommand.
        /// </summary>
        public Boolean IsFundAmountSelect => FundStudent?.FundAmount > 0;

        /// <summary>
        /// Builds a new FundingModel for the student and hooks its amount change to re-raise
        /// IsFundAmountSelect. The student must not be null because its ClientKey is read. The
        /// district PaymentModel replaces the model's own only when a district matches the
        /// student's ClientKey and has a payment model.
        /// </summary>
        public void LoadFundAmount(Student student)
        {
            var model = new FundingModel(student)
            {
                OnAmountChangedCommand = new Command(() =>
                {
                    RaisePropertyChanged(() => IsFundAmountSelect);
                })
            };
            // The is var pattern always matches; the null-conditional PaymentModel check is the
            // real condition.
            if (SessionState.AssociatedDistricts.FirstOrDefault(d => d.DistrictKey == student.ClientKey) is var districtDataInformation && districtDataInformation?.PaymentModel != null)
            {
                model.PaymentModel = districtDataInformation.PaymentModel;
            }
            FundStudent = model;
        }

        /// <summary>
        /// Set by the input modal's OnChange handler and cleared again in ApplyQueryAttributes once
        /// the typed amount has been applied.
        /// </summary>
        public bool IsOtherAmountChanged { get; set; } = false;
        public string ModifiedStudentKey { get; set; }

        private ICommand _amountEditTappedCommand;

        /// <summary>
        /// Toggles a preset without any modal. The preset matching the amount is selected only if
        /// it was not selected already; every other preset, including a matching one that was
        /// already selected, is deselected. When the amount is marked as other, every other-amount
        /// entry then takes the amount, is selected and sets FundAmount. Example: s.Amount 35
        /// marked other selects the other entry at 35.
        /// </summary>
        public ICommand AmountEditTappedCommand
        {
            get
            {
                return _amountEditTappedCommand ?? (_amountEditTappedCommand =
                    new AsyncCommand<FundingAmount>(async s =>
                    {
                        if (FundStudent != null)
                        {
                            foreach (var item in FundStudent.FundingAmountList)
                            {
                                if (item.Amount == s.Amount && !item.IsSelected)
                                {
                                    item.IsSelected = true;
                                    FundStudent.FundAmount = s.Amount;
                                    // Colors come from application resources by key, so both
                                    // resource keys have to be defined in the app's resources.
                                    item.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryBlueColor"];
                                }
                                else
                                {
                                    item.IsSelected = false;
                                    item.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SecondaryDisabledButtonBackgroundColor"];
                                }
                            }

                            if (s.IsOtherAmount)
                            {
                                foreach (var item in FundStudent.FundingAmountList.Where(a => a.IsOtherAmount))
                                {
                                    item.IsSelected = true;
                                    item.Amount = s.Amount;
                                    FundStudent.FundAmount = s.Amount;
                                    item.BackgroundColor =
                                        (Color)Xamarin.Forms.Application.Current.Resources["PrimaryBlueColor"];
                                }
                            }
                        }
                    }));
            }
        }


        private ICommand _amountTappedCommand;

        /// <summary>
        /// Same toggle as the edit command, then one of two follow-ups. An other amount opens the
        /// currency input modal; choosing a preset zeroes the other-amount entry. Finally, if
        /// nothing is left selected, FundAmount becomes 0 and every preset turns white. Example:
        /// tapping the one selected preset again deselects it, so FundAmount drops to 0.
        /// </summary>
        public ICommand AmountTappedCommand
        {
            get
            {
                return _amountTappedCommand ?? (_amountTappedCommand =
                    new AsyncCommand<FundingAmount>(async s =>
                    {
                        if (FundStudent != null)
                        {
                            foreach (var item in FundStudent.FundingAmountList)
                            {
                                if (item.Amount == s.Amount && !item.IsSelected)
                                {
                                    item.IsSelected = true;
                                    FundStudent.FundAmount = s.Amount;
                                    item.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryBlueColor"];
                                }
                                else
                                {
                                    item.IsSelected = false;
                                    item.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SecondaryDisabledButtonBackgroundColor"];
                                }
                            }

                            if (s.IsOtherAmount)
                            {
                                // The modal is capped at the district's MaxAmount and opens with
                                // the tapped entry's current amount.
                                var amountInput = new InputModalCurrencyValue(s.Amount);
                                amountInput.Title =
                                    TextProvider.GetText<AddFundsViewModel>("OtherAmountText");
                                amountInput.Max = FundStudent.PaymentModel.MaxAmount;
                                amountInput.SubHeader =
                                    TextProvider.GetText<AddFundsViewModel>("OtherAmountMessageText",
                                        FundStudent.StudentName);
                                // Runs while the user types. It records the value and marks the
                                // other entry selected, but the entry's Amount is only changed
                                // later in ApplyQueryAttributes, using _amountModified.
                                amountInput.OnChange = () =>
                                {
                                    foreach (var item in FundStudent.FundingAmountList)
                                    {
                                        if (item.IsOtherAmount)
                                        {
                                            // The test is greater-or-equal, so with a maximum of
                                            // 500 a typed 500 already shows the validation
                                            // message; the value is still recorded below either
                                            // way.
                                            if (amountInput.Value >=
                                                FundStudent.PaymentModel.MaxAmount)
                                            {
                                                _messageDialog.SendMessage(FundStudent.OtherAmountValidationText,
                                                    TextProvider.GetText<StudentDetailViewModel>(
                                                        "a1MDnZ2umo"));
                                            }

                                            _amountModified = amountInput.Value;
                                            ModifiedStudentKey = FundStudent.StudentKey;
                                            IsOtherAmountChanged = true;
                                            FundStudent.FundingAmountList
                                                ?.Where(x => x.IsOtherAmount).FirstOrDefault()
                                                .IsSelected = true;
                                            FundStudent.FundingAmountList
                                                .Where(x => x.IsOtherAmount).FirstOrDefault()
                                                .BackgroundColor =
                                                (Color)Xamarin.Forms.Application.Current.Resources[
                                                    "PrimaryBlueColor"];
                                        }
                                    }
                                };
                                await ShowViewModel<InputModalViewModel>(amountInput);
                            }
                            else
                            {
                                // Picking a preset drops any previously typed custom amount by
                                // setting the other-amount entry back to 0.
                                var otherAmount = FundStudent.FundingAmountList
                                    .FirstOrDefault(x => x.IsOtherAmount);
                                if (otherAmount != null)
                                {
                                    FundStudent.FundingAmountList[FundStudent.FundingAmountList.IndexOf(otherAmount)].Amount =
                                        0;
                                }
                            }

                            if (!FundStudent.FundingAmountList.Any(x => x.IsSelected))
                            {
                                FundStudent.FundAmount = 0;
                                FundStudent.FundingAmountList.ForEach(x =>
                                {
                                    x.BackgroundColor = Color.White;
                                });
                            }
                        }
                    }));
            }
        }

        private ICommand _addToCartCommand;

        /// <summary>
        /// Returns at once unless a positive fund amount is chosen. The work step adds one
        /// meal-payment item for Student with FundAmount as text, then reloads the basket into the
        /// session. Success needs both a non-faulted task and Succeeded set to true; then the cart
        /// count is published, the drawer closes, sections are rebuilt and totals re-raised. Any
        /// other outcome shows the generic error dialog.
        /// </summary>
        public ICommand AddToCartCommand
        {
            get
            {
                return _addToCartCommand ?? (_addToCartCommand = new Command<String>(async (s) =>
                {
                    if (!IsFundAmountSelect) return;
                    var basketResponse = new AddBasketModel();
                    ITinyMessengerHub messenger = Ioc.Resolve<ITinyMessengerHub>();

                    await this.DoApiWorkAsync(client =>
                        {
                            var basketItemAdd = new System.Collections.Generic.List<Service.Models.MealPaymentBasketItemAdd>();

                            basketItemAdd.Add(new Service.Models.MealPaymentBasketItemAdd
                            {
                                ClientKey = Student.ClientKey,
                                StudentKey = Student.StudentSID,
                                FundingAmount = FundStudent?.FundAmount.ToString()
                            });

                            basketResponse = client.AddMealPaymentBasketItem(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey, basketItemAdd);
                            // The basket is reloaded inside the work step so the session already
                            // holds the server's copy, with the new item, when UpdateBasketItems
                            // runs in the completion.
                            SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey);
                        },
                        args =>
                        {
                            if (!args.IsFaulted && basketResponse?.Succeeded == true)
                            {
                                messenger?.Publish(new CartAmountMessage(this)
                                {
                                    CartCount = SessionState.Basket.BasketItems.Count
                                });
                                DrawerOpen = false;
                                UpdateBasketItems();
                                RaisePropertyChanged(() => Total);
                                RaisePropertyChanged(() => SubTotal);
                            }
                            else
                            {
                                _messageDialog.SendMessage(TextProvider.GetText<ProductDetailViewModel>("OJX3aT4Z3a"),
                                    TextProvider.GetText<ProductDetailViewModel>("a1MDnZ2umo"));
                            }
                        });
                }));
            }
        }

        /// <summary>
        /// Set by CheckoutCommand; ApplyQueryAttributes relies on it to scroll after an
        /// out-of-stock error and does nothing when it is still null.
        /// </summary>
        public ListView BasketListView
        {
            get { return _basketListView; }
            set { SetProperty(ref _basketListView, value); }
        }

        /// <summary>
        /// A quantity of 1 goes to the delete confirmation instead of sending 0. Otherwise one less
        /// is sent with the item's price as unit price. Example: quantity 3 sends an update to 2.
        /// </summary>
        public ICommand QuantityDecreaseCommand => _quantityDecreaseCommand ?? (_quantityDecreaseCommand =
            new Command<BasketItem>(async item =>
            {
                if (item.Quantity == 1)
                {
                    DeleteItemCommand.Execute(item);
                    return;
                }

                var basketItem = new Service.Models.BasketItemUpdate
                {
                    Quantity = item.Quantity - 1,
                    UnitPrice = item.Price.ToString(),
                    BasketItemKey = item.BasketItemKey
                };
                await QtyUpdate(basketItem);
            }));

        /// <summary>
        /// Out-of-stock store items are ignored. For items tied to a student, the student's
        /// purchase limit for this product is fetched first. Any limit other than -1 is compared
        /// with the quantity already in the basket for the same client, product and student number.
        /// When no matching student number comes back, the increase goes ahead without a limit
        /// check.
        /// </summary>
        public ICommand QuantityIncreaseCommand
        {
            get
            {
                return _quantityIncreaseCommand ?? (_quantityIncreaseCommand = new Command<BasketItem>(async item =>
                {
                    if (item is StoreBasketItem storeItem && storeItem.IsOutOfStock) return;
                    if (!string.IsNullOrEmpty(item?.Student?.StudentID))
                    {
                        var selectedStudent =
                            new ProductHouseholdStudent();
                        await this.DoApiWorkAsync(client =>
                        {
                            var householdStudent = client.GetProductHouseholdStudentData(
                                SessionState.SecurityContext.SessionToken, item.ClientKey,
                                item.BasketItemId, SessionState.Basket.BasketKey);
                            selectedStudent = householdStudent.Where(p =>
                                p.StudentNumber == item?.Student?.StudentID).FirstOrDefault();
                        });
                        if (!string.IsNullOrEmpty(selectedStudent?.StudentNumber))
                        {
                            if (selectedStudent?.QuantityAvailableToStudent != -1)
                            {
                                var cartQuantity = SessionState.Basket.BasketItems
                                    ?.Where(p => p.ClientKey == item.ClientKey && p.BasketItemId == item.BasketItemId && p.Student.StudentID ==
                                                 selectedStudent?.StudentNumber)?.Sum(b => b.Quantity);

                                // Blocks unless the cart quantity is strictly below the limit.
                                // Example: limit 2 with 2 in the basket gives 2 < 2 false, so the
                                // message shows; 1 in the basket lets the increase to 2 through. A
                                // null sum also makes the comparison false and blocks.
                                if (!(cartQuantity < selectedStudent?.QuantityAvailableToStudent))
                                {
                                    _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("PurchaseLimitExceed", selectedStudent?.QuantityAvailableToStudent), TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                                    IsBusy = false;
                                    return;
                                }
                            }
                        }
                    }
                    var basketItem = new Service.Models.BasketItemUpdate
                    {
                        Quantity = item.Quantity + 1,
                        UnitPrice = item.Price.ToString(),
                        BasketItemKey = item.BasketItemKey
                    };
                    await QtyUpdate(basketItem);
                }));
            }
        }

        /// <summary>
        /// Sends one quantity update, then reloads the basket so Total and SubTotal read
        /// server-computed values. On success the matching store items in the existing sections get
        /// the new quantity in place instead of a full rebuild. On failure the usual logging,
        /// logout and dialog apply. Totals and AllowedCheckout are re-raised in both cases.
        /// </summary>
        public async Task QtyUpdate(Service.Models.BasketItemUpdate item)
        {
            await this.DoApiWorkAsync(client =>
                {
                    client.UpdateBasketStoreItems(SessionState.SecurityContext.SessionToken,
                        SessionState.Basket.BasketKey,
                        new List<Service.Models.BasketItemUpdate>
                        {
                            item
                        });
                    SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken,
                        SessionState.Basket.BasketKey);
                },
                args =>
                {
                    if (!args.IsFaulted)
                    {
                        foreach (var section in TableSections)
                        {
                            // Same always-matching is var pattern as in AllowedCheckout; only
                            // sections holding a store item are searched.
                            if (section.FirstOrDefault(x => x is StoreBasketItem) is StoreBasketItem && section?.Where(
                                x => x is StoreBasketItem)?.Cast<StoreBasketItem>() is var storeItems)
                            {
                                foreach (var b in storeItems)
                                {
                                    if (b.BasketItemKey == item.BasketItemKey)
                                    {
                                        b.Quantity = item.Quantity;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        switch (args.Exception?.InnerException)
                        {
                            case OperationCanceledException _:
                                Log.Debug(ViewModelText + " QuantityChangeCommand. Operation Cancelled");
                                break;
                            case NotAuthenticatedException _:
                                Log.Debug(ViewModelText + " QuantityChangeCommand. Not Authenticated. Logging out");
                                Logout(true);
                                break;
                            case CommunicationFailureException _:
                                Log.Debug(ViewModelText + " QuantityChangeCommand. Communication failure");
                                break;
                            case JsonServiceException jsonServiceException:
                                Log.Debug(ViewModelText + " QuantityChangeCommand Json Service Exception: " +
                                          jsonServiceException.Message);
                                break;
                        }

                        _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("BasketQtyUpdateError"),
                            TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                    }

                    RaisePropertyChanged(() => Total);
                    RaisePropertyChanged(() => SubTotal);
                    RaisePropertyChanged(() => AllowedCheckout);
                });
        }

        private ICommand _backCommand;

        /// <summary>
        /// After a page has asked for a cart refresh, back returns to the root page; otherwise it
        /// pops one page.
        /// </summary>
        public override ICommand BackCommand => _backCommand ?? (_backCommand = new AsyncCommand(async () =>
        {
            if (RefreshCart)
            {
                await PopToRoot();
            }
            else
            {
                await Ioc.Resolve<INavigationService>().PopAsync();
            }
        }));

        /// <summary>
        /// Entry point for values returned by other pages. An out-of-stock flag triggers a refresh
        /// and a scroll and ends here. Otherwise the value of the parameter query key names a
        /// ParameterHelper entry, which is tried in turn as an input-modal amount, an invoice and a
        /// refresh flag; each one that matches runs its own step.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            if (ParameterHelper.Instance.TryGetParameter("OutOfStockError", out bool isOutOfStock) && isOutOfStock)
            {
                // The refresh is started without awaiting, so the scroll below works on the
                // sections the list holds at this moment.
                Refresh(true).SafeFireAndForget();
                if (BasketListView?.ItemsSource?.Count() > 0)
                {
                    // Scrolls to the first NameBasketItem of the first section shown in the list,
                    // if there is one.
                    var nameItem = (BasketListView?.ItemsSource?.Cast<BasketTableSection>()?.FirstOrDefault())?.Where(x => x is NameBasketItem)?.Cast<NameBasketItem>().FirstOrDefault();
                    if (nameItem != null)
                    {
                        BasketListView.ScrollTo(nameItem, ScrollToPosition.Start, true);
                    }
                }
                return;
            }
            if (query.ContainsKey("parameter"))
            {
                HttpUtility.UrlDecode(query["parameter"]);
                if (ParameterHelper.Instance.TryGetParameter(query["parameter"],
                    out InputModalCurrencyValue updatedAmount))
                {
                    // A null donation model means the modal was for a student fund amount; a
                    // non-null one carries a donation amount edit.
                    var donationModel = new DonationModel();
                    ParameterHelper.Instance.TryGetParameter("donationModel", out donationModel);
                    if (donationModel == null)
                    {
                        // The amount comes from _amountModified, stored by the modal's OnChange
                        // handler, not from updatedAmount. Example: a typed 35 sets the other
                        // entry and FundAmount to 35 and clears the change flags.
                        if (IsOtherAmountChanged)
                        {
                            // Setting amount for other custom amounts when the amount is modified for fund students
                            foreach (var item in FundStudent.FundingAmountList)
                            {
                                if (item.IsOtherAmount)
                                {
                                    item.Amount = _amountModified;
                                    FundStudent.FundAmount = _amountModified;
                                    IsOtherAmountChanged = false;
                                    ModifiedStudentKey = string.Empty;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (donationModel.IsOtherAmountChanged)
                        {
                            // Setting amount for other custom amounts when the amount is modified for donation products
                            var product = Products.Where(x => x.ProductKey == donationModel.ProductKey).FirstOrDefault();
                            // A bound of 0 means no limit on that side. Example: minimum 5,
                            // maximum 0, amount 3 is rejected because 3 is below 5; amount 1000
                            // with the same bounds is accepted. A rejection clears and deselects
                            // the other amounts and shows both bounds.
                            if ((product.MinSetPrice != 0 && product.MinSetPrice > donationModel.AmountModified) ||
                                (product.MaxSetPrice != 0 && product.MaxSetPrice < donationModel.AmountModified))
                            {
                                DonationProduct.Amounts.Where(a => a.IsOtherAmount).ToList().ForEach(x =>
                                {
                                    x.Amount = 0;
                                    x.IsSelected = false;
                                });
                                _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("DonationAmountError", CurrencyHelper.ToCurrency(product.MinSetPrice, false), CurrencyHelper.ToCurrency(product.MaxSetPrice, false)),
                                    TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                                return;
                            }
                            // The existing basket entry for this donation product is deleted
                            // first; unless the amount is -1 a new entry with quantity 1 and the
                            // new unit price is then added, so -1 only removes. Success reloads
                            // through Refresh, as in AddDonation.
                            var basketItem =
                                SessionState.Basket.BasketItems?.Where(
                                    x => x is StoreBasketItem storeItem &&
                                         storeItem.ProductKey == donationModel.ProductKey)
                                    ?.FirstOrDefault();
                            await this.DoApiWorkAsync(client =>
                            {
                                if (basketItem != null)
                                {
                                    client.DeleteBasketItem(SessionState.SecurityContext.SessionToken,
                                        SessionState.Basket.BasketKey, basketItem.BasketItemKey);
                                }

                                if (donationModel.AmountModified == -1) return;
                                var donationProduct = new Service.Models.StoreBasketItemAdd
                                {
                                    ClientKey = DonationProduct.Product.ClientKey,
                                    ProductKey = DonationProduct.Product.ProductKey,
                                    Quantity = 1,
                                    UnitPrice = string.Format("{0:G}", donationModel.AmountModified),
                                    StockOptionID = donationModel.Id,
                                    EnableSchedule = false
                                };

                                client.AddBasketStoreItem(
                                    SessionState.SecurityContext.SessionToken,
                                    SessionState.Basket.BasketKey,
                                    donationProduct);
                            }, async args =>
                            {
                                if (!args.IsFaulted)
                                {
                                    await Refresh(true);
                                }
                                else
                                {
                                    switch (args.Exception?.InnerException)
                                    {
                                        case OperationCanceledException _:
                                            Log.Debug(ViewModelText +
                                                      " Add/Remove/Update Donation Item. Operation Cancelled");
                                            break;
                                        case NotAuthenticatedException _:
                                            Log.Debug(ViewModelText +
                                                      " Add/Remove/Update Donation Item. Not Authenticated. Logging out");
                                            Logout(true);
                                            break;
                                        case CommunicationFailureException _:
                                            Log.Debug(ViewModelText +
                                                      " Add/Remove/Update Donation Item. Communication failure");
                                            break;
                                        case JsonServiceException jsonServiceException:
                                            Log.Debug(ViewModelText +
                                                      " Add/Remove/Update Donation Item Json Service Exception: " +
                                                      jsonServiceException.Message);
                                            break;
                                    }

                                    _messageDialog.SendMessage(
                                        TextProvider.GetText<BasketViewModel>("GYVc6pwCP4"),
                                        TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                                }
                            });
                        }
                    }
                }

                // A returned invoice only rebuilds the sections from the session basket; nothing
                // is reloaded from the server.
                if (ParameterHelper.Instance.TryGetParameter(query["parameter"], out Invoice invoice))
                {
                    if (invoice != null)
                    {
                        UpdateBasketItems();
                    }
                }

                // A refresh flag also sets RefreshCart, so a later back navigation returns to the
                // root page.
                if (ParameterHelper.Instance.TryGetParameter(query["parameter"], out bool refresh) && refresh)
                {
                    RefreshCart = true;
                    await Refresh();
                }
            }
        }

        /// <summary>
        /// IsShopCart and IsEmptyCart are set as an opposite pair by UpdateBasketItems.
        /// </summary>
        public bool IsShopCart { get { return _isShopCart; } set { _isShopCart = value; RaisePropertyChanged(() => IsShopCart); } }

        public bool IsEmptyCart { get { return _isEmptyCart; } set { _isEmptyCart = value; RaisePropertyChanged(() => IsEmptyCart); } }

        private bool _refreshCart;
        private bool _isShopCart;
        private bool _isEmptyCart;

        /// <summary>
        /// Set by ApplyQueryAttributes and not reset anywhere in this class; it decides how
        /// BackCommand leaves the page.
        /// </summary>
        public bool RefreshCart
        {
            get { return _refreshCart; }
            set { SetProperty(ref _refreshCart, value); }
        }

        /// <summary>
        /// The initial load uses the variant that shows the loading indicator.
        /// </summary>
        public override async Task Start()
        {
            Log.Debug(ViewModelText + " Start");
            await Refresh(true);
            Log.Debug(ViewModelText + " Start Complete");
        }

        /// <summary>
        /// Sets IsBusy on the main thread, then runs LoadBasket as the work step and OnBasketLoaded
        /// as the completion. Afterwards it re-raises totals and checkout state and publishes the
        /// cart count.
        /// </summary>
        public override async Task Refresh(bool showLoadingIndicator)
        {

            Log.Debug(ViewModelText + " Refresh");

            var token = SystemConfiguration.HttpCancellationTokenSource.Token;

            await Device.InvokeOnMainThreadAsync(() => IsBusy = true);

            //reload the basket
            void OnBasketLoaded(Task args)
            {
                if (args.IsFaulted)
                {
                    switch (args.Exception?.InnerException)
                    {
                        case OperationCanceledException _:
                            Log.Debug(ViewModelText + " Refresh. Operation Cancelled");
                            break;
                        case NotAuthenticatedException _:
                            Log.Debug(ViewModelText + " Refresh. Not Authenticated. Logging out");
                            Logout(true);
                            break;
                        case CommunicationFailureException _:
                            Log.Debug(ViewModelText + " Refresh. Communication failure");
                            break;
                        case JsonServiceException jsonServiceException:
                            Log.Debug(ViewModelText + " Refresh Json Service Exception: " +
                                      jsonServiceException.Message);
                            break;
                    }

                    _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("GYVc6pwCP4"),
                        TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                }

                Device.InvokeOnMainThreadAsync(() => IsBusy = false);
            }

            // Reloads the basket into the session. For every store item it makes sure the product
            // is cached, fetching it by the item's BasketItemId when missing, and attaches the
            // stock option whose ID matches the item's StockOptionId. It then rebuilds the
            // sections. A donation product is looked up afterwards only if the basket has items
            // and none is known yet.
            void LoadBasket(IEndpointClient client)
            {
                SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken,
                    SessionState.Basket.BasketKey);
                foreach (var basketItem in SessionState.Basket.BasketItems)
                {
                    if (basketItem is StoreBasketItem item)
                    {
                        var product = Products.FirstOrDefault(x => x.ProductKey == item.ProductKey);

                        if (product is null)
                        {
                            product = client.GetProduct(SessionState.SecurityContext.SessionToken, item.ClientKey,
                                item.BasketItemId);

                            Products.Add(product);
                        }

                        item.StockOption = client
                            .GetStockOptionsForProduct(SessionState.SecurityContext.SessionToken,
                                item.ClientKey, item.BasketItemId)?.FirstOrDefault(x =>
                                x.StockOptionID == item.StockOptionId);
                    }
                }
                UpdateBasketItems();

                //See if the donation is there
                if (SessionState.Basket.BasketItems.Any() && DonationProduct == null)
                {
                    var donationProduct = new ProductSummary();
                    Ioc.TryResolve(out IFeatureRequestor featureRequestor);
                    try
                    {
                        // check if each district has donation
                        SessionState.AssociatedDistricts?.ForEach(a =>
                        {
                            if (featureRequestor?.GetFeatureFlag(FeatureFlags.Common.FeatureFlags.DisplayDonations, a.DistrictKey) ?? false)
                            {
                                donationProduct = client.GetProducts(SessionState.SecurityContext.SessionToken, a.DistrictKey,
                                    ProductType.Donation).FirstOrDefault() ?? donationProduct;
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        Log.Error($"{ViewModelText} Refresh. Get Donations Exception: {e}");
                    }
                    finally
                    {
                        // Runs even after an exception; an empty summary without a ProductKey
                        // makes UpdateDonationItem return at once.
                        UpdateDonationItem(donationProduct, client);
                    }
                }
            }

            // The basket is reloaded through LoadBasket, and the outcome, including logout on an
            // expired session, is handled in OnBasketLoaded.
            await this.DoApiWorkAsync(LoadBasket, OnBasketLoaded);

            //Recalcs
            RaisePropertyChanged(() => Total);
            RaisePropertyChanged(() => SubTotal);
            RaisePropertyChanged(() => AllowedCheckout);
            _messenger.Publish(new CartAmountMessage(this)
            {
                CartCount = SessionState.Basket.BasketItems.Count
            });

            Log.Debug(ViewModelText + " Refresh Complete");
        }

        /// <summary>
        /// Refresh(false) already publishes the count; it is published once more here after the
        /// reload.
        /// </summary>
        public override async Task Refresh()
        {
            await Refresh(false);
            _messenger.Publish(new CartAmountMessage(this)
            {
                CartCount = SessionState.Basket.BasketItems.Count
            });
        }

        /// <summary>
        /// Publishes the cart count and sets the empty or shop flags. For a non-empty basket it
        /// replaces TableSections with one section per ClientKey, in order of first appearance.
        /// Example: items with client keys A, B, A give section A with two items and section B with
        /// one. An empty basket returns before the sections are replaced, which is why
        /// DeleteBasketItem clears them first.
        /// </summary>
        private void UpdateBasketItems()
        {
            var basket = SessionState.Basket;
            _messenger.Publish(new CartAmountMessage(this)
            {
                CartCount = basket.BasketItems.Count
            });

            if (!basket.BasketItems.Any())
            {
                IsShopCart = false;
                IsEmptyCart = true;
                return;
            }

            IsShopCart = true;
            IsEmptyCart = false;

            var sections = from b in basket.BasketItems
                group b by new { b.ClientKey } into grp
                select new BasketTableSection(Products, grp.Key.ClientKey, grp.ToList());

            TableSections = new ObservableCollection<BasketTableSection>(sections);

            RaisePropertyChanged(() => AllowedCheckout);
        }

        /// <summary>
        /// Does nothing when there is no product key or the donation product is already in the
        /// basket. A product whose only stock option is priced 0 is also skipped. Otherwise it
        /// caches the product and builds DonationProduct with AddDonation as its callback; the name
        /// setter turns the product's client key into the district name text.
        /// </summary>
        private void UpdateDonationItem(ProductSummary donationProduct, IEndpointClient client)
        {
            if (donationProduct == null || String.IsNullOrEmpty(donationProduct.ProductKey)) return;
            if (SessionState.Basket.BasketItems.Any(a =>
                    a is StoreBasketItem item && item.ProductKey == donationProduct.ProductKey)) return;

            var product = client.GetProduct(SessionState.SecurityContext.SessionToken,
                donationProduct.ClientKey, donationProduct.ProductKey);

            if (product.StockOptions.Count == 1 && product.StockOptions.FirstOrDefault().Price == 0)
                return;

            if (!Products.Any(x => x.ProductKey == product.ProductKey))
            {
                Products.Add(product);
            }

            DonationProduct = new DonationProduct(product, AddDonation);

            DonationNameText = DonationProduct?.Product?.ClientKey;
        }

        /// <summary>
        /// When the basket holds exactly one store item, the promo code is deleted before the item.
        /// After the delete the basket is reloaded and stock options are reattached to store items.
        /// On success the sections are cleared and rebuilt, donation selections are reset when the
        /// donation item was removed, and the first event item with the same key is dropped.
        /// Dependent properties are re-raised whatever the outcome.
        /// </summary>
        private async Task DeleteBasketItem(BasketItem item)
        {
            await this.DoApiWorkAsync(client =>
                {
                    if (SessionState.Basket.BasketItems.Where(b => b is StoreBasketItem).Count() == 1)
                    {
                        client.DeletePromoCode(SessionState.SecurityContext.SessionToken,
                            SessionState.Basket.BasketKey);
                    }

                    client.DeleteBasketItem(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey,
                        item.BasketItemKey);
                    
                    SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey);

                    foreach (var basketItem in SessionState.Basket.BasketItems)
                    {
                        if (basketItem is StoreBasketItem storeItem)
                        {
                            var stockOptions = client.GetStockOptionsForProduct(SessionState.SecurityContext.SessionToken,
                                storeItem.ClientKey, storeItem.BasketItemId);
                            storeItem.StockOption = stockOptions?.FirstOrDefault(x => x.StockOptionID == storeItem.StockOptionId);
                        }
                    }
                },
                args =>
                {
                    if (!args.IsFaulted)
                    {
                        TableSections.Clear();
                        UpdateBasketItems();
                        if (item is StoreBasketItem storeItem)
                        {
                            if (storeItem.ProductKey == DonationProduct?.Product?.ProductKey)
                            {
                                DonationProduct.ResetSelections();
                            }
                        }
                        if (SessionState.EventItems.Any(x => x.BasketItemKey == item.BasketItemKey))
                        {
                            var matchingItem = SessionState.EventItems.Where(x => x.BasketItemKey == item.BasketItemKey).FirstOrDefault();
                            SessionState.EventItems.Remove(matchingItem);
                        }
                    }
                    else
                    {
                        switch (args.Exception?.InnerException)
                        {
                            case OperationCanceledException _:
                                Log.Debug(ViewModelText + " DeleteItemCommand. Operation Cancelled");
                                break;
                            case NotAuthenticatedException _:
                                Log.Debug(ViewModelText + " DeleteItemCommand. Not Authenticated. Logging out");
                                Logout(true);
                                break;
                            case CommunicationFailureException _:
                                Log.Debug(ViewModelText + " DeleteItemCommand. Communication failure");
                                break;
                            case JsonServiceException jsonServiceException:
                                Log.Debug(ViewModelText + " DeleteItemCommand Json Service Exception: " +
                                          jsonServiceException.Message);
                                break;
                        }

                        _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("U34E6yy5jN"),
                            TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                    }

                    RaisePropertyChanged(() => Total);
                    RaisePropertyChanged(() => SubTotal);
                    RaisePropertyChanged(() => AllowedCheckout);
                    RaisePropertyChanged(() => IsShopCart);
                    RaisePropertyChanged(() => IsEmptyCart);
                });
        }

        /// <summary>
        /// Callback given to DonationProduct. key finds the existing basket entry, id becomes the
        /// stock option and amount the unit price. The existing entry is deleted, then a new one is
        /// added unless amount is -1. Example: an entry at 10 with amount 25 ends as a single entry
        /// at 25. Success triggers a full Refresh so sections and totals follow the server.
        /// </summary>
        private async void AddDonation(string key, string id, decimal amount)
        {
            var basketItem = SessionState.Basket.BasketItems.FirstOrDefault(x =>
                x is StoreBasketItem item && item.ProductKey == key);

            await this.DoApiWorkAsync(c =>
            {
                if (basketItem != null)
                {
                    c.DeleteBasketItem(SessionState.SecurityContext.SessionToken,
                        SessionState.Basket.BasketKey, basketItem.BasketItemKey);
                }

                if (amount == -1) return;
                var product = new Service.Models.StoreBasketItemAdd
                {
                    ClientKey = DonationProduct.Product.ClientKey,
                    ProductKey = DonationProduct.Product.ProductKey,
                    Quantity = 1,
                    UnitPrice = string.Format("{0:G}", amount),
                    StockOptionID = id,
                    EnableSchedule = false
                };

                c.AddBasketStoreItem(
                    SessionState.SecurityContext.SessionToken,
                    SessionState.Basket.BasketKey,
                    product);
            }, async args =>
            {
                if (!args.IsFaulted)
                {
                    await Refresh(true);
                }
                else
                {
                    switch (args.Exception?.InnerException)
                    {
                        case OperationCanceledException _:
                            Log.Debug(ViewModelText + " Add/Remove/Update Donation Item. Operation Cancelled");
                            break;
                        case NotAuthenticatedException _:
                            Log.Debug(ViewModelText +
                                      " Add/Remove/Update Donation Item. Not Authenticated. Logging out");
                            Logout(true);
                            break;
                        case CommunicationFailureException _:
                            Log.Debug(ViewModelText + " Add/Remove/Update Donation Item. Communication failure");
                            break;
                        case JsonServiceException jsonServiceException:
                            Log.Debug(ViewModelText + " Add/Remove/Update Donation Item Json Service Exception: " +
                                      jsonServiceException.Message);
                            break;
                    }

                    _messageDialog.SendMessage(TextProvider.GetText<BasketViewModel>("GYVc6pwCP4"),
                        TextProvider.GetText<BasketViewModel>("a1MDnZ2umo"));
                }
            });
        }
    }
}

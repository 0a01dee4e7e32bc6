using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Models;
using SylaTra.ViewModel.ViewModels.AddFundsViewModelStepDrawer;
using Xamarin.Forms;
using static SylaTra.Application.Common.SystemConfiguration;
using AsyncCommand = SylaTra.Application.Common.AsyncCommand;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Adds money to the meal accounts of the household's students: the parent picks a student, then
    /// one of its district's amounts (or another amount), for as many students as wanted, and adds
    /// them to the cart or pays them at once with a saved payment method. A low-balance notification
    /// opens it for one student with the amount last funded (key and amount as the parameter).
    /// </summary>
    public class AddFundsViewModel : ParameterViewModel<Tuple<string, decimal>>
    {
        private readonly IMessageDialog _messageDialog;
        private List<FundingModel> _fundingModels;
        private FundingModel _fundStudent;
        private List<PaymentMethod> _paymentMethods;
        private PaymentMethod _selectedPaymentMethod;
        private string _cardVerificationCode;
        private bool _displayCvv;
        private ProgramFee _programFee;
        private FundingConfirmation _fundingConfirmation;
        private bool _drawerOpen;
        private int _drawerStep;
        private ICommand _studentTappedCommand;
        private ICommand _amountTappedCommand;
        private ICommand _paymentOptionsCommand;
        private ICommand _paymentMethodTappedCommand;
        private ICommand _programFeesCommand;
        private ICommand _addToCartCommand;
        private ICommand _payCommand;

        public AddFundsViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
            // DrawerStep indexes this list: 0 the payment options, 1 what the program fee is.
            DrawerSteps = new List<IStep>
            {
                new PaymentOptionsDrawer(),
                new ProgramFeesStepDrawer { DismissAction = () => DrawerOpen = false }
            };
        }

        public IList<IStep> DrawerSteps { get; }

        public bool DrawerOpen
        {
            get => _drawerOpen;
            set => SetProperty(ref _drawerOpen, value);
        }

        public int DrawerStep
        {
            get => _drawerStep;
            set => SetProperty(ref _drawerStep, value);
        }

        /// <summary>
        /// One funding choice per student of the household, offering the amounts of the student's
        /// district.
        /// </summary>
        public List<FundingModel> FundingModels
        {
            get => _fundingModels;
            private set => SetProperty(ref _fundingModels, value);
        }

        /// <summary>
        /// The student whose amounts are shown.
        /// </summary>
        public FundingModel FundStudent
        {
            get => _fundStudent;
            set => SetProperty(ref _fundStudent, value);
        }

        /// <summary>
        /// The students with an amount chosen; these go to the cart or are paid.
        /// </summary>
        public List<FundingModel> SelectedFundingModels => FundingModels?.Where(f => f.FundAmount > 0).ToList() ?? new List<FundingModel>();

        public decimal SubTotal => SelectedFundingModels.Sum(f => f.FundAmount);

        public List<PaymentMethod> PaymentMethods
        {
            get => _paymentMethods;
            set => SetProperty(ref _paymentMethods, value);
        }

        public PaymentMethod SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set => SetProperty(ref _selectedPaymentMethod, value);
        }

        public string CardVerificationCode
        {
            get => _cardVerificationCode;
            set => SetProperty(ref _cardVerificationCode, value);
        }

        public bool DisplayCvv
        {
            get => _displayCvv;
            set => SetProperty(ref _displayCvv, value);
        }

        /// <summary>
        /// Fee and total of paying the chosen amounts with the chosen method; null until both are
        /// chosen.
        /// </summary>
        public ProgramFee ProgramFee
        {
            get => _programFee;
            set => SetProperty(ref _programFee, value);
        }

        /// <summary>
        /// The outcome of the last payment, one item per district paid.
        /// </summary>
        public FundingConfirmation FundingConfirmation
        {
            get => _fundingConfirmation;
            set => SetProperty(ref _fundingConfirmation, value);
        }

        public ICommand StudentTappedCommand => _studentTappedCommand ?? (_studentTappedCommand = new Command<FundingModel>(model => FundStudent = model));

        /// <summary>
        /// Tapping the student's chosen amount again clears it. The other amount asks for the
        /// amount in the input modal, up to the district's maximum.
        /// </summary>
        public ICommand AmountTappedCommand => _amountTappedCommand ?? (_amountTappedCommand = new AsyncCommand<FundingAmount>(async amount =>
        {
            var fundStudent = FundStudent;
            if (amount.IsOtherAmount)
            {
                var amountInput = new InputModalCurrencyValue(fundStudent.FundAmount)
                {
                    Title = TextProvider.GetText<AddFundsViewModel>("OtherAmountText"),
                    SubHeader = TextProvider.GetText<AddFundsViewModel>("OtherAmountMessageText", fundStudent.StudentName),
                    Max = fundStudent.PaymentModel.MaxAmount
                };
                amountInput.OnChange = () =>
                {
                    // The modal keeps the amount up to the district's maximum; reaching it shows
                    // the message the basket shows.
                    if (amountInput.Value >= amountInput.Max)
                    {
                        _messageDialog.SendMessage(fundStudent.OtherAmountValidationText, TextProvider.GetText<AddFundsViewModel>("a1MDnZ2umo"));
                    }
                    fundStudent.FundAmount = amountInput.Value;
                };
                await ShowViewModel<InputModalViewModel>(amountInput);
                return;
            }

            fundStudent.FundAmount = fundStudent.FundAmount == amount.Amount ? 0 : amount.Amount;
        }));

        public ICommand PaymentOptionsCommand => _paymentOptionsCommand ?? (_paymentOptionsCommand = new Command(() =>
        {
            DrawerStep = 0;
            DrawerOpen = true;
        }));

        public ICommand PaymentMethodTappedCommand => _paymentMethodTappedCommand ?? (_paymentMethodTappedCommand = new AsyncCommand<PaymentMethod>(async method =>
        {
            SelectedPaymentMethod = method;
            // The cards that need their security code are those checkout asks it for.
            CardVerificationCode = string.Empty;
            DisplayCvv = CheckoutViewModel.NeedsSecurityCode(method);
            DrawerOpen = false;
            await UpdateProgramFee();
        }));

        public ICommand ProgramFeesCommand => _programFeesCommand ?? (_programFeesCommand = new Command(() =>
        {
            DrawerStep = 1;
            DrawerOpen = true;
        }));

        /// <summary>
        /// Adds one meal payment per chosen student to the basket; the cart badge follows the
        /// reloaded basket.
        /// </summary>
        public ICommand AddToCartCommand => _addToCartCommand ?? (_addToCartCommand = new AsyncCommand(async () =>
        {
            var fundingItems = SelectedFundingModels;
            if (!fundingItems.Any()) return;
            AddBasketModel basketResponse = null;

            await this.DoApiWorkAsync(client =>
            {
                basketResponse = client.AddMealPaymentBasketItem(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey,
                    fundingItems.Select(f => new Service.Models.MealPaymentBasketItemAdd { ClientKey = f.Student.ClientKey, StudentKey = f.StudentKey, FundingAmount = f.FundAmount.ToString() }).ToList());
                SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey);
            },
            args =>
            {
                // A call that did not fail still counts as a failure unless the service reports
                // Succeeded.
                if (!args.IsFaulted && basketResponse?.Succeeded == true)
                {
                    _messenger?.Publish(new CartAmountMessage(this) { CartCount = SessionState.Basket.BasketItems.Count });
                    LoadStudents();
                }
                else
                {
                    _messageDialog.SendMessage(TextProvider.GetText<ProductDetailViewModel>("OJX3aT4Z3a"),
                        TextProvider.GetText<ProductDetailViewModel>("a1MDnZ2umo"));
                }
            });
        }));

        /// <summary>
        /// Pays the chosen amounts with the chosen method; without a method the payment options
        /// open instead. A failed call shows the general error.
        /// </summary>
        public ICommand PayCommand => _payCommand ?? (_payCommand = new AsyncCommand(async () =>
        {
            var fundingItems = SelectedFundingModels;
            if (!fundingItems.Any()) return;
            if (SelectedPaymentMethod == null)
            {
                PaymentOptionsCommand.Execute(null);
                return;
            }

            // The code is checked as at checkout.
            if (DisplayCvv && !CheckoutViewModel.IsSecurityCodeComplete(SelectedPaymentMethod, CardVerificationCode))
            {
                _messageDialog.SendMessage(TextProvider.GetText<AddFundsViewModel>("SecurityCodeErrorMessage"),
                    TextProvider.GetText<AddFundsViewModel>("a1MDnZ2umo"));
                return;
            }

            FundingConfirmation confirmation = null;
            await this.DoApiWorkAsync(client =>
            {
                confirmation = client.FundStudents(fundingItems, SelectedPaymentMethod.PaymentMethodKey, SessionState.SecurityContext.SessionToken, DisplayCvv ? CardVerificationCode : null);
                // The payment changes the students' balances and last amounts funded.
                SessionState.Students = client.GetStudents(SessionState.SecurityContext.SessionToken, true);
            });

            if (confirmation != null)
            {
                FundingConfirmation = confirmation;
                LoadStudents();
            }
        }));

        /// <summary>
        /// Chooses the student a low-balance notification names, with the given amount; the
        /// student must be one of the session's students.
        /// </summary>
        public void LowBalanceNotification(string studentKey, decimal amount)
        {
            if (FundingModels == null) LoadStudents();
            FundStudent = FundingModels.First(f => f.StudentKey == studentKey);
            FundStudent.FundAmount = amount;
        }

        public override async Task Start()
        {
            await base.Start();
            if (FundingModels == null) LoadStudents();

            List<PaymentMethod> paymentMethods = null;
            await this.DoApiWorkAsync(client =>
            {
                paymentMethods = client.GetPaymentMethods(SessionState.SecurityContext.SessionToken, null).ToList();
            });
            PaymentMethods = paymentMethods;
        }

        protected override Task OnParameterChange(Tuple<string, decimal> parameter)
        {
            LowBalanceNotification(parameter.Item1, parameter.Item2);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts again from the session's students with no amounts chosen.
        /// </summary>
        private void LoadStudents()
        {
            FundingModels = SessionState.Students.Select(s => new FundingModel(s)
            {
                PaymentModel = SessionState.AssociatedDistricts.FirstOrDefault(d => d.DistrictKey == s.ClientKey)?.PaymentModel,
                OnAmountChangedCommand = new Command(async () => await AmountChanged())
            }).ToList();
            FundStudent = null;
            RaisePropertyChanged(() => SelectedFundingModels);
            RaisePropertyChanged(() => SubTotal);
            ProgramFee = null;
        }

        private async Task AmountChanged()
        {
            RaisePropertyChanged(() => SelectedFundingModels);
            RaisePropertyChanged(() => SubTotal);
            await UpdateProgramFee();
        }

        private async Task UpdateProgramFee()
        {
            var fundingItems = SelectedFundingModels;
            if (SelectedPaymentMethod == null || !fundingItems.Any())
            {
                ProgramFee = null;
                return;
            }

            ProgramFee programFee = null;
            await this.DoApiWorkAsync(client =>
            {
                programFee = client.GetProgramFee(fundingItems, SelectedPaymentMethod.PaymentMethodKey, SessionState.SecurityContext.SessionToken);
            });
            ProgramFee = programFee;
        }
    }
}

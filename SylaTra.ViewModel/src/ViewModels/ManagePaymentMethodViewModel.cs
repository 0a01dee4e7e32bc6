using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    public class ManagePaymentMethodViewModel : RefreshableFormsViewModel, IQueryAttributable
    {
        private bool _hasPaymentMethods = true;

        public ManagePaymentMethodViewModel()
        {
            Log.Debug("[ManagePaymentMethodViewModel] Constructor.");

            PaymentMethods = new ObservableCollection<PaymentMethod>();

            Log.Debug("[ManagePaymentMethodViewModel] Constructor Completed.");
        }

        private bool _showDrawer;
        public bool ShowDrawer
        {
            get => _showDrawer;
            set => SetProperty(ref _showDrawer, value);
        }

        public ICommand ShowAddPaymentMethodDrawer
        {
            get
            {
                return _showAddPaymentMethodDrawer ?? (_showAddPaymentMethodDrawer = new Command(() =>
                {
                    ShowDrawer = !ShowDrawer;
                }));
            }
        }

        private ICommand _showAddPaymentMethodDrawer;

        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            if (query.ContainsKey("parameter"))
            {
                if (ParameterHelper.Instance.TryGetParameter(query["parameter"],
                        out PaymentMethod paymentMethod))
                {
                    AsyncHelpers.RunSync(Refresh);
                }
            }
        }

        private ObservableCollection<PaymentMethod> _paymentMethods;
        public ObservableCollection<PaymentMethod> PaymentMethods
        {
            get { return _paymentMethods; }
            set
            {
                _paymentMethods = value;
                RaisePropertyChanged(() => PaymentMethods);
                RaisePropertyChanged(() => HasPaymentMethods);
            }
        }

        public bool HasPaymentMethods
        {
            get { return _hasPaymentMethods; }
            set { SetProperty(ref _hasPaymentMethods, value); }
        }

        private ICommand _paymentMethodTapCommand;

        public ICommand PaymentMethodTapCommand =>
            _paymentMethodTapCommand ??
            (_paymentMethodTapCommand = new AsyncCommand<ItemTapCommandContext>(PaymentMethodTapped));

        private async Task PaymentMethodTapped(ItemTapCommandContext context)
        {
            var data = context.Item;

            switch (data)
            {
                case AddPaymentMethodPlaceHolder _:
                    if (PaymentMethods.Count > 1)
                    {
                        await ShowViewModel<AddPaymentMethodViewModel>();
                    }
                    else
                    {
                        ShowDrawer = true;
                    }
                    break;              
                default:
                    {
                        var paymentModel = (PaymentMethod)data;
                        await ExecuteSelectPaymentMethodCommand(paymentModel);
                        break;
                    }
            }
        }

        private async Task ExecuteSelectPaymentMethodCommand(PaymentMethod paymentModel)
        {
            Log.Debug("[ManagePaymentMethodViewModel] ExecuteSelectPaymentMethodCommand.");

            await ShowViewModel<EditPaymentMethodViewModel>(new PaymentMethodViewModelParameters
            {
                PaymentMethod = paymentModel,
                PaymentMethodType = paymentModel.PaymentMethodType
            });

            Log.Debug("[ManagePaymentMethodViewModel] ExecuteSelectPaymentMethodCommand Completed.");
        }

        public ICommand AddPaymentMethodCommand => _addPaymentMethodCommand ?? (_addPaymentMethodCommand = new AsyncCommand(ExecuteAddPaymentMethodCommand));

        private ICommand _addPaymentMethodCommand;

        private async Task ExecuteAddPaymentMethodCommand()
        {
            Log.Debug("[ManagePaymentMethodViewModel] ExecuteAddPaymentMethodCommand.");
            ShowDrawer = false;

            await ShowViewModel<AddPaymentMethodViewModel>();

            Log.Debug("[ManagePaymentMethodViewModel] ExecuteAddPaymentMethodCommand Completed.");
        }

        public override async Task Refresh(bool showLoadingIndicator)
        {
            Log.Debug("[ManagePaymentMethodViewModel] Refresh.");

            var paymentMethods = new List<PaymentMethod>();
            await this.DoApiWorkAsync(client =>
            {
                paymentMethods.AddRange(client.GetPaymentMethods(SessionState.SecurityContext.SessionToken, null));
            }, (task) =>
            {
                if (task.IsFaulted)
                {
                    if (task.Exception?.InnerException is CALNOREN.JsonService.Client.NotAuthenticatedException)
                    {
                        Log.Debug("[ManagePaymentMethodViewModel] Refresh. Not Authenticated. Logging out");

                        this.Logout(true);
                        return;
                    }

                    // Any other failure shows the error and keeps the list shown.
                    Ioc.Resolve<IMessageDialog>().SendMessage(TextProvider.GetText<BaseFormsViewModel>(LocalizationKeys.ERROR_UNKNOWN));
                    return;
                }
          
                PaymentMethods.Clear();

                paymentMethods.Add(new AddPaymentMethodPlaceHolder());
                HasPaymentMethods = true;
                PaymentMethods =  new ObservableCollection<PaymentMethod>(paymentMethods);
                RaisePropertyChanged(()=>HasPaymentMethods);
            });

            Log.Debug("[ManagePaymentMethodViewModel] Refresh Completed.");
        }

        public override async Task Start()
        {
            Log.Debug("[ManagePaymentMethodViewModel] Start.");
            await base.Start();
            await Refresh();
            Log.Debug("[ManagePaymentMethodViewModel] Start Completed.");
        }
    }
}

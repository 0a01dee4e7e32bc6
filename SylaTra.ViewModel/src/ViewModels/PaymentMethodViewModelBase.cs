using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The form shared by the add and edit payment method screens: the method's name, billing
    /// address and expiry, with the state picked from the regions of GetRegions.
    /// </summary>
    public abstract class PaymentMethodViewModelBase : ParameterViewModel<PaymentMethodViewModelParameters>
    {
        protected IMessageDialog _messageDialog;
        private PaymentMethod _paymentMethod = new PaymentMethod();
        private List<Region> _regions = new List<Region>();

        public PaymentMethod PaymentMethod
        {
            get => _paymentMethod;
            set
            {
                SetProperty(ref _paymentMethod, value);
                RaisePropertyChanged(() => IsCard);
                RaisePropertyChanged(() => SelectedRegion);
            }
        }

        /// <summary>
        /// Only cards have an expiry date.
        /// </summary>
        public bool IsCard => PaymentMethod.PaymentMethodType != PaymentMethodType.eCheck;

        public List<Region> Regions
        {
            get => _regions;
            set
            {
                SetProperty(ref _regions, value);
                RaisePropertyChanged(() => SelectedRegion);
            }
        }

        /// <summary>
        /// The method keeps the region's key.
        /// </summary>
        public Region SelectedRegion
        {
            get => Regions.FirstOrDefault(r => r.RegionKey == PaymentMethod.Region);
            set
            {
                PaymentMethod.Region = value?.RegionKey;
                RaisePropertyChanged(() => SelectedRegion);
            }
        }

        public override Task Init()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();

            return base.Init();
        }

        public override async Task Start()
        {
            await base.Start();

            List<Region> regions = null;
            await DoApiWorkAsync(client => regions = client.GetRegions().ToList(),
                task => Regions = regions ?? Regions);
        }
    }
}

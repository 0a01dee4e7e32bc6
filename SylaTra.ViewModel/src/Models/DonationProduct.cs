using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// The donation row of the basket: one amount per stock option of the donation product. A
    /// stock option priced 0 is the "other amount", typed in the input modal.
    /// </summary>
    public class DonationProduct
    {
        private readonly Action<string, string, decimal> _addDonation;
        private ICommand _amountTappedCommand;

        /// <summary>
        /// addDonation receives the product key, the stock option id and the amount, or -1 to
        /// remove the donation.
        /// </summary>
        public DonationProduct(Product product, Action<string, string, decimal> addDonation)
        {
            Product = product;
            _addDonation = addDonation;
            Amounts = product.StockOptions.Select(s => new DonationAmount
            {
                StockOptionID = s.StockOptionID,
                Amount = s.Price,
                IsOtherAmount = s.Price == 0
            }).ToList();
        }

        public Product Product { get; }

        public List<DonationAmount> Amounts { get; }

        /// <summary>
        /// A preset amount is added, or removed when tapped again. The other amount opens the
        /// input modal; the basket adds the typed amount when the modal returns, reading the
        /// "donationModel" parameter.
        /// </summary>
        public ICommand AmountTappedCommand => _amountTappedCommand ??= new Command<DonationAmount>(async amount =>
        {
            if (amount.IsOtherAmount)
            {
                var input = new InputModalCurrencyValue(amount.Amount);
                input.OnChange = () =>
                {
                    ResetSelections();
                    amount.Amount = input.Value;
                    amount.IsSelected = true;
                    ParameterHelper.Instance.SetParameter("donationModel", new DonationModel
                    {
                        IsOtherAmountChanged = true,
                        ProductKey = Product.ProductKey,
                        AmountModified = input.Value,
                        Id = amount.StockOptionID
                    });
                };
                await Ioc.Resolve<INavigationService>().PushAsync(typeof(InputModalViewModel), input);
                return;
            }

            var select = !amount.IsSelected;
            ResetSelections();
            amount.IsSelected = select;
            _addDonation(Product.ProductKey, amount.StockOptionID, select ? amount.Amount : -1);
        });

        /// <summary>
        /// Nothing selected, and the other amount back to 0.
        /// </summary>
        public void ResetSelections()
        {
            foreach (var amount in Amounts)
            {
                amount.IsSelected = false;
                if (amount.IsOtherAmount)
                    amount.Amount = 0;
            }
        }
    }

    public class DonationAmount : ObservableViewModel
    {
        private decimal _amount;
        private bool _isSelected;

        public string StockOptionID { get; set; }

        public bool IsOtherAmount { get; set; }

        public decimal Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}

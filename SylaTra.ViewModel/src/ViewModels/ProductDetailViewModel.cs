/*
 * Loads one product and either adds it to the session's basket or changes an existing basket line.
 * OnParameterChange looks up the basket line named by the parameter and fetches the product for
 * the parameter's district or the line's. It also preselects the line's stock option and quantity.
 * AddToBasketCommand updates the line's quantity when the stock option is unchanged, or adds a new
 * line and deletes the old one. It then reloads the basket into SessionState and publishes the new
 * line count before closing. An authentication failure in either call logs the user out instead of
 * showing a message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using static SylaTra.Application.Common.SystemConfiguration;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// A product of the store, opened from the store, a quick link or a basket line: the parent
    /// picks a stock option and a quantity and adds the product to the basket, or changes the
    /// basket line it was opened from.
    /// </summary>
    public class ProductDetailViewModel : ParameterViewModel<ProductDetailViewModelParameters>
    {
        private string ViewModelText = "[ProductDetailViewModel]";
        private readonly IMessageDialog _messageDialog;
        private Product _product;
        private StockOption _selectedStockOption;
        /// <summary>
        /// Starts at 1, so a fresh add defaults to one unit; a basket line's quantity replaces it
        /// once the product loads.
        /// </summary>
        private int _quantity = 1;
        private string _basketItemKey;
        /// <summary>
        /// Remembered so AddToBasketCommand can tell whether the chosen option is still the line's
        /// own.
        /// </summary>
        private string _lineStockOptionId;
        private ICommand _addToBasketCommand;

        public ProductDetailViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
        }

        public Product Product
        {
            get => _product;
            set => SetProperty(ref _product, value);
        }

        public StockOption SelectedStockOption
        {
            get => _selectedStockOption;
            set => SetProperty(ref _selectedStockOption, value);
        }

        public int Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        protected override Task OnParameterChange(ProductDetailViewModelParameters parameter)
        {
            Log.Debug($"{ViewModelText} OnParameterChange");

            // A basket line names no district, so the district is the line's; it starts at the
            // line's stock option and quantity.
            _basketItemKey = parameter.BasketItemKey;
            // With no matching line (no basket, or no item with that key), line is null and the
            // values below fall back to the parameter or the defaults.
            var line = SessionState.Basket?.BasketItems.OfType<StoreBasketItem>().FirstOrDefault(b => b.BasketItemKey == _basketItemKey);
            _lineStockOptionId = line?.StockOptionId;
            var clientKey = parameter.ClientKey ?? line?.ClientKey;

            return this.DoApiWorkAsync(client =>
            {
                Product = client.GetProduct(SessionState.SecurityContext.SessionToken, clientKey, parameter.ProductKey);
                // Prefers the option matching the line's StockOptionId, else the product's first
                // option; a null Product leaves the selection null.
                SelectedStockOption = Product?.StockOptions.FirstOrDefault(o => o.StockOptionID == line?.StockOptionId) ?? Product?.StockOptions.FirstOrDefault();
                // Without a line, the current quantity is kept, which is 1 unless already changed.
                Quantity = line?.Quantity ?? Quantity;
            }, onErrorContinuation: args =>
            {
                // Authentication failures end the session instead of showing the load error.
                if (args.Exception?.InnerException is NotAuthenticatedException)
                {
                    Log.Debug($"{ViewModelText} OnParameterChange. Not Authenticated. Logging out");
                    Logout(true);
                    return;
                }

                _messageDialog.SendMessage(TextProvider.GetText<ProductDetailViewModel>("GetProductError"),
                    TextProvider.GetText<ProductDetailViewModel>("a1MDnZ2umo"));
            });
        }

        public ICommand AddToBasketCommand => _addToBasketCommand ?? (_addToBasketCommand = new AsyncCommand(async () =>
        {
            // A quantity under 1 adds nothing, as the basket keeps a line at 1 or more.
            if (Quantity < 1)
                return;

            // A fresh model rather than null, so the update branch can mark success on it; its
            // Succeeded is not true until set.
            var basketResponse = new AddBasketModel();

            await this.DoApiWorkAsync(client =>
                {
                    // Opened from a basket line, the product changes that line's quantity instead of
                    // adding one; another stock option replaces the line.
                    if (_basketItemKey != null && SelectedStockOption?.StockOptionID == _lineStockOptionId)
                    {
                        // For example, a line of option A at 2 reopened with option A and Quantity
                        // 3 sends one update to 3. Switching to option B instead adds B at 3 and
                        // deletes the A line. The price is sent as text in the current culture's
                        // general format; a null option gives an empty string.
                        client.UpdateBasketStoreItems(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey,
                            new List<Service.Models.BasketItemUpdate>
                            {
                                new Service.Models.BasketItemUpdate { BasketItemKey = _basketItemKey, Quantity = Quantity, UnitPrice = string.Format("{0:G}", SelectedStockOption?.Price) }
                            });
                        // The update call's return is not read, so reaching this line counts as
                        // success; a throw skips it.
                        basketResponse.Succeeded = true;
                    }
                    else
                    {
                        // Product is read without a null check, so this branch depends on the
                        // product having loaded.
                        basketResponse = client.AddBasketStoreItem(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey,
                            new Service.Models.StoreBasketItemAdd
                            {
                                ClientKey = Product.ClientKey,
                                ProductKey = Product.ProductKey,
                                Quantity = Quantity,
                                UnitPrice = string.Format("{0:G}", SelectedStockOption?.Price),
                                StockOptionID = SelectedStockOption?.StockOptionID,
                                EnableSchedule = false
                            });
                        // The old line is removed only after the new one was accepted, so a failed
                        // add leaves the original line in place.
                        if (_basketItemKey != null && basketResponse?.Succeeded == true)
                            client.DeleteBasketItem(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey, _basketItemKey);
                    }
                    // The basket is reloaded so the published count includes the new line.
                    SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey);
                },
                async args =>
                {
                    // Success needs both an unfaulted task and a succeeded response; a response
                    // with Succeeded false falls through to the error message.
                    if (!args.IsFaulted && basketResponse?.Succeeded == true)
                    {
                        // The published count is the number of basket lines, not the sum of their
                        // quantities.
                        _messenger?.Publish(new CartAmountMessage(this)
                        {
                            CartCount = SessionState.Basket.BasketItems.Count
                        });
                        await PopViewModel();
                    }
                    else
                    {
                        // Only an unauthenticated inner exception logs out; any other fault, or an
                        // add that did not succeed, shows the error text.
                        if (args.Exception?.InnerException is NotAuthenticatedException)
                        {
                            Log.Debug($"{ViewModelText} AddToBasketCommand. Not Authenticated. Logging out");
                            Logout(true);
                            return;
                        }

                        _messageDialog.SendMessage(TextProvider.GetText<ProductDetailViewModel>("OJX3aT4Z3a"),
                            TextProvider.GetText<ProductDetailViewModel>("a1MDnZ2umo"));
                    }
                });
        }));
    }
}

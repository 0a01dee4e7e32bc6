/*
 * Serves store and basket requests from in-memory demo data. Products come from
 * DummyClientData.Products. The three basket lists (store items, meal money and invoices) are
 * static members of DummyClientData: the Add, Update and Delete methods change them in place, and
 * GetBasket reads them back. As a result every caller shares one basket, whatever token or basket
 * key it passes. GetProduct builds a detailed product on each call, choosing stock options, web
 * forms and price rules from the catalogue entry's type and name, and it fills in new random keys
 * from GenerateRandomString every time.
 */
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SylaTra.Service
{
    public partial class DummyEndpoint : IEndpoint
    {
        public GetProductsResponse GetProducts(string token, string clientKey, string productType, CancellationToken cancellationToken)
        {
            // Count first holds the size of the whole catalogue. It is overwritten after
            // filtering, so that first value never reaches the caller.
            var products = new GetProductsResponse
            {
                Result = "success",
                Errors = new List<string>(),
                Count = DummyClientData.Products.Count
            };

            // Matching on productType is exact and case-sensitive. Any other value, including
            // null, reaches the default branch and keeps products of every type.
            switch (productType)
            {
                case "standard":
                    products.Products = DummyClientData.Products.Where(x => x.ProductType == "standard").ToList();
                    break;
                case "donation":
                    // Donation products are passed through GetRandomList, so their set and order
                    // can differ between calls.
                    products.Products = GetRandomList(DummyClientData.Products.Where(x => x.ProductType == "donation").ToList());
                    break;
                default:
                    // The shared list is assigned here, but the client filter below replaces it
                    // with a new list, so the caller never receives DummyClientData.Products
                    // itself.
                    products.Products = DummyClientData.Products;
                    break;
            }

            // The client filter runs after the type filter, so every branch returns only products
            // whose ClientKey matches, and Count is the number returned.
            products.Products = products.Products.Where(x => x.ClientKey == clientKey).ToList();
            products.Count = products.Products.Count;

            return products;
        }

        /// <summary>
        /// Builds the detail for one catalogue product, in three cases. The web-forms product gets
        /// the catalogue's own stock options and every demo web form. A donation-type product gets
        /// one fixed donation option and a set-price range of 1 to 50. Any other product gets four
        /// fixed stock options. Products that are donation-type, the meal-payment product or the
        /// one named as the donation product get no web forms. The rest get a random subset of web
        /// forms. Every call makes new random HistoricalStockOptionKey values, so two calls for the
        /// same product return different keys.
        /// </summary>
        public GetProductResponse GetProduct(string token, string clientKey, string productId, CancellationToken cancellationToken)
        {
            // FirstOrDefault yields null for an unknown productId. The next lines then dereference
            // product, so an unknown key throws NullReferenceException.
            var product = DummyClientData.Products.FirstOrDefault(x => x.ProductKey == productId);

            var _ = _random.Next(1, 10);
            // These flags compare ProductName with ordinal, case-sensitive Equals, so a demo
            // product whose name differs even in case falls into the general case.
            var isWebForms = product.ProductName.Equals("UI Test All Web Forms");
            var isDonation = product.ProductName.Equals("UI Test Product");
            var isMealPayment = product.ProductName.Equals("Demo Product 8");
            // This throws if no product named "Demo Product 8" exists in the demo data. When
            // productId equals this key, the block near the end of the method enables set price
            // and student prompting.
            var donationProductKey = DummyClientData.Products.FirstOrDefault(x => x.ProductName == "Demo Product 8").ProductKey;
            // Only ProductType decides this first value. The blocks near the end can turn
            // AllowSetPrice on for two more products, but they never turn it off.
            var allowSetPrice = product.ProductType == "donation";

            if (isWebForms)
            {
                SetupWebForms(false);
            }

            // StandardPrice is the first catalogue option's price, or 0 when the product has none.
            // ClientKey is a fixed value rather than the product's own key. MaxSetPrice and
            // MinSetPrice are 50 and 1 only when allowSetPrice is true at this point. Products
            // whose AllowSetPrice is switched on later therefore keep both limits at 0.
            var productDetail = new MobileProduct
            {
                ProductKey = product.ProductKey,
                ProductType = product.ProductType,
                Name = product.ProductName,
                ShortDesc = product.ProductDesc,
                Desc = product.ProductDesc,
                AllowSetPrice = allowSetPrice,
                MaxSetPrice = allowSetPrice ? 50 : 0,
                MinSetPrice = allowSetPrice ? 1 : 0,
                LastPurchaseOrderId = isWebForms ? "1000000" : null,
                LastPurchaseDate = isWebForms ? "June 01, 2022" : null,
                RequiredProductRef = isWebForms ? donationProductKey : null,
                RequiredProductName = isWebForms ? "Demo Product 8" : null,
                StandardPrice = Convert.ToDouble(product.StockOptions.Any() ? product.StockOptions?[0].StockOptionPrice : 0),
                ClientKey = "1234567",
                AllowSetQuantity = true,
                WebForms = isWebForms ? DummyClientData.WebForms :(allowSetPrice || isMealPayment || isDonation ) ? new List<MobileWebForm>() : GetRandomList(DummyClientData.WebForms),
                StockOptions = isWebForms ? GetStockOptionsForStudent(product.StockOptions) :
                    allowSetPrice ? new List<MobileStockOption>{ new MobileStockOption
                                    {
                                        // A new 5-character random key is made on every call, so
                                        // this key cannot match an option across two GetProduct
                                        // calls.
                                        HistoricalStockOptionKey = GenerateRandomString(5),
                                        StockOptionID = "SchoolDonation",
                                        Title = "School Donation",
                                        Name = "School Donation",
                                        Price = 5,
                                        QuantityAvailable = 10,
                                        QuantityUnlimited = true,
                                        IsStandardOption = true,
                                        SortOrder = 1
                                    } } :new List<MobileStockOption>{
                                    new MobileStockOption
                                    {
                                        // This is the fixed fallback for every other product: four
                                        // options priced 5, 2.50, 10 and 2.50. Only the first is
                                        // the standard option, and only options 2 and 4 have
                                        // QuantityUnlimited set to false.
                                        HistoricalStockOptionKey = GenerateRandomString(5),
                                        StockOptionID = "StockOption1",
                                        Title = "Stock Option 1",
                                        Name = "Stock Option 1",
                                        Price = 5,
                                        QuantityAvailable = 10,
                                        QuantityUnlimited = true,
                                        IsStandardOption = true,
                                        SortOrder = 1
                                    },
                                    new MobileStockOption
                                    {
                                        HistoricalStockOptionKey = GenerateRandomString(5),
                                        StockOptionID = "StockOption2",
                                        Title = "Stock Option 2",
                                        Name = "Stock Option 2",
                                        Price = 2.50,
                                        QuantityAvailable = 10,
                                        QuantityUnlimited = false,
                                        IsStandardOption = false,
                                        SortOrder = 2
                                    },
                                    new MobileStockOption
                                    {
                                        HistoricalStockOptionKey = GenerateRandomString(5),
                                        StockOptionID = "StockOption3",
                                        Title = "Stock Option 3",
                                        Name = "Stock Option 3",
                                        Price = 10,
                                        QuantityAvailable = 50,
                                        QuantityUnlimited = true,
                                        IsStandardOption = false,
                                        SortOrder = 3
                                    },
                                    new MobileStockOption
                                    {
                                        HistoricalStockOptionKey = GenerateRandomString(5),
                                        StockOptionID = "StockOption4",
                                        Title = "Stock Option 4",
                                        Name = "Stock Option 4",
                                        Price = 2.50,
                                        QuantityAvailable = 2,
                                        QuantityUnlimited = false,
                                        IsStandardOption = false,
                                        SortOrder = 4
                                    },
                }
            };

            if (isWebForms)
            {
                // A web-forms product keeps its stock-option prices but is still marked as
                // allowing a set price. This overrides the value set from ProductType above.
                productDetail.AllowSetPrice = true;
                productDetail.PromptStudentName = "optional";
                // Every demo student's StudentID is listed. Per-option Eligibility is carried
                // separately on the stock options built by GetStockOptionsForStudent.
                productDetail.EligibleStudents = DummyClientData.Students.Select(x => x.StudentID).ToList();
            }
            // Key comparison with == on strings is ordinal and case-sensitive, so productId must
            // match the stored ProductKey exactly.
            if (donationProductKey == productId)
            {
                productDetail.AllowSetPrice = true;
                productDetail.PromptStudentName = "optional";
                productDetail.EligibleStudents = DummyClientData.Students.Select(x => x.StudentID).ToList();
            }

            return new GetProductResponse
            {
                Product = productDetail,
            };
        }

        /// <summary>
        /// Maps catalogue options one-to-one in their given order. Each result copies the id, name,
        /// price and eligibility, and gets QuantityAvailable 50 with QuantityUnlimited true. An
        /// empty list yields an empty list.
        /// </summary>
        public List<MobileStockOption> GetStockOptionsForStudent(List<SummaryStockOption> stockOptionsList)
        {
            var stockOptions = new List<MobileStockOption>();
            // sortOrder always equals i + 1, so three source options get SortOrder 1, 2 and 3 in
            // source order.
            var sortOrder = 1;
            for (var i = 0; i < stockOptionsList.Count; i++)
            {
                var option = stockOptionsList[i];
                // Only the first source option is marked standard. SortOrder counts from 1.
                var stockOption = new MobileStockOption
                {
                    IsStandardOption = i == 0,
                    HistoricalStockOptionKey = GenerateRandomString(5),
                    StockOptionID = option.StockOptionId,
                    Title = option.StockOptionName,
                    Name = option.StockOptionName,
                    Price = option.StockOptionPrice,
                    Eligibility = option.Eligibility,
                    QuantityAvailable = 50,
                    QuantityUnlimited = true,
                    SortOrder = sortOrder++,
                };
                stockOptions.Add(stockOption);
            }

            return stockOptions;
        }

        /// <summary>
        /// Returns the shared group list itself with no client filter, unlike GetProducts. Every
        /// client sees all groups, and a caller that changes the returned list changes the demo
        /// data.
        /// </summary>
        public GetProductGroupsResponse GetProductGroups(string token, string clientKey, CancellationToken cancellationToken)
        {
            return new GetProductGroupsResponse
            {
                Result = "success",
                Errors = new List<string>(),
                Count = DummyClientData.ProductGroups.Count,
                ProductGroups = DummyClientData.ProductGroups,
            };
        }

        /// <summary>
        /// Returns whatever _basketKey currently holds; the token plays no part in choosing it.
        /// </summary>
        public GetBasketKeyResponse GetBasketKey(string token, CancellationToken cancellationToken)
        {
            return new GetBasketKeyResponse
            {
                Result = "Success",
                BasketKey = _basketKey,
            };
        }

        /// <summary>
        /// Builds a new copy of each store item with the promo code applied to its price. The
        /// invoice and meal-payment items are returned as the shared lists themselves. The discount
        /// never changes the stored items, so calling again with no code returns the original
        /// prices.
        /// </summary>
        public GetBasketResponse GetBasket(string token, string basketKey, string promoCode, CancellationToken cancellationToken)
        {
            var storeBasketList = DummyClientData.StoreBasketList;
            var invoiceBasketList = DummyClientData.InvoiceBasketList;

            // The result is discarded. This call only advances the shared random state.
            var _ = GetRandomList(DummyClientData.Students);

            var newStoreBasketList = new List<MobileStoreBasketItem>();
            var valueToReduct = 0.0;
            var isPercentOff = false;
            // '$' is checked before '%', so a code holding both is treated as a flat amount. A
            // non-null code with neither sign, or with no number after it, leaves valueToReduct at
            // 0, so prices pass through unchanged.
            if (promoCode != null && promoCode.Contains("$"))
            {
                // The number must follow the sign: text after the last '$' is parsed with the
                // current culture. For example, "SAVE$5" gives 5, so an item priced 20 is returned
                // at 15, while "5$" leaves an empty tail and gives no discount.
                double.TryParse(promoCode.ToLower().Split('$').LastOrDefault(), out valueToReduct);
            }
            else if (promoCode != null && promoCode.Contains("%"))
            {
                // For example, "OFF%10" gives 10, taking ten percent off each item. "10%" splits
                // into "10" and an empty last part, so it gives no discount.
                double.TryParse(promoCode.ToLower().Split('%').LastOrDefault(), out valueToReduct);
                isPercentOff = true;
            }
            foreach (var item in storeBasketList)
            {
                var _product = DummyClientData.Products.Where(x => x.ProductKey == item.ProductKey).FirstOrDefault();
                // With a percent code of 10, a 20.00 item becomes 20 - 20 * 10 / 100 = 18. A flat
                // amount comes off each item's Price once, whatever its Quantity.
                // AmountBeforePromoCode is copied from the stored item, so it is the value
                // recorded when the item was added, not this call's undiscounted price.
                newStoreBasketList.Add(new MobileStoreBasketItem
                {
                    StudentKey = item.StudentKey,
                    ProductKey = item.ProductKey,
                    BasketItemKey = item.BasketItemKey,
                    Name = item.Name,
                    Price = promoCode != null ? item.Price - (isPercentOff ? (item.Price * valueToReduct) / 100 : valueToReduct) : item.Price,
                    FinalPayment = 0,
                    Quantity = item.Quantity,
                    ScheduleType = item.ScheduleType,
                    ScheduleId = item.ScheduleId,
                    ClientKey = item.ClientKey,
                    StockOptionId = item.StockOptionId,
                    AmountBeforePromoCode = item.AmountBeforePromoCode,
                });
            }
            // storeItemsPrice and invoiceItemsPrice are computed but never placed in the response,
            // so callers get no basket total from this method.
            var storeItemsPrice = newStoreBasketList.Sum(s => s.Price);
            var invoiceItemsPrice = invoiceBasketList.Sum(i => i.Price);

            // InvoiceItems and MealPayments are the shared lists, so a caller that modifies them
            // changes the demo basket. BasketKey echoes the argument rather than _basketKey.
            return new GetBasketResponse
            {
                Result = "Success",
                BasketKey = basketKey,
                StoreItems = newStoreBasketList,
                InvoiceItems = invoiceBasketList,
                MealPayments = DummyClientData.MealMoneyBasketList,
            };
        }

        /// <summary>
        /// Appends a new store item to the shared basket with an 8-character random BasketItemKey.
        /// Adding the same product twice therefore makes two entries, whereas the meal and invoice
        /// adds replace an existing entry. The Status half of the returned tuple is always null.
        /// </summary>
        public (AddStoreBasketItemsResponse Result, StatusResponseV2 Status) AddStoreBasketItem(string token, string basketKey, StoreBasketItemAdd basketItem, CancellationToken cancellationToken)
        {
            var _product = DummyClientData.Products.Where(x => x.ProductKey == basketItem.ProductKey).FirstOrDefault();
            // An unknown ProductKey leaves _product null, and this line throws.
            var isWebForms = _product.ProductName.Equals("UI Test All Web Forms");

            // ClientKey comes from the first demo district. The web-forms product is priced from
            // its catalogue option whose id matches StockOptionID, and the sent UnitPrice is
            // ignored; a StockOptionID with no match throws NullReferenceException. Every other
            // product takes UnitPrice as its price. AmountBeforePromoCode records UnitPrice in
            // both cases.
            DummyClientData.StoreBasketList.Add(new MobileStoreBasketItem
            {
                BasketItemKey = GenerateRandomString(8),
                StudentKey = basketItem.StudentKey,
                ProductKey = basketItem.ProductKey,
                Name = _product.ProductName,
                ClientKey = DummyClientData.Districts[0].DistrictSID,
                Price = isWebForms ? _product.StockOptions.Where(x => x.StockOptionId.Equals(basketItem.StockOptionID)).FirstOrDefault().StockOptionPrice : Convert.ToDouble(basketItem.UnitPrice),
                FinalPayment = 0,
                AmountBeforePromoCode = Convert.ToDouble(basketItem.UnitPrice),
                Quantity = basketItem.Quantity,
                ScheduleType = basketItem.ScheduleType,
                ScheduleId = basketItem.ScheduleKey,
                StockOptionId = basketItem.StockOptionID,
            });
            return (new AddStoreBasketItemsResponse
            {
                Result = "Success",
                Errors = null,
                BasketKey = basketKey,
            }, null);
        }

        public (AddStoreBasketItemsResponse Result, StatusResponseV2 Status) AddMealPaymentBasketItem(string token, string basketKey, List<MealPaymentBasketItemAdd> basketItem, CancellationToken cancellationToken)
        {
            foreach (var item in basketItem)
            {
                // There is one meal top-up per student. A repeat StudentKey overwrites the
                // existing price instead of adding a second entry.
                var mealMoneyBasketItem = DummyClientData.MealMoneyBasketList?.Where(p => p.StudentKey == item.StudentKey);
                // Where is deferred, so Count() and FirstOrDefault() each run the filter over the
                // list as it is now. If the list already holds several items for one student, only
                // the first is updated.
                if (mealMoneyBasketItem != null && mealMoneyBasketItem.Count() > 0)
                {
                    mealMoneyBasketItem.FirstOrDefault().Price = Convert.ToDouble(item.FundingAmount);
                    continue;
                }
                else
                {
                    DummyClientData.MealMoneyBasketList.Add(new MobileMealBasketItem
                    {
                        BasketItemKey = GenerateRandomString(8),
                        ClientKey = item.ClientKey,
                        Price = Double.Parse(item.FundingAmount),
                        StudentKey = item.StudentKey,
                    });
                    continue;
                }
            }

            return (new AddStoreBasketItemsResponse
            {
                Result = "Success",
                Errors = null,
                BasketKey = basketKey,
            }, null);
        }

        public (AddInvoiceBasketItemsResponse Result, StatusResponseV2 Status) AddInvoiceBasketItems(string token, string basketKey, List<MobileInvoiceBasketItemAdd> basketItems, CancellationToken cancellationToken)
        {
            foreach (var item in basketItems)
            {
                var invoiceBasketItem = DummyClientData.InvoiceBasketList?.Where(p => p.InvoiceKey == item.InvoiceKey);
                var invoice = DummyClientData.Invoices.FirstOrDefault(x => x.InvoiceKey == item.InvoiceKey);
                // An invoice already in the basket has its price replaced, not added to. This
                // keeps at most one basket entry per invoice.
                if (invoiceBasketItem != null && invoiceBasketItem.Count() > 0)
                {
                    // Payment parses with the current culture and no currency style, so "$25"
                    // falls back to the invoice total, while UpdateBasketItems accepts such text.
                    // For example, invoice items with InvoiceItemTotalPayments of 10 and 15 give
                    // 25 when Payment is empty.
                    var finalPayment = 0.0;
                    // If Payment is missing or not numeric, the amount falls back to the sum of
                    // the invoice items' InvoiceItemTotalPayments. That fallback throws when the
                    // InvoiceKey is not among the demo invoices.
                    if (!Double.TryParse(item.Payment, out finalPayment))
                    {
                        finalPayment = (Double)invoice.Items.Sum(x => x.InvoiceItemTotalPayments);
                    }
                    invoiceBasketItem.FirstOrDefault().Price = finalPayment;
                    continue;
                }
                else
                {
                    var finalPayment = 0.0;
                    if (!Double.TryParse(item.Payment, out finalPayment))
                    {
                        finalPayment = (Double)invoice.Items.Sum(x => x.InvoiceItemTotalPayments);
                    }
                    // StudentKey is set to the first demo student's SID whenever the invoice's
                    // first item has a StudentName; no student is matched by name. Otherwise
                    // StudentKey is null. The ?. operators let Name and StudentKey become null
                    // when the invoice is unknown.
                    DummyClientData.InvoiceBasketList.Add(new MobileInvoiceBasketItem
                    {
                        BasketItemKey = GenerateRandomString(8),
                        ClientKey = item.ClientKey,
                        InvoiceKey = item.InvoiceKey,
                        Price = finalPayment,
                        Name = invoice?.InvoiceID,
                        StudentKey = invoice?.Items?.FirstOrDefault()?.StudentName != null ? DummyClientData.Students[0].StudentSID : null,
                        PaymentType = "IDK"
                    });
                    continue;
                }
            }

            // The Status half of the returned tuple is always null, as in the other add methods.
            return (new AddInvoiceBasketItemsResponse
            {
                Result = "Success",
                Errors = null,
                BasketKey = basketKey
            }, null);
        }

        /// <summary>
        /// Touches only store items. Meal and invoice entries keep their prices even when their
        /// BasketItemKey is in the update list.
        /// </summary>
        public UpdateBasketItemsResponse UpdateBasketItems(string token, string basketKey, List<BasketItemUpdate> basketItems, CancellationToken cancellationToken)
        {
            // ForEach changes the shared list in place. When several updates share one key, only
            // the first of them is applied.
            DummyClientData.StoreBasketList.ForEach(b =>
            {
                // Basket items with no matching key in the update list are left untouched. Keys in
                // the update list that match nothing in the basket are ignored silently.
                var update = basketItems.FirstOrDefault(x => x.BasketItemKey == b.BasketItemKey);
                if (update == null)
                {
                    return;
                }
                b.Quantity = update.Quantity;
                // Currency style lets values such as "$3.50" parse, using the current culture's
                // symbol and separators. If parsing fails, the quantity is still updated but the
                // price is kept.
                if (Double.TryParse(update.UnitPrice, System.Globalization.NumberStyles.Currency, null, out var value))
                {
                    b.Price = value;
                }
                return;
            });

            return new UpdateBasketItemsResponse
            {
                Status = "Success",
            };
        }

        /// <summary>
        /// Each list loses at most its first item with this key. The lookup covers all three lists,
        /// so one call can remove an item from whichever list holds it.
        /// </summary>
        public StatusResponse DeleteBasketItem(string token, string basketKey, string basketItemKey, CancellationToken cancellationToken)
        {
            // The key is looked for in all three lists. Remove(null) on a list without that key
            // simply returns false, so an unknown key changes nothing and still reports success.
            DummyClientData.StoreBasketList.Remove(DummyClientData.StoreBasketList.Where(x => x.BasketItemKey == basketItemKey).FirstOrDefault());
            DummyClientData.MealMoneyBasketList.Remove(DummyClientData.MealMoneyBasketList.Where(x => x.BasketItemKey == basketItemKey).FirstOrDefault());
            DummyClientData.InvoiceBasketList.Remove(DummyClientData.InvoiceBasketList.Where(x => x.BasketItemKey == basketItemKey).FirstOrDefault());
            return new StatusResponse
            {
                Status = "Success",
            };
        }

        /// <summary>
        /// Empties all three shared lists for every caller, whatever basketKey is passed.
        /// _basketKey is not touched here, so GetBasketKey keeps returning the same value
        /// afterwards.
        /// </summary>
        public StatusResponse DeleteBasket(string token, string basketKey, CancellationToken cancellationToken)
        {
            DummyClientData.StoreBasketList.Clear();
            DummyClientData.MealMoneyBasketList.Clear();
            DummyClientData.InvoiceBasketList.Clear();
            return new StatusResponse()
            {
                Status = "Success",
            };
        }
    }
}

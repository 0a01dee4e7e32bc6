/*
 * Serves the checkout side of an in-memory demo endpoint: basket previews, adding and removing
 * promo codes, processing a basket, and fixed catalogue and student answers. Each basket method
 * fetches the basket through GetBasket, passing it the promo code that survived its checks. It
 * then builds totals from the basket's store items, invoice items and meal payments. The
 * minimum-order check reads DummyClientData.StoreBasketList, not the fetched basket, and fees
 * depend on the parent profile and the payment method's type. ProcessBasket records the payment
 * through KeepPayment and updates students' LastFundedAmount; the overloads that carry cache flags
 * ignore them and forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;

namespace SylaTra.Service
{
    public partial class DummyEndpoint : IEndpoint
    {
        /// <summary>
        /// Builds a preview for an optional promo code and payment method; IsPromoCodeValid reports
        /// whether the code survived the checks below, and a rejected code is passed to GetBasket
        /// as null.
        /// </summary>
        public GetBasketPreviewResponse GetBasketPreview(string token, string basketKey, string? paymentMethodKey, string? promoCode, CancellationToken cancellationToken)
        {
            // Only five codes are accepted, compared in lower case, so "SAVE$2" passes; any other
            // text, or null, makes isValid false and the code is dropped on the next line.
            var isValid = promoCode?.ToLower() == "save $2" || promoCode?.ToLower() == "save$2" || promoCode?.ToLower() == "minfive$2" || promoCode?.ToLower() == "save %2" || promoCode?.ToLower() == "save%2";
            promoCode = isValid ? promoCode : null;
            // The minimum-order code needs a store total of at least 5 in
            // DummyClientData.StoreBasketList: two items at 2 give 4 and reject it, one at 5 keeps
            // it. If that list is null the lifted comparison is false and the code stays.
            if (promoCode?.ToLower() == "minfive$2" && DummyClientData.StoreBasketList?.Sum(x => x.Price * x.Quantity) < 5)
            {
                promoCode = null;
                isValid = false;
            }
            var basket = GetBasket(token, basketKey, promoCode, cancellationToken);
            var laParentProfile = DummyUserManager.Instance.GetParentProfile(token);

            // A null key yields an empty type and an unknown key yields null; either way the fee
            // check below sees an empty type and charges nothing.
            var laPaymentMethod = paymentMethodKey != null ? DummyClientData.PaymentMethods.Where(x => x.PaymentMethodKey == paymentMethodKey).FirstOrDefault()?.PaymentMethodType : "";
            var laAnnualFee = 0m;
            // The demo user "demoannualfee" pays a supplemental fee of 1.00 only with a known
            // payment method whose type is not echeck.
            if (laParentProfile.UserLoginID.Equals("demoannualfee") && !string.IsNullOrEmpty(laPaymentMethod) && laPaymentMethod != "echeck")
                laAnnualFee = 1.00M;

            // Amount is not set here, unlike AddPromoCode, which sets it to 2.
            var promo = new PromoCodeResponse
            {
                AmountIsPercentage = false,
                Id = promoCode
            };
            // Both count the quantity, as OrderSubTotal does. Example: a line of 2 with
            // AmountBeforePromoCode 10 and Price 8 gives SubTotalBeforePromoCodes 20 and
            // PromoCodeTotal 4. SubTotal is set after construction because it is summed from Orders.
            var response = new GetBasketPreviewResponse
            {
                BasketKey = basketKey,
                ProgramFee = 1,
                FPProgramFeeDiscount = 1,
                SupplementalFee = laAnnualFee,
                SalesTax = 0M,
                SubTotalBeforePromoCodes = Convert.ToDecimal(basket.StoreItems.Sum(x => x.AmountBeforePromoCode * x.Quantity)),
                PromoCodeTotal = Convert.ToDecimal(basket.StoreItems.Sum(x => x.AmountBeforePromoCode * x.Quantity)) - Convert.ToDecimal(basket.StoreItems.Sum(x => x.Price * x.Quantity)),
                AppliedPromoCodes = promoCode == null ? null : new List<PromoCodeResponse> { promo },
                Orders = new List<MobileOrder>
                {
                    new MobileOrder
                    {
                        Fees = 0,
                        ClientKey = DummyClientData.Districts[0].DistrictSID,
                        OrderSubTotal = (decimal)(basket.StoreItems.Sum(x => x.Price * x.Quantity) + basket.InvoiceItems.Sum(x => x.Price) + basket.MealPayments.Sum(x => x.Price)),
                        StoreItems = basket.StoreItems,
                        InvoiceItems = basket.InvoiceItems,
                        MealPayments = basket.MealPayments
                    }
                },
                IsPromoCodeValid = isValid
            };
            // SubTotal is the single order's OrderSubTotal, which multiplies store prices by
            // quantity but counts invoice and meal prices once: store 3 × 4, invoice 10 and meal 5
            // give 27. Program and supplemental fees are reported separately and not added in.
            response.SubTotal = response.Orders.Sum(x => x.OrderSubTotal);
            return response;
        }

        /// <summary>
        /// Returns the preview together with a PromoCodeFailedResponse that is always created; its
        /// Errors are filled only when the code ends up invalid. Unlike GetBasketPreview, no
        /// FPProgramFeeDiscount or SupplementalFee is set.
        /// </summary>
        public (GetBasketPreviewResponse result, PromoCodeFailedResponse promoCodeFailedResponse) AddPromoCode(string token, string basketKey, string promoCode, CancellationToken cancellationToken)
        {
            var isValid = promoCode?.ToLower() == "save $2" || promoCode?.ToLower() == "save$2" || promoCode?.ToLower() == "minfive$2" || promoCode?.ToLower() == "save %2" || promoCode?.ToLower() == "save%2";
            // permanentBadpromoCode keeps the rejected text so the error path below can still tell
            // which code failed after promoCode has been cleared.
            var permanentBadpromoCode = isValid ? null : promoCode;
            promoCode = isValid ? promoCode : null;

            if (promoCode?.ToLower() == "minfive$2" && DummyClientData.StoreBasketList?.Sum(x => x.Price * x.Quantity) < 5)
            {
                // A valid minfive$2 left permanentBadpromoCode null, so it is recorded here before
                // promoCode is cleared.
                if (permanentBadpromoCode == null)
                    permanentBadpromoCode = promoCode;

                promoCode = null;
                isValid = false;
            }

            var basket = GetBasket(token, basketKey, promoCode, cancellationToken);

            // A basket with no store items invalidates the code even though it was already passed
            // to GetBasket above; invoice items and meal payments alone do not qualify.
            if (basket.StoreItems.Count() == 0)
            {
                if (permanentBadpromoCode == null)
                    permanentBadpromoCode = promoCode;

                promoCode = null;
                isValid = false;
            }

            var promo = new PromoCodeResponse
            {
                Amount = 2,
                AmountIsPercentage = false,
                Id = promoCode
            };
            var response = new GetBasketPreviewResponse
            {
                BasketKey = basketKey,
                ProgramFee = 1,
                SalesTax = 0M,
                SubTotalBeforePromoCodes = Convert.ToDecimal(basket.StoreItems.Sum(x => x.AmountBeforePromoCode * x.Quantity)),
                PromoCodeTotal = Convert.ToDecimal(basket.StoreItems.Sum(x => x.AmountBeforePromoCode * x.Quantity)) - Convert.ToDecimal(basket.StoreItems.Sum(x => x.Price * x.Quantity)),
                AppliedPromoCodes = promoCode == null ? null : new List<PromoCodeResponse> { promo },
                Orders = new List<MobileOrder>
                {
                    new MobileOrder
                    {
                        Fees = 0,
                        ClientKey = DummyClientData.Districts[0].DistrictSID,
                        OrderSubTotal = (decimal)(basket.StoreItems.Sum(x => x.Price * x.Quantity) + basket.InvoiceItems.Sum(x => x.Price) + basket.MealPayments.Sum(x => x.Price)),
                        StoreItems = basket.StoreItems,
                        InvoiceItems = basket.InvoiceItems,
                        MealPayments = basket.MealPayments
                    }
                }
            };
            response.SubTotal = response.Orders.Sum(x => x.OrderSubTotal);
            response.IsPromoCodeValid = isValid;

            PromoCodeFailedResponse promoError = new PromoCodeFailedResponse();

            // Example outcomes: "foo" or null gets only the generic error; "MinFive$2" with a
            // store total of 4 gets the generic error plus one failed entry with MinimumOrderTotal
            // 5. A valid code on a basket without store items gets only the generic error unless
            // it is the minimum-order code.
            if (!response.IsPromoCodeValid)
            {
                promoError.Errors = new List<string> { "Given [promoCode] is not a valid promotion code." };
                var promoFailed = new PromoCodeResponse
                {
                    AmountIsPercentage = false,
                    Id = promoCode,
                    Error = "The [promoCode] requires a minimum order of $5.00",
                    MinimumOrderTotal = 5
                };
                if (permanentBadpromoCode?.ToLower() == "minfive$2")
                {
                    promoError.FailedPromoCodes = new List<PromoCodeResponse> { promoFailed };
                }
            }
            return (response, promoError);
        }

        /// <summary>
        /// Rebuilds the preview with no promo code passed to GetBasket; promo totals and
        /// AppliedPromoCodes are left unset, and SubTotal is computed as in the preview.
        /// </summary>
        public GetBasketPreviewResponse DeletePromoCode(string token, string basketKey, CancellationToken cancellationToken)
        {
            var basket = GetBasket(token, basketKey, null, cancellationToken);
            var response = new GetBasketPreviewResponse
            {
                BasketKey = basketKey,
                ProgramFee = 1,
                SalesTax = 0M,
                Orders = new List<MobileOrder>
                {
                    new MobileOrder
                    {
                        Fees = 0,
                        ClientKey = DummyClientData.Districts[0].DistrictSID,
                        OrderSubTotal = (decimal)(basket.StoreItems.Sum(x => x.Price * x.Quantity) + basket.InvoiceItems.Sum(x => x.Price) + basket.MealPayments.Sum(x => x.Price)),
                        StoreItems = basket.StoreItems,
                        InvoiceItems = basket.InvoiceItems,
                        MealPayments = basket.MealPayments
                    }
                }
            };
            response.SubTotal = response.Orders.Sum(x => x.OrderSubTotal);
            return response;
        }

        /// <summary>
        /// Returns one confirmation; the StatusResponseV2 part is always null and the outer Result
        /// is always "Success", so a decline shows only in the confirmation's own Result.
        /// </summary>
        public (ProcessBasketResponse, StatusResponseV2?) ProcessBasket(string token, string basketKey, string? paymentMethodKey, string? cardVerificationCode, string? promoCode, CancellationToken cancellationToken)
        {
            // Only "save $5" and "save$5", in any case, are dropped here; every other non-null
            // code goes to GetBasket without the preview's five-code check.
            promoCode = promoCode != null && promoCode.ToLower() != "save $5" && promoCode.ToLower() != "save$5" ? promoCode : null;
            var laParentProfile = DummyUserManager.Instance.GetParentProfile(token);
            var laPaymentMethod = DummyClientData.PaymentMethods.FirstOrDefault(x => x.PaymentMethodKey == paymentMethodKey)?.PaymentMethodType;
            var laAnnualFee = 0m;
            // At checkout the annual fee applies as the preview showed it: not for echeck.
            if (laParentProfile.UserLoginID.Equals("demoannualfee") && !string.IsNullOrEmpty(laPaymentMethod) && laPaymentMethod != "echeck")
                laAnnualFee = 1.00M;
            var basket = GetBasket(token, basketKey, promoCode, cancellationToken);
            var confirms = new List<MobileCartConfirmation>();
            var confirm = new MobileCartConfirmation();
            confirm.OrderId = basket.BasketKey;
            confirm.ClientKey = DummyClientData.Districts[0].DistrictSID;
            // The total adds the fixed program fee of 1 and any annual fee to the order subtotal:
            // store 2 × 3 plus a meal of 10 with the annual fee gives 6 + 10 + 1 + 1 = 18.
            var total = (decimal)(basket.StoreItems.Sum(x => x.Price * x.Quantity) + basket.InvoiceItems.Sum(x => x.Price) + basket.MealPayments.Sum(x => x.Price)) + 1 + laAnnualFee;
            // Savings subtract per-line prices without quantity, so a line of 2 at 10 reduced to 8
            // counts 2 here, while the preview's PromoCodeTotal counts 4.
            confirm.TotalSavings = Convert.ToDecimal(basket.StoreItems.Sum(x => x.AmountBeforePromoCode) - basket.StoreItems.Sum(x => x.Price));
            confirm.Total = total;
            confirm.ProductKeys = basket.StoreItems.Select(x => x.ProductKey).ToList();
            confirm.SalesTax = 0;
            confirm.ProgramFee = 1;
            confirm.FPProgramFeeDiscount = 1;
            confirm.SupplementalFee = laAnnualFee;
            confirm.BasketItems = new List<MobileBasketItem>();
            confirm.Result = "Success";
            // Meal payments and invoice items go into BasketItems; store items go into OrderItems
            // as product key and quantity only.
            foreach (var item in basket.MealPayments)
            {
                confirm.BasketItems.Add(item);
            }
            foreach (var item in basket.InvoiceItems)
            {
                confirm.BasketItems.Add(item);
            }
            foreach (var item in basket.StoreItems)
            {
                confirm.OrderItems.Add(new MobileOrderItem
                {
                    ProductKey = item.ProductKey,
                    Quantity = item.Quantity
                });
            }
            // The confirmation is added before its Result may change below; the list holds the
            // same object, so the change still shows.
            confirms.Add(confirm);

            // This one payment method key declines: no payment is kept and no student's funded
            // amount changes.
            if (paymentMethodKey == "ZZ10000044")
            {
                confirm.Result = "TransactionDeclined";
            }
            else
            {
                var lines = basket.StoreItems.Concat<MobileBasketItem>(basket.InvoiceItems).Concat(basket.MealPayments);
                // KeepPayment gets the fees (program fee plus annual fee) and one
                // student-and-amount pair per line; store lines count price times quantity, and
                // other lines, having no Quantity, count their price once. A store line of 4 × 3
                // and a meal of 10 yield 12 and 10.
                KeepPayment(confirm.OrderId, confirm.ClientKey, confirm.ProgramFee + laAnnualFee,
                    lines.Select(x => (x.StudentKey, (decimal)(x.Price * ((x as MobileStoreBasketItem)?.Quantity ?? 1)))));
                // Each meal payment overwrites its student's LastFundedAmount, so with two meals
                // for one student the later one in the list wins.
                foreach (var meal in basket.MealPayments)
                {
                    DummyClientData.Students.FirstOrDefault(s => s.StudentSID == meal.StudentKey).LastFundedAmount = (decimal)meal.Price;
                }
            }

            return (new ProcessBasketResponse
            {
                Result = "Success",
                Confirmations = confirms
            }, null);
        }

        /// <summary>
        /// Returns the same five payment types for any token or basket.
        /// </summary>
        public GetBasketPaymentTypesResponse GetBasketPaymentTypes(string token, string basketKey, CancellationToken cancellationToken)
        {
            return new GetBasketPaymentTypesResponse
            {
                PaymentTypes = new List<string> { "visa", "mastercard", "discover", "amex", "echeck" }
            };
        }

        /// <summary>
        /// This and the next four overloads ignore their cache flag and forward the other arguments
        /// to the overload without it.
        /// </summary>
        public List<MobileStudent>? GetStudentsForParent(string token, bool invalidate, CancellationToken cancellationToken)
        {
            return GetStudentsForParent(token, cancellationToken);
        }

        public GetAssociatedDistrictsResponse GetAssociatedDistricts(string token, bool invalidateCache, CancellationToken cancellationToken)
        {
            return GetAssociatedDistricts(token, cancellationToken);
        }

        public GetDistrictsResponse GetDistricts(string region, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken)
        {
            return GetDistricts(region, searchText, token, cancellationToken);
        }

        public GetDistrictResponse GetDistrict(string clientKey, string token, bool invalidateCache, CancellationToken cancellationToken)
        {
            return GetDistrict(clientKey, token, cancellationToken);
        }

        public GetSchoolsResponse GetSchools(string clientKey, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken)
        {
            return GetSchools(clientKey, searchText, token, cancellationToken);
        }

        /// <summary>
        /// Returns three fixed student registrations for any token; two share school 12345 and one
        /// is at 23456.
        /// </summary>
        public GetHouseholdStudentsResponse GetHouseholdStudents(string token, CancellationToken cancellationToken)
        {
            var laStudents = new List<MobileStudentRegistration>
            {
                new MobileStudentRegistration() { StudentID = "10000", DateOfBirth = "2010-01-01", DistrictSID = "1234567", FirstName = "Timmy", LastName = "Williams", SchoolSID = "12345" },
                new MobileStudentRegistration() { StudentID = "10001", DateOfBirth = "2010-01-01", DistrictSID = "1234567", FirstName = "Shelly", LastName = "Williams", SchoolSID = "12345" },
                new MobileStudentRegistration() { StudentID = "10004", DateOfBirth = "2010-01-01", DistrictSID = "1234567", FirstName = "James", LastName = "Robert", SchoolSID = "23456" }
            };

            return new GetHouseholdStudentsResponse
            {
                StudentSearch = laStudents,
            };
        }

        /// <summary>
        /// Wraps the action for the generic overload, so the result is true when the action
        /// completes and false when it throws, because the exception is swallowed and default(bool)
        /// is false.
        /// </summary>
        private bool SimulateEndpoint(Action action)
        {
            return SimulateEndpoint(() =>
            {
                action();
                return true;
            });
        }

        private static T? SimulateEndpoint<T>(Func<T>? func)
        {
            // Random.Next excludes its upper bound, so each call blocks for 500 to 1499
            // milliseconds before running func; the cancellation token is not consulted.
            var delay = new Random().Next(500, 1500);

            // Any exception from func is discarded and default is returned, so a caller cannot
            // tell a failure from a null result; a null func also returns default after the delay.
            try
            {
                System.Threading.Thread.Sleep(delay);

                if (func != null)
                {
                    return func();
                }
            }
            catch
            {
            }

            return default;
        }

        /// <summary>
        /// Going through SimulateEndpoint, this call waits 0.5 to 1.5 seconds and returns null if
        /// the inner GetProducts throws.
        /// </summary>
        public GetProductsResponse GetProducts(string token, string clientKey, string productType, bool invalidateCache, CancellationToken cancellationToken)
        {
            return SimulateEndpoint(() =>
            {
                return GetProducts(token, clientKey, productType, cancellationToken);
            });
        }

        public GetProductResponse GetProduct(string token, string clientKey, string productKey, bool invalidateCache, CancellationToken cancellationToken)
        {
            return GetProduct(token, clientKey, productKey, cancellationToken);
        }

        /// <summary>
        /// Returns five fixed students, 10000 to 10004, each showing a different eligibility case;
        /// 10000 can always buy and is the only one given stock options, a single option at 3.0.
        /// Student 10002 can buy only when productKey is the key of "Demo Product 8" and otherwise
        /// reports "requiredproductnotpurchased".
        /// </summary>
        public List<MobileProductHouseholdStudent>? GetProductHouseholdStudentData(string token, string clientKey, string productKey, string basketKey, CancellationToken cancellationToken)
        {
            var stockOptions = new List<StockOptionModel>();
            stockOptions.Add(new StockOptionModel()
            {
                StockOptionID = "DemoStockOption1",
                StockOptionPrice = 3.0m
            });

            var requiredProductKey = DummyClientData.Products.FirstOrDefault(x => x.ProductName == "Demo Product 8").ProductKey;

            return new List<MobileProductHouseholdStudent>
            {
                new MobileProductHouseholdStudent
                {
                    CanStudentPurchase = true,
                    QuantityAvailableToStudent = 5,
                    StudentNumber = "10000",
                    StockOptions = stockOptions
                },
                new MobileProductHouseholdStudent
                {
                    CanStudentPurchase = false,
                    ErrorMessages = new string[]{ "noteligible" },
                    QuantityAvailableToStudent = 10,
                    StudentNumber = "10001"
                },
                new MobileProductHouseholdStudent
                {
                    CanStudentPurchase = (requiredProductKey == productKey),
                    ErrorMessages = (requiredProductKey == productKey) ? null : new string[]{ "requiredproductnotpurchased" },
                    QuantityAvailableToStudent = 10,
                    StudentNumber = "10002"
                },
                new MobileProductHouseholdStudent
                {
                    CanStudentPurchase = false,
                    ErrorMessages = new string[]{ "purchaselimitreached" },
                    QuantityAvailableToStudent = 0,
                    StudentNumber = "10003"
                },
                new MobileProductHouseholdStudent
                {
                    CanStudentPurchase = false,
                    ErrorMessages=new string[]{"restrictoninvoicedue"},
                    QuantityAvailableToStudent = 0,
                    StudentNumber = "10004"
                }
            };
        }

        /// <summary>
        /// Forwards with invalidateCache false.
        /// </summary>
        public GetStudentProductStockOptionsResponse? GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, CancellationToken cancellationToken = default)
        {
            return GetStockOptionsForStudent(token, clientKey, studentKey, productKey, false, cancellationToken);
        }

        /// <summary>
        /// studentKey and invalidateCache do not affect the result: the options come from the
        /// product's StockOptions, the same as GetStockOptionsForProduct returns.
        /// </summary>
        public GetStudentProductStockOptionsResponse GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, bool invalidateCache, CancellationToken cancellationToken = default)
        {
            return new GetStudentProductStockOptionsResponse()
            {
                StockOptions = GetProduct(token, clientKey, productKey, cancellationToken).Product.StockOptions
            };
        }

        public GetStudentProductStockOptionsResponse GetStockOptionsForProduct(string token, string clientKey, string productKey, CancellationToken cancellationToken = default)
        {
            return new GetStudentProductStockOptionsResponse()
            {
                StockOptions = GetProduct(token, clientKey, productKey, cancellationToken).Product.StockOptions
            };
        }

        /// <summary>
        /// Accepts the status and returns without using it.
        /// </summary>
        public void UpdateTosStatus(string token, string status, CancellationToken cancellationToken = default)
        {
        }
    }
}

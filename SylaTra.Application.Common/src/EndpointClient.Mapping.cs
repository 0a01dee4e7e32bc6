/*
 * Private helpers for EndpointClient that turn service DTOs into app models and app models back
 * into DTOs. Most converters start with the reflective Map<T>, which copies same-named properties,
 * then set by hand the fields whose names or shapes differ, such as keys, card flags and nested
 * lists. Check and CheckStatus turn a missing result or a non-success status into a
 * JsonServiceException that the public members let propagate. The basket and funding converters
 * link lines back to the students and invoices the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Models;
using SylaTra.Service;
using SylaTra.Service.Models;
using ServiceEnums = SylaTra.Service.Enums;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// The conversions between the service's DTOs and the app models.
    /// </summary>
    public partial class EndpointClient
    {
        /// <summary>
        /// Copies every non-null property of source into the same-named property of a new T: as
        /// is when the type fits, parsed (ignoring case) for an enum or a date given as text, and
        /// converted between number types. Other properties keep their defaults.
        /// </summary>
        private static T Map<T>(object source) where T : new()
        {
            // A null source gives default(T), which is null for the class models, so any caller
            // that then sets fields on the result needs a non-null source.
            if (source == null)
            {
                return default(T);
            }

            var target = new T();
            // Only public, writable, non-indexer properties of T are filled. Each one is looked up
            // by name on the source's runtime type, and a name the source lacks is skipped.
            foreach (var to in typeof(T).GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                var value = source.GetType().GetProperty(to.Name)?.GetValue(source);
                if (value == null)
                {
                    continue;
                }

                // A Nullable<X> target is matched as X, so an int value fills an int? property and
                // enum text can fill a nullable enum.
                var type = Nullable.GetUnderlyingType(to.PropertyType) ?? to.PropertyType;
                if (type.IsInstanceOfType(value))
                {
                    to.SetValue(target, value);
                }
                else if (type.IsEnum && value is string text && Enum.TryParse(type, text, true, out var member))
                {
                    // Matching ignores case: the text "red" fills a property whose enum has a
                    // member Red. Text that names no member leaves the property at its default.
                    to.SetValue(target, member);
                }
                else if (type == typeof(DateTime) && value is string date && ToDate(date) is DateTime parsed)
                {
                    // Text that ToDate cannot read leaves the property at its default instead of
                    // throwing.
                    to.SetValue(target, parsed);
                }
                else if (IsNumber(type) && IsNumber(value.GetType()))
                {
                    // Numbers convert with the invariant culture. A double 2.5 becomes the int 2,
                    // because Convert rounds halves to even. A value out of the target's range,
                    // such as 300 into a byte, makes ChangeType throw OverflowException.
                    to.SetValue(target, Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
                }
            }

            return target;
        }

        /// <summary>
        /// Reads a date sent as text, in the current culture or ISO 8601; null when it is none.
        /// </summary>
        private static DateTime? ToDate(string text)
        {
            // RoundtripKind keeps any zone the text states, so text ending in Z yields a UTC value
            // and text without a zone yields Unspecified.
            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind, out var date) ? date : (DateTime?)null;
        }

        private static bool IsNumber(Type type)
        {
            var code = Type.GetTypeCode(type);
            // The TypeCode values from SByte to Decimal run in one block that covers every
            // integral type, float, double and decimal. Enums are excluded explicitly because
            // their TypeCode is that of their underlying integer.
            return !type.IsEnum && code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        private static List<T> MapAll<T>(IEnumerable<object> source) where T : new()
        {
            // A null source gives an empty list, never null; a null item becomes a null entry,
            // because Map returns default for it.
            return source?.Select(Map<T>).ToList() ?? new List<T>();
        }

        private static TEnum Parse<TEnum>(string text, TEnum otherwise) where TEnum : struct
        {
            // Matching ignores case, and null, empty or unknown text gives otherwise. Numeric text
            // such as "3" also parses, to the member with value 3 or to an undefined value.
            return Enum.TryParse(text, true, out TEnum value) ? value : otherwise;
        }

        /// <summary>
        /// The result of a service call that answers with a result or an error; a missing result
        /// throws the JsonServiceException the callers catch, with the error's text.
        /// </summary>
        private static T Check<T>(T result, object error)
        {
            if (result == null)
            {
                // For V2, the result text and each error are joined with spaces, skipping empty
                // ones: Result "failed" with Errors ["card declined"] gives "failed card
                // declined". Any other error type, or none, falls back to the generic message.
                var message = error switch
                {
                    StatusResponseV2 v2 => string.Join(" ", new[] { v2.Result }.Concat(v2.Errors ?? new List<string>()).Where(s => !string.IsNullOrEmpty(s))),
                    StatusResponseV3 v3 => v3.Message,
                    _ => null
                };
                // Every failure is reported with ErrorResultCode.Unknown and BadRequest, whatever
                // the service actually sent.
                throw new JsonServiceException(string.IsNullOrEmpty(message) ? "The service returned no result." : message, CALNOREN.JsonService.Client.ErrorResultCode.Unknown, HttpStatusCode.BadRequest);
            }

            return result;
        }

        /// <summary>
        /// Throws unless the service reported success.
        /// </summary>
        private static void CheckStatus(string status)
        {
            // Case is ignored, so "Success" passes. A null status fails and uses the generic
            // message; any other text becomes the exception message itself.
            if (!string.Equals(status, "success", StringComparison.OrdinalIgnoreCase))
            {
                throw new JsonServiceException(status ?? "The service returned no result.", CALNOREN.JsonService.Client.ErrorResultCode.Unknown, HttpStatusCode.BadRequest);
            }
        }

        private static LoginModel MapLogin(LoginResponse response)
        {
            if (response == null)
            {
                // A null response is reported as a failed login instead of an exception.
                return new LoginModel { Result = LoginResult.Failed };
            }

            LoginResult result;
            switch (response.LoginResult)
            {
                case ServiceEnums.MobileLogonResultType.SuccessfulLogon:
                    result = LoginResult.Success;
                    break;
                case ServiceEnums.MobileLogonResultType.AccountLockedOut:
                    result = LoginResult.AccountLockedOut;
                    break;
                case ServiceEnums.MobileLogonResultType.SessionExpired:
                    result = LoginResult.SessionExpired;
                    break;
                case ServiceEnums.MobileLogonResultType.IncompleteMFA:
                    result = LoginResult.IncompleteMFA;
                    break;
                case ServiceEnums.MobileLogonResultType.InvalidOTP:
                    result = LoginResult.InvalidOTP;
                    break;
                case ServiceEnums.MobileLogonResultType.Undefined:
                    result = LoginResult.Undefined;
                    break;
                default:
                    // Any logon result not listed here counts as a failed login.
                    result = LoginResult.Failed;
                    break;
            }

            // LoginName and Email feed differently named fields that Map cannot fill, so they are
            // copied by hand, and only when the response had a Parent.
            var account = Map<Parent>(response.Parent);
            if (account != null)
            {
                account.LoginID = response.Parent.LoginName;
                account.EmailAddress = response.Parent.Email;
            }

            return new LoginModel
            {
                Result = result,
                SecurityToken = response.Token,
                ReturnedAccount = account
            };
        }

        private static Student MapStudent(MobileStudent dto)
        {
            // Expects a non-null dto, since the lines below read from both dto and the mapped
            // student.
            var student = Map<Student>(dto);
            student.Enrollments = MapAll<Enrollment>(dto.Enrollments);
            student.LowBalanceWarningAmount = dto.LowBalanceThreshold;
            student.WillReceiveLowBalanceWarning = dto.SendLowBalanceNotification;
            student.MealControlDailySpendingLimit = dto.DailySpendingLimitAmount;
            student.MealControlWeeklySpendingLimit = dto.WeeklySpendingLimitAmount;
            student.MealOption = dto.LimitMealOptions;
            // Count and Balance arrive as flat DTO fields and are gathered into one nested invoice
            // summary.
            student.Invoice = new StudentInvoice { Count = dto.InvoiceCount, Balance = dto.InvoiceBalance };
            return student;
        }

        private static District MapDistrict(MobileDistrict dto)
        {
            if (dto == null)
            {
                return null;
            }

            var district = Map<District>(dto);
            district.DistrictKey = dto.DistrictSID;
            district.IsAmexCardEnabled = dto.IsAmericanExpressEnabled;
            district.IsVisaCardEnabled = dto.IsVisaEnabled;
            district.IsMasterCardEnabled = dto.IsMastercardEnabled;
            // Policy text that names no member becomes Unknown.
            district.AddStudentPolicy = Parse(dto.AddStudentPolicy, AddStudentPolicy.Unknown);
            district.PaymentModel = Map<PaymentModel>(dto.PaymentModel);
            district.Schools = MapAll<School>(dto.Schools);
            // Without meal controls, these fields keep whatever Map set on the district.
            if (dto.MealControls != null)
            {
                district.MealControlAccess = Parse(dto.MealControls.MealControlParentAccess, MealControlAccess.None);
                district.MealControlDailySpendingLimitMax = dto.MealControls.MealControlDailyMax;
                district.MealControlDailySpendingLimitMin = dto.MealControls.MealControlDailyMin;
                district.MealControlWeeklySpendingLimitMax = dto.MealControls.MealControlWeeklyMax;
                district.MealControlWeeklySpendingLimitMin = dto.MealControls.MealControlWeeklyMin;
                district.MealOptionsEnabled = dto.MealControls.MealOptionsEnabled;
            }

            return district;
        }

        /// <summary>
        /// HasExpired follows the card's "MM/yyyy" expiry: a card is good through the end of that
        /// month.
        /// </summary>
        private static PaymentMethod MapPaymentMethod(MobilePaymentMethod dto)
        {
            var method = Map<PaymentMethod>(dto);
            if (DateTime.TryParseExact(dto.CardExpirationDate, "MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var expiry))
            {
                // The card is good through the end of its expiry month. Month 03 parses to day one
                // of that month, and adding a month gives day one of month 04, so the card counts
                // as expired from that day on. Text in any other format leaves HasExpired as Map
                // set it.
                method.HasExpired = expiry.AddMonths(1) <= DateTime.Today;
            }

            return method;
        }

        private static MobilePaymentMethod MapPaymentMethod(PaymentMethod method)
        {
            var dto = Map<MobilePaymentMethod>(method);
            // The type is sent as the enum member's name in lower case, overriding whatever Map
            // copied for that property.
            dto.PaymentMethodType = method.PaymentMethodType.ToString().ToLowerInvariant();
            return dto;
        }

        private static Invoice MapInvoice(MobileInvoice dto)
        {
            if (dto == null)
            {
                return null;
            }

            var invoice = Map<Invoice>(dto);
            invoice.Items = MapAll<InvoiceItem>(dto.Items);
            invoice.PaymentSchedule = Map<PaymentSchedule>(dto.PaymentSchedule);
            invoice.PaymentScheduleDetails = Map<PaymentScheduleDetails>(dto.PaymentScheduleDetails);
            return invoice;
        }

        private static PaymentPlan MapSubscription(MobileAutopaySubscription dto, string clientKey)
        {
            if (dto == null)
            {
                return null;
            }

            var plan = Map<PaymentPlan>(dto);
            plan.ClientKey = clientKey;
            plan.OrderKey = dto.AutopaySubscriptionKey;
            // Every plan built from a subscription is marked as having one; the client key comes
            // from the caller, not from the DTO.
            plan.HasAutopaySubscription = true;
            plan.PaymentMethodShortDesc = dto.BillTo;
            plan.SubscriptionStartDate = dto.StartDate;
            plan.SubscriptionEndDate = dto.EndDate;
            return plan;
        }

        private static PaymentSummary MapPaymentSummary(MobilePaymentSummary dto)
        {
            var summary = Map<PaymentSummary>(dto);
            // The entry is keyed by the student's key, or by empty text when the key is missing,
            // and any entry already under that key is replaced.
            summary.FundingDetails[dto.StudentKey ?? string.Empty] = new FundingDetail { StudentName = dto.StudentName };
            return summary;
        }

        private static IEnumerable<MobileInvoicePaymentItem> MapInvoicePayments(IEnumerable<InvoicePaymentModel> payments)
        {
            return payments.Select(p => new MobileInvoicePaymentItem
            {
                ClientKey = p.ClientKey,
                InvoiceKey = p.InvoiceKey,
                Payment = p.Payment.ToString(CultureInfo.CurrentCulture)
            }).ToList();
        }

        private static Product MapProduct(MobileProduct dto)
        {
            if (dto == null)
            {
                return null;
            }

            var product = Map<Product>(dto);
            product.StockOptions = MapAll<StockOption>(dto.StockOptions);
            return product;
        }

        private static AddBasketModel MapAddBasket(BaseStoreResponse response, StatusResponseV2 status)
        {
            return new AddBasketModel
            {
                Succeeded = status == null && string.Equals(response?.Result, "success", StringComparison.OrdinalIgnoreCase),
                Errors = status?.Errors ?? response?.Errors ?? new List<string>()
            };
        }

        /// <summary>
        /// Lines name their student by key only, so the students are looked up by key.
        /// </summary>
        private static T MapBasketItem<T>(MobileBasketItem dto, string basketItemId, IEnumerable<Student> students) where T : BasketItem, new()
        {
            var item = Map<T>(dto);
            item.BasketItemId = basketItemId;
            item.BasketItemName = dto.Name;
            item.Price = (decimal)dto.Price;
            // A line with no student key, or with a key that matches no student, gets a null
            // Student; students itself must not be null.
            item.Student = students.FirstOrDefault(s => s.StudentSID == dto.StudentKey);
            // Only store lines carry their own quantity; invoice and meal lines always count as
            // one.
            if (!(dto is MobileStoreBasketItem))
            {
                item.Quantity = 1;
            }

            return item;
        }

        private static List<BasketItem> MapBasketItems(IEnumerable<MobileBasketItem> items, IEnumerable<Student> students)
        {
            // Each line's runtime DTO type picks the model. Anything that is neither a store line
            // nor an invoice line becomes a meal line with no item id.
            return items.Select(i => i switch
            {
                MobileStoreBasketItem store => MapBasketItem<StoreBasketItem>(store, store.ProductKey, students),
                MobileInvoiceBasketItem invoice => MapBasketItem<InvoiceBasketItem>(invoice, invoice.InvoiceKey, students),
                _ => (BasketItem)MapBasketItem<MealBasketItem>(i, null, students)
            }).ToList();
        }

        private static BasketPreview MapBasketPreview(GetBasketPreviewResponse dto)
        {
            var preview = Map<BasketPreview>(dto);
            // The fee arrives as SupplementalFee and is copied by hand, because the names differ.
            preview.AnnualProgramFee = dto.SupplementalFee;
            preview.Orders = MapAll<Order>(dto.Orders);
            return preview;
        }

        private static FundingConfirmation MapFundingConfirmation(PaymentResponse response, FundConfirmationItemType itemType, IEnumerable<Student> students, Func<string, Invoice> invoice)
        {
            return new FundingConfirmation
            {
                Items = response.Items.Select(i =>
                {
                    var item = Map<FundingConfirmationItem>(i);
                    item.AnnualProgramFee = i.SupplementalFee;
                    item.ItemType = itemType;
                    // A student is attached when its key is among the item's StudentKeys; a null
                    // key list attaches none.
                    item.Students = students.Where(s => i.StudentKeys?.Contains(s.StudentSID) == true).ToList();
                    // Each invoice key is resolved through the supplied function, and keys it
                    // cannot resolve are dropped; a function that always returns null leaves
                    // Invoices empty.
                    item.Invoices = i.InvoiceKeys?.Select(invoice).Where(v => v != null).ToList() ?? new List<Invoice>();
                    return item;
                }).ToList()
            };
        }
    }
}

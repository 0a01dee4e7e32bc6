/*
 * Builds the checkout list for one district using the same section rules as the basket view. Items
 * are grouped under localized titles for donations, meal money, products and invoices, and the
 * groups are sorted by title with donations last. Each group is preceded by a NameBasketItem
 * header, and one FeeBasketItem summary row is appended after all groups. Unlike the basket
 * section, it keeps the District object and does not set IsDonation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SylaTra.Application.Common.Enums;
using SylaTra.Localization.Interfaces;

namespace SylaTra.Application.Common.Models
{
    public class CheckoutTableSection : ObservableCollection<BasketItem>
    {
        public string DistrictName { get; set; }
        public District District { get; set; }

        public CheckoutTableSection(District district, List<BasketItem> items, IEnumerable<Product> products)
        {
            DistrictName = district?.DistrictName;
            District = district;

            ITextProvider textProvider;
            Ioc.TryResolve(out textProvider);

            var donationTitle = textProvider?.GetText<CheckoutTableSection>("DonationTitle");
            var mealMoneyTitle = textProvider?.GetText<CheckoutTableSection>("MealMoneyTitle");
            var productsTitle = textProvider?.GetText<CheckoutTableSection>("ProductsTitle");
            var invoicesTitle = textProvider?.GetText<CheckoutTableSection>("InvoicesTitle");

            // Sorts by student first name before grouping; since GroupBy keeps source order, each
            // section lists its items alphabetically by student. Items with no student sort as
            // "ZZZZZ" and so usually come last.
            items = items.OrderBy(x => x.Student?.FirstName ?? "ZZZZZ").ToList();

            var groupings = items.GroupBy(i =>
                {
                    //put invoices into their own section
                    //additionally, if a StoreBasketItem is supposed to shipped directly to the student, 
                    //then it gets placed in the "Products" section
                    StoreBasketItem storeItem = i as StoreBasketItem;
                    string section;
                    //put invoices into their own section
                    //additionally, if a StoreBasketItem is supposed to shipped directly to the student, 
                    //then it gets placed in the "Products" section
                    if ((storeItem != null) && string.IsNullOrEmpty(i.Student?.FirstName))
                    {
                        // A store item with no student first name goes to donations only if its
                        // ProductKey matches a product of type Donation. A null products list or
                        // no match sends it to products.
                        bool isDonation = products?.FirstOrDefault(x => x.ProductKey == storeItem.ProductKey)?.ProductType == ProductType.Donation;
                        section = isDonation ? donationTitle : productsTitle;

                    }
                    else if (i is MealBasketItem)
                    {
                        section = mealMoneyTitle;
                    }
                    else if (i is StoreBasketItem)
                    {
                        section = productsTitle;
                    }
                    else
                    {
                        section = invoicesTitle;
                    }

                    return new { FirstName = section };
                })
                .OrderBy(grp => grp.Key.FirstName == donationTitle ? "ZZZZZZZ" : grp.Key.FirstName)  //this will put donations LAST
                .Select(grp => new BasketGroup() { FirstName = grp.Key.FirstName, Items = grp.ToList() });

            foreach (var grp in groupings)
            {
                grp.Items.Insert(0, new NameBasketItem() { BasketItemName = grp.FirstName });

                foreach (var grpItem in grp.Items)
                {
                    Items.Add(grpItem);
                }
            }

            decimal localProgramFee = 0;

            // Sums SubTotal over the input items only, because the header rows live in the
            // per-group copies made by ToList, not in items. Example: subtotals 5.00 and 7.50 give
            // 12.50.
            decimal localTotal = items.Sum(x=> x.SubTotal);

            // The summary row always goes last, with Price 0 and SubTotal set to that sum.
            Items.Add(new FeeBasketItem()
            {
                Price = localProgramFee,
                SubTotal = localTotal
            });
        }
    }
}

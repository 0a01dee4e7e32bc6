/*
 * Builds a flat, sectioned basket list for one district. Items are grouped by a localized section
 * title, and the groups are sorted by title with donations moved to the end. A NameBasketItem
 * header row is put in front of each group's items. The district's display name is looked up by
 * key from the session's associated districts. Items in the donation section, and its header, get
 * IsDonation set to true; all other rows get false.
 */
using SylaTra.Application.Common.Enums;
using SylaTra.Localization.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SylaTra.Application.Common.Models
{
    public class BasketTableSection : ObservableCollection<BasketItem>
    {
        public string DistrictName { get; set; }

        public BasketTableSection(IEnumerable<Product> products, string districtKey, IEnumerable<BasketItem> list)
        {
            // No match leaves DistrictName null; the district object itself is not kept.
            District district = SystemConfiguration.SessionState.AssociatedDistricts.FirstOrDefault(d => d.DistrictKey == districtKey);
            DistrictName = district?.DistrictName;

            ITextProvider textProvider;
            Ioc.TryResolve(out textProvider);

            // All four titles stay null if no text provider was resolved, and then every item
            // falls into one group whose key is null.
            var donationTitle = textProvider?.GetText<BasketTableSection>("DonationTitle");
            var mealMoneyTitle = textProvider?.GetText<BasketTableSection>("MealMoneyTitle");
            var productsTitle = textProvider?.GetText<BasketTableSection>("ProductsTitle");
            var invoicesTitle = textProvider?.GetText<BasketTableSection>("InvoicesTitle");

            // The key is an anonymous object, so groups merge by equal title string, not by item
            // type.
            var groupings = list.GroupBy(i =>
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
                // The header goes in at index 0 of the group's copied list, so it precedes that
                // section's items in the flattened result.
                grp.Items.Insert(0, new NameBasketItem() { BasketItemName = grp.FirstName });

                foreach (var grpItem in grp.Items)
                {
                    grpItem.IsDonation = grp.FirstName == donationTitle;
                    // This adds to the wrapped inner list rather than calling Add on the
                    // collection itself, so no CollectionChanged event is raised for these rows.
                    Items.Add(grpItem);
                }
            }
        }
    }
}

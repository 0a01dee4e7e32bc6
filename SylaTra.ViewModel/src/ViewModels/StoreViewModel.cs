/*
 * Lists the products of the selected school's district and lets the parent switch schools or open
 * a product. Init reads the available schools and the selected school from ParameterHelper, and
 * Start then loads the products. Selecting another school sets SelectedSchool and loads again.
 * Refresh fetches the products by the selected school's district ID with the session token. An
 * authentication failure logs out, and other failures show an error message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using static SylaTra.Application.Common.SystemConfiguration;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The store of one school ("storepage"): the products of the school's district. The caller
    /// leaves the school under "SchoolFilters" and the other schools the parent can switch to
    /// under "AvailableSchoolFilters"; a product opens its detail.
    /// </summary>
    public class StoreViewModel : RefreshableFormsViewModel
    {
        private string ViewModelText = "[StoreViewModel]";
        private readonly IMessageDialog _messageDialog;
        /// <summary>
        /// Both collections start empty, so the view binds to a list before Init and the first load
        /// fill them.
        /// </summary>
        private IEnumerable<SchoolFilter> _schoolFilters = new List<SchoolFilter>();
        private SchoolFilter _selectedSchool;
        private IEnumerable<ProductSummary> _products = new List<ProductSummary>();
        private ICommand _schoolSelectedCommand;
        private ICommand _productSelectedCommand;

        public StoreViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
        }

        public IEnumerable<SchoolFilter> SchoolFilters
        {
            get => _schoolFilters;
            set => SetProperty(ref _schoolFilters, value);
        }

        public SchoolFilter SelectedSchool
        {
            get => _selectedSchool;
            set => SetProperty(ref _selectedSchool, value);
        }

        public IEnumerable<ProductSummary> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        public override Task Init()
        {
            Log.Debug($"{ViewModelText} Init");

            // Both parameters are set just before the navigation that creates this page.
            if (ParameterHelper.Instance.TryGetParameter("AvailableSchoolFilters", out IEnumerable<SchoolFilter> schoolFilters))
            {
                // A missing parameter leaves the empty default list of schools.
                SchoolFilters = schoolFilters;
            }

            if (ParameterHelper.Instance.TryGetParameter("SchoolFilters", out SchoolFilter schoolFilter))
            {
                // Without this parameter, SelectedSchool stays null and products are requested
                // with a null district ID.
                SelectedSchool = schoolFilter;
            }

            return base.Init();
        }

        public override async Task Start()
        {
            await base.Start();
            // Init has already taken the selected school, so the first load uses it.
            await Refresh(true);
        }

        public override async Task Refresh(bool showLoadingIndicator)
        {
            Log.Debug($"{ViewModelText} Refresh");

            await this.DoApiWorkAsync(client =>
            {
                // The products are the district's, so every school of a district shows the same.
                Products = client.GetProducts(SessionState.SecurityContext.SessionToken, SelectedSchool?.DistrictId);
            }, onErrorContinuation: args =>
            {
                // A JSON service fault is logged and still falls through to the message; only the
                // authentication case returns early.
                switch (args.Exception?.InnerException)
                {
                    case NotAuthenticatedException _:
                        Log.Debug($"{ViewModelText} Refresh. Not Authenticated. Logging out");
                        Logout(true);
                        return;
                    case JsonServiceException jsonServiceException:
                        Log.Debug($"{ViewModelText} Refresh Json Service Exception: {jsonServiceException.Message}");
                        break;
                }

                _messageDialog.SendMessage(TextProvider.GetText<StoreViewModel>("GetProductsError"),
                    TextProvider.GetText<StoreViewModel>("a1MDnZ2umo"));
            });

            Log.Debug($"{ViewModelText} Refresh Complete");
        }

        public ICommand SchoolSelectedCommand => _schoolSelectedCommand ?? (_schoolSelectedCommand = new AsyncCommand<SchoolFilter>(school =>
        {
            SelectedSchool = school;
            // The new school's products replace the list, with the loading indicator shown.
            return Refresh(true);
        }));

        /// <summary>
        /// The school name is passed along with the product's own ClientKey, so the detail page
        /// fetches the product in the product's district.
        /// </summary>
        public ICommand ProductSelectedCommand => _productSelectedCommand ?? (_productSelectedCommand = new AsyncCommand<ProductSummary>(product =>
            ShowViewModel<ProductDetailViewModel>(new ProductDetailViewModelParameters(product.ProductKey, SelectedSchool?.SchoolName, product.ClientKey))));
    }
}

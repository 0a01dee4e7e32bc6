using SylaTra.Application.Common.ViewModels;

namespace SylaTra.Application.Common.Helpers
{
    public static class FundingResultHelper
    {
        /// <summary>
        /// The text of a funding result, with the business name as its argument.
        /// </summary>
        public static string GetResultsText(FundingResult result, string businessName)
        {
            return BaseFormsViewModel.TextProvider.GetText<FundingResult>(result.ToString(), businessName);
        }
    }
}

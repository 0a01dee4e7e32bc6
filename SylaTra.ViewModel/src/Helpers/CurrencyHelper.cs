namespace SylaTra.ViewModel.Helpers
{
    public static class CurrencyHelper
    {
        /// <summary>
        /// Formats an amount in the current culture's currency, e.g. 12.5 as "$12.50". A missing
        /// amount gives an empty string when emptyWhenNull is set, and the zero amount otherwise.
        /// </summary>
        public static string ToCurrency(decimal? amount, bool emptyWhenNull)
        {
            if (!amount.HasValue && emptyWhenNull)
                return string.Empty;

            return (amount ?? 0).ToString("C");
        }
    }
}

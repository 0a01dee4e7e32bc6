namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Navigation input for the product screen: a product opened from a quick link (with its group
    /// and district), or from a basket line.
    /// </summary>
    public class ProductDetailViewModelParameters
    {
        public ProductDetailViewModelParameters(string productKey, string groupTitle, string clientKey)
        {
            ProductKey = productKey;
            GroupTitle = groupTitle;
            ClientKey = clientKey;
        }

        public ProductDetailViewModelParameters(string productKey, string basketItemKey)
        {
            ProductKey = productKey;
            BasketItemKey = basketItemKey;
        }

        public string ProductKey { get; }
        public string GroupTitle { get; }
        public string ClientKey { get; }
        public string BasketItemKey { get; }
    }
}

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// A donation amount typed in the input modal, for the basket to add when the modal returns.
    /// Id is the stock option of the donation product.
    /// </summary>
    public class DonationModel
    {
        public bool IsOtherAmountChanged { get; set; }
        public string ProductKey { get; set; }
        public decimal AmountModified { get; set; }
        public string Id { get; set; }
    }
}

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Autopay subscription.
    /// </summary>
    public class AutopaySubscription
    {
        /// <summary>
        /// Gets or sets the autopay subscription key.
        /// </summary>
        /// <value>The autopay subscription key.</value>
        public string AutopaySubscriptionKey { get; set; }
        /// <summary>
        /// Gets or sets the name of the student.
        /// </summary>
        /// <value>The name of the student.</value>
        public string StudentName { get; set; }
        /// <summary>
        /// Gets or sets the bill to.
        /// </summary>
        /// <value>The bill to.</value>
        public string BillTo { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status { get; set; }
        /// <summary>
        /// Gets or sets the terms.
        /// </summary>
        /// <value>The terms.</value>
        public string Terms { get; set; }
        /// <summary>
        /// Gets or sets the name of the subscription.
        /// </summary>
        /// <value>The name of the subscription.</value>
        public string SubscriptionName { get; set; }
        /// <summary>
        /// Gets or sets the name of the merchant.
        /// </summary>
        /// <value>The name of the merchant.</value>
        public string MerchantName { get; set; }
        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public string StartDate { get; set; }
        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public string EndDate { get; set; }
    }
}

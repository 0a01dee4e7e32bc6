namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Accepted payment methods.
    /// </summary>
    public class AcceptedPaymentMethods
    {
        /// <summary>
        /// All five flags default to false, so a new instance accepts no payment method until each
        /// accepted one is set explicitly.
        /// </summary>
        public AcceptedPaymentMethods()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visa accepted.
        /// </summary>
        /// <value><c>true</c> if is visa accepted; otherwise, <c>false</c>.</value>
        public bool IsVisaAccepted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is amex accepted.
        /// </summary>
        /// <value><c>true</c> if is amex accepted; otherwise, <c>false</c>.</value>
        public bool IsAmexAccepted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is master card accepted.
        /// </summary>
        /// <value><c>true</c> if is master card accepted; otherwise, <c>false</c>.</value>
        public bool IsMasterCardAccepted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is discover accepted.
        /// </summary>
        /// <value><c>true</c> if is discover accepted; otherwise, <c>false</c>.</value>
        public bool IsDiscoverAccepted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is eCheck accepted.
        /// </summary>
        /// <value><c>true</c> if is eCheck accepted; otherwise, <c>false</c>.</value>
        public bool IsECheckAccepted { get; set; }
    }
}

using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Add basket model.
    /// </summary>
    public class AddBasketModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether Add Basket succeeded
        /// </summary>
        /// <value>Boolean Add Basket call succeeded</value>
        public bool Succeeded { get; set; }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        /// <value>string ErrorDescription</value>
        public IList<string> Errors { get; set; }
    }
}

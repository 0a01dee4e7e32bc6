using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// The amounts a district offers for funding a meal account.
    /// </summary>
    public class PaymentModel
    {
        public List<decimal> Amounts { get; set; } = new List<decimal>();
        public bool AllowCustomAmount { get; set; }
        public decimal MaxAmount { get; set; }
    }
}

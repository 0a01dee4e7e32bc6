/*
 * Sums the program fees and the totals of its confirmation items, and carries the service result
 * code for the whole funding request.
 */
using System.Collections.Generic;
using System.Linq;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    public class FundingConfirmation
    {
        public decimal TotalProgramFee
        {
            get
            {
                // A null or empty item list yields 0 rather than throwing.
                if (Items == null || Items.Count() < 1)
                    return 0;

                return Items.Sum(i => i.ProgramFee);
            }
        }

        public decimal Total
        {
            get
            {
                if (Items == null || Items.Count() < 1)
                    return 0;

                // Plain sum of each item's Total, which includes that item's fees, since each
                // item's PaymentAmt is Total minus fees.
                return Items.Sum(i => i.Total);
            }
        }

        public ErrorResultCode ResultCode { get; set; }

        public List<FundingConfirmationItem> Items { get; set; } = new List<FundingConfirmationItem>();
    }
}

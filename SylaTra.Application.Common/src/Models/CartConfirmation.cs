/*
 * Summarizes one district's part of a completed checkout: the order ID, funding result, affected
 * students, invoices, products and items, and the fee, tax and total amounts.
 */
using System.Collections.Generic;
using SylaTra.Application.Common.Helpers;

namespace SylaTra.Application.Common.Models
{
    public class CartConfirmation
    {
        public District District { get; set; }

        public string OrderId { get; set; }
        public string DbaName { get; set; }
        public FundingResult Result { get; set; }

        public List<Student> Students { get; set; } = new List<Student>();

        public List<string> InvoiceKeys { get; set; } = new List<string>();

        public List<string> ProductKeys { get; set; } = new List<string>();

        public List<BasketItem> BasketItems { get; set; } = new List<BasketItem>();

        public List<OrderItem> OrderItems { get; set; } = new List<OrderItem>();

        public decimal ProgramFee { get; set; }
        public decimal FPProgramFeeDiscount { get; set; }
        public decimal SupplementalFee { get; set; }
        /// <summary>
        /// Not stored separately; it always reads SupplementalFee.
        /// </summary>
        public decimal AnnualProgramFee => SupplementalFee;
        public decimal SalesTax { get; set; }
        public decimal Total { get; set; }
        public decimal TotalSavings { get; set; }

        public string ResultMessage
        {
            get
            {
                // Uses DbaName when it has text, otherwise the district's name, which is null if
                // District is unset. FundingResultHelper turns that name and Result into the
                // message.
                return FundingResultHelper.GetResultsText(Result, 
                    string.IsNullOrEmpty(DbaName) ? District?.DistrictName : DbaName);
            }
        }
    }
}

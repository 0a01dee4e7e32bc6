/*
 * Describes one funded order in a payment confirmation: its fees, total, result, and the students
 * or invoices it covers. Derived properties format this for display by joining names and invoice
 * IDs. They look up the district name by ClientKey in the session's associated districts, and
 * build the result text from DoingBusinessAs or that district name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;

namespace SylaTra.Application.Common.Models
{
    public class FundingConfirmationItem
    {
        public string OrderID { get; set; }
        public string ClientKey { get; set; }
        public string DoingBusinessAs { get; set; }
        public decimal ProgramFee { get; set; }
        public decimal AnnualProgramFee { get; set; }
        /// <summary>
        /// True for any nonzero annual fee, negative values included.
        /// </summary>
        public bool IsDisplayAnnualFee => AnnualProgramFee != decimal.Zero;
        public decimal Total { get; set; }
        public FundingResult Result { get; set; }
        public FundConfirmationItemType ItemType { get; set; }


        public IEnumerable<Student> Students { get; set; }
        public IEnumerable<Invoice> Invoices { get; set; }

        /// <summary>
        /// Total minus both fees; for example, Total 105.00, ProgramFee 3.00 and AnnualProgramFee
        /// 2.00 give 100.00.
        /// </summary>
        public decimal PaymentAmt => Total - this.ProgramFee - AnnualProgramFee;


        public string DistrictName
        {
            get
            {
                var district = SystemConfiguration.SessionState.AssociatedDistricts.FirstOrDefault(d => d.DistrictKey == this.ClientKey);
                if (district != null && district.DistrictKey == this.ClientKey) return district.DistrictName;

                // Reached when no associated district has this ClientKey.
                return "Unknown";

            }
        }

        public string StudentNames
        {
            get
            {
                if (Students == null) return String.Empty;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Joins first names with ", " and no trailing separator: Ana and Ben give "Ana,
                // Ben", and an empty list gives an empty string. Count and ElementAt re-walk the
                // sequence on each pass.
                for (int i = 0; i < Students.Count(); i++)
                {
                    sb.Append(Students.ElementAt(i).FirstName);

                    if (i != Students.Count() - 1) sb.Append(", ");
                }

                return sb.ToString();
            }
        }

        public string InvoiceIDs
        {
            get
            {
                if (Invoices == null) return String.Empty;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                for (int i = 0; i < Invoices.Count(); i++)
                {
                    sb.Append(Invoices.ElementAt(i).InvoiceID);

                    if (i != Invoices.Count() - 1) sb.Append(", ");
                }

                return sb.ToString();

            }
        }

        public bool IsMealPayment => this.ItemType == FundConfirmationItemType.MealPayment;
        public bool IsInvoicePayment => this.ItemType == FundConfirmationItemType.InvoicePayment;

        public  string TransactionResultText
        {
            get
            {
                string bizName = this.DoingBusinessAs;
                if(string.IsNullOrEmpty(bizName))
                {
                    // Falls back to DistrictName when DoingBusinessAs is null or empty, which
                    // yields "Unknown" if the district is not found.
                    bizName = this.DistrictName;
                }
                return FundingResultHelper.GetResultsText(this.Result, bizName);
            }
        }
    }
}

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Fees and total of a payment before it is made.
    /// </summary>
    public class ProgramFee
    {
        public decimal ServiceFee { get; set; }
        public decimal SupplementalFee { get; set; }
        public decimal Total { get; set; }
    }
}

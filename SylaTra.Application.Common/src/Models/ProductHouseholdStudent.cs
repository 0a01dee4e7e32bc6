namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// How many of a product one student may still buy; -1 means no limit.
    /// </summary>
    public class ProductHouseholdStudent
    {
        public string StudentNumber { get; set; }
        public int QuantityAvailableToStudent { get; set; }
    }
}

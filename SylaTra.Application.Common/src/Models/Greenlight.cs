namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A Greenlight debit card of a child.
    /// </summary>
    public class GreenlightCard
    {
        public bool LinkedToHousehold { get; set; }
        public bool GreenlightChildLinkRejected { get; set; }
    }

    public class GreenlightStudentBalances
    {
    }

    public class GreenlightStudentTransaction
    {
    }

    /// <summary>
    /// The parent's details sent to register a Greenlight account.
    /// </summary>
    public class GreenLightAccountInfo
    {
    }
}

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Result of SendMfaCode; RequestId is what VerifyMfaCode expects.
    /// </summary>
    public class MFAModel
    {
        public string Result { get; set; }
        public string RequestId { get; set; }
    }
}

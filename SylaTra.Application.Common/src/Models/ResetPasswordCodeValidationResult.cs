namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// IsValid is false when the service did not accept the code; the other fields are then
    /// empty.
    /// </summary>
    public class ResetPasswordCodeValidationResult
    {
        public bool IsValid { get; set; }
        public string UserLoginID { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityQuestion2 { get; set; }
    }
}

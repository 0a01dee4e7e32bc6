using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Result of Login, VerifyMfaCode and TokenAuth.
    /// </summary>
    public class LoginModel
    {
        public LoginResult Result { get; set; }
        public string SecurityToken { get; set; }
        public Parent ReturnedAccount { get; set; }
    }
}

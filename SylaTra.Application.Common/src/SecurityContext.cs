namespace SylaTra.Application.Common
{
    /// <summary>
    /// The token of the signed-in session.
    /// </summary>
    public class SecurityContext
    {
        public string SessionToken { get; set; }

        public bool IsSSO { get; set; }
    }
}

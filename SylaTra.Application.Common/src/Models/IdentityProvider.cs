namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// An identity provider returned by GetIdentityProvider; the service sends no fields for it.
    /// </summary>
    public class IdentityProvider
    {
    }
}

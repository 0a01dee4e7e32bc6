using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// State of the parent's Greenlight registration.
    /// </summary>
    public class RegisterGreenLightAccount
    {
        public GreenlightRegistrationStatus Status { get; set; }
    }
}

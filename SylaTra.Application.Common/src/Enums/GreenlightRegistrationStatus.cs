/*
 * Registration states and failure reasons; Unknown is zero, so an unset value reads as Unknown
 * rather than Pending.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum GreenlightRegistrationStatus
    {
        Unknown,
        Pending,
        Complete,
        Abandoned,
        AlreadyRegistered,
        Error,
        PhoneNumberMissing,
        RegistrationNotFound,
        InfoAlreadyExists
    }
}

/*
 * Provides the phone number from the platform as a string.
 */
namespace SylaTra.Application.Common.Interfaces
{
    public interface IPhoneService
    {
        string GetPhoneNumber();
    }
}

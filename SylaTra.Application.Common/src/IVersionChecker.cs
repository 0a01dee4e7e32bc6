/*
 * Contract for a single action that checks the app's version.
 */
namespace SylaTra.Application.Common
{
    public interface IVersionChecker
    {
        void CheckVersion();
    }
}

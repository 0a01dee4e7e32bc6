/*
 * Reads the full text of a named file and returns it as a string.
 */
namespace SylaTra.Application.Common.Interfaces
{
    public interface IDisclaimerMessage
    {
        string ReadAllText(string filename);
    }
}

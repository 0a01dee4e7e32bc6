/*
 * Writes one line built from a format string and its arguments.
 */
namespace SylaTra.Application.Common
{
    public interface IAppender
    {
        void WriteLine(string format, params object[] args);
    }
}

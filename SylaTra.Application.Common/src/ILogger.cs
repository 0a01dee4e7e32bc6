/*
 * Single-entry logging contract taking a level, a message and an exception together.
 */
namespace SylaTra.Application.Common
{
    public interface ILogger
    {
        void Log(Logging.Level level, string message, System.Exception exception);
    }
}

/*
 * Logging contract with one method per severity, from Debug to Fatal, each taking a format string
 * and its arguments.
 */
namespace SylaTra.Application.Common
{
	public interface ILog
	{
		void Debug(string format, params object[] args);

		void Info(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(string format, params object[] args);
        void Fatal(string format, params object[] args);
	}
}

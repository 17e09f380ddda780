/*
 * Logging levels stored as ints from Error (0) through Tracing (3).
 */
namespace Galtarix.KSMS
{
	public enum mLogLevel : int
	{
		Error = 0,
		Info = 1,
		Warn = 2,
		Tracing = 3
	}
}

/*
 * Log verbosity levels, rising from NONE at 0 to VERBOSE at 5.
 */
namespace Soomla.Traceback
{
	public enum SoomlaLogLevel
	{
		NONE,
		ERROR,
		WARNING,
		INFO,
		DEBUG,
		VERBOSE
	}
}

/*
 * Declares an empty class with no members in this namespace.
 */
namespace Soomla.Traceback
{
	public class SoomlaTracebackManifestTools
	{
	}
}

/*
 * Callback that reports through a single boolean whether SDK initialization succeeded.
 */
namespace Soomla.Traceback
{
	public interface ISoomlaInitCallback
	{
		void onInitFinished(bool success);
	}
}

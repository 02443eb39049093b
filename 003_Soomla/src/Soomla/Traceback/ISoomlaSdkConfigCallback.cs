/*
 * Parameterless callback that signals that SDK configuration has finished.
 */
namespace Soomla.Traceback
{
	public interface ISoomlaSdkConfigCallback
	{
		void onSdkConfigured();
	}
}

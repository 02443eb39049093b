/*
 * Registers the callback that supplies custom data for each ad impression.
 */
namespace Soomla.Traceback
{
	public interface ISoomlaAdsCustomDataWrapper
	{
		void setAdsCustomData(ISoomlaAdsCustomData adsCustomDataCallback);
	}
}

/*
 * Supplies custom JSON data for an ad impression from its network, type and extras.
 */
namespace Soomla.Traceback
{
	public interface ISoomlaAdsCustomData
	{
		JSONObject getImpressionCustomData(string adNetwork, int adType, JSONObject jsonExtra);
	}
}

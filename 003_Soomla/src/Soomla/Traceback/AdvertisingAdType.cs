/*
 * Ad formats, with UNKNOWN fixed at -1 so that RICH_MEDIA starts the implicit numbering at 0.
 */
namespace Soomla.Traceback
{
	public enum AdvertisingAdType
	{
		UNKNOWN = -1,
		RICH_MEDIA,
		INTERSTITIAL,
		APP_WALL,
		VIDEO,
		REWARDED_VIDEO,
		NATIVE,
		BANNER,
		OFFER_WALL,
		NATIVE_HTML,
		EXTERNAL,
		REWARDED,
		INTERACTIVE
	}
}

/*
 * Lets the game supply custom ad-impression data on Android: a JNI proxy stores the game's
 * callback and is handed to the Java SoomlaTraceback class, then turns each Java request into a
 * callback call and turns the result back into a Java JSONObject.
 */
using UnityEngine;
using Soomla.Traceback;

namespace Soomla.Traceback
{
    public class AndroidAdsCustomDataWrapper : ISoomlaAdsCustomDataWrapper
    {
        private AndroidAdsCustomData adsCustomData;

        public AndroidAdsCustomDataWrapper() {
            this.adsCustomData = new AndroidAdsCustomData();
        }

        public void setAdsCustomData(ISoomlaAdsCustomData callback) {
            this.adsCustomData.setAdsCustomData(callback);

			// The matching pop releases any local JNI references that the static call creates in
			// this frame, and passing zero means no object is carried out of the frame.
			AndroidJNI.PushLocalFrame(100);
            using (AndroidJavaClass jniSoomlaTraceback = new AndroidJavaClass("com.soomla.traceback.unity.SoomlaTraceback")) {
                jniSoomlaTraceback.CallStatic("setAdsCustomData", adsCustomData);
            }
			AndroidJNI.PopLocalFrame (System.IntPtr.Zero);
        }

        private class AndroidAdsCustomData : AndroidJavaProxy {
            private ISoomlaAdsCustomData adsCustomDataCallback;

            public AndroidAdsCustomData() : base("com.soomla.traceback.SoomlaAdsCustomData") {}

            public AndroidJavaObject getImpressionCustomData(string adNetwork, AndroidJavaObject adType, AndroidJavaObject extra) {
                if (this.adsCustomDataCallback == null) {
                    return new AndroidJavaObject("org.json.JSONObject");
                }

                // The Java ad type arrives as an object and is reduced to its integer getValue
                // result, while extra crosses as JSON text and is parsed again.
                int adTypeResult = adType.Call<int>("getValue");
                JSONObject extraResult = new JSONObject(extra.Call<string>("toString"));
                JSONObject customData = this.adsCustomDataCallback.getImpressionCustomData(adNetwork, adTypeResult, extraResult);

                // An empty object stands in for a null result, so Java always receives a
                // JSONObject.
                if (customData == null) {
                    customData = new JSONObject(JSONObject.Type.OBJECT);
                }

                return new AndroidJavaObject("org.json.JSONObject", customData.ToString());
            }
            public void setAdsCustomData(ISoomlaAdsCustomData callback) {
                this.adsCustomDataCallback = callback;
            }
        }
    }
}

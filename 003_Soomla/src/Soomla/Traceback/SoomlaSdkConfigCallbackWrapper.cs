/*
 * A MonoBehaviour that forwards an SDK-configured notification to the stored callback and ignores
 * it when none is set.
 */
using UnityEngine;

namespace Soomla.Traceback
{
  public class SoomlaSdkConfigCallbackWrapper : MonoBehaviour {

    private ISoomlaSdkConfigCallback mCallback;
        
    public ISoomlaSdkConfigCallback SdkConfigCallback {
      get { return mCallback; }
      set { this.mCallback = value; }
    }

    public void onSdkConfigured() {
      if (this.mCallback != null)
        this.mCallback.onSdkConfigured();
    }
  }
}

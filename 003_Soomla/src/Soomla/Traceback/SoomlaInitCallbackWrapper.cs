/*
 * A MonoBehaviour that receives init success or failure messages and reports them to the stored
 * callback as true or false, doing nothing when no callback is set; the message text is ignored.
 */
using UnityEngine;

namespace Soomla.Traceback {
    public class SoomlaInitCallbackWrapper : MonoBehaviour {

        private ISoomlaInitCallback mCallback;
        
        public ISoomlaInitCallback InitCallback {
            get { return mCallback; }
            set { this.mCallback = value; }
        }

        public void onInitSucceeded(string msg) {
            if (this.mCallback != null)
                this.mCallback.onInitFinished(true);
        }

        public void onInitFailed(string msg) {
            if (this.mCallback != null)
                this.mCallback.onInitFinished(false);
        }
    }
}

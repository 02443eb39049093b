/*
 * Shows one promoted app's banner on this object's RawImage, and wires its Button to play the
 * promote click sound and open that app's launch URL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MoreGame {
    public class BannerItemScript : MonoBehaviour {


        RawImage _rawImage;
        /// <summary>
        /// Finds the RawImage on first use and returns the cached reference after that.
        /// </summary>
        RawImage mRawImage
        {
            get {
                if (_rawImage == null)
                {
                    _rawImage = GetComponent<RawImage>();
                }
                return _rawImage;
            }
        }

        public void Setup(DisplayModel dm, int index)
        {
            var _btn = GetComponent<Button>();
            // Clearing old listeners first means calling Setup again on a reused item replaces the
            // click action instead of adding a second URL open.
            _btn.onClick.RemoveAllListeners();
            _btn.onClick.AddListener(()=> {
                MonoSingleton<PromoteManager>.Instance.PlayClickSound();
                WJUtils.OpenURL(dm.launchUrl, false);
            });

            mRawImage.texture = dm.banner;
        }

        void Update() {

        }
    }

}

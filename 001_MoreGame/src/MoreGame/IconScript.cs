/*
 * Rotates an icon through models returned by a supplied function, blending from the old texture to
 * the new one with a material. SetAction has to come first, since it supplies both the model
 * source and the default texture. Update calls ChangeTexture once more than INTERVAL seconds have
 * passed. ChangeTexture moves the previous target into _MainTex, puts the new icon in _ToTex and
 * resets the progress. Update then advances that progress by the frame time and writes it to
 * _Progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

namespace MoreGame
{
    public class IconScript : MonoBehaviour
    {
        public Image newIcon;

        private RawImage _rawImage;
        private RawImage mRawImage
        {
            get
            {
                if (_rawImage == null)
                {
                    _rawImage = GetComponent<RawImage>();
                }
                
                return _rawImage;
            }

        }

        private Texture2D _defaultIcon;

        private Func<DisplayModel> mGetTextureAction;
        public void SetAction(Func<DisplayModel> action, Texture2D defaultIcon)
        {
            mGetTextureAction = action;
            mRawImage.texture = defaultIcon;
            _defaultIcon = defaultIcon;
        }

        /// <summary>
        /// Runs the action and discards the returned model.
        /// </summary>
        public void OnClicked()
        {
            if (mGetTextureAction != null)
            {
                mGetTextureAction();
            }
        }

        /// <summary>
        /// p is the blend progress in seconds and t is the time since the last change; t starts
        /// above INTERVAL so the first Update already changes the icon.
        /// </summary>
        private float p = 0.0f;
        private float t = 11f;
        private Material mMat;
        private const int INTERVAL = 3;
        private Texture2D targetTex;
        private Texture mainTex;
        private void ChangeTexture()
        {
            if (mGetTextureAction != null)
            {
                var displayModel = mGetTextureAction();
                // Models with no icon, or an unnamed icon, are skipped, and the current blend
                // keeps running.
                if (displayModel == null || displayModel.icon == null || string.IsNullOrEmpty(displayModel.icon.name))
                {
                    return;
                }

                // Releases the texture shown before the blend: the default is unloaded as an asset
                // and any other texture is destroyed.
                if (mainTex)
                {
                    if (_defaultIcon == mainTex)
                    {
                        Resources.UnloadAsset(mainTex);
                    }
                    else
                    {
                        DestroyImmediate(mainTex);
                    }
                }
                p = 0.0f;
                // The previous target becomes the new start texture; on the first change that is
                // the RawImage's current texture, the default.
                if (targetTex)
                {
                    mainTex = targetTex;
                }
                else
                {
                    mainTex = mRawImage.texture;
                }
                targetTex = displayModel.icon;
                
                if (mMat==null)
                {
                    // A copy is made so setting textures and progress does not change the shared
                    // material.
                    mMat = Instantiate(mRawImage.material);
                    mRawImage.material = mMat;
                }
                mRawImage.texture = mainTex;
                mMat.SetTexture("_MainTex", mainTex);
                mMat.SetTexture("_ToTex", targetTex);
                newIcon.gameObject.SetActive(displayModel.isNew);
            }
        }

        void Update()
        {
            if (t > INTERVAL)
            {
                t = 0;
                ChangeTexture();
            }
            if (mMat)
            {
                mMat.SetFloat("_Progress", p);
            }
            if (targetTex && !string.IsNullOrEmpty(targetTex.name))
            {
                p += Time.deltaTime;
            }
            t += Time.deltaTime;
        }
    }
}

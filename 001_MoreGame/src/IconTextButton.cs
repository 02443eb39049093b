using System;
using UnityEngine;
using UnityEngine.UI;

namespace TORVILOR.MODULE
{
    /// <summary>
    /// A button with an optional icon and a localised label.
    /// </summary>
    public class IconTextButton : MonoBehaviour
    {
        public RawImage icon;
        public Text label;

        /// <summary>
        /// Shows the icon (kept when null), the text of the I18N key and calls onClick on a click.
        /// style is the caller's look of the button; every style shows the same here.
        /// </summary>
        public void Set(Texture iconTexture, string i18nKey, Action onClick, int style)
        {
            if (icon != null && iconTexture != null)
                icon.texture = iconTexture;
            if (label != null)
            {
                label.text = I18N.Get(i18nKey);
                label.font = I18N.Font();
            }
            var click = EventTriggerListener.Get(gameObject).OnUnityClick;
            click.RemoveAllListeners();
            click.AddListener(() => onClick());
        }
    }
}

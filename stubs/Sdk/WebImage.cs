// Stand-in for the publisher's UI kit: WebImage (a RawImage loading its texture from a url) and rounded-corner images.
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityEngine.UI
{
    /// <summary>A RawImage whose texture can come from an http(s) url; a fetched texture is also handed to cacheImageAction.</summary>
    public class WebImage : RawImage
    {
        [SerializeField] string m_Url;
        UnityWebRequest m_Request;
        string m_Loaded;

        /// <summary>Called with the url and the texture when a download succeeds.</summary>
        public Action<string, Texture2D> cacheImageAction;

        public string url
        {
            get => m_Url;
            set
            {
                m_Url = value;
                bool web = value != null && (value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || value.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
                if (!web || value == m_Loaded || m_Request != null && m_Request.url == value) return;
                UnityWebRequest request = m_Request = UnityWebRequestTexture.GetTexture(value);
                request.SendWebRequest().completed += _ => Fetched(request);
            }
        }

        void Fetched(UnityWebRequest request)
        {
            if (m_Request == request) m_Request = null;
            using (request)
            {
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogWarning("WebImage: " + request.url + " " + request.error);
                    return;
                }
                Texture2D tex = DownloadHandlerTexture.GetContent(request);
                if (tex == null) return;
                cacheImageAction?.Invoke(request.url, tex);
                if (!this || request.url != m_Url) return;
                m_Loaded = request.url;
                texture = tex;
            }
        }
    }
}

namespace ContainerCoreMain
{
    /// <summary>Rounds the corners of its Graphic by one radius; nothing is drawn, the shape values are only kept.</summary>
    public class ImageWithRoundedCorners : MonoBehaviour
    {
        public float radius;
        /// <summary>Width, height and radius as the rounding would use them, set by Refresh.</summary>
        internal Vector4 widthHeightRadius { get; private set; }

        public void SetRadius(float r)
        {
            radius = r;
            Refresh();
        }

        public void Refresh()
        {
            Rect rect = transform is RectTransform rt ? rt.rect : default;
            widthHeightRadius = new Vector4(rect.width, rect.height, radius, 0f);
        }
    }

    /// <summary>Rounds each corner of its Graphic by its own radius (r); nothing is drawn, the shape values are only kept.</summary>
    public class ImageWithIndependentRoundedCorners : MonoBehaviour
    {
        public Vector4 r;
        /// <summary>The rect size and radii as the rounding would use them, set by Refresh.</summary>
        internal Vector2 size { get; private set; }
        internal Vector4 radii { get; private set; }

        public void Refresh()
        {
            size = transform is RectTransform rt ? rt.rect.size : Vector2.zero;
            radii = r;
        }
    }
}

// Stand-in for TextMeshPro (TMPro): text components that keep their text (nothing is drawn).
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Base of the TextMeshPro texts: the text (rich-text tags kept as written) and the Graphic color.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    /// <summary>World-space text; its MeshRenderer, when present, is a separate component found with GetComponent.</summary>
    public class TextMeshPro : TMP_Text { }
}

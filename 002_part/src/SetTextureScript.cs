/*
 * Base for components that expose materials by index; SetTexture puts a texture into the chosen
 * material's _MainTex.
 */
using UnityEngine;

public class SetTextureScript : MonoBehaviour
{
    public virtual Material GetMaterial(int index)
    {
        return null;
    }

    public virtual void SetTexture(Texture2D texture, int index)
    {
        GetMaterial(index).SetTexture("_MainTex", texture);
    }
}

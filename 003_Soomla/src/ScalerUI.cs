/*
 * Scales uniformly by how much narrower the rect is than the canvas, recomputed every frame. For
 * example, a 1080-wide canvas and a 900-wide rect give 1 + 180/1080 ≈ 1.17.
 */
using UnityEngine;

public class ScalerUI : MonoBehaviour
{
    public RectTransform canvasTransform;
    public RectTransform rectTransform;

    private void Awake()
    {
        transform.localScale = Vector3.one * (1 + (canvasTransform.sizeDelta.x - rectTransform.sizeDelta.x) / canvasTransform.sizeDelta.x);
    }

    private void Update()
    {
        transform.localScale = Vector3.one * (1 + (canvasTransform.sizeDelta.x - rectTransform.sizeDelta.x) / canvasTransform.sizeDelta.x);
    }
}

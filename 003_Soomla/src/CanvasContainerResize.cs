/*
 * Once, on its first Update, sets this RectTransform's height to the vertical span of the
 * content's children.
 */
using UnityEngine;

public class CanvasContainerResize : MonoBehaviour
{
    bool _updated;

    public Transform contentTransform;

    private void Update()
    {
        if (!_updated)
        {
            RectTransform rectTransform = (RectTransform)transform;

            // Both bounds start at 0, so 0 always falls in the span. Children at -200 and -450
            // give a height of 450, and child heights are not added.
            float yMin = 0;
            float yMax = 0;

            foreach (RectTransform child in contentTransform)
            {
                print("child.anchoredPosition.y " + child.anchoredPosition.y);
                yMin = Mathf.Min(yMin, child.anchoredPosition.y);
                yMax = Mathf.Max(yMax, child.anchoredPosition.y);
            }

            float finalSize = yMax - yMin;

            print("finalSize " + finalSize + " yMin " + yMin + " yMax " + yMax);

            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, finalSize);

            _updated = true;
        }
    }
}

/*
 * While the pointer is held down on this object, scrolls the ScrollRect by scrollSpeed per second
 * in normalized coordinates, clamped to 0..1 on both axes. Over the same time the object shrinks
 * toward minScale, and after release it grows back toward maxScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ArrowScroll : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    ScrollRect scrollRect;

    [SerializeField]
    Vector2 scrollSpeed = Vector2.zero;

    [SerializeField]
    float scaleSpeed = 1.0f;

    [SerializeField]
    float minScale = 0.75f;

    [SerializeField]
    float maxScale = 1.0f;

    bool scroll;

    public void OnPointerDown(PointerEventData eventData)
    {
        scroll = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        scroll = false;
    }

    void Update()
    {
        Scroll();

        float _scaleDir = 1;

        if (scroll)
            _scaleDir = -1;


        Vector3 _targetScale = transform.localScale;
        // Only x is stepped and clamped, then copied to y and z for uniform scaling; with
        // scaleSpeed 1, going from 1.0 to 0.75 takes a quarter of a second.
        _targetScale.x += scaleSpeed * Time.deltaTime * _scaleDir;
        _targetScale.x = Mathf.Clamp(_targetScale.x, minScale, maxScale);
        _targetScale.y = _targetScale.z = _targetScale.x;

        transform.localScale = _targetScale;
    }

    void Scroll()
    {
        if (scroll) {
            Vector2 pos = scrollRect.normalizedPosition + scrollSpeed * Time.deltaTime;
            pos.x = Mathf.Clamp(pos.x, 0f, 1f);
            pos.y = Mathf.Clamp(pos.y, 0f, 1f);
            scrollRect.normalizedPosition = pos;
        }
    }
}

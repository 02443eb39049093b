using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class UIPulsate : MonoBehaviour
{
    public float frequency;
    public float amplitude;
    private void Update()
    {
        transform.localScale = Vector3.one + Mathf.Sin(frequency * Time.time) * amplitude * Vector3.one;
    }
}

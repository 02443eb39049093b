/*
 * Scales the object every frame by its depth so farther objects look smaller. The factor is 1 -
 * z/40 times scaleMultiplier, so z = 8 gives 0.8. With incrementOffset set, a shared counter
 * pushes each such object a further 0.0001 in z at start, giving overlapping sprites distinct
 * depths.
 */
using UnityEngine;

public class ScaleByZ : MonoBehaviour
{
    [SerializeField]
    bool ignoreScaleByZ;
    public float scaleMultiplier = 1;
    public static int offs = 0;
    public bool incrementOffset;

    private void Awake()
    {
        Scale();
    }

    private void Start()
    {
        if(incrementOffset)
        {
            transform.localPosition += Vector3.forward * 0.0001f * offs;
            offs++;
        }
    }

    float ScaleAtZ(float z)
    {
        float _minDist = 10;
        return 1 - z / _minDist / 4;
    }

    private void Update()
    {
        Scale();
    }

    void Scale()
    {
        if (ignoreScaleByZ)
            transform.localScale = Vector3.one * scaleMultiplier;
        else
            transform.localScale = Vector3.one * scaleMultiplier * ScaleAtZ(transform.position.z);
    }
}

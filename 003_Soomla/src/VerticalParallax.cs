/*
 * Shifts this object vertically by the target's local y times rate, plus offsetY, measured from
 * its own starting y.
 */
using UnityEngine;

public class VerticalParallax : MonoBehaviour {

    public Transform target;
    [Range(-1f, 1f)]
    public float rate;

    [SerializeField]
    float offsetY;

    Transform objTransform;
    float targetLastY;

    private void Awake()
    {
        objTransform = transform;
        targetLastY = objTransform.localPosition.y;
    }

    private void LateUpdate()
    {
        float offset = target.localPosition.y * rate + offsetY;
        float newPos = targetLastY + offset;
        // The object only moves upward. With a start y of 0, rate 0.5 and target y 4, it moves to
        // 2, and it stays at 2 if the target returns to 0.
        if (newPos > objTransform.localPosition.y)
        {
            objTransform.localPosition = new Vector3(objTransform.localPosition.x, newPos, objTransform.localPosition.z);
        }
    }
}

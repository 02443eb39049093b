/*
 * Every frame after movement, sets local x to the starting x plus the target's local x times rate,
 * keeping y and z.
 */
using UnityEngine;

//物体根据目标物体X坐标的移动，而水平偏移，移动速度为偏移的百分比
public class HorizontalParallax : MonoBehaviour
{
    public Transform target;
    [Range(-1f, 1f)]
    public float rate;

    private Transform objTransform;
    private float m_startX;

    private void Awake()
    {
        objTransform = this.transform;
        // Captures this object's own starting x, not the target's.
        m_startX = objTransform.localPosition.x;
    }

    private void LateUpdate()
    {
        float worldOffset = target.localPosition.x * rate;
        // Example: start 2, target x 10, rate 0.5 gives x 7.
        objTransform.localPosition = new Vector3(m_startX + worldOffset, objTransform.localPosition.y, objTransform.localPosition.z);
    }

}

using UnityEngine;

// Small helper component to create parallax effect.
// Parenting the transform to something, and then attaching this script,
// will make the transform follow the specified target's position
// Usage: attach this script to some transform and set the target object
// then set the weight to some value.
[ExecuteInEditMode]
public class MirrorTargetMovement : MonoBehaviour
{
    [Range(-1.0f, 1.0f)]
    public float weight;
    public Transform target;
    Vector3 m_lastTargetPosition;
    
    void OnValidate()
    {
        if(target)
        {
            m_lastTargetPosition = target.position;
        }
    }

    void LateUpdate()
    {
        if (target)
        {
            Vector3 targetDelta = target.position - m_lastTargetPosition;
            if (targetDelta.magnitude > 0f)
            {
                transform.position += targetDelta * weight;
                m_lastTargetPosition = target.position;
                Debug.Log(target.position);
                Debug.Log(targetDelta);
            }
        }
    }
}

/*
 * Moves this object, which carries a SpringJoint, to follow a touch so that a connected rigidbody
 * is pulled along; dragObject starts following and stopDragging releases the body.
 */
using UnityEngine;

public class Dragging : MonoBehaviour {

    TouchInfo touch;
    SpringJoint joint;
    bool isDragging;
    public float z;
    
    void Awake()
    {
        joint = GetComponent<SpringJoint>();
    }
    
    void Update()
    {
        if(isDragging)
        {
            Vector3 pos = new Vector3(touch.touch.position.x, touch.touch.position.y,0f);
            pos = Camera.main.ScreenToWorldPoint(pos);
            // Slides the touch's world point along the camera's forward axis onto the plane at
            // depth z, for a camera turned only around x. With pitch 30° and the point at z -10,
            // the move is -10 / cos 30° ≈ -11.55; negated and multiplied by forward, whose z part
            // is cos 30°, this adds exactly 10 to z, which lands on z 0.
            float sinAngle = Mathf.Sin( Mathf.Deg2Rad * (90f - Camera.main.transform.eulerAngles.x));
            float howMuchToMoveForward = (pos.z - z) / sinAngle;
            pos += Camera.main.transform.forward.normalized * (-1f) * howMuchToMoveForward;               
            transform.position = pos;
        }
        
    }

    public void dragObject(Rigidbody rb, TouchInfo _touch) {
        joint.connectedBody = rb;
        isDragging = true;
        touch = _touch;
        
    }

    public void stopDragging() {
        joint.connectedBody = null;
        isDragging = false;
    }
}

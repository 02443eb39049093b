using UnityEngine;

public class LockEulerAngles : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles = Vector3.zero;
    }
}

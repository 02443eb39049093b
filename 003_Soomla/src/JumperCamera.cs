/*
 * When the camera aspect equals exactly 4:3, Awake sets the configured orthographic size and moves
 * and vertically rescales the ground object by fixed amounts; any other aspect leaves the scene as
 * built.
 */
using UnityEngine;

public class JumperCamera : MonoBehaviour
{
	public Camera mainCam;
	public float camSize = 10f;
    public float yAdjust = -1f;
    public float groundScaleAdjust = 1.2f;

    public Transform groundObj;

    void Awake()
    {
        if (mainCam.aspect == (4f / 3f))
        {
            mainCam.orthographicSize = camSize;
            groundObj.position = new Vector3(groundObj.position.x, groundObj.position.y + yAdjust, groundObj.position.z);
            groundObj.localScale = new Vector3(groundObj.localScale.x, groundScaleAdjust, groundObj.localScale.z);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}

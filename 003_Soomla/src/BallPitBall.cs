/*
 * Gives each ball a random material, and returns a ball to the pit if it stays more than 2 units
 * away for 3 seconds in total.
 */
using UnityEngine;

public class BallPitBall : MonoBehaviour
{
    public Rigidbody rb;
    public MeshRenderer mr;
    public Material[] mats;
    private float returnTimer = 3;
    private float lastZ;

    public Transform pit;

    private void Start()
    {
        mr.sharedMaterial = mats[Random.Range(0, mats.Length)];
    }

    private void Update()
    {
        if (Vector3.Distance(rb.position, pit.position) > 2)
        {
            returnTimer -= Time.deltaTime;

            if(returnTimer <= 0)
            {
                returnTimer = 3;
                // Drops the ball 1 unit above the pit, with a random sideways offset of up to 0.3.
                transform.position = pit.position + new Vector3(Random.Range(-0.3f, 0.3f), 1, 0.75f);
            }
        }
    }
}

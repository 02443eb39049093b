/*
 * Eases the net's z rotation toward a helper transform's angle using SmoothDampAngle. Every
 * smoothTime seconds the helper is reset to -(rotation + an integer from -2 to 2), so with
 * rotation 5 the net sways between -3 and -7 degrees. Direction points the helper's up opposite to
 * the given vector until the next reset.
 */
using UnityEngine;

public class BasketNetAnimControl : MonoBehaviour
{
    float smoothAngleVelocity;

    public float rotation = 5f;
    float finalRotation = 5f;
    public float smoothTime = 0.2f;

    float timer;

    public Transform fakeTransf;

    public Vector2 dir;

    void Start() {
        fakeTransf.localEulerAngles = new Vector3(0f, 0f, rotation);
    }

    public void Direction(Vector2 _dir) {
        fakeTransf.up = -_dir * 3;
    }

    void Update()
    {
        transform.localEulerAngles = new Vector3(0f, 0f, Mathf.SmoothDampAngle(transform.localEulerAngles.z, fakeTransf.localEulerAngles.z, ref smoothAngleVelocity, smoothTime));

        timer += Time.deltaTime;

        if (timer >= smoothTime) {
            finalRotation = -(rotation + UnityEngine.Random.Range(-2, 3));
            fakeTransf.localEulerAngles = new Vector3(0f, 0f, finalRotation);
            timer = 0f;
        }

    }
}

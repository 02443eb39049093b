/*
 * Drives a physics runner. FixedUpdate pushes the body right each step, and while the mouse button
 * is held it adds jump force on the ground or dive force in the air. A detached visual transform
 * is blended between physics steps in Update, which also moves and zooms the orthographic camera.
 * A hard impact ends the game, and a click then reloads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    public Transform bodyTransform;
    public Vector3 previousPosition;
    public Rigidbody2D body;
    public Rigidbody2D hook;
    public SpringJoint2D hookJoint;
    public Camera cam;
    public LineRenderer line;
    public LayerMask maskGround;
    bool hookThrown;

    public float hookForce = 1f;
    public float pullSpeed = 2f;
    public float runForce;
    public Vector2 jumpForce;
    public Vector2 diveForce;
    public float camOffset = 10f;

    bool gameOver;

    void OnCollisionEnter2D(Collision2D collision)
    {
        // lastVel comes from the last FixedUpdate, so the test uses pre-impact speed; anything
        // below 20 is ignored.
        if (lastVel.magnitude < 20f)
            return;
        // A dot product below -0.8 means the velocity is within about 37 degrees of straight into
        // the surface.
        if (Vector2.Dot(lastVel.normalized, collision.contacts[0].normal) < -0.8f)
        {
            gameOver = true;
        }
    }
    Vector2 lastVel;
    void Start()
    {
        // Detached so that it can be placed independently; MountainGenerator also shifts it.
        bodyTransform.SetParent(null);
    }

    void FixedUpdate()
    {
        lastVel = body.velocity;
        bodyTransform.position = transform.position;
        // Recorded before the physics step moves the body, so Update can blend from here to the
        // post-step position.
        previousPosition = bodyTransform.position;
        body.AddForce(Vector2.right * runForce);
        if(Input.GetMouseButton(0))
        {
            // Ground test: a 0.9-radius circle just below the object is checked against the ground
            // mask.
            if (Physics2D.OverlapCircle(transform.position + Vector3.down * 0.01f, 0.9f, maskGround))
            {
                body.AddForce(jumpForce);
            }
            else
            {
                body.AddForce(diveForce);
            }
        }
    }

    void Update()
    {
        // The fraction of the current fixed step that has elapsed: 0.01 s into a 0.02 s step gives
        // 0.5.
        float interpolation = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
        bodyTransform.position = Vector3.Lerp(previousPosition, transform.position, interpolation);
        
        if (gameOver)
        {
            if (Input.GetMouseButtonDown(0))
            {
                SceneManager.LoadScene(0);
            }
            return;
        }

        MountainGenerator.instance.textScore.text = MountainGenerator.instance.score.ToString("0");

        Vector3 camPosition = bodyTransform.position;
        camPosition.z = -10f;
        camPosition.y += camOffset;
        camPosition.y /= 1.6f;
        // The size grows only above y = camOffset + 5. With offset 10 and y = 20 it is 10 / 1.6 =
        // 6.25; lower, it stays at 3.125.
        cam.orthographicSize = Mathf.Max(5f, bodyTransform.position.y-camOffset)/1.6f;
        // orthographicSize * aspect is the half-width, so the camera leads by 80 percent of it and
        // the player sits left of center.
        camPosition.x += cam.orthographicSize * cam.aspect * 0.8f;
        cam.transform.position = camPosition;
    }
}

/*
 * Drags the game camera sideways with a touch and tweens it to a target x over time. While a tween
 * runs, drags and moves are ignored.
 */
using System;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public bool dragging;
    float last_x;

    bool isMovingTransition;
    TouchInfo touch;

    void Update()
    {
        if (dragging && !isMovingTransition)
        {
            if (touch.touch.phase == UnityEngine.TouchPhase.Ended)
            {
                // The frame in which the touch ends still applies its last delta.
                dragging = false;
            }

            float mouse_x = GetMousePoint();

            // Negated so the camera moves opposite to the finger; both samples are taken relative
            // to the camera's x.
            float delta = -(mouse_x - last_x);
            last_x = mouse_x;
            MovePosition(delta);
        }
    }
    float GetMousePoint()
    {
        return touch.pos.x - World.instance.gameCamera.transform.position.x;
    }
    public void BeginDragging(TouchInfo touch)
    {
        if (isMovingTransition)
        {
            return;
        }

        this.touch = touch;
        dragging = true;
        last_x = touch.pos.x - World.instance.gameCamera.transform.position.x;
    }
    public float MovePosition(float _x)
    {
        if (isMovingTransition)
        {
            return 0;
        }

        Camera c = World.instance.gameCamera;
        float x = c.transform.position.x + _x;
        // Half the visible width. With size 5 and aspect 2 it is 10, so the camera x stays between
        // -roomWidthLeft + 10 and roomWidthRight - 10.
        float halfWidth = (2f * c.orthographicSize * c.aspect) / 2;

        x = Mathf.Clamp(x, -World.instance.roomWidthLeft + halfWidth, World.instance.roomWidthRight - halfWidth);
        c.transform.position = new Vector3(x, c.transform.position.y, c.transform.position.z);

        // Returns the requested offset, not the clamped movement.
        return _x;
    }
    public void MoveCameraTo(float _x, float _time, Action _onComplete = null)
    {
        if (isMovingTransition)
        {
            // A call made while a tween runs completes at once without moving the camera.
            _onComplete?.Invoke();
            return;
        }

        // Duration scales with the share of the wall-to-wall distance covered, measured from this
        // object's x. For example, 10 units in a 40-unit room with _time 2 takes 0.5 seconds.
        float duration = Mathf.Abs(transform.position.x - _x) / Vector3.Distance(World.instance.rightWall.position, World.instance.leftWall.position) * _time;

        isMovingTransition = true;
        World.instance.gameCamera.gameObject.LeanMoveLocalX(_x, duration).setOnComplete(() =>
        {
            isMovingTransition = false;
            _onComplete?.Invoke();
        });
    }
}

/*
 * Starts a LeanTween ping-pong scale on objectToPulsate toward a uniform scale over time seconds.
 */
using UnityEngine;

public class PulsateAnimation : MonoBehaviour
{
    [SerializeField]
    GameObject objectToPulsate;
    [SerializeField]
    float time;
    [SerializeField]
    float scale;

    void Start()
    {
        objectToPulsate.LeanScale(Vector3.one * scale, time).setLoopPingPong(-1);
    }


}

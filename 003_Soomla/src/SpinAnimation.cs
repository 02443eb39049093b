/*
 * Rotates objectToSpin endlessly about its local axis, one full turn every 40 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class SpinAnimation : MonoBehaviour {

    [SerializeField] GameObject objectToSpin;

    void Start()
    {
        objectToSpin.LeanRotateAroundLocal(Vector3.back, -360f, 40f).setLoopCount(-1);
    }
}

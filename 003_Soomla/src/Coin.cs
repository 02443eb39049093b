/*
 * Holds a coin's time, amount and origin, hidden from the Inspector.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    [HideInInspector]
    public float time;
    [HideInInspector]
    public int amount;
    [HideInInspector]
    public Vector3 origin;
}

/*
 * Holds the UI text and progress transform that SpeedUpTimer fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerCanvas : MonoBehaviour
{
    public Text timeLeft;
    public Transform maskedProgress;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

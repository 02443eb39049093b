/*
 * Serializable data for one bed seat: its index plus flags for showing a timer and entering on
 * collision.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

[Serializable]
public class BedSeatData
{
    public int seat;
    public bool showTimer = false;
    public bool enterOnCollision = false;
    public BedSeatData(int _seat, bool _showTimer, bool _enterOnCollision)
    {
        seat = _seat;
        showTimer = _showTimer;
        enterOnCollision = _enterOnCollision;
    }
}

/*
 * Gift record for saving: the constructor sets every data field, while go, the live scene object,
 * is skipped by both Unity and Json.NET serialization.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class GiftData
{
    public GiftData(float x, float z, byte type, byte coinAmount, byte giftIndex)
    {
        this.x = x;
        this.z = z;
        this.type = type;
        this.coinAmount = coinAmount;
        this.giftIndex = giftIndex;
    }
    
    /// <summary>
    /// Ground position only; no height is stored.
    /// </summary>
    public float x; 
    public float z;
    
    public byte type;
    public byte coinAmount;
    public byte giftIndex;

    [NonSerialized]
    [JsonIgnore]
    public GameObject go;
}

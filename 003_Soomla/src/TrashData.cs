/*
 * Saveable record of one trash item, holding its position, type and coin count.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

/// <summary>
/// 垃圾
/// </summary>
[Serializable]
public class TrashData
{
    public float x;

    public float z;

    /// <summary>
    /// Both serializers skip this field, so it is null after loading.
    /// </summary>
    [NonSerialized, JsonIgnore]
    public GameObject go;

    public float y;

    public byte type;

    public byte coinAmount;

    /// <summary>
    /// y is left at 0 here.
    /// </summary>
    public TrashData(float x, float z, byte type, byte coinAmount = 1)
    {
        this.x = x;
        this.z = z;
        this.type = type;
        this.coinAmount = coinAmount;
    }
}

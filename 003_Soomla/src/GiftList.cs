/*
 * Serializable wrapper holding a list of GiftData entries, starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GiftList
{
    public List<GiftData> list = new List<GiftData>();
}

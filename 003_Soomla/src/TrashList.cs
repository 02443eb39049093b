/*
 * Serializable wrapper holding a list of TrashData entries, starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrashList
{
    public List<TrashData> list = new List<TrashData>();
}

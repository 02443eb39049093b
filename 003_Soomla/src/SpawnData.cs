/*
 * Serializable record that ties a name, spawn kind and animal kind to a prefab GameObject.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

#pragma warning disable 219

[Serializable]
public class SpawnData
{
    public string name;
    public SpawnType spawnType;
    public GameObject prefab;
    public AnimalTypes animalType;
}

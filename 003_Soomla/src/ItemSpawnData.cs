/*
 * Abstract asset base for purchasable spawnable items. It exposes name, price, the purchase flags
 * and the owned state as read-only properties, and each subclass reports its SpawnType.
 */
using UnityEngine;

public abstract class ItemSpawnData : ScriptableObject
{
    [SerializeField] private string name;
    [SerializeField] private int price;
    [SerializeField] private bool canPurchase;
    [SerializeField] private bool iapPurchase;
    [SerializeField] private bool owned;

    public abstract SpawnType SpawnType { get; }
    public string Name => name;
    public int Price => price;
    public bool CanPurchase => canPurchase;
    public bool IapPurchase => iapPurchase;
    public bool Owned => owned;
}

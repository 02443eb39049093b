/*
 * Asset holding one animal's spawn data (its AnimalTypes value and its egg and grown-up sprites)
 * that reports SpawnType.Animal to shared spawn code.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Animal Data", order = 100)]
public class AnimalSpawnlData : ItemSpawnData
{
    [SerializeField] private AnimalTypes animalType;
    [SerializeField] private Sprite egg;
    [SerializeField] private Sprite grownUp;

    public override SpawnType SpawnType => SpawnType.Animal;
    public AnimalTypes AnimalType => animalType;
    public Sprite Egg => egg;
    public Sprite GrownUp => grownUp;
}

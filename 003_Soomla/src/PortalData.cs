/*
 * Asset holding portal tuning: unlock conditions, the egg type to spawn, cooldown lengths and
 * minigame difficulty settings, exposed as read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Portal Data", order = 100)]
public class PortalData : ScriptableObject {
    /// <summary>
    /// Each listed animal must exist at unlockAfterAnimalLifeType before the portal gift can spawn;
    /// an empty list adds no requirement.
    /// </summary>
    [SerializeField] private List<AnimalTypes> unlockAfterAnimals;

    [SerializeField] private AnimalLifeTypes unlockAfterAnimalLifeType;
    [SerializeField] private AnimalTypes spawnEgg;

    [Tooltip("A number which defines how many times initial portal cooldown will be used before switching to normal cooldown time.")]
    [SerializeField]
    private int timesInitialPortalCooldown;

    /// <summary>
    /// Both cooldowns are read as seconds: the initial one for the first timesInitialPortalCooldown
    /// closings, then portalCooldownTime for all later closings.
    /// </summary>
    [SerializeField] private int initialPortalCooldownTime;
    [SerializeField] private int portalCooldownTime;
    /// <summary>
    /// Minimum number of animals of unlockAfterAnimalLifeType needed before the portal gift spawns.
    /// </summary>
    [SerializeField] private int unlockAfterAnimalsCount;

    [Header("Jumper")]
    [SerializeField]
    private int initialPortalJumperDifficultyLevel;

    /// <summary>
    /// Applied when the stars are first spawned; the plain initial level is used only while the
    /// stored level is still zero.
    /// </summary>
    [SerializeField] private int initialPortalJumperStarDifficultyLevel;
    [SerializeField] private int jumperDifficultyIncreasePerWin;
    [SerializeField] private int jumperDifficultyDecreasePerLose;
    [Header("Basketball")]
    [SerializeField]
    private int spawnStarInBasketballLevel;

    [Header("Drawing")]
    [SerializeField]
    private List<int> spawnEggInPictureIndexes;

    /// <summary>
    /// Lists are exposed as IReadOnlyList so readers get no List mutators through these properties.
    /// </summary>
    public IReadOnlyList<AnimalTypes> UnlockAfterAnimals => unlockAfterAnimals;
    public AnimalTypes SpawnEgg => spawnEgg;
    public AnimalLifeTypes UnlockAfterAnimalLifeType => unlockAfterAnimalLifeType;
    public int InitialPortalJumperDifficultyLevel => initialPortalJumperDifficultyLevel;
    public int PortalCooldownTime => portalCooldownTime;
    public int InitialPortalCooldownTime => initialPortalCooldownTime;
    public int TimesInitialPortalCooldown => timesInitialPortalCooldown;
    public int JumperDifficultyIncreasePerWin => jumperDifficultyIncreasePerWin;
    public int JumperDifficultyDecreasePerLose => jumperDifficultyDecreasePerLose;
    public int UnlockAfterAnimalsCount => unlockAfterAnimalsCount;
    public int SpawnStarInBasketballLevel => spawnStarInBasketballLevel;
    public int InitialPortalJumperStarDifficultyLevel => initialPortalJumperStarDifficultyLevel;
    public IReadOnlyList<int> SpawnEggInPictureIndexes => spawnEggInPictureIndexes;
}

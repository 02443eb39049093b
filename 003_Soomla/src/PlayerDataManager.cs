/*
 * Keeps the player's progress in PlayerPrefs through one lazily created instance. The constructor
 * reads every stored value into fields once. Each property setter then updates its field and
 * writes the same key at once, so reads come from memory and writes persist immediately. Ints are
 * stored as they are, booleans as 1 or 0, dates as strings and star lists as JSON. Per-egg,
 * per-bed and per-picture entries use an enum name with index numbers appended. Star counts
 * combine the portal mini-game flags with the two star lists.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс для сохранений прогресса игрока. Получать и сохранять по кусочку - не лучшее решение, но
/// PlayerPrefs для больших объемов плохо работают.
/// Мини игры - данные по следующей игре + прогресс, чтобы знать какие спавнить в домике + можно вырезать сохранения из игровой сцены..
/// Яйца - данные по таймерам вылупления и типу яйца..
/// </summary>
public class PlayerDataManager
{
    /// <summary>
    /// The member names are the PlayerPrefs keys, so renaming a member orphans its saved value.
    /// nameof and ToString give the same string here.
    /// </summary>
    private enum SavedDataKeys
    {
        Portal,
        MinigameLevel,
        JumperPlatforms,
        PortalMinigameLevel,
        PortalCooldownTime,
        PortalCooldownStartTime,

        /// <summary>
        /// Отсчет вылупления яиц + его запуск..
        /// </summary>
        EggStart,
        /// <summary>
        /// Отсчет сидения в лежанках
        /// </summary>
        BedSeatStart,

        AvailableStars,
        SpawnedPortalLockedEgg,
        CollectedJumperPortalStar,
        CollectedBasketballPortalStar,
        trophieLevel,
        PortalClosedTimes,
        PictureLocks,
        AvailableDrawingStars,
    }

    private static PlayerDataManager _instance;
    /// <summary>
    /// The constructor is private, so this property creates the only instance, on first access.
    /// </summary>
    public static PlayerDataManager Instance => _instance ?? (_instance = new PlayerDataManager());

    #region Portal Data
    private PortalStates portalState;
    public PortalStates PortalState
    {
        get => portalState;
        set
        {
            portalState = value;
            PlayerPrefs.SetInt(nameof(SavedDataKeys.Portal), (int) value);
        }
    }

    private int minigameLevel;
    public int MinigameLevel
    {
        get => minigameLevel;
        set
        {
            minigameLevel = value;
            PlayerPrefs.SetInt(SavedDataKeys.MinigameLevel.ToString(), value);
        }
    }

    private int portalMinigameLevel;
    public int PortalMinigameLevel
    {
        get => portalMinigameLevel;
        set
        {
            portalMinigameLevel = value;
            PlayerPrefs.SetInt(nameof(SavedDataKeys.PortalMinigameLevel), value);
        }
    }

    private int jumperPlatforms;
    public int JumperPlatforms
    {
        get => jumperPlatforms;
        set
        {
            jumperPlatforms = value;
            PlayerPrefs.SetInt(nameof(SavedDataKeys.JumperPlatforms), value);
        }
    }

    private int portalClosedTimes;
    public int PortalClosedTimes
    {
        get => portalClosedTimes;
        set
        {
            portalClosedTimes = value;
            PlayerPrefs.SetInt(nameof(SavedDataKeys.PortalClosedTimes), value);
        }
    }

    private int trophieLevel;

    /// <summary>
    /// Counts the mini-games whose star is still waiting. ToIntIsCollected gives 1 for false, so an
    /// uncollected basketball or jumper star adds 1. Drawing stars still in their list add 1
    /// through the negation.
    /// </summary>
    public int MiniGamesWithStarsCount => ToIntIsCollected(CollectedBasketballPortalStar) + ToIntIsCollected(CollectedJumperPortalStar) + ToIntIsCollected(!HasDrawingMiniGameStars);

    private bool spawnedPortalLockedEgg;
    private bool collectedJumperPortalStar;
    private bool collectedBasketballPortalStar;

    public bool CollectedBasketballPortalStar
    {
        get => collectedBasketballPortalStar;
        set
        {
            collectedBasketballPortalStar = value;
            SetBool(SavedDataKeys.CollectedBasketballPortalStar, value);
        }
    }

    /// <summary>
    /// Drawing stars stay in this list until they are collected. An empty list therefore counts as
    /// the drawing mini-game's star being done.
    /// </summary>
    public bool HasDrawingMiniGameStars => availableDrawingStars.Count > 0;

    public bool CollectedStarsInMiniGames => CollectedBasketballPortalStar && CollectedJumperPortalStar && !HasDrawingMiniGameStars;

    public bool CollectedJumperPortalStar
    {
        get => collectedJumperPortalStar;
        set
        {
            collectedJumperPortalStar = value;
            SetBool(SavedDataKeys.CollectedJumperPortalStar, value);
        }
    }

    /// <summary>
    /// True only once the portal-locked egg has spawned and the basketball star has not been
    /// collected yet.
    /// </summary>
    public bool SpawnStarInBasketball => SpawnedPortalLockedEgg && !collectedBasketballPortalStar;
    public bool SpawnedPortalLockedEgg
    {
        get => spawnedPortalLockedEgg;
        set
        {
            spawnedPortalLockedEgg = value;
            SetBool(SavedDataKeys.SpawnedPortalLockedEgg, value);
        }
    }

    public AnimalTypes SelectedAnimalForJumper { get; set; }

    /// <summary>
    /// The Normal preset uses the regular level, except while the portal is in SpawnStar state,
    /// when it uses the portal level. Any other preset gives 0.
    /// </summary>
    public int GetCurrentPresetJumperLevel(JumperPresetTypes _preset)
    {
        switch (_preset)
        {
            case JumperPresetTypes.Normal: return portalState != PortalStates.SpawnStar ? minigameLevel : portalMinigameLevel;
            case JumperPresetTypes.Portal: return portalMinigameLevel;
        }

        return 0;
    }

    /// <summary>
    /// ClosePortal, WonPortal and SelectedAnimalForJumper live only in memory and are never written
    /// to PlayerPrefs.
    /// </summary>
    public bool ClosePortal { get; set; }
    public bool WonPortal { get; set; }

    #endregion

    #region Time Data

    /// <summary>
    /// The key is the base name with both numbers appended as text, so timer 2 and bed 3 read
    /// "BedSeatStart23". A key that was never stored yields DateTime.MinValue.
    /// </summary>
    public DateTime GetBedSeatStartTime(int _timerIndex, int _bedType)
    {
        return GetDateTimeSetting(nameof(SavedDataKeys.BedSeatStart) + _timerIndex + _bedType);
    }

    public void SetBedSeatStartTime(int _timerIndex, int _bedType, DateTime _startTime)
    {
        PlayerPrefs.SetString(nameof(SavedDataKeys.BedSeatStart) + _timerIndex + _bedType, _startTime.ToString(CultureInfo.InvariantCulture));
    }

    public void SetPictureLock(int imageIndex, bool isLocked)
    {
        SetBool(nameof(SavedDataKeys.PictureLocks) + imageIndex, isLocked);
    }

    /// <summary>
    /// Defaults to true, so every picture counts as locked until SetPictureLock stores false for
    /// it.
    /// </summary>
    public bool GetPictureLock(int imageIndex)
    {
        var result = GetBool(nameof(SavedDataKeys.PictureLocks) + imageIndex, true);
        return result;
    }

    /// <summary>
    /// Returns DateTime.MinValue for an egg whose start time was never stored.
    /// </summary>
    public DateTime GetEggStartHatchTime(int _animalId)
    {
        return GetDateTimeSetting(nameof(SavedDataKeys.EggStart) + _animalId);
    }

    public void SetEggStartHatchTime(int _animalId, DateTime _dateTime)
    {
        PlayerPrefs.SetString(nameof(SavedDataKeys.EggStart) + _animalId, _dateTime.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Время кулдауна для портала..
    /// </summary>
    public DateTime PortalCooldownTime
    {
        get => portalCooldownTime;
        set
        {
            portalCooldownTime = value;
            PlayerPrefs.SetString(SavedDataKeys.PortalCooldownTime.ToString(), value.ToString(CultureInfo.InvariantCulture));
        }
    }

    #endregion

    #region Stars Data

    /// <summary>
    /// Adds up the general stars, 1 for each portal star not yet collected, and the remaining
    /// drawing stars. For example, 2 general stars, jumper collected, basketball not collected and
    /// 1 drawing star give 2 + 0 + 1 + 1 = 4.
    /// </summary>
    public int GetTotalStarsCount()
    {
        return availableStars.Count + ToIntIsCollected(collectedJumperPortalStar) + ToIntIsCollected(collectedBasketballPortalStar) + availableDrawingStars.Count;
    }

    public bool HasStars => GetTotalStarsCount() > 0;
    
    #endregion

    #region Animals Data
    /// <summary>
    /// Holds one entry for every AnimalTypes value, filled in the constructor. The value -1, cast
    /// to AnimalLifeTypes, marks an animal with nothing stored.
    /// </summary>
    IDictionary<AnimalTypes, AnimalLifeTypes> animals = new Dictionary<AnimalTypes, AnimalLifeTypes>();
    /// <summary>
    /// Neither star list is null after construction, because GetFromJson falls back to an empty
    /// list.
    /// </summary>
    private IReadOnlyList<int> availableStars;
    private IReadOnlyList<int> availableDrawingStars;

    public IReadOnlyList<int> AvailableStars
    {
        get => availableStars;
        set
        {
            availableStars = value;
            SetAsJson(SavedDataKeys.AvailableStars, value);
        }
    }

    public IReadOnlyList<int> AvailableDrawingStars
    {
        get => availableDrawingStars;
        set
        {
            availableDrawingStars = value;
            SetAsJson(SavedDataKeys.AvailableDrawingStars, value);
        }
    }

    #endregion

    /// <summary>
    /// PortalState and MinigameLevel are assigned through their setters, which write the loaded
    /// values back to PlayerPrefs. The MinigameLevel key therefore exists once the instance is
    /// built. All other fields are assigned directly, with no write.
    /// </summary>
    private PlayerDataManager()
    {
        // Параметры мини игр
        PortalState = (PortalStates) PlayerPrefs.GetInt(SavedDataKeys.Portal.ToString());
        MinigameLevel = PlayerPrefs.GetInt(SavedDataKeys.MinigameLevel.ToString());
        jumperPlatforms = PlayerPrefs.GetInt(SavedDataKeys.JumperPlatforms.ToString());
        portalMinigameLevel = PlayerPrefs.GetInt(SavedDataKeys.PortalMinigameLevel.ToString());
        portalCooldownTime = GetDateTimeSetting(SavedDataKeys.PortalCooldownTime.ToString());
        portalCooldownStartTime = GetDateTimeSetting(SavedDataKeys.PortalCooldownStartTime.ToString());
        availableStars = GetFromJson<List<int>>(SavedDataKeys.AvailableStars);
        availableDrawingStars = GetFromJson<List<int>>(SavedDataKeys.AvailableDrawingStars);

        // Параметры анималов
        foreach (var type in Enum.GetValues(typeof(AnimalTypes)))
        {
            // Each animal is keyed by its enum name and read as -1 when nothing was saved.
            animals.Add((AnimalTypes) type, (AnimalLifeTypes) PlayerPrefs.GetInt(type.ToString(), -1));
        }

        spawnedPortalLockedEgg = GetBool(SavedDataKeys.SpawnedPortalLockedEgg);
        collectedJumperPortalStar = GetBool(SavedDataKeys.CollectedJumperPortalStar);
        collectedBasketballPortalStar = GetBool(SavedDataKeys.CollectedBasketballPortalStar);
        trophieLevel = PlayerPrefs.GetInt(SavedDataKeys.trophieLevel.ToString());
        portalClosedTimes = PlayerPrefs.GetInt(SavedDataKeys.PortalClosedTimes.ToString());
    }

    private T GetFromJson<T>(SavedDataKeys _type) where T : class, new()
    {
        return GetFromJson<T>(_type.ToString());
    }

    private void SetAsJson<T>(SavedDataKeys _type, T _value) => SetAsJson(_type.ToString(), _value);
    public void SetAsJson<T>(string _key, T _value)
    {
        PlayerPrefs.SetString(_key, JsonConvert.SerializeObject(_value));
    }

    /// <summary>
    /// A missing, empty or whitespace-only string gives a fresh new T() instead of being
    /// deserialized.
    /// </summary>
    public T GetFromJson<T>(string _key) where T : class, new()
    {
        var json = PlayerPrefs.GetString(_key);
        if (!string.IsNullOrWhiteSpace(json))
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        return new T();
    }

    /// <summary>
    /// Returns 1 for false and 0 for true, so summing calls counts the flags that are still false.
    /// </summary>
    private int ToIntIsCollected(bool _val)
    {
        if (!_val)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Если дата записывалась в PlayerPrefs, возвращаем её.. Или - DateTime.MinValue..
    /// </summary>
    /// <param name="_key"></param>
    /// <returns></returns>
    public DateTime GetDateTimeSetting(string _key)
    {
        var result = PlayerPrefs.GetString(_key);
        if (!string.IsNullOrWhiteSpace(result))
        {
            // Parses the text written by DateTime.ToString in the setters, in the invariant culture; text saved
            // earlier in the device's own culture is read as before.
            return DateTime.TryParse(result, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime saved) ? saved : DateTime.Parse(result);
        }

        return DateTime.MinValue;
    }

    /// <summary>
    /// Values are stored as 1 or 0, and any positive int reads as true. defaultValue applies only
    /// when the key is absent.
    /// </summary>
    private bool GetBool(string _key, bool defaultValue = false) => PlayerPrefs.GetInt(_key, defaultValue? 1 : 0) > 0;
    private bool GetBool(SavedDataKeys _type) => GetBool(_type.ToString(), false);
    private void SetBool(string _key, bool _value)
    {
        PlayerPrefs.SetInt(_key, _value? 1 : 0);
    }
    private void SetBool(SavedDataKeys _type, bool _value) => SetBool(_type.ToString(), _value);

    /// <summary>
    /// Adds one to the stored level, or starts it at 0 when no level key exists yet. Instance is
    /// this same object, since only one is ever created.
    /// </summary>
    public void BumpMinigameLevel()
    {
        if (PlayerPrefs.HasKey(nameof(SavedDataKeys.MinigameLevel)))
        {
            MinigameLevel = Instance.MinigameLevel + 1;
            return;
        }

        MinigameLevel = 0;
    }

    private DateTime portalCooldownTime;
    private DateTime portalCooldownStartTime;

    public DateTime PortalCooldownStartTime
    {
        get => portalCooldownStartTime;
        set
        {
            portalCooldownStartTime = value;
            PlayerPrefs.SetString(SavedDataKeys.PortalCooldownStartTime.ToString(), value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public int TrophieLevel
    {
        get => trophieLevel;
        set
        {
            trophieLevel = value;
            PlayerPrefs.SetInt(SavedDataKeys.trophieLevel.ToString(), trophieLevel);
        }
    }

    public bool AnimalExists(AnimalTypes _animalType, out AnimalLifeTypes _lifeType)
    {
        // Returns false both for a type missing from the dictionary and for one still at the -1
        // no-record value.
        return animals.TryGetValue(_animalType, out _lifeType) && (int) _lifeType > -1;
    }

    /// <summary>
    /// Writes PlayerPrefs and the in-memory dictionary together, so AnimalExists and the next load
    /// agree.
    /// </summary>
    public void SetAnimalLifeType(AnimalTypes _animalType, AnimalLifeTypes _animalLifeType)
    {
        PlayerPrefs.SetInt(_animalType.ToString(), (int) _animalLifeType);
        animals[_animalType] = _animalLifeType;
    }

    /// <summary>
    /// Количсетво.. яиц всего / вылупившихся / не вылупившихся
    /// </summary>
    public int GetAnimalsCount(AnimalLifeTypes _lifeType)
    {
        return animals.Count(a => a.Value == _lifeType);
    }

    public AnimalLifeTypes GetAnimalLifeType(AnimalTypes _animalType)
    {
        // The constructor adds every AnimalTypes value, so the lookup always finds an entry.
        // Animals that were never saved return the -1 value.
        return animals[_animalType];
    }
}

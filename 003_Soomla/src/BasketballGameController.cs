/*
 * Runs the basketball minigame as a per-frame state machine. Start places the walls, loads coins,
 * picks skins, parks the animals and chooses between trophy progress and endless mode. Update then
 * waits in Init until every animal is Ready, and in Intro until the cannon is equipped. Each
 * InitLevel either ends the run (trophy reached, levels used up, no animals left) or sets up the
 * basket, reward and frame height and enters LevelTransition, which fades in and slides the basket
 * before Gameplay moves it. A run that runs out of animals can offer a rewarded video, results go
 * to the win or lose popup, and leaving fades to black before the main scene loads.
 */
using System.Collections.Generic;
using ContainerCore.Levels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Common;

public class BasketballGameController : MonoBehaviour
{
    public Transform leftWall, rightWall;

    public BasketballProgress progress;
    public Image imgFade;

    public GameObject coinHitFX;
    [SerializeField]
    private GameObject starHitFX;
    public GameObject StarHitFX { get { return starHitFX; } }
    public GameObject cannonShotFX;

    public PopupController popupWin, popupLose, popupWatchAd;

    public GameObject basketLarge, basketFrame, activeBasket;
    /// <summary>
    /// Passed to the rewarded-video call and compared with the pending reward key in the
    /// WatchAdToContinue state, so both uses must hold the same value.
    /// </summary>
    private string getFreeKey = "WatchAdToContinueBasketballGame";

    private Vector3 basketLargeBeginPos, basketFrameBeginPos, activeBasketBeginPos;
    private Vector3 basketFrameEndPos, activeBasketEndPos;
    private float slowSpeed = 2f;
    private float fastSpeed = 4;
    private float amplitude = 1.6f;
    private float levelTransitionTime = 0.8f;
    /// <summary>
    /// Alpha of the black overlay. It starts at 1 so the first level transition fades in from
    /// black, and FadeOut raises it back to 1 before the scene is left.
    /// </summary>
    private float fade = 1;

    public BasketballCannon cannon;
    public BasketballReward reward;
    public CoinsBar coinsBar;

    public GameObject prefabCoin;
    public Canvas canvas;

    public BasketballGameState state;

    public int currentLevel;
    public int endlessLevelCount;
    public List<BasketballAnimal> animals;
    public List<Transform> waitingSpots;

    public static BasketballGameController instance;

    public LevelData[] levelData;
    [SerializeField]
    private PortalData portalData;
    public List<BasketballAnimal> gamePlayAnimals;

    public List<AnimalTypes> skinNames;
    public List<AnimalTypes> availableSkins;

    private float speed, levelTransitionTimer;
    private Vector3 vel;
    /// <summary>
    /// posXTimer drives the basket's horizontal slide and posYTimer the frame's vertical slide
    /// during LevelTransition; lerpTimer feeds the back-and-forth swing in Gameplay.
    /// </summary>
    private float posXTimer, posYTimer, lerpTimer;
    /// <summary>
    /// Coin total at entry or at the last Restart; the popup's coinsCollected is measured from it.
    /// </summary>
    private int initialCoinValue;

    /// <summary>
    /// Set once the player leaves. It blocks Restart, and makes Update fade out and load the main
    /// scene once the state is Win, Lose or Exit.
    /// </summary>
    private bool goBack;

    /// <summary>
    /// Level numbers that award a trophy, indexed by the stored trophy level; BasketballProgress
    /// reads it and, in star mode, overwrites one entry.
    /// </summary>
    public int[] trophieLevels;

    private bool showingAd;
    public bool endlessMode;

    private void Awake()
    {
        imgFade.color = Color.black;

        BannerLogic.ShowBanner(Common.AdsPosition.Top, false);
    }
    private void Start()
    {
        endlessMode = false;

        showingAd = false;

        var camera_width = Camera.main.orthographicSize * Camera.main.aspect;
        // Walls sit 2 units beyond the visible half-width, e.g. orthographic size 5 at aspect 0.5
        // gives a half-width of 2.5 and walls at -4.5 and 4.5.
        leftWall.position = new Vector3(-2 - camera_width, leftWall.position.y, leftWall.position.z);
        rightWall.position = new Vector3(camera_width + 2, rightWall.position.y, rightWall.position.z);
        ChangeSoundtrack();

        availableSkins = new List<AnimalTypes>();
        skinNames = new List<AnimalTypes>();
        instance = this;
        state = BasketballGameState.Init;
        // initial coin value where player entered the basket ball game
        initialCoinValue = coinsBar.value = PlayerPrefs.GetInt("Coins", 0);
        coinsBar.text.text = coinsBar.value.ToString();
        basketLargeBeginPos = basketLarge.transform.localPosition;
        basketFrameBeginPos = basketFrame.transform.localPosition;
        GetAvailiableSkins();
        InitGameAnimals();
        // Must run before the check below, because InitTrophy is what sets progress.isActive.
        progress.InitTrophy();
        // With no trophy left to earn and no star to spawn, the run becomes endless: levels are
        // drawn at random and only the number cleared is scored.
        if (!progress.isActive && !PlayerDataManager.Instance.SpawnStarInBasketball)
        {
            endlessMode = true;
        }
        if (PlayerDataManager.Instance.SpawnStarInBasketball)
        {
            // The star goes on the basket of the level just before the star level, e.g. level 5
            // puts it in levelData[4]; reaching currentLevel 5 then ends the run in TryGiveTrophy.
            levelData[portalData.SpawnStarInBasketballLevel - 1].rewardType = RewardType.Star;
        }
    }

    public void ChangeSoundtrack()
    {
        MusicController.instance.PlayBasketballSoundtrack();
    }

    /// <summary>
    /// Returns false when ads are removed, so the caller goes straight to GameLost.
    /// </summary>
    public bool ShowWatchAdPopUp()
    {
        bool retVal = false;
        if (!IsAdsRemoved())
        {
            popupWatchAd.gameObject.SetActive(true);
            retVal = true;
        }
        return retVal;
    }

    public void ShowAd()
    {
        // In the test channel the continue is granted at once, without a video.
        if (Common.CHANNEL_TEST)
        {
            PartialRestart();
            return;
        }
        if (IsGetFreeRewardVideoReady())
        {
            WJUtils.PlayGetFreeRewardVideo(getFreeKey, true);
            // Update then polls the pending reward key in this state to decide between continuing
            // and losing.
            state = BasketballGameState.WatchAdToContinue;
        }
        else
        {
            GlobalMessage.Show();
        }
    }

    public void UserCancelWatchAdPopUp()
    {
        HideWatchAdPopUp();
        GameLost();
    }
    public void HideWatchAdPopUp()
    {
        popupWatchAd.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps currentLevel, endlessLevelCount and the coin baseline, so play resumes at the level
    /// where the last animal was lost.
    /// </summary>
    public void PartialRestart()
    {
        HideWatchAdPopUp();
        InitGameAnimals();
        BeginIntro();
    }

    /// <summary>
    /// Ignored once the player is leaving. Otherwise it closes every popup, rewinds both level
    /// counters and the progress bar, and moves the coin baseline to the current total so the next
    /// popup counts coins from here.
    /// </summary>
    public void Restart()
    {
        if (goBack)
            return;
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        if (popupWin != null)
        {
            popupWin.gameObject.SetActive(false);
        }
        if (popupLose != null)
        {
            popupLose.gameObject.SetActive(false);
        }
        if (popupWatchAd != null)
        {
            popupWatchAd.gameObject.SetActive(false);
        }

        currentLevel = 0;
        endlessLevelCount = 0;
        initialCoinValue = coinsBar.value;
        progress.Restart();
        InitGameAnimals();
        BeginIntro();
    }

    /// <summary>
    /// Rebuilds the active list from all animals and parks each one off screen with a spawn index
    /// counting down from 3, e.g. three animals get 3, 2 and 1.
    /// </summary>
    private void InitGameAnimals()
    {
        int positionToSpawn = 3;
        gamePlayAnimals = new List<BasketballAnimal>();
        foreach (var animal in animals)
        {
            gamePlayAnimals.Add(animal);
            animal.InitOffSreenPosition(positionToSpawn);
            positionToSpawn -= 1;
        }
    }

    #region RANDOM_SKIN_FOR_ANIMALS
    /// <summary>
    /// Applies skinNames in order to the active animals; it does nothing unless there are at least
    /// as many names as animals.
    /// </summary>
    private void SetRandomSkins()
    {
        int i = 0;
        if (skinNames.Count < gamePlayAnimals.Count)
            return;
        foreach (var animal in gamePlayAnimals)
        {
            animal.skeleton.skeleton.SetSkin(skinNames[i].ToString());
            animal.skeleton.skeleton.SetToSetupPose();
            i++;
        }
    }


    /// <summary>
    /// Collects every animal type whose life stage is Adult, except Hamster, by casting each enum
    /// index, so it relies on the enum values running from 0 to count-1.
    /// </summary>
    private void GetAvailiableSkins()
    {
        int length = System.Enum.GetNames(typeof(AnimalTypes)).Length;
        for (int i = 0; i < length; i++)
        {
            if (PlayerDataManager.Instance.GetAnimalLifeType((AnimalTypes)i) == AnimalLifeTypes.Adult && i != (int)AnimalTypes.Hamster)
            {
                availableSkins.Add((AnimalTypes)i);
            }
        }
        PickRandomSkins();
    }

    /// <summary>
    /// Recursively fills skinNames to three entries. With fewer than three adult types it pads with
    /// StrawberryFluff (repeats allowed); otherwise it draws at random and skips names already
    /// taken, so the three are distinct.
    /// </summary>
    void PickRandomSkins()
    {
        if (skinNames.Count == 3)
            return;
        if (availableSkins.Count < 3)
        {
            skinNames.Add(AnimalTypes.StrawberryFluff);
            PickRandomSkins();
            return;
        }
        int id = Random.Range(0, availableSkins.Count);
        var skin = availableSkins[id];

        if (!skinNames.Contains(skin))
        {
            skinNames.Add(skin);
        }



        PickRandomSkins();
    }

    #endregion
    public void ExitGame()
    {
        state = BasketballGameState.Exit;
        LoadHome();
    }

    /// <summary>
    /// Only starts the exit: Update does the fade and the scene load once the state is Win, Lose or
    /// Exit, which ExitGame sets before calling here.
    /// </summary>
    public void LoadHome()
    {
        goBack = true;
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        if (PlayerPrefs.GetInt("Music", 1) == 1)
            MusicController.instance.ActivateMainTrack();

    }

    /// <summary>
    /// Sends each active animal to the waiting spot with its own index and turns off collisions
    /// between it and every animal.
    /// </summary>
    private void BeginIntro()
    {
        int spotIndex = 0;
        foreach (var animal in gamePlayAnimals)
        {
            animal.SetTarget(waitingSpots[spotIndex]);
            animal.GoToTarget();
            spotIndex++;
            for (int i = 0; i < animals.Count; i++)
            {
                Physics.IgnoreCollision(animal.myCollider, animals[i].myCollider);
            }
        }
        state = BasketballGameState.Intro;
        // InitLevel runs at once and, unless it ends the run, replaces Intro with LevelTransition.
        InitLevel();
    }

    /// <summary>
    /// Ends the run when the last level is passed or no animal is left; does nothing once the run
    /// is already over or exiting.
    /// </summary>
    public void CheckGameState()
    {
        if (state == BasketballGameState.Win || state == BasketballGameState.Lose || state == BasketballGameState.Exit)
            return;
        if (currentLevel >= levelData.Length)
        {
            GameComplete();
            return;
        }
        if(gamePlayAnimals.Count == 0){
            GameLose();
            return;
        }
    }

    /// <summary>
    /// Returns true when the level just reached completes a trophy target, which makes InitLevel
    /// end the run as a win.
    /// </summary>
    private bool TryGiveTrophy()
    {
        if (endlessMode)
            return false;

        // In star mode the run ends on reaching the star level, and no trophy keys are written.
        if (PlayerDataManager.Instance.SpawnStarInBasketball)
            return (currentLevel == portalData.SpawnStarInBasketballLevel);


        // A matching trophy is marked owned, the progress screen is flagged to scroll to it, and
        // the stored trophy level rises by one but never past the number of trophy levels.
        foreach (int i in trophieLevels)
        {
            bool trophyOwned = (PlayerPrefs.GetInt("trophie" + i + "owned", 0) == 1);

            if (currentLevel == i && !trophyOwned)
            {
                PlayerPrefs.SetInt("trophie" + i + "owned", 1);
                PlayerPrefs.SetInt("scrollToTrophy", 1);
                int trophy = PlayerDataManager.Instance.TrophieLevel;
                if (trophy < trophieLevels.Length)
                {
                    trophy++;
                    PlayerDataManager.Instance.TrophieLevel = trophy;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The trophy check comes first, so a trophy level reached just as the last animal is lost
    /// still ends as a win.
    /// </summary>
    public void InitLevel()
    {
        if (state == BasketballGameState.Win || state == BasketballGameState.Lose || state == BasketballGameState.Exit)
            return;
        if (TryGiveTrophy())
        {
            GameComplete();
            return;
        }
        if (currentLevel >= levelData.Length)
        {
            GameComplete();
            return;
        }
        if (gamePlayAnimals.Count == 0)
        {
            GameLose();
            return;
        }
        SetBasketSize();
        SetReward();
        SetBasketPosition();
        // Resetting both timers restarts the slide sequence in Update: first the basket moves on
        // x, then the frame moves on y.
        levelTransitionTimer = 0;
        posYTimer = 0;
        state = BasketballGameState.LevelTransition;
    }

    /// <summary>
    /// Always uses the large basket. Its current position becomes the start of the slide, except on
    /// the first call, where activeBasket is still null and no slide happens.
    /// </summary>
    private void SetBasketSize()
    {
        bool reset = false;
        if (activeBasket != null)
        {
            activeBasketBeginPos = activeBasket.transform.localPosition;
        }
        else
        {
            reset = true;
        }
            basketLarge.SetActive(true);
            activeBasket = basketLarge;
            reward = basketLarge.transform.GetChild(0).GetComponent<BasketballReward>();

        // Random offset between 2 and 4 units; the slide ends at x = -shiftX, e.g. 3 puts the
        // basket 3 units left of centre.
        float shiftX = Random.Range(2f, 4f);
        
            // Horizontally moving levels get no offset, so their swing starts from x = 0.
            if (levelData[currentLevel].basketMovement != BasketMovement.None
                && levelData[currentLevel].basketMovement != BasketMovement.VerticalSlow
                && levelData[currentLevel].basketMovement != BasketMovement.VerticalFast)
                shiftX = 0;

        if (reset)
        {
            activeBasketBeginPos = activeBasket.transform.localPosition;
            shiftX = 0;

        }
        else
        {
            activeBasket.transform.localPosition = activeBasketBeginPos;
        }

        activeBasketEndPos = new Vector3(-shiftX, activeBasketBeginPos.y, activeBasketBeginPos.z);
        // With no distance to cover, the timer starts full and Update goes straight to the
        // vertical slide.
        if (activeBasketBeginPos == activeBasketEndPos)
        {
            posXTimer = levelTransitionTime;
        }
        else
        {
            posXTimer = 0;
        }
    }

    /// <summary>
    /// Called at the end of LevelTransition. Horizontal and vertical variants share the same two
    /// speeds, and resetting lerpTimer starts the swing from the end position.
    /// </summary>
    private void SetBasketAnimation()
    {
        switch (levelData[currentLevel].basketMovement)
        {
            case BasketMovement.None:
                speed = 0;
                break;
            case BasketMovement.VerticalSlow:
                speed = slowSpeed;
                break;
            case BasketMovement.VerticalFast:
                speed = fastSpeed;
                break;
            case BasketMovement.HorizontalSlow:
                speed = slowSpeed;
                break;
            case BasketMovement.HorizontalFast:
                speed = fastSpeed;
                break;
            default:
                break;
        }
        lerpTimer = 0;
    }

    public void SetReward()
    {
        reward.InitReward(levelData[currentLevel]);
        reward.Show();
    }

    /// <summary>
    /// Top, Middle and Bottom put the frame at y 1, 0 and -1, and it slides there from wherever it
    /// is now; any other value keeps the previous end position.
    /// </summary>
    public void SetBasketPosition()
    {
        basketFrameBeginPos = basketFrame.transform.localPosition;
        switch (levelData[currentLevel].basketPosition)
        {
            case BasketPosition.Top:
                basketFrameEndPos = new Vector3(0, 1, 0);
                break;
            case BasketPosition.Middle:
                basketFrameEndPos = new Vector3(0, 0, 0);
                break;
            case BasketPosition.Bottom:
                basketFrameEndPos = new Vector3(0, -1, 0);
                break;
            default:
                break;
        }
    }

    private void BeginGameplay()
    {
        state = BasketballGameState.Gameplay;
    }

    private void GameComplete()
    {
        popupWin.InitPopupData(CreateRewardData());
        popupWin.gameObject.SetActive(true);
        SoundController.instance.PlaySound(Sounds.BasketBallWin);
        state = BasketballGameState.Win;
    }

    /// <summary>
    /// In endless mode, a count above the stored high score ends the run as a win, with no continue
    /// offer.
    /// </summary>
    private void GameLose()
    {
        if (endlessMode)
        {
            int highScore = PlayerPrefs.GetInt("BasketballHighscore", 0);

            if (endlessLevelCount > highScore)
            {
                GameComplete();
                return;
            }
        }

        if (!ShowWatchAdPopUp())
        {
            GameLost();
        }
    }

    public void GameLost()
    {
        popupLose.InitPopupData(CreateRewardData());
        popupLose.gameObject.SetActive(true);
        SoundController.instance.PlaySound(Sounds.JumperFallDown);
        state = BasketballGameState.Lose;
    }

    /// <summary>
    /// Saves a new high score as a side effect. The score is the level index, or in endless mode
    /// the number of levels cleared.
    /// </summary>
    private RewardData CreateRewardData()
    {
        RewardData rewardData = new RewardData();

        int highScore = PlayerPrefs.GetInt("BasketballHighscore", 0);
        int newHighScore = currentLevel;
        if (endlessMode)
        {
            newHighScore = endlessLevelCount;
        }
        if (newHighScore > highScore)
        {
            PlayerPrefs.SetInt("BasketballHighscore", newHighScore);
            highScore = newHighScore;
        }
        rewardData.score = newHighScore;
        rewardData.highscore = highScore;
        // Coins gained since entry or since Restart, e.g. 120 now against 100 at entry gives 20.
        rewardData.coinsCollected = (coinsBar.value - initialCoinValue);
        // One of the three chosen skins, at random, for the popup.
        rewardData.skinName = skinNames[Random.Range(0, skinNames.Count)];
        return rewardData;
    }

    public void DebugClearData()
    {
        PlayerPrefs.SetInt("BasketballHighscore", 0);
        PlayerDataManager.Instance.TrophieLevel = 0;
        PlayerPrefs.SetInt("AllTrophiesCollected", 0);
        foreach (int i in trophieLevels)
        {
            PlayerPrefs.SetInt("trophie" + i + "owned", 0);
        }
    }

    /// <summary>
    /// Drops animals flagged RemoveFromScreen and moves the rest up so each list index matches its
    /// waiting spot; waitingSpots needs at least as many entries as animals left.
    /// </summary>
    public void MountNextAnimal()
    {
        gamePlayAnimals.RemoveAll(a => a.state == BasketballAnimalState.RemoveFromScreen);
        int i = 0;
        for (; i < gamePlayAnimals.Count; i++)
        {
            gamePlayAnimals[i].SetTarget(waitingSpots[i]);
            gamePlayAnimals[i].GoToTarget();
        }
    }

    /// <summary>
    /// Raises overlay alpha by 1.5 per second and returns true at full black; from 0 this takes
    /// about 0.67 s.
    /// </summary>
    private bool FadeOut()
    {
        if (GlobalMessage.IsActive())
        {
            GlobalMessage.Hide();
        }
        fade += Time.deltaTime * 1.5f;
        imgFade.color = new Color(0, 0, 0, fade);
        if (fade >= 1)
            return true;
        return false;
    }

    /// <summary>
    /// In endless mode the next level is any entry of levelData, repeats included, and only
    /// endlessLevelCount tracks progress; otherwise levels run in order until InitLevel or
    /// CheckGameState reaches the end.
    /// </summary>
    public void IncreaseLevel()
    {
        if (endlessMode)
        {
            currentLevel = UnityEngine.Random.Range(0, levelData.Length);
            endlessLevelCount++;
            return;
        }
        currentLevel++;
    }


    void Update()
    {
        // Once the run is over and the player chose to leave, this branch takes the frame: it
        // fades out, and only at full black shows the interstitial and loads the Game scene.
        if (state == BasketballGameState.Win || state == BasketballGameState.Lose || state == BasketballGameState.Exit)
        {
            if (goBack)
            {
                if (FadeOut())
                {
                    Common.ShowChartBoostOutGame();
                    SceneManager.LoadScene((int)Scenes.Game);
                    return;
                }
                return;
            }
        }
        // Back button: ignored while already exiting; otherwise it sets up the exit that the
        // branch above finishes on later frames.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu))
        {
            if (state == BasketballGameState.Exit)
            {
                return;

            }
            goBack = true;
            state = BasketballGameState.Exit;
            if (PlayerPrefs.GetInt("Music", 1) == 1)
                MusicController.instance.ActivateMainTrack();
        }

        switch (state)
        {
            case BasketballGameState.Init:
                // Waits until every animal is Ready before skins are applied and the intro begins.
                bool allReady = true;
                foreach (var animal in gamePlayAnimals)
                {
                    if (animal.state != BasketballAnimalState.Ready)
                        allReady = false;
                }
                if (!allReady)
                    return;
                SetRandomSkins();
                BeginIntro();
                break;
            case BasketballGameState.Intro:
                if (cannon.state != ToyState.Equipped)
                    return;
                BeginGameplay();
                break;
            case BasketballGameState.LevelTransition:
                // Fades in at 1.5 per second while the basket slides on x over levelTransitionTime
                // (0.8 s), then the frame slides on y for another 0.8 s before gameplay starts.
                if (fade > 0)
                    fade -= Time.deltaTime * 1.5f;
                imgFade.color = new Color(0, 0, 0, fade);

                posXTimer += Time.deltaTime;
                // Lerp starts from the current position each frame, so the basket eases toward the
                // end and lands exactly on it once posXTimer / levelTransitionTime reaches 1.
                activeBasket.transform.localPosition = (Vector3.Lerp(activeBasket.transform.localPosition, activeBasketEndPos, posXTimer / levelTransitionTime));
                if (posXTimer >= levelTransitionTime)
                {
                    posYTimer += Time.deltaTime;
                    basketFrame.transform.localPosition = (Vector3.Lerp(basketFrameBeginPos, basketFrameEndPos, posYTimer / levelTransitionTime));
                }
                if (posYTimer >= levelTransitionTime)
                {
                    SetBasketAnimation();
                    BeginGameplay();
                }
                break;
            case BasketballGameState.Gameplay:
                if (currentLevel >= levelData.Length)
                    return;

                if (levelData[currentLevel].basketMovement == BasketMovement.None)
                    return;

                Vector3 pos = new Vector3(0, 0, 0);
                // lerpTimer grows by speed/2 per second and PingPong folds it into 0..1..0; at the
                // slow speed of 2 that is one second each way, at the fast speed of 4 half a
                // second.
                lerpTimer += Time.deltaTime * speed / 2;
                float t = Mathf.PingPong(lerpTimer, 1);
                float shift;
                if (levelData[currentLevel].basketMovement == BasketMovement.VerticalSlow || levelData[currentLevel].basketMovement == BasketMovement.VerticalFast)
                {
                    shift = Mathf.Sin(Time.time * speed) * amplitude;
                    // Vertical swing between the frame's end height and 1.6 units below it, e.g.
                    // Top goes from 1 down to -0.6 and back.
                    shift = Mathf.Lerp(basketFrameEndPos.y, basketFrameEndPos.y - amplitude, t);
                    pos = new Vector3(0, shift, 0);
                    basketFrame.transform.localPosition = pos;
                }

                if (levelData[currentLevel].basketMovement == BasketMovement.HorizontalSlow || levelData[currentLevel].basketMovement == BasketMovement.HorizontalFast)
                {
                    shift = Mathf.Sin(Time.time * (speed / 1.5f)) * (amplitude * 1.5f);
                    // Horizontal swing between the basket's end x and 2.4 units left of it;
                    // because horizontal levels get no offset, that is 0 to -2.4.
                    shift = Mathf.Lerp(activeBasketEndPos.x, activeBasketEndPos.x - (amplitude * 1.5f), t);
                    pos = new Vector3(shift, activeBasket.transform.localPosition.y, 0);
                    activeBasket.transform.localPosition = pos;
                }
                break;


            case BasketballGameState.WatchAdToContinue:
                // Polls the shared key each frame. The matching key means the video paid out, the
                // failure marker means it did not, and clearing the key stops either case from
                // firing twice.
                if (CalneNor.CalneNor.instance.currentGetFreeKey == getFreeKey)
                {
                    PartialRestart();
                    CalneNor.CalneNor.instance.currentGetFreeKey = "";
                    WJUtils.SetGetFreeUnlocked(getFreeKey, false);
                }
                else if (CalneNor.CalneNor.instance.currentGetFreeKey == CalneNor.CalneNor.instance.getFreeFailed)
                {
                    CalneNor.CalneNor.instance.currentGetFreeKey = "";
                    HideWatchAdPopUp();
                    GameLost();
                }
               
                break;
            case BasketballGameState.Win:
                break;
            case BasketballGameState.Lose:
                break;
            case BasketballGameState.Exit:
                break;
            default:
                break;
        }
    }

    public void UserAgreeToWatchAd()
    {
        PartialRestart();
    }
}

/// <summary>
/// Phases read by Update; Win, Lose and Exit end the run, and InitLevel and CheckGameState do
/// nothing in them.
/// </summary>
public enum BasketballGameState
{
    Init,
    Intro,
    LevelTransition,
    Gameplay,
    WatchAdToContinue,
    Win,
    Lose,
    Exit
}

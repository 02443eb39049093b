/*
 * Shows trophy progress as a bar on which an animal icon steps toward a trophy or star image.
 * InitTrophy reads the stored trophy level and hides the bar when every trophy is taken; otherwise
 * it places the trophy at the bar's far end and lays out one marker per level. MoveToNewPos then
 * slides the animal one step over a second in Update. The class reads the controller's
 * trophieLevels and, in star mode, writes to it, so the controller's instance must already be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasketballProgress : MonoBehaviour
{
    public Transform stepPlaceholder;
    public GameObject step;
    public Sprite[] trophies;
    public Image animalImage, trophyImage;

    public ProgresState state;
    public bool isActive;

    private Vector3 animalInitialPos, trophyInitialPos;
    private Vector3 animalStartPos, animalEndPos, trophyEndPos;
    private float moveTimer, moveTime = 1;
    /// <summary>
    /// Bar length in UI units; one step is this divided by the current trophy target, e.g. 977 / 10
    /// = 97.7.
    /// </summary>
    public const float progressBarWidth = 977f;
    public float moveDist = 0;
    private const float defaultTrophyHeight = 83;

    [SerializeField]
    private Sprite star;
    [SerializeField]
    private PortalData portalData;

    private Image[] steps;
    private int trophyLevel = 0;
    public void Start()
    {
        animalInitialPos = animalImage.rectTransform.localPosition;
        trophyInitialPos = trophyImage.rectTransform.localPosition;
    }

    private void InitPositions()
    {
        animalStartPos = animalImage.rectTransform.localPosition;
        animalEndPos = animalStartPos;
        // Each call moves the end point one step on from where the icon sits now.
        animalEndPos.x += progressBarWidth / BasketballGameController.instance.trophieLevels[trophyLevel];
    }

    public void Restart()
    {
        animalImage.rectTransform.localPosition = animalInitialPos;
        trophyImage.rectTransform.localPosition = trophyInitialPos;
        InitTrophy();
    }

    public void InitTrophy()
    {
        trophyLevel = PlayerDataManager.Instance.TrophieLevel;
        if (PlayerDataManager.Instance.SpawnStarInBasketball)
        {
            // The index is clamped so the star always has a slot, and that slot's target becomes
            // the star level.
            trophyLevel = Mathf.Min(trophyLevel, BasketballGameController.instance.trophieLevels.Length - 1);
            BasketballGameController.instance.trophieLevels[trophyLevel] = portalData.SpawnStarInBasketballLevel;
        }

        // With no sprite for this level, every trophy is taken: the bar hides itself, and isActive
        // false makes the controller switch to endless mode.
        if (trophyLevel >= trophies.Length)
        {
            trophyImage.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            isActive = false;
            return;
        }
        isActive = true;
        if(PlayerDataManager.Instance.SpawnStarInBasketball)
        {
            SetStarTrophy();

        }
        else
        {
            SetTrophy();

        }
    }

    /// <summary>
    /// Places the trophy only if some trophy level is still unowned; the loop breaks after the
    /// first, so the image moves right once.
    /// </summary>
    private void SetTrophy()
    {
        foreach (int i in BasketballGameController.instance.trophieLevels)
        {
            bool trophyOwned = (PlayerPrefs.GetInt("trophie" + i + "owned", 0) == 1);
            if (trophyOwned)
                continue;
            trophyEndPos = trophyImage.rectTransform.localPosition;
            trophyEndPos.x += progressBarWidth;
            trophyImage.rectTransform.localPosition = trophyEndPos;
            SetTrophyImage(trophies[trophyLevel]);
            InitSteps();
            break;
        }
    }
    private void SetStarTrophy()
    {


        trophyEndPos = trophyImage.rectTransform.localPosition;
        trophyEndPos.x += progressBarWidth;
        trophyImage.rectTransform.localPosition = trophyEndPos;
        SetTrophyImage(star, true);
        InitSteps();
    }

    /// <summary>
    /// Removes earlier markers, then places target-1 markers at multiples of the step, e.g. a
    /// target of 10 gives nine markers from 97.7 to 879.3; the two ends of the bar need none.
    /// </summary>
    private void InitSteps()
    {
        foreach (Transform child in stepPlaceholder)
        {
            GameObject.Destroy(child.gameObject);
        }
        int steps = BasketballGameController.instance.trophieLevels[trophyLevel];
        var stepSize = progressBarWidth / steps;
        for (int i = 0; i < steps - 1; i++)
        {
            GameObject newStep = GameObject.Instantiate(step, stepPlaceholder);
            Vector3 newStepPos = newStep.GetComponent<Image>().rectTransform.localPosition;
            newStepPos.x += stepSize * (i + 1);
            newStep.GetComponent<Image>().rectTransform.localPosition = newStepPos;
        }
    }

    private void SetTrophyImage(Sprite _image,bool useScale=false)
    {
       // Scale is one minus 83 / height, e.g. a 166-pixel sprite gives 0.5; only the star uses it.
       float ratio = defaultTrophyHeight / _image.rect.height;
        if(useScale)
        trophyImage.rectTransform.localScale = Vector3.one - new Vector3(ratio,ratio,ratio);

        trophyImage.sprite = _image;
    }

    public void MoveToNewPos()
    {
        if (!isActive)
            return;
        InitPositions();
        moveTimer = 0;
        state = ProgresState.Moving;
    }

    private void MoveComplete()
    {
        moveTimer = 0;
        state = ProgresState.InPlace;
    }
    private void Update()
    {
        switch (state)
        {
            case ProgresState.Moving:
                moveTimer += Time.deltaTime;
                // moveTime is 1, so the timer doubles as the lerp fraction; Lerp clamps it, and
                // MoveComplete stops the move once it reaches 1.
                animalImage.rectTransform.localPosition = Vector3.Lerp(animalStartPos, animalEndPos, moveTimer);
                if(moveTimer >= moveTime)
                {
                    MoveComplete();
                }
                break;
            case ProgresState.InPlace:
                break;
            default:
                break;
        }
    }

}

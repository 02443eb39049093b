/*
 * Milk bottle that appears on demand, drags from its UI slot and feeds a hungry baby animal. Show
 * reveals it, and the first time ever also plays an attention animation, a star effect and a
 * sound, recording this in PlayerPrefs; ShowWithDelay holds that first appearance back by delay
 * seconds through Update. While dragged it follows the finger and scrolls the camera near the
 * edges. It feeds a hungry baby found under it, directly or through that baby's mind bubble,
 * either on release or after half a second of hovering.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemMilkBottle : ItemBehaviour {

    public string TagFilter = "";
    AnimalBabyBehaviour animalBaby;
    public AnimationClip attentionAnim;
    public Animator animator;

    /// <summary>
    /// Accumulates only while showState is Delay.
    /// </summary>
    public float delayTimer = 0.0f;
    public float delay = 4.0f;

    private ShowState showState;

    public Image image;

    Vector3 touchOffset;

    /// <summary>
    /// Time spent over a baby during the current drag; reaching 0.5 seconds feeds without a
    /// release.
    /// </summary>
    private float holdTimer;

    public override void Awake() {
        base.Awake();
        animator.enabled = false;
    }

    void Start()
    {
        image.enabled = false;
        animator.enabled = false;
        showState = ShowState.Hide;
    }

    public override void OnTouch(TouchInfo _touch) {
        // Touches are ignored while the image is hidden, so the bottle can't be dragged before
        // Show.
        if(image.enabled) {
            animator.StopPlayback();
            animator.enabled = false;
            touchOffset = transform.position - _touch.screenPos;
            SoundController.instance.PlaySound(Sounds.Pop, 1f);
            base.OnTouch(_touch);
        }
    }

    public void PlayAttentionAnim()
    {
        animator.enabled = true;
        animator.Play(attentionAnim.name);
    }

    public void PlayAttentionEffect()
    {
        // Spawns the star burst at the bottle's on-screen spot, pushed 5 units along forward and
        // parented to the game camera so it follows camera moves.
        Instantiate(World.instance.prefabStarExplode, World.instance.gameCamera.ScreenToWorldPoint(this.transform.position) + Vector3.forward*5, Quaternion.identity, World.instance.gameCamera.transform);
    }

    public void Hide()
    {
        showState = ShowState.Hide;
        image.enabled = false;
    }

    public void Show()
    {
        showState = ShowState.Show;
        image.enabled = true;
        gameObject.SetActive(true);

        ShowTutorial();
    }

    void ShowTutorial()
    {
        // The PlayerPrefs flag makes this attention cue play only once until saved preferences are
        // cleared.
        if(PlayerPrefs.GetInt("Tutorial_show_milk_bottle") != 1)
        {
            PlayAttentionAnim();
            PlayAttentionEffect();
            SoundController.instance.PlaySound(Sounds.BoxOpen, 1f);
            PlayerPrefs.SetInt("Tutorial_show_milk_bottle", 1);
        }
    }
    
    public void ShowWithDelay()
    {
        // The appearance is delayed only before the cue has ever played; after that the bottle
        // shows at once.
        if (PlayerPrefs.GetInt("Tutorial_show_milk_bottle") == 0)
        {
            showState = ShowState.Delay;
        }
        else
        {
            Show();
        }
    }
    
    public void Update() {
        switch(showState)
        {
            case ShowState.Delay:
                delayTimer += Time.deltaTime;
                // Show switches showState to Show, so the delay counts down only once.
                if (delayTimer >= delay)
                    Show();
        break;
        }
        switch (state)
        {
            case ItemState.Dragging:

                transform.position = touch.screenPos + touchOffset;

                if (touch.touch.position.x > Screen.width - 128)
                {
                    float dist = (touch.touch.position.x - (Screen.width - 128)) / 128;

                    World.instance.camMovement.MovePosition(Time.deltaTime * 16 * dist); //MUY HACKEADO, pero otros métodos requerían más tiempo que el que tengo
                }
                else if (touch.touch.position.x < 128)
                {
                    float dist = (128f - touch.touch.position.x) / 128;

                    World.instance.camMovement.MovePosition(-Time.deltaTime * 16 * dist);
                }

                Collider2D[] colls = Physics2D.OverlapBoxAll(World.instance.gameCamera.ScreenToWorldPoint(this.transform.position), Vector2.one * 1, 0);

                // Cleared every frame, so a baby found earlier doesn't stay targeted after the
                // bottle leaves it.
                animalBaby = null;

                for(int i = 0; i < colls.Length; i++) {
                    Collider2D c = colls[i];
                    if(c != null) {

                        if(c.gameObject.CompareTag(TagFilter)) {

                            animalBaby = c.GetComponent<AnimalBabyBehaviour>();
                            if(animalBaby == null)
                                animalBaby = c.GetComponentInParent<AnimalBabyBehaviour>();
                            break;
                        }else if (c.gameObject.CompareTag("MindBubble")) {

                            // A mind bubble stands for its baby, so dropping the bottle on the
                            // bubble feeds that baby.
                            animalBaby = c.GetComponent<MindBubble>().animalBaby;
                            break;
                        }
                    }
                }

                // Leaving every baby restarts the hold count.
                if(animalBaby == null)
                    holdTimer = 0;
                
                // At 60 frames per second, the hold trigger fires after about 30 frames over a
                // baby.
                if(touch.touch.phase == TouchPhase.Ended || holdTimer >= 0.5f) {

                    // Only a Hungry baby eats; a release over a baby in any other status just
                    // sends the bottle back.
                    if(animalBaby != null && animalBaby.status == AnimalBabyStatus.Hungry) {

                        animalBaby.ChangeStatus(AnimalBabyStatus.Eat);
                        Vector2 adsSize = Common.GetAdsRealSize();
                        CanvasScaler scaler = gameObject.GetComponentInParent<CanvasScaler>();
                        float realSize = (adsSize.y / Screen.height) * scaler.referenceResolution.y;
                        this.transform.localPosition = initialPos - new Vector3(0, (Common.IsAdsRemoved() || !Common.IsAdsReallyVisible()) ? 0 : realSize, 0);
                    }

                    // After a feed the bottle has already snapped home, so the return lerp starts
                    // at its target.
                    state = ItemState.Returning;
                    timer = 0;
                    touch = null;


                } else {
                    if(animalBaby != null) {
                        holdTimer += Time.deltaTime;
                    }
                }

            break;

            case ItemState.Returning:
                timer += Time.deltaTime;

                Vector2 adsSize2 = Common.GetAdsRealSize();
                CanvasScaler scaler2 = gameObject.GetComponentInParent<CanvasScaler>();
                float realSize2 = (adsSize2.y / Screen.height) * scaler2.referenceResolution.y;
                this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, initialPos - new Vector3(0, (Common.IsAdsRemoved() || !Common.IsAdsReallyVisible()) ? 0 : realSize2, 0), timer);

                // The test is strictly greater than 1, so the state ends on the first frame past
                // one second.
                if(timer > 1) {
                    timer = 0;
                    state = ItemState.None;

                }
            break;

        }
    }
}

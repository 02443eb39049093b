/*
 * A popup that drives its own showing and hiding through a state value read in Update. Show
 * activates the object and grows its scale toward 1 with SmoothDamp until the state becomes
 * Active. Hide only sets a state, which the next Update turns into Inactive while deactivating the
 * object. Start applies defaultState.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
    public PopupState state;
    public PopupState defaultState = PopupState.BeginHide;

    [HideInInspector]
    public float scale;
    [HideInInspector]
    public float smoothTime = 0.1F;
    [HideInInspector]
    public float velocity = 0.0F;

    private void Awake()
    {
    }

    public virtual void Start()
    {
        state = defaultState;
        if (state == PopupState.BeginHide)
        {
            Hide();
        }
        else if (state == PopupState.BeginShow)
        {
            Show();
        }
    }

    public virtual void Init()
    {
    }

    public virtual void Hide()
    {
        state = PopupState.BeginHide;
    }

    public virtual void Show()
    {
        state = PopupState.BeginShow;

        scale = 0;
        // Starting from 0 makes the popup grow from near zero size rather than from its previous
        // scale.
        scale = Mathf.SmoothDamp(scale, 1f, ref velocity, smoothTime);

        transform.localScale = Vector3.one * scale;
        gameObject.SetActive(true);
    }

    public virtual void Update()
    {
        switch (state)
        {
            case PopupState.BeginShow:
                scale = Mathf.SmoothDamp(scale, 1f, ref velocity, smoothTime);

                transform.localScale = Vector3.one * scale;
                // The popup stays in BeginShow until SmoothDamp actually reaches 1.
                if (scale >= 1f)
                {
                    state = PopupState.Active;
                }

                break;

            case PopupState.BeginHide:
                state = PopupState.Inactive;
                gameObject.SetActive(false);

                break;
            case PopupState.Inactive:
                break;
            case PopupState.Active:
                break;
        }
    }
}

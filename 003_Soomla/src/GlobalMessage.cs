/*
 * A single persistent message panel is shown by a static call and hides itself three seconds
 * later, or when clicked. Awake keeps the first instance across scene loads, destroys later
 * duplicates and starts the panel hidden.
 */
using UnityEngine;

public class GlobalMessage : MonoBehaviour
{
    public static GlobalMessage Instance { get; private set; }

    private float visibleTimer = 0f;
    private float visibleTime = 3f;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }
        }
        // Update runs only on active objects, so the countdown idles while the panel is hidden.
        Instance.gameObject.SetActive(false);
    }

    public static void Show(string _message=null)
    {
        // The message argument is ignored: showing only activates the panel and restarts the
        // countdown.
        Instance.gameObject.SetActive(true);
        Instance.visibleTimer = 0f;
    }

    public static void Hide()
    {
        Instance.gameObject.SetActive(false);
        Instance.visibleTimer = 0f;
    }

    public void HideOnClick()
    {
        gameObject.SetActive(false);
        visibleTimer = 0f;
    }

    public static bool IsActive()
    {
        // The null check lets callers ask before any instance has woken.
        if (Instance == null) return false;
        else return Instance.gameObject.activeSelf;
    }

    public void Update()
    {
        if (gameObject.activeSelf)
        {
            visibleTimer += Time.deltaTime;
            if (visibleTimer >= visibleTime)
            {
                Hide();
            }
        }
    }
}

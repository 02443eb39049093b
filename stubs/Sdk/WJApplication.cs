// Stand-in for the publisher's ad/platform SDK: the application object that hands the app's lifecycle to the game.
using UnityEngine;

/// <summary>Handler of an application lifecycle notice (the SDK's delegate shape).</summary>
public delegate UnityEngine.Event ApplicationEventHandler();

public class WJApplication : MonoBehaviour
{
    public static WJApplication AppInstance;
    public ApplicationEventHandler onApplicationDidEnterBackground;
    public ApplicationEventHandler onApplicationWillEnterForeground;

    void Awake()
    {
        AppInstance = this;
        DontDestroyOnLoad(gameObject);
        Host.Paused += OnPaused;
        SuperOnAwake();
    }

    protected virtual void SuperOnAwake() { }

    /// <summary>The host's OnApplicationPause: background and foreground notices for the game.</summary>
    void OnPaused(bool paused)
    {
        if (!this) return;
        if (paused) onApplicationDidEnterBackground?.Invoke();
        else onApplicationWillEnterForeground?.Invoke();
    }

    void OnDestroy() => Host.Paused -= OnPaused;
}

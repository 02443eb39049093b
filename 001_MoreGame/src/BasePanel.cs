/*
 * Base for pop-up panels that scale a container in and out with DOTween, play sounds loaded from
 * Resources and show a mask layer while animating. A subclass starts Open, which raises OnOpened,
 * scales in, runs DoBtnActions and OnOpenReady, and only then hides the mask. Close shrinks the
 * panel toward mOrigin, raises OnClosed and destroys the object. Start routes the optional close
 * button into that same path.
 */
using System.Collections;
using DG.Tweening;
using TORVILOR.MODULE;
using UnityEngine;
using UnityEngine.UI;

public class BasePanel : MonoBehaviour {
    public RectTransform container;
    public RectTransform maskLayer;
    public RectTransform maskLoadingLayer;
    public Graphic closeBtn;
    [System.NonSerialized]
    public System.Action OnOpened;
    [System.NonSerialized]
    public System.Action OnClosed;
    /// <summary>
    /// Subclasses set this transform. When it stays null, the panel shrinks in place instead of
    /// flying back.
    /// </summary>
    protected Transform mOrigin;

    RectTransform mRectTransform {
        get { return GetComponent<RectTransform> (); }
    }

    AudioSource mAudioSource {
        get { return GetComponent<AudioSource> (); }
    }

    protected virtual IEnumerator Start () {
        if (closeBtn) {
            // Clearing first leaves a single close handler, so one click starts one Close
            // coroutine.
            EventTriggerListener.Get (closeBtn.gameObject).OnUnityClick.RemoveAllListeners ();
            EventTriggerListener.Get (closeBtn.gameObject).OnUnityClick.AddListener (() => {
                PlaySound ("close");
                closeBtn.DOKill ();
                closeBtn.rectTransform.DOShakeScale (0.3f, 1.1f, 2, 0);
                StartCoroutine (Close (mOrigin));
            });
        }
        yield return null;
    }

    protected virtual void OnOpenReady () {

    }

    protected void ChangeMask (bool isOpen, bool isShowLoading = false) {
        maskLayer.gameObject.SetActive (isOpen);
        if (maskLoadingLayer) {
            maskLoadingLayer.gameObject.SetActive (isShowLoading);
        }
    }

    protected void PlaySound (string clipName) {
        // A new sound is skipped, not queued, while the source is still playing. The previous clip
        // is unloaded before the next one is loaded.
        if (mAudioSource && !mAudioSource.isPlaying) {
            if (mAudioSource.clip) {
                Resources.UnloadAsset (mAudioSource.clip);
            }
            var clip = Resources.Load<AudioClip> (clipName);
            mAudioSource.clip = clip;
            mAudioSource.PlayOneShot (clip);
        }
    }

    /// <summary>
    /// The mask stays active through the 0.2 second shrink and is never lowered, because the object
    /// is destroyed right after OnClosed.
    /// </summary>
    IEnumerator Close (Transform target = null) {
        PlaySound ("popup");
        float t = 0.2f;
        if (t <= 0) {
            if (OnClosed != null) {
                OnClosed ();
            }
            Destroy (gameObject);
            yield break;
        }
        ChangeMask (true);
        if (target) {
            container.DOMove (target.position, t);
        }
        yield return container.DOScale (Vector3.zero, t).WaitForCompletion ();
        if (OnClosed != null) {
            OnClosed ();
        }
        Destroy (gameObject);
    }

    protected IEnumerator Open (Transform target = null) {
        ChangeMask (true);
        container.localScale = Vector3.zero;
        if (target) {
            mRectTransform.position = target.position;
            // The panel starts at the target and slides to 20 units above its anchor during the
            // 0.5 second scale-in.
            mRectTransform.DOAnchorPos (Vector2.zero + Vector2.up * 20, 0.5f);
        }
        if (OnOpened != null) {
            OnOpened ();
        }
        PlaySound ("popup");
        yield return container.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBack).WaitForCompletion ();
        // The mask stays up until the subclass button actions and OnOpenReady have both finished.
        yield return DoBtnActions ();
        OnOpenReady ();
        ChangeMask (false);
    }

    protected virtual IEnumerator DoBtnActions () {
        yield return null;
    }

    public void Close () {
        StartCoroutine (Close (mOrigin));
    }

}

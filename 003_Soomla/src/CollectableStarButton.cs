/*
 * A star button that pulses and glows while enabled. A tap plays a sound, calls OnClick, spawns a
 * click effect and hides the star.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectableStarButton : MonoBehaviour
{
    [SerializeField]
    private Button starButton;

    [SerializeField]
    private Image glow;

    [SerializeField]
    private GameObject clickFxPrefab;

    [SerializeField]
    private Camera mainCamera;

    public Action OnClick { get; set; }

    private void OnEnable()
    {
        // Looping tweens: the glow turns once every 40 seconds and fades to 0 and back over 5,
        // while the star scales to 1.2 and back over 1 second.
        glow.gameObject.LeanRotateAroundLocal(Vector3.back, -360, 40).setLoopCount(-1);
        glow.gameObject.LeanAlpha(0f, 5).setLoopPingPong(-1);

        starButton.transform.LeanScale(Vector3.one * 1.2f, 1f).setLoopPingPong(-1);
        starButton.onClick.AddListener(OnButtonClick);
    }

    private void OnDisable()
    {
        starButton.onClick.RemoveListener(OnButtonClick);

        // Removing the listener and cancelling the tweens keeps a later re-enable from stacking
        // them.
        glow.gameObject.LeanCancel();
        starButton.gameObject.LeanCancel();
    }

    void OnButtonClick()
    {
        SoundController.instance.PlaySound(Sounds.AnimalEggAppear, 1, false);
        OnClick?.Invoke();
        // Treats the star's position as a screen point and offsets the effect by -1, -0.5 in world
        // units. Disabling afterwards runs OnDisable.
        Instantiate(clickFxPrefab, mainCamera.ScreenToWorldPoint(transform.position) - new Vector3(1f, 0.5f, 0f), Quaternion.identity);
        gameObject.SetActive(false);
    }
}

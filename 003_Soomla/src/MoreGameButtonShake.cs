/*
 * Shows this more-games button only when showMoreGame is set and the library enables more games,
 * and initialises the promotion first. From Start it wiggles forever. Each cycle tilts +8, swings
 * -16/+16 four times, tilts -8, then waits 5 s. The net rotation per cycle is zero, so the loops
 * don't drift. One cycle lasts 0.06 + 4 × 0.22 + 0.06 + 5 = 6 s.
 */
using UnityEngine;
using DG.Tweening;
public class MoreGameButtonShake : MonoBehaviour {
    public bool showMoreGame = true;

    void Awake()
    {
        if(showMoreGame && WJUtils.IsMoreGameEnabled()){
            WJUtils.InitPromote();
            gameObject.SetActive(true);
        }else{
            gameObject.SetActive(false);
        }
    }
    void Start()
    {
        ShakeButton();
    }
    void ShakeButton(){
        int infiniteLoop = 1;
        float angle = 1f;
        float time = 1f;
        int swingLoops = 4;
        float pauseTime = 5f;
        // Kills any tween already holding this string id before a new inner sequence is built.
        DOTween.Kill (gameObject.GetHashCode() + "PlayTipEx", false);
        Sequence sequence = DOTween.Sequence();
        sequence.SetId(gameObject.GetHashCode() + "PlayTipEx");
        float baseAngle = 0f;
        // LocalAxisAdd adds to the current rotation, so each step is relative to the previous one.
        sequence.Append(this.transform.DOLocalRotate(new Vector3(0f, 0f, baseAngle - 16f * angle), 0.11f * time, RotateMode.LocalAxisAdd));
        sequence.Append(this.transform.DOLocalRotate(new Vector3(0f, 0f, baseAngle + 16f * angle), 0.11f * time, RotateMode.LocalAxisAdd));
        sequence.SetLoops(swingLoops);
        Sequence cycle = DOTween.Sequence();
        cycle.Append(this.transform.DOLocalRotate(new Vector3(0f, 0f, baseAngle + 8f * angle), 0.06f * time, RotateMode.LocalAxisAdd));
        cycle.Append(sequence);
        cycle.Append(this.transform.DOLocalRotate(new Vector3(0f, 0f, baseAngle - 8f * angle), 0.06f * time, RotateMode.LocalAxisAdd));
        cycle.AppendInterval(pauseTime);
        // The outer sequence is identified by the game object itself, and -1 loops make it repeat
        // forever.
        cycle.SetId(gameObject);
        if (infiniteLoop != 0)
        {
            cycle.SetLoops(-1);
        }
    }
}

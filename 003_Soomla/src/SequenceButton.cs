/*
 * Keeps a prompt under its animal at y = -1.5, pulsing its scale between 0.8 and 1.2 every two
 * seconds. It is visible only while SequenceController waits for input, and the pressed sprite
 * shows for the pressed index. Animal objects skip all of this.
 */
using UnityEngine;

public class SequenceButton : MonoBehaviour
{
    public Transform animal;
    public int index;
    public SpriteRenderer rend;
    public SpriteRenderer pressedRend;
    public bool isAnimal;

    void Update()
    {
        if (isAnimal)
            return;
        transform.position = new Vector3(animal.position.x, -1.5f, 0);
        rend.enabled = (SequenceController.instance.state == SequenceState.WaitingForInput);
        transform.localScale = Vector3.one * (1 + Mathf.Sin(Time.time * 90 * Mathf.Deg2Rad * 2) * 0.2f);
        pressedRend.enabled = (rend.enabled && SequenceController.instance.pressedIndex == index);
    }
}

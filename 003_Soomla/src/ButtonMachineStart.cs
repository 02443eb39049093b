/*
 * A completed tap plays the click sound and starts matching on the linked machine.
 */
using UnityEngine;

public class ButtonMachineStart : MachineButton
{
    public Machine machine;

    public override void Update()
    {
        base.Update();

        if (clicked())
        {
            SoundController.instance.PlaySound(Sounds.ButtonClick, 1);
            machine.BeginMatching();
        }
    }
}

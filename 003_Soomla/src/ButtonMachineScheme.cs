/*
 * On a completed tap, sets up and shows the machine scheme popup, then plays the click sound.
 */
using UnityEngine;

public class ButtonMachineScheme : MachineButton
{
    public override void Update()
    {
        base.Update();

        if (clicked())
        {
            World.instance.machineSchemePopup.Init();
            World.instance.machineSchemePopup.Show();

            SoundController.instance.PlaySound(Sounds.ButtonClick, 1);
        }
    }
}

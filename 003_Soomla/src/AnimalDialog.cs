/*
 * Runs a timed conversation between two AnimalBehaviour instances. Init assigns left and right
 * roles from the angle and randomly picks a Short or Long dialog, the countdowns and the turn
 * count. It starts the first actions, separates the pair in depth and sets the state to
 * InProgress. The owner must then call Update every frame. In a Short dialog, each side counts
 * down on its own and then walks off. In a Long dialog the two sides take turns speaking and
 * responding until the turn count is reached or one of them stops talking. EndDialog marks the
 * dialog completed and drops both references.
 */
using System;
using UnityEngine;

public class AnimalDialog
{
    /// <summary>
    /// Per-side countdowns in seconds, reseeded from communicateMin to communicateMax whenever that
    /// side starts a new action; CommunicateEmoji also uses them as the emoji display time.
    /// </summary>
    float animalLeftTimer = 1f;
    float animalRightTimer = 1f;

    float communicateMin = 2.5f;
    float communicateMax = 5f;

    /// <summary>
    /// Init assigns roles only when the angle is below the minimum (first animal left) or above the
    /// maximum (first animal right).
    /// </summary>
    float minCommunicateAngle = 30f;
    float maxCommunicateAngle = 150f;

    public AnimalDialogState state;

    AnimalBehaviour animalLeft;
    AnimalBehaviour animalRight;

    DialogType dialogType;

    WaitingSide waitingSide;

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so iterations ends up 2, 3 or 4.
    /// </summary>
    int minIterations = 2;
    int maxIterations = 5;

    int iterations = 1;
    /// <summary>
    /// Incremented by each WaitForResponse call; a Long dialog ends when a speaker's countdown
    /// expires and this has reached iterations.
    /// </summary>
    int iterationCount = 0;

    public void Init(AnimalBehaviour _animal1, AnimalBehaviour _animal2, float _angle)
    {
        animalLeftTimer = UnityEngine.Random.Range(communicateMin, communicateMax);
        animalRightTimer = UnityEngine.Random.Range(communicateMin, communicateMax);
        // Picks an index below the number of declared names, so the DialogType values must run 0,
        // 1, 2... for every type to be reachable.
        dialogType = (DialogType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(DialogType)).Length);

        iterations = UnityEngine.Random.Range(minIterations, maxIterations);

        // Clears the movement track on both animals before any dialog animation is queued on it.
        _animal1.ResetTrack(_animal1.animList.TrackMovement);
        _animal2.ResetTrack(_animal2.animList.TrackMovement);

        if (_angle < minCommunicateAngle)
        {
            animalLeft = _animal1;
            animalRight = _animal2;
        }

        if (_angle > maxCommunicateAngle)
        {
            animalRight = _animal1;
            animalLeft = _animal2;
        }

        // Short: both sides act independently at once. Long: the left side speaks first while the
        // right side waits to respond.
        if (dialogType == DialogType.Short)
        {
            InitNewDialogAction(animalLeft);
            InitNewDialogAction(animalRight);
        }
        else
        {
            InitNewDialogAction(animalLeft);
            WaitForResponse(animalRight);
        }

        // When the depths differ by at most 0.01, the pair is pushed 0.04 apart. For example, z
        // 1.000 and 1.005 give a diff of -0.005, so the first animal moves to 0.98 and the second
        // to 1.025.
        float _diff = _animal1.transform.position.z - _animal2.transform.position.z;

        if (_diff <= 0.01f && _diff >= -0.01f)
        {
            if (_animal1.transform.position.z >= _animal2.transform.position.z)
            {
                _animal1.transform.position += new Vector3(0f, 0f, 0.02f);
                _animal2.transform.position -= new Vector3(0f, 0f, 0.02f);
            }
            else
            {
                _animal1.transform.position -= new Vector3(0f, 0f, 0.02f);
                _animal2.transform.position += new Vector3(0f, 0f, 0.02f);
            }
        }

        // Both animals are told about their partner only after the roles, animations and positions
        // are set.
        _animal1.InteractWithOtherAnimal(_animal2);
        _animal2.InteractWithOtherAnimal(_animal1);

        // Update ignores the dialog until this sets InProgress.
        StartDialog();
    }

    public void StartDialog()
    {
        state = AnimalDialogState.InProgress;
    }

    /// <summary>
    /// After this, Update does nothing, because it only acts in the InProgress state.
    /// </summary>
    public void EndDialog()
    {
        state = AnimalDialogState.Completed;
        animalLeft = null;
        animalRight = null;
    }

    /// <summary>
    /// Makes the given side the listener. It plays idle, then a random response facing the partner,
    /// then a random emotion. waitingSide records which side is listening, and each call counts as
    /// one turn.
    /// </summary>
    void WaitForResponse(AnimalBehaviour _animal)
    {
        SpineAni _anim;

        if (_animal == animalLeft)
        {
            _anim = _animal.animList.GetResponseAnimByRandom();
            animalLeft.PlayAnimation(_animal.animList.IdleLeft, Direction.Right);
            waitingSide = WaitingSide.Left;
   
            _animal.PlayAnimation(_anim, Direction.Right);
        }
        else
        {
            _anim = _animal.animList.GetResponseAnimByRandom();
            animalRight.PlayAnimation(_animal.animList.IdleLeft, Direction.Left);
            waitingSide = WaitingSide.Right;

            _animal.PlayAnimation(_anim, Direction.Left);
        }

        _animal.PlayRandomAnimation(_animal.animList.actionCommunicationEmotions, Direction.Neutral);

        iterationCount++;
    }

    /// <summary>
    /// Starts a speaking action for one side: it reseeds only that side's countdown, then plays
    /// according to the dialog type and a randomly picked action.
    /// </summary>
    void InitNewDialogAction(AnimalBehaviour _animal)
    {
        DialogAction _dialogAction = (DialogAction)UnityEngine.Random.Range(0, Enum.GetNames(typeof(DialogAction)).Length);
        SpineAni _anim = _animal.animList.GetAnimByRandom();

        if (_animal == animalLeft)
            animalLeftTimer = UnityEngine.Random.Range(communicateMin, communicateMax);
        else
            animalRightTimer = UnityEngine.Random.Range(communicateMin, communicateMax);

        // In a Long dialog the random pick is overridden, so the speaker always shows an emoji.
        if (dialogType == DialogType.Long)
            _dialogAction = DialogAction.Emoji;

        switch (dialogType)
        {
            case DialogType.Short:

                switch (_dialogAction)
                {
                    case DialogAction.Animation:
                        if (_animal == animalLeft)
                            animalLeft.PlayAnimation(_anim, Direction.Right);
                        else
                            animalRight.PlayAnimation(_anim, Direction.Left);

                        // Short animation: after the chosen clip, idle, a random emotion and
                        // neutral are queued in that order.
                        _animal.animController.AddToPlaySequence(_animal.animList.Idle, true, 0);
                        _animal.PlayRandomAnimation(_animal.animList.actionCommunicationEmotions, Direction.Neutral);
                        _animal.animController.AddToPlaySequence(_animal.animList.Neutral, true, 0);

                        break;
                    case DialogAction.Emoji:
                        // The timer for this side was reseeded just above, so the bubble lasts
                        // exactly as long as this side's new countdown.
                        CommunicateEmoji(_animal);
                        if (_animal == animalLeft)
                            animalLeft.PlayAnimation(_anim, Direction.Right);
                        else
                            animalRight.PlayAnimation(_anim, Direction.Left);
                        _animal.animController.PlayRandomAnimation(_animal.animList.actionCommunicationEmotions, false, Direction.Neutral);
                        _animal.animController.AddToPlaySequence(_animal.animList.Neutral, true, 0);
                        break;
                }

                break;

            case DialogType.Long:

                switch (_dialogAction)
                {
                    case DialogAction.Animation:

                        if (_animal == animalLeft)
                            animalLeft.PlayAnimation(_anim, Direction.Right);
                        else
                            animalRight.PlayAnimation(_anim, Direction.Left);

                        _animal.PlayRandomAnimation(_animal.animList.actionCommunicationEmotions, Direction.Neutral);

                        break;
                    case DialogAction.Emoji:
                        // Long emoji: the speaker talks, then idles facing its partner while the
                        // bubble is shown.
                        CommunicateEmoji(_animal);
                        _animal.PlayAnimation(_animal.animList.Talk, Direction.Neutral);

                        if (_animal == animalLeft)
                            animalLeft.PlayAnimation(animalLeft.animList.IdleLeft, Direction.Right);
                        else
                            animalRight.PlayAnimation(animalRight.animList.IdleLeft, Direction.Left);

                        break;
                }

                break;
        }
    }

    public void CommunicateEmoji(AnimalBehaviour _animal)
    {
        // Uses the right countdown unless the animal is the left participant.
        float _timer = animalRightTimer;

        if (_animal == animalLeft)
            _timer = animalLeftTimer;

        _animal.mindBubble.ShowRandomEmoji(_timer);

        // The animal's x position is passed along with the conversation sound.
        SoundController.instance.PlaySound(Sounds.AnimalConversation, 1f, true, _animal.transform.position.x);
    }

    /// <summary>
    /// Only the InProgress state does anything here; Completed and any other state are ignored.
    /// </summary>
    public void Update()
    {
        switch (state) 
        {
            case AnimalDialogState.InProgress:

                switch (dialogType)
                {

                    case DialogType.Short:

                        // When a side's countdown hits zero, it walks off and is dropped, and the
                        // method returns, so the other side is handled on the next frame. A side
                        // that stops talking on its own is dropped without being sent to walk.
                        if (animalLeft != null)
                        {
                            animalLeftTimer -= Time.deltaTime;

                            if (animalLeftTimer <= 0f)
                            {
                                animalLeft.SetWalkstate();
                                animalLeft = null;
                                return;
                            }
                            else
                            {
                                if (animalLeft.state != AnimalState.Talking)
                                    animalLeft = null;
                            }

                            
                        }

                        if (animalRight != null)
                        {
                            animalRightTimer -= Time.deltaTime;

                            if (animalRightTimer <= 0f)
                            {
                                animalRight.SetWalkstate();
                                animalRight = null;
                                return;
                            }
                            else
                            {
                                if (animalRight.state != AnimalState.Talking)
                                    animalRight = null;
                            }
                            
                        }

                        // The dialog is completed only once both sides have been dropped.
                        if (animalLeft == null && animalRight == null)
                        {
                            EndDialog();
                        }

                        break;
                    case DialogType.Long:

                        // If either animal has left the Talking state, the other one is sent
                        // walking and the dialog ends.
                        if (animalLeft != null && animalRight != null)
                        {
                            if (animalRight.state != AnimalState.Talking)
                            {
                                animalLeft.SetWalkstate();
                                EndDialog();
                            }
                            else if (animalLeft.state != AnimalState.Talking)
                            {
                                animalRight.SetWalkstate();
                                EndDialog();
                            }
                            else
                            {
                                // waitingSide names the listener, so it is the speaker's countdown
                                // that ticks. When it expires, the roles swap and a new turn is
                                // counted. With iterations 3, Init counts turn 1 and two swaps
                                // count turns 2 and 3; the next expiry ends the dialog.
                                switch (waitingSide)
                                {
                                
                                    case WaitingSide.Left:
                                        animalRightTimer -= Time.deltaTime;

                                        if (animalRightTimer <= 0f)
                                        {
                                            if (iterationCount >= iterations)
                                            {
                                                animalLeft.SetWalkstate();
                                                animalRight.SetWalkstate();
                                                EndDialog();
                                            }
                                            else
                                            {
                                                InitNewDialogAction(animalLeft);
                                                WaitForResponse(animalRight);
                                            }
                                        }

                                        break;
                                    case WaitingSide.Right:

                                        animalLeftTimer -= Time.deltaTime;

                                        if (animalLeftTimer <= 0f)
                                        {
                                            if (iterationCount >= iterations)
                                            {
                                                animalLeft.SetWalkstate();
                                                animalRight.SetWalkstate();
                                                EndDialog();
                                            }
                                            else
                                            {
                                                InitNewDialogAction(animalRight);
                                                WaitForResponse(animalLeft);
                                            }
                                        }
                                        break;
                                }
                            }
                        }

                        break;
                }
              

                break;


        }
       
    }
}

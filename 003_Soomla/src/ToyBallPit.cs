/*
 * A ball-pit toy. On start it fills the pit with ballCount balls. While an animal is in the toy,
 * EquipedUpdate walks it back and forth and makes it jump: a touch queues a high jump, and
 * otherwise low jumps come at random intervals of 1 to 3 s. Jump height is integrated by hand with
 * a fixed gravity, and each landing calls JumpEnded, which scatters nearby balls. After timeInToy
 * seconds, once the animal is on the ground, BeginRemove takes it out and resets walk and jump
 * state.
 */
using UnityEngine;

public class ToyBallPit : ToyBase
{
    float gravity = -9.81f;
    public float jumpVelocity = 5, lowJumpVelocity = 4, normalWalkDistance = 0.8f, maskedWalkDistance = 0.45f;
    float midairY, walkX, velocity;
    bool midair, snapped = false;
    int walkDir = 1;
    float jumpDelay, lowJumpDelay;
    public float rotationLimit = 15;
    public float speedMultiplier = 2;
    public GameObject prefabBall;
    public GameObject ballCover;
    public int ballCount;
    public BallPitBall[] balls;
    public float ballForce;
    float coverTime = 1;
    bool triggerJump = false;
    bool hadAnimal = false;
    bool isLowJump = false;

    public override void Start()
    {
        base.Start();
        balls = new BallPitBall[ballCount];
        int maxWidth = 8;

        int width = 0, height = 0;
        float ballScale = 0.30f;
        for (int i = 0; i < ballCount; i++) {
            Vector3 spawnPos = transform.position;
            // Balls are laid out in rows of 8, 0.3 apart across and 0.6 apart upward. Ball 9 has
            // width 1 and height 1, so it sits at x offset -0.7 and y offset 0.6.
            spawnPos.x += width * ballScale - 1f;
            spawnPos.y += height * ballScale * 2;
            spawnPos.z += 0.6f;
            balls[i] = Instantiate(prefabBall, spawnPos, Quaternion.identity, World.instance.gameParent).GetComponent<BallPitBall>();
            balls[i].pit = transform;

            width++;
            if (width >= maxWidth) {
                height++;
                width = 0;
            }
        }
    }

    public override void OnTouch(TouchInfo _touch)
    {
        base.OnTouch(_touch);

        // Without an animal, a touch gets only the base handling.
        if (animal == null)
            return;

        if (!midair){
            animal.animController.PlayAnimation(animal.animList.Idle, true);
        }

        triggerJump = true;
        // Each touch queues a jump and restarts equipedTimer, so the animal stays longer.
        equipedTimer = 0;
    }

    public override void Update()
    {
        base.Update();

        // The cover is shown for the first second after spawning and then hidden.
        if (coverTime > 0)
        {
            coverTime -= Time.deltaTime;
            if (coverTime <= 0)
            {
                ballCover.SetActive(false);
            }
        }
    }

    public override void JumpEnded()
    {
        // The index advances by 1 or 2 at random, so only some balls are tested. Those within 1
        // unit get an upward-leaning impulse, halved after a low jump.
        for (int i = 0, l = balls.Length; i < l; i += Random.Range(1, 3)) {
            if (Vector3.Distance(balls[i].transform.position, transform.position) < 1) {
                balls[i].rb.AddForce(
                    new Vector3(Random.Range(-1f, 1f), Random.Range(0.5f, 1), 0).normalized * ballForce * (isLowJump ? 0.5f : 1), ForceMode.Impulse);
            }
        }

        SoundController.instance.PlaySound(Sounds.AnimalInBallPit, 0.8f, true, transform.position.x);
    }

    public override void EquipedUpdate()
    {
        if (animal == null) {
            hadAnimal = false;
            midairY = 0;
            walkX = 0;
            return;
        }

        if (midair) {
            // Height is advanced before velocity. With jumpVelocity 5 and gravity -9.81, the peak
            // is about 1.27 and the jump lasts about 1.02 s.
            midairY += velocity * Time.deltaTime;
            velocity += gravity * Time.deltaTime;

            if (midairY <= 0) {
                midairY = 0;
                // After landing, a queued touch jump waits 0.5 s.
                jumpDelay = 0.5f;
                midair = false;
                JumpEnded();
                animal.animController.PlayAnimation(animal.animList.WalkLeft, true, walkDir > 0 ? Direction.Right : Direction.Left);
                animal.skeletonAnimation.timeScale = 1;
                isLowJump = false;
            }
        }
        else if (triggerJump) {
            // jumpDelay starts at 0, so the first touch jumps at once. Low jumps pause while a
            // touch jump is waiting.
            jumpDelay -= Time.deltaTime;

            if (jumpDelay <= 0) {
                velocity = jumpVelocity;
                midairY = 0;
                midair = true;

                SoundController.instance.PlaySound(Sounds.AnimalJump, 2, true, transform.position.x);
                SoundController.instance.PlaySound(Sounds.BallPitWalk, 0.8f, true, transform.position.x);

                triggerJump = false;
                animal.animController.PlayAnimation(animal.animList.InTheAir, true);
            }
        }
        else {
            // On the first grounded frame with a new animal, the walk animation starts and the
            // first low-jump delay is drawn.
            if (!hadAnimal) {
                animal.animController.PlayAnimation(animal.animList.WalkLeft, true, walkDir > 0 ? Direction.Right : Direction.Left);
                animal.skeletonAnimation.timeScale = 1;
                lowJumpDelay = Random.Range(1f, 3f);
            }

            lowJumpDelay -= Time.deltaTime;
            if (lowJumpDelay <= 0) {
                velocity = lowJumpVelocity;
                midairY = 0;
                midair = true;

                SoundController.instance.PlaySound(Sounds.AnimalJump, 2, true, transform.position.x);
                SoundController.instance.PlaySound(Sounds.BallPitWalk, 0.8f, true, transform.position.x);

                isLowJump = true;
                animal.animController.PlayAnimation(animal.animList.InTheAir, true);
                lowJumpDelay = Random.Range(1f, 3f);
            }

            // walkX moves 1 unit per second between -1 and 1 and turns around at each end, so each
            // leg takes 2 s.
            walkX += walkDir * Time.deltaTime;
            if (walkX >= 1) {
                walkDir = -1;
                walkX = 1;

                animal.animController.PlayAnimation(animal.animList.WalkLeft, true, Direction.Left);
                SoundController.instance.PlaySound(Sounds.BallPitWalk, 0.8f, true, transform.position.x);
                animal.skeletonAnimation.timeScale = 1;
            }
            else if (walkX <= -1) {
                walkDir = 1;
                walkX = -1;

                SoundController.instance.PlaySound(Sounds.BallPitWalk, 0.8f, true, transform.position.x);
                animal.animController.PlayAnimation(animal.animList.WalkLeft, true, Direction.Right);
                animal.skeletonAnimation.timeScale = 1;
            }
        }

        float distance = normalWalkDistance;
        // A hatted animal walks a narrower path. With the normal 0.8 it swings ±0.8 around the
        // snap point; with a hat, ±0.45.
        if (animal.DoesHatExist())
            distance = maskedWalkDistance;

        if (midair) {
            animal.transform.position = toySnapPosition.position + Vector3.up * midairY + Vector3.right * walkX * distance;
            animal.transform.rotation = Quaternion.identity;
        }
        else
        {
            animal.transform.position = toySnapPosition.position + Vector3.right * walkX * distance;
            animal.transform.rotation = Quaternion.identity;
        }

        hadAnimal = true;
        equipedTimer += Time.deltaTime;
        // Removal waits until the animal is on the ground, so it is never taken out mid-jump.
        if (equipedTimer >= timeInToy && !midair)
            BeginRemove();
    }

    public override void BeginRemove()
    {
        base.BeginRemove();
        // Resetting hadAnimal makes the next animal restart its walk animation, and the 0.5
        // jumpDelay delays its first touch jump.
        equipedTimer = 0;
        walkX = 0;
        jumpDelay = 0.5f;
        hadAnimal = false;
        triggerJump = false;
    }
}

/*
 * Physics-driven swing: a Rigidbody2D seat gets a kick on equip, and touches add further pushes.
 * Every push is applied at a point 2.5 units below the seat along its up axis. A non-swipe touch
 * pushes on release, using the last change in the touch position seen between updates. A swipe
 * pushes at once along its direction, turned into the seat's frame. A trigger detector reports the
 * left or right collider the seat passes, and a sound plays when the seat is near upright.
 */
using UnityEngine;

using World3D = World;

/// <summary>
/// Swing.
/// </summary>
public class ToySwing : ToyBase{
    
		/// <summary>
		/// The touch being followed. It is set in OnTouch only while an animal rides, and cleared
		/// once its push has been applied.
		/// </summary>
		TouchInfo touch;

		public GameObject swingSeat;
		public Rigidbody2D rb;
		public float force;

		/// <summary>
		/// lastPos holds the touch position from the previous equipped update; currentPos holds the
		/// position at release.
		/// </summary>
		Vector3 lastPos;
		Vector3 currentPos;

        public CollisionBase triggerEntryDetector;
        
        public override void OnTouch(TouchInfo _touch){
            base.OnTouch(_touch);
            if(animal == null){
                return;
            }
            touch = _touch;
            // Resetting the timer lets each touch restart the ride's stay time.
            equipedTimer = 0.0f;
        }

        public override void EndEquip()
        {
            base.EndEquip();

            Vector2 forceDir = new Vector2( -1, +1 );
            // The first push on equip points up and to the left.
            rb.centerOfMass = Vector2.down * 2.5f;
            Vector3 pos = swingSeat.transform.position - swingSeat.transform.up * 2.5f;
            rb.AddForceAtPosition(forceDir * force, pos, ForceMode2D.Impulse);
        }

        void UpdateSound(){
            if(triggerEntryDetector.activeCollider != null){
                // This is the quaternion's z component, not degrees. For a pure z rotation it
                // equals the sine of half the angle, so 0.3 allows roughly 35 degrees either side
                // of upright.
                float zAngleToy = Mathf.Abs(swingSeat.transform.rotation.z);
                
                if(triggerEntryDetector.activeCollider.name == "left"){
                    if (zAngleToy <= 0.3f)
                    {
                        SoundController.instance.PlaySound(Sounds.ToySwingLeft, 1f, true, transform.position.x, 0f);
                    }
                }else if(triggerEntryDetector.activeCollider.name == "right"){
                    if (zAngleToy <= 0.3f)
                    {
                        SoundController.instance.PlaySound(Sounds.ToySwingRight, 1f, true, transform.position.x, 0f);
                    }
                }

                // Clearing the collider means each report plays at most one sound.
                triggerEntryDetector.SetCollider(null);
            }
        }
        
        public override void Update()
        {
            base.Update();
            UpdateSound();
        }

        public override void EquipedUpdate()
        {
	        base.EquipedUpdate();

            if(animal != null){
                animal.transform.position = toySnapPosition.position;
                animal.transform.eulerAngles = toySnapPosition.transform.eulerAngles;
            }

			if(touch != null) {
				if(touch.touch.phase == TouchPhase.Ended){
					if(touch.gesture != TouchGesture.Swipe){
						currentPos = touch.pos;
						// vel is the previous position minus the release position, so -(vel *
						// force) pushes along the touch's last movement.
						Vector3 vel = lastPos - currentPos;					
						Vector3 pos = swingSeat.transform.position - swingSeat.transform.up * 2.5f;
						
						rb.AddForceAtPosition(-(vel * force), pos, ForceMode2D.Impulse);
					}
					touch = null;
				}else{
					if(touch.gesture == TouchGesture.Swipe){
                        float swipeDistance = touch.swipeDistance;
                        float minSwipeDistance = 1.5f;

                        if(swipeDistance < minSwipeDistance){
                            // Short swipes are raised to 1.5, so 0.8 becomes 1.5 and every swipe
                            // gives at least a minimum push.
                            swipeDistance = minSwipeDistance;
                        }
                        
                        Vector3 vel = (swingSeat.transform.rotation * touch.swipeDirection) * swipeDistance * force;
						Vector3 pos = swingSeat.transform.position - swingSeat.transform.up * 2.5f;

						rb.AddForceAtPosition(-vel, pos, ForceMode2D.Impulse);
						touch = null;
					}else{
						// While a non-swipe touch continues, its position is stored on each update
						// so the release can measure the last movement.
						lastPos = touch.pos;	
					}
				}
			}
		}
}

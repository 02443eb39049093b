/*
 * Routes each new screen touch to the UI, to touchable world objects or to camera dragging, and
 * keeps the resulting TouchInfo objects updated until their touch ends. A began touch first tries
 * the canvas raycaster, then a 2D physics point test, and then falls back to camera dragging.
 * Tracked TouchInfo instances are refreshed in place each frame from Input.touches, so touchables
 * that kept a reference see the current position and phase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InputManager : MonoBehaviour {

    public static InputManager instance;
    public GameObject canvas;

    public GameType gameType;

    private GraphicRaycaster uiRaycaster;
    private EventSystem uiEventSystem;
    public CameraMovement camMov;

    public Camera gameCamera;

    private List<TouchInfo> touches;

    void Start() {
        instance = this;
        touches = new List<TouchInfo>();
        uiRaycaster = canvas.GetComponent<GraphicRaycaster>();
        uiEventSystem = canvas.GetComponent<EventSystem>();
        // Null when the main camera has no CameraMovement; touch handling then skips every camera
        // drag.
        camMov = (CameraMovement) Camera.main.GetComponent(typeof(CameraMovement));

    }

    void Update() {
        ManageTouches();
    }

    void ManageTouches() {

        // In the home game an open popup stops all touch processing, including the refresh of
        // touches already being tracked.
        if(gameType == GameType.HomeGame)
        {
            if (World.instance.popupActive)
            {
                return;
            }
        }

        if(Input.touchCount > 0) {

            foreach(Touch touch in Input.touches) {

                PointerEventData touchData = new PointerEventData(uiEventSystem) {
                    position = touch.position
                };

                List<RaycastResult> results = new List<RaycastResult>();

                if(touch.phase == TouchPhase.Began) {

                    if (gameType == GameType.HatDecoration) {
                        PostcardController.instance.TryActivateScroll();
                    }

                    // UI hits take priority: a touch over any UI graphic never reaches world
                    // colliders, and it is dropped untracked if the topmost hit has no ITouchable.
                    uiRaycaster.Raycast(touchData, results);
                    if(results.Count > 0) {

                        TouchInfo touchInfo = new TouchInfo(touch,gameCamera);
                        if(matchObject(results[0].gameObject,touchInfo)) {
                            touches.Add(touchInfo);
                        }

                        
                    } else {
                        Collider2D coll;
                        if(raycast(touch.position,out coll)) {
                            TouchInfo touchInfo = new TouchInfo(touch,gameCamera);
                            // A Collideable collider both starts a camera drag and passes the
                            // touch to the first ITouchable under the point, so the same finger
                            // can pan and touch.
                            if(coll.GetComponent<Collideable>() != null) {
                                if(camMov != null) {
                                    camMov.BeginDragging(touchInfo);
                                }

                                ITouchable touchable = RaycastAll(touch.position);
                                if(touchable != null) {
                                    touchable.OnTouch(touchInfo);
                                }
                                touches.Add(touchInfo);
                            } else {
                                if(matchObject(coll.gameObject,touchInfo)) 
                                    touches.Add(touchInfo);
                            }
                        } else if(camMov != null) {
                            // Empty space under the finger only pans the camera.
                            TouchInfo touchInfo = new TouchInfo(touch,gameCamera);
                            camMov.BeginDragging(touchInfo);
                            touches.Add(touchInfo);
                        }
                    }


                }
            }

        }


        for(int i= 0;i < touches.Count;i++) {

            TouchInfo touchInfo = touches[i];
            Touch lastTouch = touchInfo.touch;
            foreach(Touch touch in Input.touches) {
                // Matching is by fingerId, so the stored TouchInfo object is updated in place
                // rather than replaced.
                if(lastTouch.fingerId == touch.fingerId) {

                    touchInfo.touch = touch;
                    touchInfo.updatePos();

                }
            }

            // An ended touch is flagged inactive below and dropped from the list on the next pass;
            // i steps back after RemoveAt so the shifted element is not skipped.
            if(!touchInfo.active) {
                touches.RemoveAt(i);
                i--;
            } else {

                if(touchInfo.touch.phase == TouchPhase.Ended) {
                    touchInfo.active = false;
                }

            }
        }
    }

    bool matchObject(GameObject obj,TouchInfo touch) {

        // Looks on the object first and then up its parents; the first ITouchable found receives
        // the touch, and true tells the caller to track it.
        ITouchable item = obj.GetComponent<ITouchable>();
        if(item != null) {

            item.OnTouch(touch);
            return true;
        } 

        item = obj.GetComponentInParent<ITouchable>();
        if(item != null) {

            item.OnTouch(touch);
            return true;
        }
        return false;
    }

    public ITouchable RaycastAll(Vector3 pos) {

        // Returns the first ITouchable found on or above any collider at the point, in the order
        // Physics2D reports the colliders.
        Collider2D[] colls2d = Physics2D.OverlapPointAll(gameCamera.ScreenToWorldPoint(pos));

        ITouchable iTouch;

        for (int i = 0; i < colls2d.Length; i++) {
            Collider2D c2d = colls2d[i];
            iTouch = c2d.gameObject.GetComponent<ITouchable>();
            if (iTouch != null) {
                return iTouch;
            }
            else {
                iTouch = c2d.gameObject.GetComponentInParent<ITouchable>();
                if (iTouch != null) {
                    return iTouch;
                }
            }
        }


        return null;
    }

    public bool raycast(Vector3 pos,out Collider2D coll) {

        // Converts the screen position to world space with gameCamera and reports the single
        // collider Physics2D picks at that point.
        Vector3 realPos = gameCamera.ScreenToWorldPoint(pos);
        coll = Physics2D.OverlapPoint(realPos);
        return coll != null;
    }

}

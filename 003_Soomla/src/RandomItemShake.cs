/*
 * Every so often picks one random rect from objList and sways it sideways, putting the previously
 * chosen rect back at its recorded start position first; the component turns itself off when the
 * world has everything unlocked.
 */
using UnityEngine;

public class RandomItemShake : MonoBehaviour {

    public RectTransform[] objList;
    public float shakeTime;
    public float shakeTimer;
    public int itemIndex;
    public float speed = 1f;
    public float amount = 1f;
    public Vector3[] beginPos;
    public float minTime = 2f;
    public float maxTime = 4f;
    
	void Start()
	{
        if (World.instance.unlockAll)
        {
            this.enabled = false;
            return;
        }
        
        // Start positions are stored per index so that StartShake can restore whichever rect stops
        // shaking.
        beginPos = new Vector3[objList.Length];
        int id = 0;
        foreach(RectTransform rect in objList)
        {
            beginPos[id] = rect.localPosition;
            id++;
        }

        StartShake();    
	}

    void StartShake()
    {
        // The restore has to run before itemIndex is re-rolled, or the old item would stay
        // displaced.
        objList[itemIndex].localPosition = beginPos[itemIndex];
        shakeTimer = 0;
        shakeTime = Random.Range(minTime, maxTime);
        // The integer overload excludes the maximum, so the index stays within 0 to Length-1.
        itemIndex = Random.Range(0, objList.Length);
    }
	
	// Update is called once per frame
	void Update () {
		if (!World.instance.unlockAll)
        {
            shakeTimer += Time.deltaTime;
            if (shakeTimer >= shakeTime)
            {
                StartShake();
            }
            Vector3 pos = objList[itemIndex].localPosition;
            // x is set outright rather than added to beginPos, so with amount 1 the item swings
            // between -1 and 1.
            pos.x = (Mathf.Sin(Time.time * speed) * amount);        
            objList[itemIndex].localPosition = pos;
        }
	}
}

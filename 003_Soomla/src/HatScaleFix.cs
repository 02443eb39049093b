using UnityEngine;

public class HatScaleFix : MonoBehaviour
{
    public MeshRenderer mRend;
    // Start is called before the first frame update
    void Start()
    {
        transform.localScale = new Vector3(mRend.material.mainTexture.width / 350f, mRend.material.mainTexture.height / 350f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Positions a chunk's background layers for parallax against whichever jumper controller exists,
 * preferring JumperController over JumperControllerV2. Each frame it reads that controller's
 * camera, chunk index and reposition distance. It turns the chunk's child layers on or off by
 * their distance in chunks from the jumper. While active, each child i is placed using layers[i],
 * so the children must be in the same order as the layers array.
 */
using UnityEngine;

[System.Serializable]
public class BackgroundLayer
{

    [SerializeField]
    float offsetFromY;

    public float OffsetY { get { return offsetFromY; } }

    /// <summary>
    /// distance scales the computed height of the layer; distanceFromCam becomes its local z.
    /// </summary>
    public float distance = 5f;

    public float distanceFromCam = 25f;

}


public class BackgroundChunk : MonoBehaviour
{

    public BackgroundLayer[] layers;
    public int chunkIndex;

    bool active;

    Camera cam;

    
    JumperController jumper;
    JumperControllerV2 jumperV2;
       

    public int visibilityDistance = 2;

    public bool handOverHand;

    [SerializeField]
    bool useVisibility;

    [SerializeField]
    SpriteRenderer visibilityObject;


    // Update is called once per frame
    void Update()
    {
        // Fetched every frame; one of the two controller instances must exist, because the V2
        // instance is used whenever the first is missing.
        jumper = JumperController.instance;
        jumperV2 = JumperControllerV2.instance;

        if (jumper)
            cam = jumper.gameCamera;
        else cam = jumperV2.gameCamera;
        int jumperChunkIndex = jumper ? jumper.chunkIndex : jumperV2.chunkIndex;
        float repositionDistance = jumper ? jumper.repositionDistance : jumperV2.repositionDistance;

        float camHeight = cam.orthographicSize;

        int layerCount = this.layers.Length;

        // Normal mode: the chunk turns on when it is within visibilityDistance chunks of the
        // jumper (d=2, jumper 5 gives chunks 3 to 7). Outside that window it turns off, unless
        // useVisibility is set and its visibility sprite is still rendered.
        if (!handOverHand) {
            if (chunkIndex >= jumperChunkIndex - visibilityDistance &&
            chunkIndex <= jumperChunkIndex + visibilityDistance)
            {
                if (!active)
                {
                    active = true;
                    for (int i = 0; i < layerCount; i++)
                        transform.GetChild(i).gameObject.SetActive(true);
                }
            } else if (active && (!useVisibility || !visibilityObject.isVisible))
            {
                active = false;
                for (int i = 0; i < layerCount; i++)
                    transform.GetChild(i).gameObject.SetActive(false);
            }
        } else
        {
            // Hand-over-hand mode never turns the layers off. Instead, a chunk that lags by
            // visibilityDistance or more jumps ahead by twice that (d=2, jumper 5 moves chunk 3 to
            // 7).
            if (chunkIndex >= jumperChunkIndex - visibilityDistance)
                if (!active)
                {
                    active = true;
                    for (int i = 0; i < layerCount; i++)
                        transform.GetChild(i).gameObject.SetActive(true);
                }

                if (chunkIndex <= jumperChunkIndex - visibilityDistance)
                {
                    chunkIndex += visibilityDistance * 2;
                }

        }
       
        if (this.active)
        {
            for (int i = 0; i < layerCount; i++)
            {
                Transform layer = transform.GetChild(i);
                BackgroundLayer layerSettings = this.layers[i];
                // For example, camera y 10, jumper 5, chunk 4, reposition 20 and distance 0.5 give
                // (10 + 20) * 0.5 = 15, plus the layer's offset.
                float y = ((cam.transform.position.y + ((jumperChunkIndex - chunkIndex) * (repositionDistance))) * layerSettings.distance);
                layer.localPosition = new Vector3(0, y + layerSettings.OffsetY, layerSettings.distanceFromCam);
            }
        }
    }
}

/*
 * Loads a saved player drawing from the app's persistent data folder onto a mesh as a framed
 * painting, sized from the image's pixel size. If no such file exists, the painting destroys
 * itself instead.
 */
using System.IO;
using UnityEngine;

public class Painting : MonoBehaviour
{
    public MeshRenderer rend;
    public int pictureIndex;
    public float scale;
    public int giftIndex = 0;

    public bool willDestroy = false;

    void Start()
    {
    }

    /// <summary>
    /// Set pictureIndex and scale before calling this. willDestroy is reset first, so it is true
    /// only when this call found no file.
    /// </summary>
    public void InitPainting()
    {
        willDestroy = false;
        
        string filePath = Application.persistentDataPath + "/Picture" + pictureIndex + ".png";
        if (!File.Exists(filePath))
        {
            willDestroy = true;
            Destroy(this.gameObject);
            return;
        }

        World.instance.ExtendRoomWidth(transform.position.x);

        byte[] fileData;
        fileData = File.ReadAllBytes(filePath);
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(fileData);

        rend.material.mainTexture = tex;
        // The size is 100 pixels per unit, multiplied by scale. For example, a 400x300 image at
        // scale 0.5 becomes 2 by 1.5 units.
        rend.transform.localScale = new Vector3(tex.width / 100f * scale, tex.height / 100f * scale, 1);
    }

}

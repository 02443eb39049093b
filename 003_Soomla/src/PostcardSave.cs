/*
 * Saves the postcard as a PNG in the persistent data folder. When shouldRender is set, the next
 * OnPreRender renders cam once into its target texture. It then reads a centred crop of
 * imageWidth/scaleFactor by imageHeight/scaleFactor pixels and writes it as Hat followed by the
 * animal id.
 */
using UnityEngine;

public class PostcardSave : MonoBehaviour
{
    public bool shouldRender = false;
    public Camera cam;
    public int imageWidth = 0;
    public int imageHeight = 0;
    public int scaleFactor = 4;
    public string animalID;

    public void SetAnimalID(string _id)
    {
        animalID = _id;
    }

    public void SetSprite(Sprite _sprite)
    {

    }

    private void OnPreRender()
    {
        if(shouldRender)
        {
            ConvertToImage();
            shouldRender = false;
        }
    }

    void ConvertToImage()
    {
        cam.enabled = true;
        cam.Render();
        cam.enabled = false;

        RenderTexture.active = cam.targetTexture;
        // For example, 1024×768 with scaleFactor 4 gives a 256×192 crop starting at (384, 288), so
        // the crop sits in the centre of the render.
        int finalW = imageWidth / scaleFactor, finalH = imageHeight / scaleFactor;
        int reductionX = imageWidth - finalW, reductionY = imageHeight - finalH;
        Texture2D texture = new Texture2D(finalW, finalH);//Create a new texture2d with the hat size.
        texture.ReadPixels(new Rect(reductionX / 2, reductionY / 2, finalW, finalH), 0, 0, false);
        texture.Apply();

        string path = Application.persistentDataPath + "/Hat" + animalID + ".png";

        System.IO.File.WriteAllBytes(path, texture.EncodeToPNG());
        Destroy(texture);
    }
}

/*
 * Saves the finished picture as a PNG. CameraSetup aims a camera at the picture's canvas with a
 * RenderTexture of the image size. When shouldRender is set, the camera's OnPreRender renders that
 * view, reads back the pixels and writes Picture<index>.png under persistentDataPath, then hides
 * the game UI.
 */
using UnityEngine;
using System.IO;

public class ColoringSave : MonoBehaviour {

	public string imageName;
	public Camera cam;
	public bool shouldRender;

	public int imageWidth;
	public int imageHeight;

	public Transform drawCanvas;

	void OnPreRender () {
	
		if(shouldRender)
		{
			ConvertToImage();
			shouldRender = false;
			ColoringController.instance.uiGame.SetActive(false);
		}
	}
		
	public void CameraSetup()
	{
		int width = imageWidth;
		int height = imageHeight;

		RenderTexture rt = new RenderTexture(width,height,0);
		cam.targetTexture = rt;

		cam.transform.position = drawCanvas.position;
		// Half the pixel height over 100 frames the canvas exactly; 512 pixels gives a size of
		// 2.56.
		cam.orthographicSize = height / 100.0f / 2.0f;
		cam.transform.position += Vector3.back * 20;
	}

	private void ConvertToImage()
	{
		int width = imageWidth;
		int height = imageHeight;
		cam.Render();
		RenderTexture.active = cam.targetTexture;
		
		Texture2D snap = new Texture2D(width, height, TextureFormat.ARGB32,false);
		
		// ReadPixels copies from the active RenderTexture, which is why the camera's target is
		// made active just before.
		snap.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		snap.Apply();

		RenderTexture.active = null;
		
		string path = Application.persistentDataPath + "/Picture" + ColoringController.instance.pictureIndex + ".png";

		byte[] bytes = snap.EncodeToPNG();
			
		File.WriteAllBytes(path, bytes);
		Destroy(snap);
		Debug.Log("Saved image " + imageName);
	}
}

/*
 * Drives the coloring minigame from picture selection to saving. Start builds the palette and
 * wires each picture button; a locked picture is unlocked through a rewarded video, whose result
 * Update later picks up by polling CalneNor. OpenPicture shows one picture and aims the save
 * camera at its canvas. Each mouse press then picks the ColoringPart under the cursor and points
 * drawCamera at that part's RenderTexture. There the bucket clears the whole texture to one
 * colour, while brush or eraser drags spawn short-lived circle and segment sprites. Leaving sets
 * goBack, and Update fades to black before loading the Game scene.
 */
using System.Collections.Generic;
using System.Linq;
using CalneNor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ColoringController : MonoBehaviour
{
	public static ColoringController instance;

	public Camera gameCamera;
	public Camera drawCamera;
	public Camera saveCamera;

	public GameObject prefabDrawRect;
	public GameObject prefabDrawCircle;
	public float drawSize;

	/// <summary>
	/// Used only inside ratios in DrawUpdate, where it partly cancels out.
	/// </summary>
	private float drawTextureSize = 128;

	private Vector2 lastDrawPos;
	private bool wasDrawing;

	public GameObject uiGame;
	public GameObject uiSelection;
	public Button[] pictureButtons;
	public bool[] pictureLocks;

	public Color drawColor;
	public Color[] colorsList;
	public float[] pictureCamSizes;

	public Transform drawCanvas;

	public int[] pictureGifts;

	/// <summary>
	/// A value of 1 means fully black. Awake starts the fade image black, so Update fades in from
	/// here.
	/// </summary>
	private float fade = 1f;

	public ColoringSave save;

	public Transform colors;
	public GameObject prefabColor;

	public GameObject goBrush;
	public GameObject goBucket;
	public GameObject goEraser;

	public Button btnBrush;
	public Button btnBucket;
	public Button btnEraser;

	public GameObject brushMark;
	public GameObject bucketMark;
	public GameObject eraserMark;

	public bool isBucket;
	public bool isEraser;

	public Transform paletteMark;

	public bool goBack;

	public Image imgFade;

	public GameObject[] pictures;
	public GameObject[] pictureCanvases;

	public int pictureIndex;

	public GameObject btnSave;

	/// <summary>
	/// The picture waiting on a rewarded video; Update reads it when the ad result arrives.
	/// </summary>
	public int adPictureIndex;
	private bool watchingAd = false;
	
	private bool showingAd = false;

	private AudioSource coloringSounds;

	private Sounds currentSound;

	private bool isGamePlay;

	public Collider2D drawAreaCollider;

	[SerializeField]
	private List<Image> starIcons;

	[SerializeField]
	private CollectableStarButton starButton;
	/// <summary>
	/// Stays true until Start has called Brush, so the initial tool choice plays no click sound.
	/// </summary>
	private bool skipSound = true;

	/// <summary>
	/// Prefix of the per-picture unlock key; picture 3, for example, uses this prefix followed by
	/// "3".
	/// </summary>
	private string getFreeKey = "GetFreePicture_";

	private void Awake()
	{
		instance = this;
		showingAd = false;
		watchingAd = false;
		isGamePlay = false;
		imgFade.color = Color.black;
	}

	private void OnEnable()
    {
		starButton.OnClick += CollectStar;
	}

    private void OnDisable()
    {
		starButton.OnClick -= CollectStar;
	}

    public void ChangeSoundtrack()
    {
		MusicController.instance.PlayDrawingSoundtrack();
    }

	public void BackSelection()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		// ColoringSave checks this flag in its camera's next OnPreRender and writes the picture to
		// disk.
		save.shouldRender = true;
		World.newPainting = pictureIndex;
		goBack = true;
	}

	void PictureUnlock(int index)
	{
		pictureLocks[index] = false;
		// Child 2 of each picture button is its lock overlay.
		pictureButtons[index].transform.GetChild(2).gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{
		BannerLogic.ShowBanner(Common.AdsPosition.Top, false);
		ChangeSoundtrack();

		Brush();

		skipSound = false;

		int countOfColors = colorsList.Length;
		for (int i = 0; i < countOfColors; i++)
		{
			ColoringPalette palette = Instantiate(prefabColor, colors).GetComponent<ColoringPalette>();
			palette.color = colorsList[i];
			palette.index = i;
		}

		countOfColors = pictureButtons.Length;
		for (int i = 0; i < countOfColors; i++)
		{
			// Copies the loop variable so each click handler keeps its own picture index instead
			// of sharing i.
			int index = i;
			pictureButtons[i].onClick.AddListener(() =>
			{
				SoundController.instance.PlaySound(Sounds.ButtonClick);
				if (pictureLocks[index])
				{
					if (Common.CHANNEL_TEST)
					{
						WJUtils.SetGetFreeUnlocked((getFreeKey + index), true);

						PictureUnlock(index);
						OpenPicture(index);
					}
					else
					{
						if (WJUtils.IsGetFreeRewardVideoReady(true))
						{
							adPictureIndex = index;
							WJUtils.PlayGetFreeRewardVideo(getFreeKey + adPictureIndex, true);
							watchingAd = true;
						}
						else
						{
							GlobalMessage.Show(null);
						}
					}
				}
				else
				{
					OpenPicture(index);
				}
			});

			// The first two pictures keep their serialized lock state. From the third on, the
			// stored lock is loaded, and the picture is unlocked when ads are removed or the video
			// reward was already granted.
			if (i < 2)
				continue;
			
			pictureLocks[i] = PlayerDataManager.Instance.GetPictureLock(i);

			Debug.LogError(WJUtils.IsGetFreeUnlocked(getFreeKey + i));
			if (Common.IsAdsRemoved() || WJUtils.IsGetFreeUnlocked(getFreeKey + i))
			{
				PictureUnlock(i);
			}
			if (!pictureLocks[i])
			{
				pictureButtons[i].transform.GetChild(2).gameObject.SetActive(false);
			}
		}

		foreach (int starIndex in PlayerDataManager.Instance.AvailableDrawingStars)
        {
			starIcons[starIndex].gameObject.SetActive(true);
		}
	}

	void OpenPicture(int index)
	{
		WJUtils.HideAds();
		// The star button shows only when this picture still has an uncollected drawing star.
		starButton.gameObject.SetActive(PlayerDataManager.Instance.AvailableDrawingStars.Contains(index));

		pictureIndex = index;
		uiGame.SetActive(true);
		uiSelection.SetActive(false);

		pictures[pictureIndex].SetActive(true);
		drawAreaCollider = pictures[pictureIndex].GetComponent<PictureDrawArea>().drawAreaCollider;

		save.drawCanvas = pictureCanvases[pictureIndex].transform;

		Texture2D pictureTexture = save.drawCanvas.GetComponent<ColoringPart>().texture;
		save.imageWidth = pictureTexture.width;
		save.imageHeight = pictureTexture.height;
		// Must come after the canvas, width and height assignments above, because CameraSetup
		// sizes its RenderTexture and camera from them.
		save.CameraSetup();

		btnSave.SetActive(false);

		gameCamera.orthographicSize = pictureCamSizes[index];

		// Enables DrawUpdate; until this is set, drags on the selection screen draw nothing.
		isGamePlay = true;
	}

	public void Done()
	{
		save.shouldRender = true;
		World.newPainting = pictureIndex;

		Back();
	}

	public void Bucket()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);

		// Bucket leaves currentSound unchanged. With the bucket selected DrawUpdate never runs, so
		// no loop sound plays.
		isBucket = true;
		isEraser = false;

		goBrush.SetActive(false);
		goBucket.SetActive(true);
		goEraser.SetActive(false);

		btnBucket.interactable = false;
		btnBrush.interactable = true;
		btnEraser.interactable = true;
	}

	public void Brush()
	{
		if (!skipSound)
        {
			SoundController.instance.PlaySound(Sounds.ButtonClick);
		}

		isBucket = false;
		isEraser = false;

		goBrush.SetActive(true);
		goBucket.SetActive(false);
		goEraser.SetActive(false);

		btnBucket.interactable = true;
		btnBrush.interactable = false;
		btnEraser.interactable = true;

		currentSound = Sounds.DrawLoop;
	}

	public void Eraser()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);

		btnBucket.interactable = true;
		btnBrush.interactable = true;
		btnEraser.interactable = false;

		isEraser = true;
		isBucket = false;

		goBrush.SetActive(false);
		goBucket.SetActive(false);
		goEraser.SetActive(true);

		currentSound = Sounds.EraseLoop;
	}

	public void Back()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		goBack = true;
	}

	public void Clear()
	{
		SoundController.instance.PlaySound(Sounds.ButtonClick);
		// Child 2 of the picture is its canvas holding the ColoringParts, and each part's
		// RenderTexture is wiped back to white.
		Transform canvas = pictures[pictureIndex].transform.GetChild(2);
		int countOfChildren = canvas.childCount;
		for (int i = 0; i < countOfChildren; i++)
		{
			SetupCamera(canvas.GetChild(i).GetComponent<ColoringPart>());
			RenderTexture.active = drawCamera.targetTexture;
			GL.Clear(true, true, Color.white);
			RenderTexture.active = null;
		}
	}

	public void SetupCamera(ColoringPart part)
	{
		drawCamera.transform.localPosition = part.transform.position + Vector3.back * 10;
		drawCamera.targetTexture = part.rt;

		// Matches the 100 pixels-per-unit size that ColoringPart gives itself. A 256-pixel-high
		// texture gives size 1.28, so the camera frames the part's full height.
		drawCamera.orthographicSize = part.texture.height / 100.0f / 2f;
	}

    private void CollectStar()
    {
		List<int> starsList = PlayerDataManager.Instance.AvailableDrawingStars.ToList();
		// Removes the current picture's star from a copy of the list, then writes the whole list
		// back through the setter.
		starsList.Remove(pictureIndex);
		PlayerDataManager.Instance.AvailableDrawingStars = starsList;
    }

	void PlayColoringSound()
    {
		// Only one loop sound plays at a time; calling this again while it runs does nothing.
		if (coloringSounds == null)
		{
			coloringSounds = SoundController.instance.PlayLoopSound(currentSound, false);
		}
    }

	void StopColoringSound()
    {
		if(coloringSounds != null)
        {
			coloringSounds.Stop();
			SoundController.instance.StopLoopSound(currentSound);
			coloringSounds = null;
        }
    }

	/// <summary>
	/// Plays the loop sound while the stroke is over the current picture's draw area and stops it
	/// outside that area.
	/// </summary>
	void IsDrawing(Vector2 _pos)
    {
		if(raycast(_pos, out var coll, drawAreaCollider))
        {
			PlayColoringSound();
		}
        else
        {
			StopColoringSound();
		}
    }

	/// <summary>
	/// Returns true only if the given collider is among all 2D colliders overlapping the point; the
	/// match is handed back through coll.
	/// </summary>
	public bool raycast(Vector2 pos, out Collider2D coll, Collider2D _colliderToFind)
	{
		coll = null;
		Collider2D[] cols = Physics2D.OverlapPointAll(pos);
		foreach (var c in cols)
		{
			if(c == _colliderToFind)
            {
				coll = c;
				break;
			}
		}

		return coll != null;
	}

	void DrawUpdate()
	{
		if (isGamePlay == false)
		{
			return;
		}

		Vector2 clickPosition = gameCamera.ScreenToWorldPoint(Input.mousePosition);

		// The drawTextureSize factors cancel, leaving the movement in world units times 100.
		// Moving 0.02 units gives 2 and draws; moving 0.005 gives 0.5 and only stops the sound. At
		// the start of a stroke the distance is measured from the previous stroke's last point.
		float dist = 1 / drawTextureSize * Vector2.Distance(clickPosition, lastDrawPos) * 100 * drawTextureSize;

		Color drawColor = this.drawColor;
		if (isEraser) drawColor = Color.white;

		if (dist > 1)
		{
			if (wasDrawing == false) lastDrawPos = clickPosition;

			IsDrawing(clickPosition);

			// Brush width in world units; a drawSize of 64 gives 0.5.
			float realSize = 1 / drawTextureSize * drawSize;

			if (coloringSounds != null)
				coloringSounds.pitch = 1 + dist / 100;

			GameObject point = Instantiate(prefabDrawCircle, clickPosition, Quaternion.identity);
			point.transform.localScale = Vector3.one * realSize;
			point.GetComponent<SpriteRenderer>().color = drawColor;
			Destroy(point, 0.1f);

			if (wasDrawing)
			{
				// Segment length in world units is the distance times 100 over 128, so 0.64 units
				// gives 0.5. The rect is placed at the previous point and turned to face the new
				// one.
				float segmentLength = 1 / drawTextureSize * Vector2.Distance(clickPosition, lastDrawPos) * 100;

				GameObject segment = Instantiate(prefabDrawRect, lastDrawPos, Quaternion.identity);
				segment.transform.localScale = new Vector3(segmentLength, realSize, 1);
				segment.transform.right = (clickPosition - lastDrawPos).normalized;
				segment.GetComponent<SpriteRenderer>().color = drawColor;
				Destroy(segment, 0.1f);
			}

			lastDrawPos = clickPosition;
			wasDrawing = true;
		}
		else
		{
			StopColoringSound();
		}
	}

	bool FadeOut()
	{
		if(GlobalMessage.IsActive())
		{
			GlobalMessage.Hide();
		}

		// Raises alpha by 1.5 per second, so going from 0 to full black takes about two thirds of
		// a second; returns true once fully black.
		fade += Time.deltaTime * 1.5f;

		imgFade.color = new Color(0, 0, 0, fade);

		if (fade >= 1)
		{
			return true;
		}

		return false;
	}

	// Update is called once per frame
	void Update()
	{
		if(watchingAd)
		{
			// Polls the ad result. A matching key means the reward for this picture was granted,
			// and the failure value means it was not. Either way the key is reset so the result is
			// handled only once.
			if(CalneNor.CalneNor.instance.currentGetFreeKey == getFreeKey + adPictureIndex)
			{
				PictureUnlock(adPictureIndex);
				OpenPicture(adPictureIndex);
				watchingAd = false;
				CalneNor.CalneNor.instance.currentGetFreeKey = "";
			}
			else if(CalneNor.CalneNor.instance.currentGetFreeKey == CalneNor.CalneNor.instance.getFreeFailed)
			{
				watchingAd = false;
				CalneNor.CalneNor.instance.currentGetFreeKey = "";
			}
		}

		if (goBack)
		{
			if (FadeOut())
			{
				Common.ShowChartBoostOutGame();
				SceneManager.LoadScene((int)Scenes.Game);
			}
			// While leaving, the rest of Update is skipped, so input and drawing stop during the
			// fade.
			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu))
		{
			goBack = true;
		}

		// Fades in at 2 per second, so the starting value of 1 clears in half a second.
		if(fade > 0)
			fade -= Time.deltaTime * 2f;

		imgFade.color = new Color(0, 0, 0, fade);

		if(Input.GetMouseButtonDown(0))
        {
			Vector3 mouseWorldPosition = gameCamera.ScreenToWorldPoint(Input.mousePosition);
			mouseWorldPosition.z = gameCamera.transform.position.z;
			RaycastHit2D hit = Physics2D.GetRayIntersection(new Ray(mouseWorldPosition, new Vector3(0, 0 , 1)));
			// A zero-direction raycast of length 20 finds the collider under the point. That
			// collider decides which part the next strokes and bucket fills go to.
			hit = Physics2D.Raycast(mouseWorldPosition, Vector2.zero, 20.0f);
			if(hit.collider != null)
            {
				ColoringPart collidedPart = hit.collider.gameObject.GetComponent<ColoringPart>();
				if(collidedPart != null)
                {
					SetupCamera(collidedPart);

					if (isBucket)
					{
						RenderTexture.active = drawCamera.targetTexture;
						GL.Clear(true, true, drawColor);
						RenderTexture.active = null;
						SoundController.instance.PlaySound(Sounds.PaintBucket);
					}
				}
            }
        }

		if (Input.GetMouseButton(0) && !isBucket)
		{
			DrawUpdate();
		}
		else
		{
			// Clearing wasDrawing makes the next stroke start fresh instead of being joined to
			// this one by a segment.
			wasDrawing = false;
			StopColoringSound();
		}
	}
}

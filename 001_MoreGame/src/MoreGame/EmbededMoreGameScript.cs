/*
 * Shows a promotional game icon on a UI element and opens the more-game dialog when it is tapped.
 * Start is a coroutine that makes sure a WebImage is present, sets the first icon, reports the
 * show and hooks pointer events. A drag start marks the next pointer-up so it is not treated as a
 * tap. Update re-enables tapping every 60 frames and picks a new icon every 600 frames. Two static
 * helpers collect the instances, or the big buttons, that are fully visible to a camera.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using ContainerCoreMain;
using TORVILOR;
using TORVILOR.MODULE;

namespace MoreGame {
	public class EmbededMoreGameScript : MonoBehaviour {
		
		/// <summary>
		/// Its string form is sent with both the show report and the click report.
		/// </summary>
		public MoreGameType MoreGameType = MoreGameType.moregame_butt_game_own;
		/// <summary>
		/// Corner mark width as a fraction of the icon width: 0.3 on a 200-wide icon gives a
		/// 60-wide mark.
		/// </summary>
		[Tooltip("角标大小")]
		public float CornerSizeScale = 0.3f;
		private UnityEngine.UI.WebImage _rawImage;
		/// <summary>
		/// Cleared after each accepted tap and set again by Update on frames divisible by 60, so at
		/// most one tap goes through per 60-frame window.
		/// </summary>
		private bool isClickable = true;
		/// <summary>
		/// Keeps the last non-empty link; a model without a link leaves the previous value in
		/// place.
		/// </summary>
		private string mCurrentUrl = string.Empty;

		/// <summary>
		/// Instances with this set are left out by GetAllVisibleScripts.
		/// </summary>
		public bool isEmbedded = false;

		[Tooltip("是否显示角标")]
		public bool IsShowAdCornerMark = false;

		private ImageWithRoundedCorners _RoundScript;

		/// <summary>
		/// Every access also ensures the rounded-corner component exists and points the image's
		/// cache callback at PromoteManager, so any code that reads this getter gets both set up.
		/// </summary>
		private UnityEngine.UI.WebImage mRawImage {
			get {
				if (_rawImage == null) {
					_rawImage = GetComponent<UnityEngine.UI.WebImage> ();
				}
				if(_RoundScript == null) {
					_RoundScript = this.GetOrAddComponent<ImageWithRoundedCorners> ();
				}
				if (_rawImage && _rawImage.cacheImageAction == null) {
					_rawImage.cacheImageAction = PromoteManager.Instance.OnTextureFetched;
				}
				return _rawImage;
			}
		}


		/// <summary>
		/// Set by a drag start so that the pointer-up ending that drag is swallowed instead of
		/// counted as a tap.
		/// </summary>
		private bool isDragged = false;
		private AudioSource mAudioSource;
		private AudioSource audioSource {
			get {
				if (!mAudioSource) {
					mAudioSource = GetComponent<AudioSource> ();
				}
				if (!mAudioSource) {
					mAudioSource = gameObject.AddComponent<AudioSource> ();
				}
				return mAudioSource;
			}
		}

		/// <summary>
		/// The "button" clip is loaded from Resources on every click.
		/// </summary>
		private void PlayClickSound()
		{
			audioSource.clip = Resources.Load<AudioClip>("button");
			audioSource.Play();
		}
		private RawImage mMarker;

		/// <summary>
		/// Builds the mark once as a child RawImage with a bottom-left pivot; later calls only
		/// reload its texture when the name differs, then reposition, resize and round it.
		/// </summary>
		void SetCornerMark(string markType = "ad", float roundAngle = 15) {
			if (!mMarker) {
				if (mRawImage != null) {
					var parentObj = mRawImage.gameObject;
					var markGo = new GameObject ();
					mMarker = markGo.AddComponent<RawImage> ();
					mMarker.name = "AdCornerMark";
					mMarker.rectTransform.pivot = new Vector2 (0, 0);
					mMarker.rectTransform.SetParent (parentObj.transform);
					mMarker.rectTransform.localScale = Vector3.one;
					mMarker.rectTransform.localRotation = Quaternion.identity;
				}
                else
                {
                    PromoteManager.LogError("No find ad conrner mark resource!");
                }
			}
			if (mMarker) {
				//设置角标资源
				if (mMarker.texture == null || mMarker.texture.name != markType) {
					// In a Chinese locale "cn" is appended to the resource name, giving for
					// example "adcn".
					var tex = Resources.Load<Texture>(markType + (I18N.isChinese ? "cn" : ""));
					mMarker.texture = tex;
					mMarker.SetNativeSize ();
				}
				//根据父亲大小和图片大小设置角标
				var parentSize = mRawImage.rectTransform.rect.size;
				// Offsets the mark by half the parent size from the parent's origin, which is the
				// parent's bottom-left corner when its pivot is centered.
				mMarker.rectTransform.localPosition = new Vector3 (-parentSize.x * .5f, -parentSize.y * .5f, 0);

				var markSize = new Vector2 (mMarker.texture.width, mMarker.texture.height);
				// Keeps the texture's aspect ratio while fixing the width: a 64×32 mark on a
				// 200-wide icon with scale 0.3 becomes 60×30.
				mMarker.rectTransform.sizeDelta = markSize * parentSize.x / markSize.x * CornerSizeScale;

				var markRound = mMarker.GetOrAddComponent<ImageWithIndependentRoundedCorners> ();
				// Only the fourth component of r gets the radius; the other three corners stay
				// square.
				markRound.r = new Vector4 (0, 0, 0, roundAngle);
				markRound.Refresh ();
			}
		}



		/// <summary>
		/// A RawImage and a WebImage are both UI graphics and cannot share a GameObject, so any
		/// RawImage is destroyed and one frame passes before the WebImage is added.
		/// </summary>
		IEnumerator Start() {
			if (mRawImage == null) {
				var rawimage = GetComponent<RawImage> ();
				if (rawimage) {
					GameObject.Destroy (rawimage);
				}
				yield return null;
				_rawImage=gameObject.AddComponent<UnityEngine.UI.WebImage>();
			}
			// Waits one extra frame if the image still cannot be resolved, then carries on either
			// way.
			if (!mRawImage) {
				yield return null;
			}
			SetGameIcon ();
			WJUtils.ReportMoreGameShow (MoreGameType.ToString ());

			// Removing each handler before adding it keeps it from being registered twice.
			var eventTriggerListener = EventTriggerListener.Get (gameObject);
			eventTriggerListener.OnUp -= OnPointerUp;
			eventTriggerListener.OnUp += OnPointerUp;

			eventTriggerListener.OnBeginDragging -= OnBeginDrag;
			eventTriggerListener.OnBeginDragging += OnBeginDrag;

			if (IsShowAdCornerMark) {
				SetCornerMark ("ad", 15);
			}

		}

		private void OnBeginDrag(GameObject go, PointerEventData eventData) {
			isDragged = true;
		}

		private void OnPointerUp(GameObject go, PointerEventData eventData) {
			if (isDragged) {
				isDragged = false;
				return;
			}
			if (isClickable) {
				PlayClickSound ();

				// With parental control on, the dialog opens only if the gate's callback reports
				// true. The gate is shown on the root canvas, or on the nearest parent canvas if
				// the root has none.
				if (IScriptableObjectReader<SettingReader, SettingAsset>.ScriptableObject.IsParentControlEnable) {
					var canvas = transform.root.GetComponent<Canvas> ();
					if (!canvas) {
						canvas = GetComponentInParent<Canvas> ();
					}
					ParentControlManager.Show(Screen.width > Screen.height, (bool t) => {
						if (t) {
							OnMoreGameClicked ();
						}
					}, canvas);
				} else {
					OnMoreGameClicked ();
				}

				// Tapping is disabled here even when the gate later refuses.
				isClickable = false;
			}
		}

		void Update() {
			// At 60 fps this re-enables tapping about once a second and swaps the icon about every
			// ten seconds.
			if (Time.frameCount % 60 == 0) {
				isClickable = true;
			}
			if (Time.frameCount % 600 == 0 && mRawImage && PromoteManager.Instance) {
				SetGameIcon ();
			}
		}

		private void OnMoreGameClicked() {
			WJUtils.ShowMoreGameDialog ();
			if (PromoteManager.Instance.IsEntryDataReady) {
				WJUtils.ReportMoreGameClick (MoreGameType.ToString ());
			}
		}

		/// <summary>
		/// An already loaded texture is used directly; otherwise the URL is handed to the WebImage
		/// to fetch.
		/// </summary>
		private void SetGameIcon() {
			var displayModel = PromoteManager.Instance.GetRandomIcon ();
			if (mRawImage) {
				if (displayModel.icon) {
					mRawImage.texture = displayModel.icon;
				} else {
					mRawImage.url = displayModel.iconUrl;
				}
			}
			if (IsShowAdCornerMark && displayModel.markType == "ad") {
				SetCornerMark ("ad", 15);
			}
			// _RoundScript is assigned by the mRawImage getter used above.
			_RoundScript.SetRadius (displayModel.roundAngle);

			if (!string.IsNullOrEmpty (displayModel.link)) {
				PromoteManager.Log ("MoreGame Internal open: " + displayModel.link);
				mCurrentUrl = displayModel.link;
			} else {
				PromoteManager.Log ("MoreGame Internal open default: " + mCurrentUrl);
			}
		}

		/// <summary>
		/// Falls back to Camera.main and keeps only non-embedded instances whose RectTransform is
		/// fully visible.
		/// </summary>
		public static EmbededMoreGameScript[] GetAllVisibleScripts(Camera camera = null) {
			if (camera == null) {
				camera = Camera.main;
			}
			List<EmbededMoreGameScript> list = new List<EmbededMoreGameScript> ();
			var scripts = FindObjectsOfType<EmbededMoreGameScript> ();
			foreach (var script in scripts) {
				if (!script.isEmbedded) {
					var rect = script.transform as RectTransform;
					if (rect && rect.IsFullyVisibleFrom (camera)) {
						list.Add (script);
					}
				}
			}
			return list.ToArray ();
		} 
		/// <summary>
		/// Same visibility filter applied to big buttons, without the isEmbedded check;
		/// PromoteUIManager uses this to detect them on screen.
		/// </summary>
		public static MoreGameBigButton[] GetAllVisibleBigMoreGame(Camera camera = null) {
			if (camera == null) {
				camera = Camera.main;
			}
			List<MoreGameBigButton> list = new List<MoreGameBigButton> ();
			var scripts = FindObjectsOfType<MoreGameBigButton> ();
			foreach (var script in scripts) {
				var rect = script.transform as RectTransform;
				if (rect && rect.IsFullyVisibleFrom (camera)) {
					list.Add (script);
				}
			}
			return list.ToArray ();
		}
	}
}

/*
 * Shows a short-lived speech bubble with a need icon above a person. Speak decides whether to show
 * it and picks the icon and tint, then a coroutine fades the bubble in, holds it, fades it out and
 * deactivates the object. A static counter on GameController tracks how many bubbles are up, and
 * isActivated stops a bubble from restarting while it is showing. While active, Update turns the
 * bubble to match the camera parent's rotation.
 */
using UnityEngine;
using System.Collections;

public class SpeechBubbleUI : MonoBehaviour
{
	/// <summary>
	/// On each frame of a fade, alpha changes by fadeTime * fadeSpeed, which is 0.05 with these
	/// defaults.
	/// </summary>
	[SerializeField]
	private float fadeSpeed = 0.1f;

	[SerializeField]
	private float fadeTime = 0.5f;

	Camera mainCamera;
	SpriteRenderer speechBubbleSprite;
	SpriteRenderer icon;
	Animator animator;
	public bool shouldDisplaySpeechBubble;
	public bool isActivated;

	float currentRotation;
	float lockRotZ;

	Vector3 iconTopRightScale;
	Vector3 iconTopLeftScale;
	Vector3 iconBottomLeftScale;
	Vector3 iconBottomRightScale;

	Vector3 iconTopRightPosition;
	Vector3 iconTopLeftPosition;
	Vector3 iconBottomLeftPosition;
	Vector3 iconBottomRightPosition;

	Color colorToFade;
	float displaySeconds;
	float fade;
	int randomNbr;

	void Awake ()
	{
		speechBubbleSprite = transform.Find ("SpeechBubbleSprite").GetComponent<SpriteRenderer> ();
		icon = speechBubbleSprite.transform.Find ("SpeechBubbleIcon").GetComponent<SpriteRenderer> ();
		animator = transform.Find ("SpeechBubbleSprite").GetComponent<Animator> ();

		// The four scales mirror the sprite across x, y or both, one per corner, and keep the
		// icon's z scale.
		iconTopRightScale = new Vector3 (1, 1, icon.transform.localScale.z);
		iconTopLeftScale = new Vector3 (-1, 1, icon.transform.localScale.z);
		iconBottomLeftScale = new Vector3 (-1, -1, icon.transform.localScale.z);
		iconBottomRightScale = new Vector3 (1, -1, icon.transform.localScale.z);

		iconTopRightPosition = new Vector3 (0.335f, 0.415f, speechBubbleSprite.transform.position.z);
		iconTopLeftPosition = new Vector3 (0.335f, 0.415f, speechBubbleSprite.transform.position.z);
		iconBottomLeftPosition = new Vector3 (0.335f, 0.415f, speechBubbleSprite.transform.position.z);
		iconBottomRightPosition = new Vector3 (0.335f, 0.415f, speechBubbleSprite.transform.position.z);
	}

	void Start ()
	{
		speechBubbleSprite.transform.localScale = Vector3.one;
		mainCamera = Singleton<GameController>.Instance.mainCamera;
		currentRotation = mainCamera.transform.parent.eulerAngles.z;
		// The bubble starts hidden; Speak reactivates it.
		gameObject.SetActive (false);
	}

	void Update ()
	{
		CompensateCameraRotation ();
	}

	/// <summary>
	/// Ignored while a bubble is already showing. An impossible activity always shows a red bubble
	/// for 7.5 seconds with the animator at 5x speed. Otherwise a white bubble for 5 seconds shows
	/// only if fewer than 50 bubbles are up and Utils.RandomRangeF(0, 1) returns less than 0.5.
	/// </summary>
	public void Speak (Enums.IconType iconType, bool activityPossible)
	{
		if (!isActivated) {
			shouldDisplaySpeechBubble = false;
			SetIcon (iconType);
			if (!activityPossible) {
				colorToFade = Singleton<DataPlaceholder>.Instance.lightRedColor;
				animator.speed = 5;
				displaySeconds = 7.5f;
				shouldDisplaySpeechBubble = true;
			} else if (GameController.nbrOfShownSpeechBubbles < 50 && Utils.RandomRangeF (0, 1) < 0.5f) {
				colorToFade = Singleton<DataPlaceholder>.Instance.whiteColor;
				animator.speed = 1;
				displaySeconds = 5;
				shouldDisplaySpeechBubble = true;
			}

			if (shouldDisplaySpeechBubble) {
				isActivated = true;
				gameObject.SetActive (true);
				StartCoroutine (DisplaySpeechBubble (displaySeconds));
			}
		}
	}

	/// <summary>
	/// The counter is raised here and lowered only at the end, so each bubble that finishes its
	/// fade-out frees its slot. With the default step of 0.05, fading in takes about 20 frames,
	/// then the bubble holds for the given seconds and fades out at the same rate.
	/// </summary>
	IEnumerator DisplaySpeechBubble (float seconds)
	{
		GameController.nbrOfShownSpeechBubbles += 1;
		fade = 0.0f;
		while (fade < 1.0f) {
			fade += fadeTime * fadeSpeed;
			speechBubbleSprite.color = new Color (colorToFade.r, colorToFade.g, colorToFade.b, fade);
			icon.color = new Color (255, 255, 255, fade);
			yield return null;
		}

		yield return new WaitForSeconds (seconds);

		// The loop checks the sprite's alpha rather than fade; both hold the same value here.
		while (speechBubbleSprite.color.a > 0.0f) {
			fade -= fadeTime * fadeSpeed;
			speechBubbleSprite.color = new Color (colorToFade.r, colorToFade.g, colorToFade.b, fade);
			icon.color = new Color (255, 255, 255, fade);
			yield return null;
		}

		gameObject.SetActive (false);
		isActivated = false;
		GameController.nbrOfShownSpeechBubbles -= 1;
	}

	void CompensateCameraRotation ()
	{
		// Only while the bubble is showing, its world z rotation is set to the camera parent's z
		// rotation on every frame.
		if (isActivated) {
			currentRotation = mainCamera.transform.parent.eulerAngles.z;
			if (currentRotation != lockRotZ) {
				lockRotZ = mainCamera.transform.parent.eulerAngles.z;
			}

			transform.eulerAngles = new Vector3 (0, 0, lockRotZ);
		}
	}

	void RandomizePlacement ()
	{
		// Random.Range with int arguments excludes 4, so randomNbr runs from 0 to 3, one value per
		// corner; placement changes only while the object is active.
		randomNbr = Random.Range (0, 4);

		if (gameObject.activeInHierarchy) {
			if (randomNbr == 0) {
				transform.localScale = new Vector3 (1, 1, transform.localScale.z);
				speechBubbleSprite.transform.localScale = iconTopRightScale;
				icon.transform.localScale = iconTopRightScale;
				icon.transform.localPosition = iconTopRightPosition;
			} else if (randomNbr == 1) {
				transform.localScale = new Vector3 (-0.2f, 0.2f, transform.localScale.z);
				speechBubbleSprite.transform.localScale = iconTopLeftScale;
				icon.transform.localScale = iconTopLeftScale;
				icon.transform.localPosition = iconTopLeftPosition;
			} else if (randomNbr == 2) {
				transform.localScale = new Vector3 (-0.2f, -0.2f, transform.localScale.z);
				speechBubbleSprite.transform.localScale = iconBottomLeftScale;
				icon.transform.localScale = iconBottomLeftScale;
				icon.transform.localPosition = iconBottomLeftPosition;
			} else if (randomNbr == 3) {
				transform.localScale = new Vector3 (0.2f, -0.2f, transform.localScale.z);
				speechBubbleSprite.transform.localScale = iconBottomRightScale;
				icon.transform.localScale = iconBottomRightScale;
				icon.transform.localPosition = iconBottomRightPosition;
			}
		}
	}

	void SetIcon (Enums.IconType iconType)
	{
		// Icon types map to fixed indices 0 to 8 in speechBubbleIcons, so that array needs at
		// least nine entries; any other type keeps the previous sprite.
		if (iconType == Enums.IconType.TimeIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [0];
		} else if (iconType == Enums.IconType.BathroomIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [1];
		} else if (iconType == Enums.IconType.RestaurantIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [2];
		} else if (iconType == Enums.IconType.RestingIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [3];
		} else if (iconType == Enums.IconType.ShoppingIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [4];
		} else if (iconType == Enums.IconType.DepartureIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [5];
		} else if (iconType == Enums.IconType.SecurityIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [6];
		} else if (iconType == Enums.IconType.BaggageIcon) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [7];
		} else if (iconType == Enums.IconType.Confused) {
			icon.sprite = Singleton<DataPlaceholder>.Instance.speechBubbleIcons [8];
		}
	}
}

/*
 * Keeps a sprite progress bar hovering 0.75 units above a person, unrotated, using the filler's x
 * scale as the fill amount. Initialize must run first, since Update and every other method use the
 * references it caches.
 */
using UnityEngine;

public class ProgressBarUI : MonoBehaviour
{
	SpriteRenderer progressBarBackgroundSprite;
	SpriteRenderer progressBarFillerSprite;
	Transform parentPersonTransform;

	// Always disable rotations
	Vector2 fixedRotation;

	public void Initialize (Transform parentTransform)
	{
		progressBarBackgroundSprite = GetComponent<SpriteRenderer> ();
		progressBarFillerSprite = transform.Find ("Filler").GetComponent<SpriteRenderer> ();
		parentPersonTransform = parentTransform;
		fixedRotation = new Vector3 (0, 0, 0);

		gameObject.SetActive (false);
	}

	void Update ()
	{
		if (gameObject.activeInHierarchy) {
			// The two-argument Vector3 sets z to 0 on every frame.
			transform.position = new Vector3 (parentPersonTransform.position.x, parentPersonTransform.position.y + 0.75f);
			transform.eulerAngles = fixedRotation;
		}
	}

	public void ToggleProgressBar (bool status)
	{
		ResetProgressBar ();
		transform.position = new Vector3 (parentPersonTransform.position.x, parentPersonTransform.position.y + 0.75f);
		transform.eulerAngles = fixedRotation;
		gameObject.SetActive (status);
	}

	public void SetProgressBarPercentage (float percentageValue)
	{
		// Showing an inactive bar goes through ToggleProgressBar, which resets the fill before the
		// new value is written.
		if (!gameObject.activeSelf) {
			ToggleProgressBar (true);
		}

		if (float.IsNaN (percentageValue)) {
			percentageValue = 0;
		}
		// NaN becomes 0 and the value is clamped, so 0.4 gives a filler x scale of 0.4 and 1.3
		// gives 1.
		progressBarFillerSprite.transform.localScale = new Vector2 (Mathf.Clamp01 (percentageValue), progressBarFillerSprite.transform.localScale.y);
	}

	void ResetProgressBar ()
	{
		progressBarFillerSprite.transform.localScale = new Vector2 (0, progressBarFillerSprite.transform.localScale.y);
	}
}

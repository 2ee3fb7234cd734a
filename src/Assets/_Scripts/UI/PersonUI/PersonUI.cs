/*
 * Base panel for a person: Awake builds the thought bubble, lock button and photo once, then
 * LoadPanel binds the panel to one PersonModel, places it relative to that person, refreshes the
 * photo and trail, and shows it. HidePanel hides the trail and the thought bubble again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PersonUI : GenericObjectPanelUI
{
	protected PersonModel personModel;
	protected Image thoughtBubble;
	protected Text thoughtsText;
	protected Trail trail;
	protected PersonPhotoUI personPhotoUI;
	protected Transform personPhotoPosition;
	protected Button lockButton;

	protected void Awake ()
	{
		base.Awake ();
		thoughtBubble = transform.Find ("ThoughtBubble").GetComponent<Image> ();
		thoughtsText = transform.Find ("ThoughtBubble").GetComponentInChildren<Text> ();
		lockButton = transform.Find ("LockButton").GetComponent<Button> ();
		// Clicking the lock only sets the inherited lockPanel flag; nothing in this class clears
		// it.
		lockButton.onClick.AddListener (delegate {
			lockPanel = true;
		});

		personPhotoPosition = transform.Find ("PersonPhotoPos");
		// The photo is spawned under PersonPhotoPos, and its local position is zeroed so it sits
		// exactly on that anchor.
		GameObject personPhotoObj = Instantiate (Singleton<DataPlaceholderPerson>.Instance.personPhotoContainer, personPhotoPosition);
		personPhotoUI = personPhotoObj.GetComponent<PersonPhotoUI> ();
		personPhotoUI.InitializePersonPhoto ();
		personPhotoObj.transform.localPosition = Vector3.zero;
	}

	public virtual void LoadPanel (PersonModel personModel)
	{
		this.personModel = personModel;
		referenceTransform = personModel.gameObject.transform;

		offsetX = 500;
		offsetY = 0;
		updateTextFrequency = 1.0f;

		personPhotoUI.SetPhotoSprites (personModel.personApperance);

		HideThoughtBubble ();

		// The trail is always hidden first and shown again only when the airport has a trail
		// scanner.
		trail = personModel.transform.Find ("Trail").GetComponent<Trail> ();
		if (trail != null) {
			trail.HideTrail ();

		}

		if (trail != null && Singleton<AirportController>.Instance.hasTrailScanner) {
			trail.ShowTrail ();
		}

		ShowPanel (true);
	}

	public void HideThoughtBubble ()
	{
		// Fades alpha to 0 over 0.25 seconds, following game time because ignoreTimeScale is
		// false.
		Color fadedColor = new Color (1, 1, 1, 0);
		thoughtBubble.CrossFadeColor (fadedColor, 0.25f, false, true);
		thoughtsText.CrossFadeColor (fadedColor, 0.25f, false, true);
	}

	public void ShowThoughtBubble ()
	{
		Color fadedColor = new Color (1, 1, 1, 1);
		thoughtBubble.CrossFadeColor (fadedColor, 0.25f, false, true);
		thoughtsText.CrossFadeColor (fadedColor, 0.25f, false, true);
	}

	public override void HidePanel ()
	{
		base.HidePanel ();
		if (trail != null) {
			trail.HideTrail ();
		}
		HideThoughtBubble ();
	}
}

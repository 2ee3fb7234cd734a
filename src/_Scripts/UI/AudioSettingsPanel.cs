/*
 * Drives an audio settings panel whose mute toggle and volume slider write straight into the
 * GameController's gameSettings and apply at once to the AudioListener. Awake registers the static
 * Instance, wires the listeners and hides the panel. ShowPanel reloads the controls from the
 * stored settings, and the save button persists them and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class AudioSettingsPanel : MonoBehaviour
{
	public static AudioSettingsPanel Instance;

	Toggle muteToggle;
	Slider volumeSlider;

	Button saveButton;

	void Awake()
	{
		Instance = this;
		Initialize();
		HidePanel();
		// Replaces the zero localPosition set in Initialize and puts the panel at the screen
		// centre in world units, e.g. (960, 540, 0) on a 1920x1080 screen.
		transform.position = new Vector3(Screen.width/2, Screen.height/2, 0);
	}

	public void Initialize()
	{
		Transform panel = transform.Find("Panel");

		transform.localPosition = Vector3.zero;

		// The toggle and slider sit under the "Panel" child, while SaveButton is looked up
		// directly under this object.
		muteToggle = panel.Find("MuteToggle").GetComponent<Toggle>();
		muteToggle.onValueChanged.AddListener((value) =>
		{
			Singleton<GameController>.Instance.gameSettings.mute = value;
			AudioListener.pause = value;
		});

		volumeSlider = panel.Find("VolumeSlider").GetComponent<Slider>();
		volumeSlider.minValue = 0f;
		volumeSlider.maxValue = 1f;
		volumeSlider.onValueChanged.AddListener((value) =>
		{
			Singleton<GameController>.Instance.gameSettings.volume = value;
			AudioListener.volume = value;
		});

		saveButton = transform.Find("SaveButton").GetComponent<Button>();
		saveButton.onClick.AddListener(() =>
		{
			Singleton<GameController>.Instance.SaveGameSettings();
			HidePanel();
		});
	}

	public void ShowPanel()
	{
		gameObject.SetActive(true);
		// Setting isOn or value fires the listeners above when the value changes, so the stored
		// settings are reapplied to the AudioListener.
		muteToggle.isOn = Singleton<GameController>.Instance.gameSettings.mute;
		volumeSlider.value = Singleton<GameController>.Instance.gameSettings.volume;
	}

	public void HidePanel()
	{
		gameObject.SetActive(false);
	}
}

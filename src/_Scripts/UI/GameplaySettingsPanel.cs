/*
 * Settings dialog that writes each control's change straight into GameController's gameSettings.
 * The save button persists the settings through SaveGameSettings and closes the panel. Initialize,
 * called from Awake, wires the listeners and fills the unit dropdown; ShowPanel copies the current
 * settings back into the controls. A unit's dropdown index is its position in Enum.GetValues, so
 * the option order and the lookups must use that same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class GameplaySettingsPanel : MonoBehaviour
{
	public static GameplaySettingsPanel Instance;

	Toggle autoSaveToggle;
	Dropdown unitSystemDropdown;
	Dropdown clockSettingDropdown;
	Toggle edgeScrollToggle;

	Button saveButton;

	void Awake()
	{
		Instance = this;
		Initialize();
		HidePanel();
		// Replaces the zero local position set in Initialize, centring the panel on the screen in
		// pixel coordinates.
		transform.position = new Vector3(Screen.width/2, Screen.height/2, 0);
	}

	public void Initialize()
	{
		Transform panel = transform.Find("Panel");

		transform.localPosition = Vector3.zero;

		edgeScrollToggle = panel.Find("EdgeScrollToggle").GetComponent<Toggle>();
		// Each listener changes the live settings at once; they are written to storage only when
		// Save is clicked.
		edgeScrollToggle.onValueChanged.AddListener((value) => 
		{
			Singleton<GameController>.Instance.gameSettings.edgeScroll = value;
		});

		autoSaveToggle = panel.Find("AutoSaveToggle").GetComponent<Toggle>();
		autoSaveToggle.onValueChanged.AddListener((value) => 
		{
			Singleton<GameController>.Instance.gameSettings.autoSave = value;
		});

		unitSystemDropdown = panel.Find("UnitSystemDropdown").GetComponent<Dropdown>();
		unitSystemDropdown.onValueChanged.AddListener((index) =>
		{
			SetUnitSystemDropDownIndex(index);
		});
		
		clockSettingDropdown = panel.Find("ClockSettingDropdown").GetComponent<Dropdown>();
		clockSettingDropdown.onValueChanged.AddListener((index) =>
		{
			SetClockSettingDropDownIndex(index);
		});
		
		// The save button sits directly under this transform, not under Panel.
		saveButton = transform.Find("SaveButton").GetComponent<Button>();
		saveButton.onClick.AddListener(() =>
		{
			Singleton<GameController>.Instance.SaveGameSettings();
			HidePanel();
		});

		// Enum.GetValues lists values in order of their underlying numbers, so dropdown index i
		// maps back to the same unit in SetUnitSystemDropDownIndex. Calling Initialize again would
		// add a second set of listeners and options.
		List<string> unitsToShow = new List<string>();
		List<Enums.UnitSystem> unitSystems = Enum.GetValues(typeof(Enums.UnitSystem)).Cast<Enums.UnitSystem>().ToList();

		for (int i = 0; i < unitSystems.Count; i++) 
		{
			unitsToShow.Add(Utils.ConvertEnumStringToReadableString(unitSystems[i].ToString()));
		}

		unitSystemDropdown.AddOptions(unitsToShow);
		HidePanel();
	}

	void SetUnitSystemDropDownIndex(int index)
	{
		Enums.UnitSystem selectedUnit = (Enums.UnitSystem)Enum.GetValues(typeof(Enums.UnitSystem)).GetValue(index);
		Singleton<GameController>.Instance.gameSettings.unitSystem = selectedUnit;
	}

	void SetClockSettingDropDownIndex(int index)
	{
		// Index 0 turns amPM off; any other index turns it on.
		if (index == 0)
			Singleton<GameController>.Instance.gameSettings.amPM = false;
		else
			Singleton<GameController>.Instance.gameSettings.amPM = true;
	}

	public void ShowPanel()
	{
		gameObject.SetActive(true);
		// Assigning these controls fires their listeners when the value changes, and the listeners
		// write the same values back into the settings.
		autoSaveToggle.isOn = Singleton<GameController>.Instance.gameSettings.autoSave;
		unitSystemDropdown.value = Array.IndexOf(Enum.GetValues(typeof(Enums.UnitSystem)), Singleton<GameController>.Instance.gameSettings.unitSystem);
		// The caption is set explicitly to the readable name of the current unit.
		unitSystemDropdown.captionText.text = Utils.ConvertEnumStringToReadableString(Singleton<GameController>.Instance.gameSettings.unitSystem.ToString()); 
		edgeScrollToggle.isOn = Singleton<GameController>.Instance.gameSettings.edgeScroll;
	}

	public void HidePanel()
	{
		gameObject.SetActive(false);
	}




}

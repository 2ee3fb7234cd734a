/*
 * Shows a fuel truck's details in a UI panel: Initialize looks up the child text and slider
 * widgets by name once, LoadDisplay binds the truck's model and shows the panel, and UpdatePanel
 * copies the model's values into the widgets. Initialize must run before the other two, and
 * LoadDisplay before UpdatePanel, because UpdatePanel reads the bound model.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelTruckUI : MonoBehaviour, IObjectPanel {
	// VehicleModel reference
	FuelTruckModel ftm;

	// General
	Text licensePlateNbrText;
	Transform healthPercentage;
	Slider healthPercentageSlider;
	Text healthPercentageText;
	Text statusText;

	Text fuelTypeText;
	Text fuelKGText;
	Transform fuelPercentage;
	Slider fuelPercentageSlider;
	Text fuelPercentageText;

	public void Initialize() {
		// General
		licensePlateNbrText = transform.Find("LicensePlateNbrText").GetComponent<Text>();
		healthPercentage = transform.Find("HealthPercentage").transform;
		// Each percentage group holds one slider and a child named SliderText that carries its
		// numeric label.
		healthPercentageSlider = healthPercentage.GetComponentInChildren<Slider>();
		healthPercentageText = healthPercentage.Find("SliderText").GetComponent<Text>();
		statusText = transform.Find("StatusText").GetComponent<Text>();

		fuelTypeText = transform.Find("FuelTypeText").GetComponent<Text>();
		fuelKGText = transform.Find("FuelKGText").GetComponent<Text>();
		// Fuel Percentage
		fuelPercentage = transform.Find("FuelPercentage").transform;
		fuelPercentageSlider = fuelPercentage.GetComponentInChildren<Slider>();
		fuelPercentageText = fuelPercentage.Find("SliderText").GetComponent<Text>();
	}

	public void LoadDisplay(FuelTruckController ftc) {
		ftm = ftc.GetModel<FuelTruckModel>();
		gameObject.SetActive(true);
	}

	public void UpdatePanel() {
		// General
		licensePlateNbrText.text = string.Concat("LICENSE NBR: ", ftm.licensePlateNbr);
		healthPercentageSlider.value = ftm.health;
		// Health is a fraction, so a health of 0.82 gives 82 and the N0 format shows "82%".
		healthPercentageText.text = string.Concat((ftm.health * 100f).ToString("N0"), "%");
		statusText.text = string.Concat("STATUS: N/A");

		fuelTypeText.text = string.Concat("FUEL TYPE: ", ftm.hauledFuelType);
		fuelKGText.text = string.Concat("FUEL (L): ", ftm.currentQuantityDelivered.ToString("N0"), "/", 
			ftm.maxDeliveryQuantityCapacity.ToString("N0"));
		// The fuel slider and its label both come from GetFuelPercentage, the current load against
		// capacity, so the two show the same value.
		fuelPercentageSlider.value = ftm.GetFuelPercentage();
		fuelPercentageText.text = string.Concat((ftm.GetFuelPercentage() * 100f).ToString("N0"), " %");
	}

	public void HidePanel() {
		
	}
}

/*
 * Drives a vehicle's lights. Awake finds the head and rear lights and the children of the
 * WarningLights and DecorationLights objects by name, sets default intensities and leaves
 * everything dark. Head and rear lights are switched on and off through their intensity, while
 * EnableDisableLights sets their enabled flag separately, so a light shows only when both allow
 * it. Brake lights brighten the rear pair, and ResetBreakLights restores them according to the
 * time of day. Warning lights flash in a coroutine that keeps running until
 * shouldFlashWarningLights is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleLightManager : MonoBehaviour
{
	public Light headLightRight;
	public Light headLightLeft;
	public Light rearLightRight;
	public Light rearLightLeft;

	private Transform warningLightsTransform;
	public List<Light> warningLights;
	private Transform decorationLightsTransform;
	public List<SpriteRenderer> decorationLights;

	public float headLightIntensity;
	public float rearLightIntensity;
	public float warningLightIntensity;

	/// <summary>
	/// True only when a WarningLights child exists and has at least one child light.
	/// </summary>
	public bool hasWarningLights;
	/// <summary>
	/// Set by FlashBreakLights and cleared by ResetBreakLights when it recognises the current day
	/// state.
	/// </summary>
	public bool rearIntensityHasChanged;
	public bool shouldFlashWarningLights;
	public bool warningLightsFlashing;

	private int lightCounter;

	void Awake() {
		headLightRight = this.transform.Find("HeadLightRight").GetComponent<Light>();
		headLightLeft = this.transform.Find("HeadLightLeft").GetComponent<Light>();
		rearLightRight = this.transform.Find("RearLightRight").GetComponent<Light>();
		rearLightLeft = this.transform.Find("RearLightLeft").GetComponent<Light>();

		warningLightsTransform = this.transform.Find("WarningLights");
		warningLights = new List<Light>();
		if (warningLightsTransform != null && warningLightsTransform.childCount > 0) {
			hasWarningLights = true;
		}
		// Unlike WarningLights, a DecorationLights child must exist, because the .transform access
		// on a missing result throws.
		decorationLightsTransform = this.transform.Find("DecorationLights").transform;
		decorationLights = new List<SpriteRenderer>();
		
		for (int i = 0; warningLightsTransform != null && i < warningLightsTransform.childCount; i++) {
			warningLights.Add(warningLightsTransform.GetChild(i).GetComponent<Light>());
		}
		for (int i = 0; i < decorationLightsTransform.childCount; i++) {
			decorationLights.Add(decorationLightsTransform.GetChild(i).GetComponent<SpriteRenderer>());
		}

		headLightIntensity = 3f;
		rearLightIntensity = 2f;
		warningLightIntensity = 3f;

		// Warning lights start disabled at full intensity, because flashing works by toggling
		// enabled rather than intensity.
		if (warningLights.Count > 0) {
			for (int i = 0; i < warningLights.Count; i++) {
				warningLights[i].enabled = false;
				warningLights[i].intensity = warningLightIntensity;
			}
		}

		DeactivateLights();
	}

	public void ActivateLights() {
		headLightRight.intensity = headLightIntensity;
		headLightLeft.intensity = headLightIntensity;
		rearLightRight.intensity = rearLightIntensity;
		rearLightLeft.intensity = rearLightIntensity;
		if (decorationLights.Count > 0) {
			for (int i = 0; i < decorationLights.Count; i++) {
				decorationLights[i].enabled = true;
			}
		}
	}

	public void DeactivateLights() {
		headLightRight.intensity = 0f;
		headLightLeft.intensity = 0f;
		rearLightRight.intensity = 0f;
		rearLightLeft.intensity = 0f;
		if (decorationLights.Count > 0) {
			for (int i = 0; i < decorationLights.Count; i++) {
				decorationLights[i].enabled = false;
			}
		}
	}

	public void EnableDisableLights(bool status) {
		headLightRight.enabled = status;
		headLightLeft.enabled = status;
		rearLightRight.enabled = status;
		rearLightLeft.enabled = status;
		if (decorationLights.Count > 0) {
			for (int i = 0; i < decorationLights.Count; i++) {
				decorationLights[i].enabled = status;
			}
		}
	}

	public void FlashBreakLights() {
		// With the default rear intensity of 2, this raises both rear lights to 4.
		rearLightRight.intensity = rearLightIntensity + 2f;
		rearLightLeft.intensity = rearLightIntensity + 2f;
		rearIntensityHasChanged = true;
	}

	public void ResetBreakLights() {
		if (Singleton<TimeController>.Instance.GetCurrentDayState() == Enums.DayState.Night || 
		    Singleton<TimeController>.Instance.GetCurrentDayState() == Enums.DayState.Evening) {
			rearLightRight.intensity = rearLightIntensity;
			rearLightLeft.intensity = rearLightIntensity;
			rearIntensityHasChanged = false;
		} else if (Singleton<TimeController>.Instance.GetCurrentDayState() == Enums.DayState.Noon ||
		           Singleton<TimeController>.Instance.GetCurrentDayState() == Enums.DayState.Morning || Singleton<TimeController>.Instance.GetCurrentDayState() == Enums.DayState.Forenoon || Singleton<TimeController>.Instance.GetCurrentDayState() == Enums.DayState.Afternoon) {
			rearLightRight.intensity = 0f;
			rearLightLeft.intensity = 0f;
			rearIntensityHasChanged = false;
		}
	}

	/// <summary>
	/// Must be started as a coroutine and needs at least two warning lights, since it alternates
	/// the first two every 0.25 seconds. The stop flag is read only after a full on/off cycle, so
	/// one cycle still runs even when the flag is already false at the start; after that, every
	/// warning light is switched off.
	/// </summary>
	public IEnumerator FlashWarningLights() {
		warningLightsFlashing = true;

		while (true) {
			yield return new WaitForSeconds(0.25f);
			warningLights[0].enabled = true;
			warningLights[1].enabled = false;
			yield return new WaitForSeconds(0.25f);
			warningLights[0].enabled = false;
			warningLights[1].enabled = true;
			// If warning lights aren't meant to be flashing, turn them all off, 
			// update the flashing variable, and stop the coroutine
			if (!shouldFlashWarningLights) {
				lightCounter = 0;
				while (lightCounter < warningLights.Count) {
					warningLights[lightCounter].enabled = false;
					lightCounter++;
				}
				warningLightsFlashing = false;
				yield break;
			}
			yield return null;
		}
	}
}

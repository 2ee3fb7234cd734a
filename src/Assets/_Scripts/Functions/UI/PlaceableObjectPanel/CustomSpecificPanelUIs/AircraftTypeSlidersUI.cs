/*
 * Wraps three sliders found by name under root, colours their fills bright green, and forwards
 * changes of the GA and commercial sliders to the given callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AircraftTypeSlidersUI {
    Slider gaSlider;
    Image gaSliderImage;
    Slider commSlider;
    Image commSliderImage;
    Slider cargoSlider;
    Image cargoSliderImage;

    public AircraftTypeSlidersUI(Transform root, Action gaSliderValueChange, Action commSliderValueChange) {
        gaSlider = root.Find("GAArea").Find("GASlider").GetComponent<Slider>();
        gaSliderImage = gaSlider.fillRect.GetComponent<Image>();
        gaSliderImage.color = Singleton<DataPlaceholderColors>.Instance.brightGreenColor;

        commSlider = root.Find("COMArea").Find("COMSlider").GetComponent<Slider>();
        commSliderImage = commSlider.fillRect.GetComponent<Image>();
        commSliderImage.color = Singleton<DataPlaceholderColors>.Instance.brightGreenColor;

        cargoSlider = root.Find("CARArea").Find("CARSlider").GetComponent<Slider>();
        cargoSliderImage = cargoSlider.fillRect.GetComponent<Image>();
        cargoSliderImage.color = Singleton<DataPlaceholderColors>.Instance.brightGreenColor;

        // The slider's float value is ignored, and callers read the new value through GAValue or
        // CommValue. As with Unity's Slider, setting those properties from code also fires the
        // callbacks whenever the value changes.
        gaSlider.onValueChanged.AddListener((a) => {
            gaSliderValueChange.Invoke();
        });

        commSlider.onValueChanged.AddListener((a) => {
            commSliderValueChange.Invoke();
        });

        cargoSlider.onValueChanged.AddListener((a) => {

        });

    }

    public int GAValue {
        // The cast truncates, so 2.7 reads as 2.
        get { return (int)gaSlider.value; }
        set { gaSlider.value = value; }
    }

    public bool GAInteractable {
        get { return gaSlider.interactable; }
        set { gaSlider.interactable = value; }
    }

    public int CommValue {
        get { return (int)commSlider.value; }
        set { commSlider.value = value; }
    }

    public int CargoValue {
        get { return (int)cargoSlider.value; }
        set { cargoSlider.value = value; }
    }
}

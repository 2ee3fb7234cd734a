/*
 * Edits the colors of a placed object's colorable sprites with hue, saturation and value sliders.
 * LoadPanel fills the part dropdown and shows the panel, either beside the object in the world or
 * as a plain window. Slider moves and preset picks go through ApplyColor, which writes straight
 * into the selected SpriteRenderer and the preview image, while selecting a part only copies its
 * color back into the sliders without notifying them. On hide, a changed color is added to
 * ColorPresets and the object reference is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Lets the player color the colorable parts of a placed object
public class ColorPickerPanelUI : GenericObjectPanelUI
{
    /// <summary>
    /// Null while hidden; ApplyColor then only updates the preview.
    /// </summary>
    private PlaceableObject currentPlaceableObject;
    private int currentColorableSpriteIndex;
    /// <summary>
    /// Set only when a sprite was actually recolored, so closing the panel without changes adds no
    /// preset.
    /// </summary>
    private bool colorChanged;

    private Dropdown colorablePartDropdown;
    private Slider hueSlider;
    private Slider saturationSlider;
    private Slider valueSlider;
    private Image colorPreviewImage;
    private ColorPresets colorPresets;

    protected override void Awake()
    {
        base.Awake();
        // The child names must match exactly, otherwise Find returns null and the GetComponent
        // call throws.
        colorablePartDropdown = transform.Find("ColorablePartDropdown").GetComponent<Dropdown>();
        hueSlider = transform.Find("HueSlider").GetComponent<Slider>();
        saturationSlider = transform.Find("SaturationSlider").GetComponent<Slider>();
        valueSlider = transform.Find("ValueSlider").GetComponent<Slider>();
        colorPreviewImage = transform.Find("ColorPreview").GetComponent<Image>();
        colorPresets = GetComponentInChildren<ColorPresets>(true);

        colorablePartDropdown.onValueChanged.AddListener((index) => SelectColorablePart(index));
        // Each slider change rebuilds the color from all three sliders, not just the one that
        // moved.
        hueSlider.onValueChanged.AddListener((value) => ApplyColor(GetSliderColor()));
        saturationSlider.onValueChanged.AddListener((value) => ApplyColor(GetSliderColor()));
        valueSlider.onValueChanged.AddListener((value) => ApplyColor(GetSliderColor()));
    }

    public void LoadPanel(PlaceableObject placeableObject, bool loadPanelInWorld)
    {
        currentPlaceableObject = placeableObject;
        colorChanged = false;

        List<string> colorableParts = new List<string>();
        // Labels are one-based: three sprites give Part 1, Part 2 and Part 3.
        for (int i = 0; i < placeableObject.colorableSprites.Length; i++)
            colorableParts.Add("Part " + (i + 1));

        colorablePartDropdown.ClearOptions();
        colorablePartDropdown.AddOptions(colorableParts);
        // Loads the first part's color into the sliders and preview; with no colorable sprites the
        // index check inside skips this.
        SelectColorablePart(0);

        // In-world mode anchors the panel 150 units to the right of the object through the base
        // panel's reference transform and offsets.
        if (loadPanelInWorld)
        {
            referenceTransform = placeableObject.transform;
            offsetX = 150f;
            offsetY = 0f;
            ShowPanel(true);
        }
        else
        {
            // Otherwise the panel is only activated and UIController is told a window is open.
            gameObject.SetActive(true);
            UIController.windowOpen = true;
        }
    }

    /// <summary>
    /// Called by the preset buttons; setting the sliders without notify keeps their listeners from
    /// applying the color three more times.
    /// </summary>
    public void SetColor(Color color)
    {
        float hue, saturation, value;
        Color.RGBToHSV(color, out hue, out saturation, out value);
        hueSlider.SetValueWithoutNotify(hue);
        saturationSlider.SetValueWithoutNotify(saturation);
        valueSlider.SetValueWithoutNotify(value);
        ApplyColor(color);
    }

    private void SelectColorablePart(int index)
    {
        currentColorableSpriteIndex = index;

        // An out-of-range index or missing sprite leaves the sliders and preview unchanged, though
        // the index is still stored.
        if (index < currentPlaceableObject.colorableSprites.Length && currentPlaceableObject.colorableSprites[index] != null)
        {
            Color partColor = currentPlaceableObject.colorableSprites[index].color;
            float hue, saturation, value;
            Color.RGBToHSV(partColor, out hue, out saturation, out value);
            hueSlider.SetValueWithoutNotify(hue);
            saturationSlider.SetValueWithoutNotify(saturation);
            valueSlider.SetValueWithoutNotify(value);
            colorPreviewImage.color = partColor;
        }
    }

    private Color GetSliderColor()
    {
        // Slider values are read as HSV components from 0 to 1, the same range RGBToHSV fills them
        // with.
        return Color.HSVToRGB(hueSlider.value, saturationSlider.value, valueSlider.value);
    }

    private void ApplyColor(Color color)
    {
        colorPreviewImage.color = color;

        // The preview always updates; the object is recolored only when one is loaded and the
        // stored index is in range.
        if (currentPlaceableObject == null || currentColorableSpriteIndex >= currentPlaceableObject.colorableSprites.Length)
            return;

        SpriteRenderer colorableSprite = currentPlaceableObject.colorableSprites[currentColorableSpriteIndex];

        if (colorableSprite != null)
        {
            colorableSprite.color = color;
            colorChanged = true;
        }
    }

    public override void HidePanel()
    {
        // The preview holds the last applied color, so that is the one saved as a preset.
        if (colorChanged)
            colorPresets.AddPreset(colorPreviewImage.color);

        colorChanged = false;
        currentPlaceableObject = null;

        // Both picker flags on UIController are cleared before the base class hides the panel.
        UIController.Instance.colorPickerPanelActive = false;
        UIController.Instance.hasUsedColorPicker = false;

        base.HidePanel();
    }
}

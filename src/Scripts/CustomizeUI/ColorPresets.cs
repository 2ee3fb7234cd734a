using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The preset buttons of the color picker: the airport's latest used colors, saved with the airport data
public class ColorPresets : MonoBehaviour
{
    public static ColorPresets Instance;

    private Color[] presets;
    private List<Button> presetButtons;
    private ColorPickerPanelUI colorPickerPanel;

    private void Awake()
    {
        Instance = this;
        colorPickerPanel = gameObject.GetComponentInParent<ColorPickerPanelUI>(true);
        presetButtons = GetComponentsInChildren<Button>(true).ToList();

        for (int i = 0; i < presetButtons.Count; i++)
        {
            int presetIndex = i;
            presetButtons[i].onClick.AddListener(delegate { colorPickerPanel.SetColor(presets[presetIndex]); });
            presetButtons[i].gameObject.SetActive(false);
        }
    }

    public void SetPresets(Color[] presets)
    {
        this.presets = presets;
        UpdatePresetButtons();
    }

    // The used color goes first and the others move one step back
    public void AddPreset(Color color)
    {
        if (presets == null)
            presets = Singleton<AirportController>.Instance.AirportData.colorPickerPresets;

        int presetIndex = Array.IndexOf(presets, color);

        if (presetIndex < 0)
            presetIndex = presets.Length - 1;

        for (int i = presetIndex; i > 0; i--)
            presets[i] = presets[i - 1];

        presets[0] = color;
        UpdatePresetButtons();
    }

    // An unused preset is fully transparent and its button hidden
    private void UpdatePresetButtons()
    {
        for (int i = 0; i < presetButtons.Count; i++)
        {
            bool presetUsed = i < presets.Length && presets[i].a > 0f;
            presetButtons[i].gameObject.SetActive(presetUsed);

            if (presetUsed)
                presetButtons[i].image.color = presets[i];
        }
    }
}

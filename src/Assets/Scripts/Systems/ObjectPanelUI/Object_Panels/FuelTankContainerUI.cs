/*
 * Holds one fuel tank row's name text, level slider and two value texts for FuelDepotUI to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelTankContainerUI : MonoBehaviour
{
    public Text tankNameText;
    public Slider fuelLevelSlider;
    public Text totalCapacityLitersText;
    public Text currentFuelLevelPercentageText;
}

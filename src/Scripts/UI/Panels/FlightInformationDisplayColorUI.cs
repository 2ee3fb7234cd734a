/*
 * On Start, tints the from text, arrival icon and arrival passenger icon red and their
 * "to"/departure counterparts green, using the shared flat colours; DataPlaceholderColors.Instance
 * must already exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlightInformationDisplayColorUI : MonoBehaviour
{
    // FL text
    public Text fromText;
    public Text toText;
    // Arrival/Dep Icons
    public Image arrivalIcon;
    public Image departueIcon;
    // Arrival/Dep Pax Icons
    public Image arrivalPaxIcon;
    public Image departuePaxIcon;
    private void Start()
    {
        Color redColor = DataPlaceholderColors.Instance.flatRedColor;
        Color greenColor = DataPlaceholderColors.Instance.flatGreenColor;

        fromText.color = redColor;
        toText.color = greenColor;

        arrivalIcon.color = redColor;
        departueIcon.color = greenColor;

        arrivalPaxIcon.color = redColor;
        departuePaxIcon.color = greenColor;
    }
}

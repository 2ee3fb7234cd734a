/*
 * One list row showing a vehicle's type, its health as a whole percentage and a coloured status;
 * Awake caches the three Text children that SetContainer writes to.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleContainerUI : MonoBehaviour
{
    private Text type;
    private Text healthPercentage;
    private Text statusText;

    private void Awake()
    {
        type = transform.Find("TypeText").GetComponent<Text>();
        healthPercentage = transform.Find("HealthPercentageText").GetComponent<Text>();
        statusText = transform.Find("StatusText").GetComponent<Text>();
    }

    public void SetContainer(string type, float health, string status, Color statusColor)
    {
        this.type.text = type;
        // health is a 0–1 fraction, so 0.876 becomes 87.6 and then "88%".
        healthPercentage.text = (health * 100).ToString("N0") + "%";
        statusText.text = status;
        statusText.color = statusColor;
    }
}

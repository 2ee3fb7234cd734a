/*
 * Object panel for one bus. Initialize caches the text and slider children once. LoadDisplay binds
 * the bus's model and shows the panel. UpdatePanel copies plate, health, activity and passenger
 * count into the UI, and returns early once HidePanel has dropped the model.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusUI : MonoBehaviour, IObjectPanel {

    private BusModel busModel;

    // General UI
    private Text licensePlateNbrText;
    private Slider healthPercentageSlider;
    private Text healthPercentageText;
    private Text statusText;
    private Text passengersText;

    public void Initialize() {
        licensePlateNbrText = transform.Find("LicensePlateNbrText").GetComponent<Text>();
        Transform healthPercentage = transform.Find("HealthPercentage");
        healthPercentageSlider = healthPercentage.GetComponentInChildren<Slider>();
        healthPercentageText = healthPercentage.Find("SliderText").GetComponent<Text>();
        statusText = transform.Find("StatusText").GetComponent<Text>();
        passengersText = transform.Find("PassengersText").GetComponent<Text>();
    }

    public void LoadDisplay(BusController busController) {
        busModel = busController.GetModel<BusModel>();
        gameObject.SetActive(true);
    }

    public void UpdatePanel() {
        if (busModel == null) {
            return;
        }

        licensePlateNbrText.text = string.Concat("LICENSE NBR: ", busModel.licensePlateNbr);
        // Health is a 0 to 1 fraction: 0.85 puts the slider at 0.85, and "N0" rounds 85 to the
        // text "85%".
        healthPercentageSlider.value = busModel.health;
        healthPercentageText.text = string.Concat((busModel.health * 100f).ToString("N0"), "%");
        statusText.text = string.Concat("STATUS: ", Utils.ConvertEnumStringToReadableString(busModel.currentActivity.ToString()).ToUpper());
        // Shows delivered quantity over capacity, e.g. "12/30" for a bus, whose model sets
        // capacity to 30.
        passengersText.text = string.Concat("PASSENGERS: ", busModel.currentQuantityDelivered.ToString("N0"), "/", busModel.maxDeliveryQuantityCapacity.ToString("N0"));
    }

    public void HidePanel() {
        busModel = null;
    }
}

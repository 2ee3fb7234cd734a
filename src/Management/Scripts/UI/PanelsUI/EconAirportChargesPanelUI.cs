/*
 * Binds the airport-charges panel's sliders to the static AirportCharges values. Awake caches
 * every slider and its label by hierarchy name. Start, and each later OnSliderValueChanged call,
 * snaps the landing and parking sliders to their steps, rewrites all labels, and only then copies
 * the ten slider values into AirportCharges, so after each run the stored charges match the
 * labels. HidePanel and LoadPanel toggle the panel and the shared UIController.windowOpen flag
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirportChargesUI : MonoBehaviour
{
    //Panel sliders:
    private Slider landingFeeLightSlider;
    private Slider landingFeeMediumSlider;
    private Slider landingFeeHeavySlider;
    private Slider parkingFeeLightSlider;
    private Slider parkingFeeMediumSlider;
    private Slider parkingFeeHeavySlider;
    private Slider passengerFeeSlider;
    private Slider rushHourAdditionSlider;
    private Slider nightHourReductionSlider;
    private Slider fuelPriceSlider;

    //Panel dynamic texts:
    private Text lightLandingFeeDynamicText;
    private Text mediumLandingFeeDynamicText;
    private Text heavyLandingFeeDynamicText;
    private Text lightParkingFeeDynamicText;
    private Text mediumParkingFeeDynamicText;
    private Text heavyParkingFeeDynamicText;
    private Text passengerFeeDynamicText;
    private Text rushHourDynamicText;
    private Text nightHourDynamicText;
    private Text fuelpriceDynamicText;


    /// <summary>
    /// Intermediate folders in the hierarchy, used only to reach the sliders and labels during
    /// Awake.
    /// </summary>
    private Transform sliderFolder;
    private Transform landingFeeSlidersFolder;
    private Transform parkingFeeSlidersFolder;

    private Transform dynamicTextFolder;
    private Transform landingFeeDynamicTextFolder;
    private Transform parkingFeeDynamicTextFolder;


    


    /// <summary>
    /// Runs before Start, so the fields are ready before the first snapping pass. Each name must
    /// match the child hierarchy exactly, or the GetComponent call after a failed Find throws.
    /// </summary>
    private void Awake()
    {
        sliderFolder = transform.Find("Panel").Find("Sliders");
        landingFeeSlidersFolder = sliderFolder.Find("LandingFeeSliders");
        parkingFeeSlidersFolder = sliderFolder.Find("ParkingFeeSliders");

        landingFeeLightSlider = landingFeeSlidersFolder.Find("SliderLandingLight").GetComponent<Slider>();
        landingFeeMediumSlider = landingFeeSlidersFolder.Find("SliderLandingMedium").GetComponent<Slider>();
        landingFeeHeavySlider = landingFeeSlidersFolder.Find("SliderLandingHeavy").GetComponent<Slider>();

        parkingFeeLightSlider = parkingFeeSlidersFolder.Find("SliderParkingLight").GetComponent<Slider>();
        parkingFeeMediumSlider = parkingFeeSlidersFolder.Find("SliderParkingMedium").GetComponent<Slider>();
        parkingFeeHeavySlider = parkingFeeSlidersFolder.Find("SliderParkingHeavy").GetComponent<Slider>();
       
        passengerFeeSlider = sliderFolder.Find("PassengerFeeSlider").GetComponent<Slider>();
        rushHourAdditionSlider = sliderFolder.Find("RushHourAdditionSlider").GetComponent<Slider>();
        nightHourReductionSlider = sliderFolder.Find("NightHourReductionSlider").GetComponent<Slider>();
        fuelPriceSlider = sliderFolder.Find("FuelPriceSlider").GetComponent<Slider>();

        
        

        dynamicTextFolder = transform.Find("Panel").Find("DynamicText");
        landingFeeDynamicTextFolder = dynamicTextFolder.Find("LandingFeeDynamicText");
        parkingFeeDynamicTextFolder = dynamicTextFolder.Find("ParkingFeeDynamicText");

        lightLandingFeeDynamicText = landingFeeDynamicTextFolder.Find("LightLandingFeeDynamicText").GetComponent<Text>();
        mediumLandingFeeDynamicText = landingFeeDynamicTextFolder.Find("MediumLandingFeeDynamicText").GetComponent<Text>();
        heavyLandingFeeDynamicText = landingFeeDynamicTextFolder.Find("HeavyLandingFeeDynamicText").GetComponent<Text>();
        lightParkingFeeDynamicText = parkingFeeDynamicTextFolder.Find("LightParkingFeeDynamicText").GetComponent<Text>();
        mediumParkingFeeDynamicText = parkingFeeDynamicTextFolder.Find("MediumParkingFeeDynamicText").GetComponent<Text>();
        heavyParkingFeeDynamicText = parkingFeeDynamicTextFolder.Find("HeavyParkingFeeDynamicText").GetComponent<Text>();
        passengerFeeDynamicText = dynamicTextFolder.Find("PassengerFeeDynamicText").GetComponent<Text>();
        rushHourDynamicText = dynamicTextFolder.Find("RushHourDynamicText").GetComponent<Text>();
        nightHourDynamicText = dynamicTextFolder.Find("NightHourDynamicText").GetComponent<Text>();
        fuelpriceDynamicText = dynamicTextFolder.Find("FuelPriceDynamicText").GetComponent<Text>();

    }

    /// <summary>
    /// Pushes the sliders' starting values into AirportCharges, so the static charges match the
    /// panel before the user moves anything.
    /// </summary>
    private void Start()
    {
        SetLandingFeeSliderData();
        SetParkingFeeSliderData();
        SetOtherFeeSliderData();
        SetAirportCharges();
    }

    /// <summary>
    /// Repeats the Start sequence. Snapping runs before SetAirportCharges, so the rounded values
    /// are the ones that get stored.
    /// </summary>
    public void OnSliderValueChanged()
    {
        SetLandingFeeSliderData();
        SetParkingFeeSliderData();
        SetOtherFeeSliderData();
        SetAirportCharges();
    }

    private void SetAirportCharges()
    {
        // Every field is overwritten from its slider. The rush-hour and night-hour values are
        // stored as the raw slider numbers that the labels mark with %, not as fractions.
        AirportCharges.lightLandingFee = landingFeeLightSlider.value;
        AirportCharges.mediumLandingFee = landingFeeMediumSlider.value;
        AirportCharges.heavyLandingFee = landingFeeHeavySlider.value;
        AirportCharges.lightParkingFee = parkingFeeLightSlider.value;
        AirportCharges.mediumParkingFee = parkingFeeMediumSlider.value;
        AirportCharges.heavyParkingFee = parkingFeeHeavySlider.value;
        AirportCharges.passengerFee = passengerFeeSlider.value;
        AirportCharges.rushHourAddition = rushHourAdditionSlider.value;
        AirportCharges.nightHourReduction = nightHourReductionSlider.value;
        AirportCharges.fuelPrice = fuelPriceSlider.value;
    }

    private void SetLandingFeeSliderData()
    {
        // Each landing fee goes through RoundToNearestGivenNumber with a step of 10, is truncated
        // to int, and is written back into the slider. The slider itself then holds the snapped
        // value, and every later read sees it.
        landingFeeLightSlider.value = (int)Utils.RoundToNearestGivenNumber(landingFeeLightSlider.value, 10f);
        landingFeeMediumSlider.value = (int)Utils.RoundToNearestGivenNumber(landingFeeMediumSlider.value, 10f);
        landingFeeHeavySlider.value = (int)Utils.RoundToNearestGivenNumber(landingFeeHeavySlider.value, 10f);

        // Labels read the slider after snapping, so the text matches the value that gets stored.
        lightLandingFeeDynamicText.text = (landingFeeLightSlider.value).ToString() + " $";
        mediumLandingFeeDynamicText.text = (landingFeeMediumSlider.value).ToString() + " $";
        heavyLandingFeeDynamicText.text = (landingFeeHeavySlider.value).ToString() + " $";
    }

    private void SetParkingFeeSliderData()
    {
        // Parking fees use the same pattern with a step of 50 instead of 10.
        parkingFeeLightSlider.value = (int)Utils.RoundToNearestGivenNumber(parkingFeeLightSlider.value, 50f);
        parkingFeeMediumSlider.value = (int)Utils.RoundToNearestGivenNumber(parkingFeeMediumSlider.value, 50f);
        parkingFeeHeavySlider.value = (int)Utils.RoundToNearestGivenNumber(parkingFeeHeavySlider.value, 50f);

        lightParkingFeeDynamicText.text = (parkingFeeLightSlider.value).ToString() + " $";
        mediumParkingFeeDynamicText.text = (parkingFeeMediumSlider.value).ToString() + " $";
        heavyParkingFeeDynamicText.text = (parkingFeeHeavySlider.value).ToString() + " $";
    }

    /// <summary>
    /// These four sliders are labelled with their values as they stand, without snapping. Rush hour
    /// and night hour get a % suffix and the others a $ suffix.
    /// </summary>
    private void SetOtherFeeSliderData()
    {
        passengerFeeDynamicText.text = (passengerFeeSlider.value).ToString() + " $";
        rushHourDynamicText.text = (rushHourAdditionSlider.value).ToString() + " %";
        nightHourDynamicText.text = (nightHourReductionSlider.value).ToString() + " %";
        fuelpriceDynamicText.text = (fuelPriceSlider.value).ToString() + " $";
    }

    /// <summary>
    /// HidePanel and LoadPanel set UIController.windowOpen together with the panel's active state,
    /// so the shared flag follows this panel's visibility.
    /// </summary>
    public void HidePanel()
    {
        gameObject.SetActive(false);
        UIController.windowOpen = false;
    }

    public void LoadPanel()
    {
        gameObject.SetActive(true);
        UIController.windowOpen = true;
    }
}

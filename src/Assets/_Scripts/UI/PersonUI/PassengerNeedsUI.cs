/*
 * Shows a passenger's five needs as sliders whose fill colours shade from red to green. Awake
 * looks up each need's slider and fill image by child name once, and SetNeeds then copies a
 * PassengerModel's values into them. Every need is coloured the same way, so a higher value always
 * means greener.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassengerNeedsUI : MonoBehaviour
{
	Transform satisfactionFolder;
	Slider satisfactionSlider;
	Image satisfactionFillImage;

	Transform hungerFolder;
	Slider hungerSlider;
	Image hungerFillImage;

	Transform energyFolder;
	Slider energySlider;
	Image energyFillImage;

	Transform funFolder;
	Slider funSlider;
	Image funFillImage;

	Transform bladderFolder;
	Slider bladderSlider;
	Image bladderFillImage;

	void Awake ()
	{
		// Each need child must hold a "Slider" with a "Fill Area" below it; if a name is missing,
		// Find returns null and the next lookup throws.
		satisfactionFolder = transform.Find ("Satisfaction");
		satisfactionSlider = satisfactionFolder.Find ("Slider").GetComponent<Slider> ();
		satisfactionFillImage = satisfactionFolder.Find ("Slider").Find ("Fill Area").GetComponentInChildren<Image> ();

		hungerFolder = transform.Find ("Hunger");
		hungerSlider = hungerFolder.Find ("Slider").GetComponent<Slider> ();
		hungerFillImage = hungerFolder.Find ("Slider").Find ("Fill Area").GetComponentInChildren<Image> ();

		energyFolder = transform.Find ("Energy");
		energySlider = energyFolder.Find ("Slider").GetComponent<Slider> ();
		energyFillImage = energyFolder.Find ("Slider").Find ("Fill Area").GetComponentInChildren<Image> ();

		funFolder = transform.Find ("Fun");
		funSlider = funFolder.Find ("Slider").GetComponent<Slider> ();
		funFillImage = funFolder.Find ("Slider").Find ("Fill Area").GetComponentInChildren<Image> ();

		bladderFolder = transform.Find ("Bladder");
		bladderSlider = bladderFolder.Find ("Slider").GetComponent<Slider> ();
		bladderFillImage = bladderFolder.Find ("Slider").Find ("Fill Area").GetComponentInChildren<Image> ();
	}

	/// <summary>
	/// Values are read as 0 to 100: for Hunger 25 the lerp factor is 0.25, giving a colour three
	/// quarters red and one quarter green. Color.Lerp clamps the factor, so values outside that
	/// range give pure red or pure green.
	/// </summary>
	public void SetNeeds (PassengerModel pm)
	{
		Color greenColor = Singleton<DataPlaceholderColors>.Instance.brightGreenColor;
		Color redColor = Singleton<DataPlaceholderColors>.Instance.brightRedColor;

		satisfactionSlider.value = pm.Satisfaction;
		satisfactionFillImage.color = Color.Lerp (redColor, greenColor, pm.Satisfaction / 100f);

		energySlider.value = pm.Energy;
		energyFillImage.color = Color.Lerp (redColor, greenColor, pm.Energy / 100f);

		hungerSlider.value = pm.Hunger;
		hungerFillImage.color = Color.Lerp (redColor, greenColor, pm.Hunger / 100f);

		funSlider.value = pm.Fun;
		funFillImage.color = Color.Lerp (redColor, greenColor, pm.Fun / 100f);

		bladderSlider.value = pm.Bladder;
		bladderFillImage.color = Color.Lerp (redColor, greenColor, pm.Bladder / 100f);
	}
}

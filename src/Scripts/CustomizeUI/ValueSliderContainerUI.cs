/*
 * Keeps a slider's value label in step with the slider. On every change the value is first snapped
 * using roundValue, then UpdateContainer copies it into currentValue and formats and colors the
 * text. Integer sliders show money or hours with the given number of decimals and turn green,
 * orange or red according to the value's share of maxValue; reverseScale swaps which end is green.
 * Percent sliders show a signed percentage, treat anything within half a point of zero as zero,
 * and color positive values against a mark of 25.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValueSliderContainerUI : MonoBehaviour 
{
    public Enums.SliderType         sliderType;
    public Enums.SliderValueType    sliderValueType;
    public bool                     reverseScale;
    public float                    currentValue;
    public Slider                   slider;

    private Text                    sliderValueText;

    public bool                     isSalarySlider;

    public bool                     isBonusSlider;

    public float                    roundValue;

    public int                      decimals;

    private void Awake()
    {
        slider = transform.Find("Slider").GetComponent<Slider>();
        sliderValueText = transform.Find("SliderValueDisplay").Find("SliderValueText").GetComponent<Text>();

        // When rounding changes slider.value, the slider raises this event again with the rounded
        // value. That value rounds to itself, so the nested call ends there.
        slider.onValueChanged.AddListener((float f) => { RoundValueChanged(); UpdateContainer(); });
    }

    public void RoundValueChanged()
    {
        // A roundValue of zero or less leaves the value exactly as the slider gives it.
        if (roundValue > 0)
        {
            slider.value = Utils.RoundToNearestGivenNumber(slider.value, roundValue);
        }
    }

    public void UpdateContainer()
    {
        currentValue = slider.value;

        switch (this.sliderValueType)
        {
            case Enums.SliderValueType.Integer:
                // Any other slider type leaves the text unchanged but still gets a color below.
                switch (this.sliderType)
                {
                    case Enums.SliderType.MoneySlider:
                        // The N format adds group separators and shows `decimals` digits after the
                        // point, so 1234 with decimals 0 shows "$1,234" under an en-US culture.
                        sliderValueText.text = "$" + currentValue.ToString("N" + decimals);
                        break;
                    case Enums.SliderType.TimeSlider:
                        sliderValueText.text = currentValue.ToString("N" + decimals) + " HOURS";
                        break;
                }

                // With maxValue 100, values up to 50 are green, above 50 and up to 75 orange, and
                // above 75 red.
                if (!reverseScale)
                {
                    if (currentValue <= (slider.maxValue * 0.5f))
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightGreenColor;
                    }
                    else if (currentValue > (slider.maxValue * 0.5f) && currentValue <= (slider.maxValue * 0.75f))
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.orangeColor;
                    }
                    else if (currentValue > (slider.maxValue * 0.75f))
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
                    }                   
                }
                else
                {
                    // Reversed, with maxValue 100: 50 and up is green, from 25 up to below 50
                    // orange, and below 25 red.
                    if (currentValue >= (slider.maxValue * 0.5f))
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightGreenColor;
                    }
                    else if (currentValue < (slider.maxValue * 0.5f) && currentValue >= (slider.maxValue * 0.25f))
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.orangeColor;
                    }
                    else if (currentValue < (slider.maxValue * 0.25f))
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
                    }  
                }

                break;
            case Enums.SliderValueType.Percent:

                // Values below -0.5 already print their own minus sign, so -12.3 shows "-12%".
                // They are green unless the scale is reversed.
                if (currentValue < -0.5f)
                {
                    sliderValueText.text = currentValue.ToString("f0") + "%";

                    if (!reverseScale)
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightGreenColor;
                    }
                    else
                    {
                        sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
                    }
                }
                else if (currentValue > 0.5f)
                {
                    sliderValueText.text = "+" + currentValue.ToString("f0") + "%";

                    // Not reversed, positive values up to 25 are orange and those above 25 red.
                    // Reversed, 25 and up is green and anything lower orange.
                    if (!reverseScale)
                    {
                        if (currentValue <= 25)
                        {
                            sliderValueText.color = Singleton<DataPlaceholder>.Instance.orangeColor;
                        }
                        else if (currentValue > 25)
                        {
                            sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
                        }
                    }
                    else
                    {
                        if (currentValue >= 25)
                        {
                            sliderValueText.color = Singleton<DataPlaceholder>.Instance.lightGreenColor;
                        }
                        else if (currentValue < 25)
                        {
                            sliderValueText.color = Singleton<DataPlaceholder>.Instance.orangeColor;
                        }
                    }
                }
                // This is a separate check, not an else-if. Only currentValue is set to 0;
                // slider.value keeps its small offset, and the text is shown in white.
                if (currentValue < 0.5f && currentValue > -0.5f)
                {
                    currentValue = 0;
                    sliderValueText.text = "+/-   " + currentValue.ToString("f0") + "%";
                    sliderValueText.color = Singleton<DataPlaceholder>.Instance.whiteColor;
                }
                break;
        }
    }
}

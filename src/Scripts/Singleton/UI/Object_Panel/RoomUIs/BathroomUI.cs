/*
 * Shows a bathroom's entry fee and cleanliness, and lets the player choose which gender may use
 * it. Initialize fills the gender dropdown from the Gender enum in its declared order.
 * SetDropDownIndex maps a chosen index back through the same order, so option i always stands for
 * the i-th enum value. UpdatePanel refreshes the fee and the cleanliness slider on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class BathroomUI : RoomUI
{
    private Text entryFeeText;
    private Slider cleanlinessSlider;
    private Text cleanlinessSliderText;
    private Image cleanlinessSliderImage;
    private Dropdown genderDropDown;

    public void Initialize()
    {
        base.Initialize();

        //LIMIT THIS TO REAL CLEANLINESS POINTS
        cleanlinessText.gameObject.SetActive(false);

        //DATA DISPLAY
        entryFeeText = dataDisplay.Find("EntryFeeText").GetComponent<Text>();
        cleanlinessSlider = dataDisplay.Find("CleanlinessSlider").GetComponent<Slider>();
        cleanlinessSliderText = cleanlinessSlider.GetComponentInChildren<Text>();
        cleanlinessSliderImage = cleanlinessSlider.fillRect.GetComponent<Image>();
        genderDropDown = dataDisplay.Find("BathroomGenderDropdown").GetComponent<Dropdown>();

        // The listener reads the dropdown value at event time and writes the matching gender to
        // the room.
        genderDropDown.onValueChanged.AddListener(delegate { SetDropDownIndex(genderDropDown.value); });
        List<string> optList = new List<string>();
        var enumList = Enum.GetValues(typeof(Enums.Gender)).Cast<Enums.Gender>().ToList();
        for (int i = 0; i < enumList.Count; i++)
        {
            optList.Add(enumList[i].ToString());
        }
        genderDropDown.AddOptions(optList);
    }

    public void LoadDisplay(PlaceableRoom room)
    {
        base.LoadDisplay(room);

        ObjectPanelUI.Instance.Width = 0f;

        gameObject.SetActive(true);

        genderDropDown.captionText.text = room.allowedGender.ToString();
        // Setting value fires onValueChanged when the index changes, which writes the same gender
        // back to the room.
        genderDropDown.value = (int)room.allowedGender;
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();

        entryFeeText.text = "Entry Fee: $" + EconomyController.Instance.GetEconomyData().bathroomEntranceFee;
        // The fraction is scaled to a percentage, e.g. 0.756 gives slider 75.6, text "76%" with N0
        // rounding, and a colour lerped at 75.6 divided by the slider's maxValue.
        cleanlinessSlider.value = (currentRoom.roomCleanlinessPercent*100f);
        cleanlinessSliderText.text = (currentRoom.roomCleanlinessPercent * 100f).ToString("N0") + "%";
        cleanlinessSliderImage.color = Utils.BrightRedToGreenLerp(cleanlinessSlider.value / cleanlinessSlider.maxValue);
    }

    public void HidePanel()
    {
        base.HidePanel();
    }

    private void SetDropDownIndex(int index)
    {
        Enums.Gender selectedGender = (Enums.Gender)Enum.GetValues(typeof(Enums.Gender)).GetValue(index);

        // Skips the write when no room is loaded.
        if (currentRoom != null)
        {
            currentRoom.allowedGender = selectedGender;
        }
    }
}

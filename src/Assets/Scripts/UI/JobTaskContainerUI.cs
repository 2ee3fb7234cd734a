/*
 * Shows one job task as a row with its type, operator, location, status and times, and reveals
 * Prioritize and Locate buttons while the pointer is over the row. InitializeContainer binds the
 * child controls by name, stores the original background color and hides the buttons.
 * SetContainerValues then fills the row from a JobTaskModel and looks up the location name through
 * BuildingController. UpdateContainerValues repeats that fill for the stored task, and the pointer
 * handlers switch between DisplayOptions and HideOptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class JobTaskContainerUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Held so the buttons and UpdateContainerValues act on the task last passed to
    /// SetContainerValues.
    /// </summary>
    public JobTaskModel currentJobTask;
    private Enums.EmployeeJobTaskType employeeJobTaskType;
    private Enums.VehicleJobTaskType vehicleJobTaskType;

    public Image containerBackground;
    private Image jobTaskIconImage;
    private Text jobTaskTypeText;
    private Text operatorIdentifierValueText;
    private Text locationValueText;
    private Text statusValueText;
    private Text startTimeValueText;
    private Text lengthTimeValueText;
    private Text endTimeValueText;
    private Button prioritizeButton;
    private Button locateJobTaskButton;
    /// <summary>
    /// Unhighlighted background captured in InitializeContainer and restored by HideOptions.
    /// </summary>
    private Color containerBackgroundColor;
    public Color containerHighlightColor;
    public RectTransform rectTransform;
    /// <summary>
    /// Scratch field reused for the location lookup in SetContainerValues.
    /// </summary>
    private PlaceableObject tempLocationObject;
    private TimeSpan timeToStartSpan;
    private TimeSpan timeToEndSpan;

    public void InitializeContainer()
    {
        containerBackground = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
        containerBackgroundColor = containerBackground.color;
        // Children are found by exact name; a renamed child makes Find return null and the chained
        // call throws.
        jobTaskIconImage = transform.Find("JobTaskIcon").Find("IconImage").GetComponent<Image>();
        jobTaskTypeText = transform.Find("TypeText").GetComponent<Text>();
        operatorIdentifierValueText = transform.Find("OperatorIdentifierValueText").GetComponent<Text>();
        locationValueText = transform.Find("LocationValueText").GetComponent<Text>();
        statusValueText = transform.Find("StatusValueText").GetComponent<Text>();
        startTimeValueText = transform.Find("JobTaskTimeData").Find("StartTimeValueText").GetComponent<Text>();
        lengthTimeValueText = transform.Find("JobTaskTimeData").Find("LengthTimeValueText").GetComponent<Text>();
        endTimeValueText = transform.Find("JobTaskTimeData").Find("EndTimeValueText").GetComponent<Text>();
        prioritizeButton = transform.Find("SetPriorityButton").GetComponent<Button>();
        locateJobTaskButton = transform.Find("LocateJobTaskButton").GetComponent<Button>();

        // Setup buttons
        locateJobTaskButton.onClick.AddListener(() => 
        {
            // Moves the camera to the task's start location at zoom 5, using whichever task is
            // current when the button is clicked.
            Singleton<CameraController>.Instance.LocateObject(currentJobTask.jobTaskLocationData.jobTaskStartLocation, 5.0f);
        });

        prioritizeButton.onClick.AddListener(() => 
        {
            SetJobTaskAsPrioritized();
        });

        // Both buttons start hidden and appear only while the pointer is over the row.
        prioritizeButton.gameObject.SetActive(false);
        locateJobTaskButton.gameObject.SetActive(false); 
    }

    /// <summary>
    /// Set container info with information about the given job task
    /// </summary>
    /// <param name="jobTask"></param>
    public void SetContainerValues(JobTaskModel jobTask)
    {
        currentJobTask = jobTask;
        
        jobTaskTypeText.text = Singleton<JobTaskController>.Instance.GetJobTaskTypeText(currentJobTask);

        // Unassigned tasks show a fixed label instead of an operator identifier.
        if (jobTask.isAssigned)
        {
            operatorIdentifierValueText.text = currentJobTask.jobTaskOperatorIdentifier;
        }
        else
        {
            operatorIdentifierValueText.text = "None yet";
        }

        // Get location name
        tempLocationObject = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>((currentJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[0]));

        // The location name comes from the first object reference ID only. A missing object shows
        // "Location unknown", while an empty ID collection throws at the index lookup above.
        if (tempLocationObject != null)
        {
            locationValueText.text = tempLocationObject.ObjectName;
        }
        else
        {
            locationValueText.text = "Location unknown";
        }

        DetermineStatusText();

        // Start and end times are formatted by Utils.GetTimeBasedOnUnitSystem using the player's
        // AM/PM setting.
        startTimeValueText.text = Utils.GetTimeBasedOnUnitSystem(currentJobTask.startTime, Singleton<GameController>.Instance.gameSettings.amPM);
        // Hours and Minutes leave out whole days, so a 26-hour task reads as 2h and 0m.
        lengthTimeValueText.text = currentJobTask.jobTaskTimeLength.Hours + "h and " + currentJobTask.jobTaskTimeLength.Minutes + "m";
        endTimeValueText.text = Utils.GetTimeBasedOnUnitSystem(currentJobTask.completionTime, Singleton<GameController>.Instance.gameSettings.amPM);
    }

    /// <summary>
    /// Updates values in container with the current data in the job task
    /// </summary>
    public void UpdateContainerValues()
    {
        // Re-reads every field from the same task object, so changes made to it elsewhere appear
        // on the next call.
        SetContainerValues(currentJobTask);
    }

    private void SetJobTaskAsPrioritized()
    {
        // Only sets the flag on the model; the row's text is not refreshed here.
        currentJobTask.isPrioritized = true;
    }

    private void SetJobTaskIcon()
    {
        // Employee tasks use the first sprite, and every other task type uses the second.
        if (currentJobTask.jobTaskType == Enums.JobTaskType.Employee)
        {
            jobTaskIconImage.sprite = Singleton<DataPlaceholder>.Instance.jobTaskTypeSprites[0];
        }
        else
        {
            jobTaskIconImage.sprite = Singleton<DataPlaceholder>.Instance.jobTaskTypeSprites[1];
        }
    }

    /// <summary>
    /// Pops up Buttons when mouse is hovering over.
    /// </summary>   
    public void DisplayOptions()
    {
        containerBackground.color = containerHighlightColor;
        prioritizeButton.gameObject.SetActive(true);
        locateJobTaskButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides Buttons when mouse exits container.
    /// </summary>
    public void HideOptions()
    {
        containerBackground.color = containerBackgroundColor;
        prioritizeButton.gameObject.SetActive(false);
        locateJobTaskButton.gameObject.SetActive(false);
    }

    private void DetermineStatusText()
    {   
        // Any status not listed here leaves the previous text and color in place.
        if (currentJobTask.statusType == Enums.JobTaskStatusType.Cancelled)
        {
            statusValueText.text = "CANCELLED";
            statusValueText.color = Singleton<DataPlaceholder>.Instance.darkRedColor;
        }
        else if (currentJobTask.statusType == Enums.JobTaskStatusType.Blocked)
        {
            statusValueText.text = "UNAVAILABLE";
            statusValueText.color = Singleton<DataPlaceholder>.Instance.blackColor;
        }
        else if (currentJobTask.statusType == Enums.JobTaskStatusType.OnTime)
        {
            statusValueText.text = "ON TIME";
            statusValueText.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
        }
        else if (currentJobTask.statusType == Enums.JobTaskStatusType.Initiated)
        {
            statusValueText.text = "INITIATED";
            statusValueText.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
        }
        else if (currentJobTask.statusType == Enums.JobTaskStatusType.Delayed)
        {
            statusValueText.text = "DELAYED";
            statusValueText.color = Singleton<DataPlaceholder>.Instance.orangeColor;
        }
        else if (currentJobTask.statusType == Enums.JobTaskStatusType.Completed)
        {
            statusValueText.text = "COMPLETED";
            statusValueText.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        DisplayOptions();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideOptions();
    }
}

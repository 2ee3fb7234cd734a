/*
 * Shows one notification as a UI row and lets the player move the camera to the notification's
 * subject or dismiss it. InitializeContainer must run first. It finds the child Images, Texts and
 * Buttons by name and wires the Locate and Clear buttons, and SetContainerValues relies on those
 * references when it fills the row from a Notification. Locate finds the notification's object
 * through the controller that owns that kind of object, then hands a position and zoom to the
 * camera. Clear removes the notification from NotificationsController by its reference ID and then
 * destroys this row's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NotificationContainerUI : MonoBehaviour
{
    /// <summary>
    /// Copied from the notification in SetContainerValues; LocateNotificationObject reads the same
    /// value through currentNotification instead.
    /// </summary>
    public string notificationObjectReferenceID;
    /// <summary>
    /// Set by SetContainerValues and read by both button actions, so the buttons act on whichever
    /// notification was shown last.
    /// </summary>
    public Notification currentNotification;

    private Image containerBackground;
    private Transform iconRow;
    private Image symbolIconImage;
    private Image symbolIconBackground;
    private Text severityIconText;
    private Image severityIconBackgound;
    private Text timeIconText;
    private Image timeIconBackground;
    private Transform buttonRow;
    private Button locateButton;
    private Button clearButton;
    private Text notificationText;

    /// <summary>
    /// Initializes all variables of the given container.
    /// </summary>
    public void InititializeContainer()
    {
        containerBackground = GetComponent<Image>();

        // Children are found by exact name; if a child is renamed, Find returns null and the
        // chained call on that line throws.
        iconRow = transform.Find("IconRow").transform;
        symbolIconImage = iconRow.Find("SymbolIcon").Find("Icon").GetComponent<Image>();
        symbolIconBackground = iconRow.Find("SymbolIcon").GetComponent<Image>();
        severityIconText = iconRow.Find("SeverityIcon").Find("Icon").GetComponent<Text>();
        timeIconBackground = iconRow.Find("SeverityIcon").GetComponent<Image>();
        timeIconText = iconRow.Find("TimeIcon").Find("Text").GetComponent<Text>();
        timeIconBackground = iconRow.Find("TimeIcon").GetComponent<Image>();

        buttonRow = transform.Find("ButtonRow").transform;
        locateButton = buttonRow.Find("LocateButton").GetComponent<Button>();
        clearButton = buttonRow.Find("ClearButton").GetComponent<Button>();
        // Each call adds another listener, so calling this method twice would run the action twice
        // per click.
        locateButton.onClick.AddListener(() => 
        {
            LocateNotificationObject();
        });

        clearButton.onClick.AddListener(() => 
        {
            DestroyContainer();
        });

        notificationText = transform.Find("NotificationText").GetComponent<Text>();
    }

    /// <summary>
    /// Set container to contain values from given notification.
    /// </summary>
    /// <param name="notification"></param>
    /// <param name="fadeColors"></param>
    public void SetContainerValues(Notification notification, bool fadeColors)
    {
        currentNotification = notification;
        notificationObjectReferenceID = notification.notificationObjectReferenceID;

        // Notification Types
        switch (notification.notificationType)
        {
            // Only these three types set the icon sprite and show the Clear button; any other type
            // keeps whatever sprite and button state the row already had.
            case Enums.NotificationType.Generic:
                symbolIconImage.sprite = DataPlaceholderUI.Instance.notificationTypeIcons[0];
                clearButton.gameObject.SetActive(true);
                break;
            case Enums.NotificationType.Contract:
                symbolIconImage.sprite = DataPlaceholderUI.Instance.notificationTypeIcons[1];
                clearButton.gameObject.SetActive(true);
                break;
            case Enums.NotificationType.Operations:
                symbolIconImage.sprite = DataPlaceholderUI.Instance.notificationTypeIcons[2];
                clearButton.gameObject.SetActive(true);
                break;
        }

        // Locate visibility depends only on canBeLocated, whatever the notification type.
        locateButton.gameObject.SetActive(currentNotification.canBeLocated);

        // Notification severities
        switch (notification.severity)
        {
            // When fadeColors is true, the background is a partly transparent copy of the severity
            // color made by Utils.GetTransparentColorByPercentage, with 0.25 for Unspecified and
            // 0.5 for every other severity; otherwise the solid color is used. The icon text runs
            // from "..." for Unspecified and Low up to "!!!" for Critical.
            case Enums.MessageSeverity.Unspecified:
                if (fadeColors)
                {
                    containerBackground.color = Utils.GetTransparentColorByPercentage(Singleton<DataPlaceholder>.Instance.darkGreyColor, 0.25f);
                }
                else
                {
                    containerBackground.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                }
                severityIconText.text = "...";
                break;
            case Enums.MessageSeverity.Low:
                if (fadeColors)
                {
                    containerBackground.color = Utils.GetTransparentColorByPercentage(Singleton<DataPlaceholderColors>.Instance.flatGreenColor, 0.5f);
                }
                else
                {
                    containerBackground.color = Singleton<DataPlaceholderColors>.Instance.flatGreenColor;
                }
                severityIconText.text = "...";
                break;
            case Enums.MessageSeverity.Medium:
                if (fadeColors)
                {
                    containerBackground.color = Utils.GetTransparentColorByPercentage(Singleton<DataPlaceholderColors>.Instance.flatOrangeColor, 0.5f);
                }
                else
                {
                    containerBackground.color = Singleton<DataPlaceholderColors>.Instance.flatOrangeColor;
                }
                severityIconText.text = "!";
                break;
            case Enums.MessageSeverity.High:
                if (fadeColors)
                {
                    containerBackground.color = Utils.GetTransparentColorByPercentage(Singleton<DataPlaceholderColors>.Instance.flatRedColor, 0.5f);
                }
                else
                {
                    containerBackground.color = Singleton<DataPlaceholderColors>.Instance.flatRedColor;
                }
                severityIconText.text = "!!";
                break;
            case Enums.MessageSeverity.Critical:
                if (fadeColors)
                {
                    containerBackground.color = Utils.GetTransparentColorByPercentage(Singleton<DataPlaceholder>.Instance.lightRedColor, 0.5f);
                }
                else
                {
                    containerBackground.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
                }
                severityIconText.text = "!!!";
                break;
        }

        // Notification time
        if (Singleton<TimeController>.Instance.GetCurrentContinuousTime().Date == notification.occuranceTime.Time.Date)
        {
            // Dates are compared by calendar day of the game clock, not by 24-hour spans. For
            // example, an event at 23:50 viewed at 00:10 the next day takes the YESTERDAY branch
            // even though only 20 minutes have passed.
            timeIconText.text = "TODAY AT " + notification.occuranceTime.Time.ToShortTimeString();
        }
        else if (Singleton<TimeController>.Instance.GetCurrentContinuousTime().AddDays(-1).Date == notification.occuranceTime.Time.Date)
        {
            timeIconText.text = "YESTERDAY AT " + notification.occuranceTime.Time.ToShortTimeString();
        }
        else
        {
            // Older events, and any with a later date than the clock, show the elapsed days passed
            // through Utils.RoundToNearestGivenNumber with a step of 1. For example, 2 days 12
            // hours gives TotalDays 2.5 before rounding.
            timeIconText.text = (Utils.RoundToNearestGivenNumber((float)(Singleton<TimeController>.Instance.GetCurrentContinuousTime() - notification.occuranceTime.Time).TotalDays, 1f).ToString() + " DAYS AGO AT " + notification.occuranceTime.Time.ToShortTimeString());
        }

        // Notification text
        notificationText.text = notification.message;

        // Runs on every call, so refreshing a row keeps its notification marked as seen.
        currentNotification.hasBeenSeen = true;
    }

    /// <summary>
    /// Locates associated notification object.
    /// </summary>
    private void LocateNotificationObject()
    {
        // Fallback target: if the object type is not handled or the lookup returns null, the
        // camera goes to the world center at zoom 200.
        Vector3 position = Singleton<CameraController>.Instance.GetWorldCenter();
        int defaultZoomLevel = 200;

        switch (currentNotification.notificationObjectType)
        {
            case Enums.NotificationObjectType.Person:
                // Each branch looks up the object by the notification's object reference ID in the
                // controller that holds that kind. Zoom is 5 for people and assets, 10 for
                // vehicles, and 20 for aircraft and placeable objects.
                PersonController person = Singleton<AirportController>.Instance.GetPersonByReferenceID<PersonController>(currentNotification.notificationObjectReferenceID);
                if (person != null)
                {
                    position = person.transform.position;
                    defaultZoomLevel = 5;
                }
                break;
            case Enums.NotificationObjectType.Asset:
                AssetController asset = Singleton<AirportController>.Instance.GetAssetByReferenceID(currentNotification.notificationObjectReferenceID);
                if (asset != null)
                {
                    position = asset.transform.position;
                    defaultZoomLevel = 5;
                }
                break;
            case Enums.NotificationObjectType.Aircraft:
                AircraftController aircraft = Singleton<AirTrafficController>.Instance.GetAircraftByReferenceID(currentNotification.notificationObjectReferenceID);
                if (aircraft != null)
                {
                    position = aircraft.transform.position;
                    defaultZoomLevel = 20;
                }
                break;
            case Enums.NotificationObjectType.Vehicle:
                VehicleController vehicle = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<VehicleController>(currentNotification.notificationObjectReferenceID);
                 if (vehicle != null)
                 {
                    position = vehicle.transform.position;
                    defaultZoomLevel = 10;
                 }
                break;
            case Enums.NotificationObjectType.PlaceableObject:
                PlaceableObject placeableObject = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(currentNotification.notificationObjectReferenceID);
                if (placeableObject != null)
                {
                    position = placeableObject.transform.position;
                    defaultZoomLevel = 20;
                }
                break;
        }

        Singleton<CameraController>.Instance.LocateObject(position, defaultZoomLevel);
    }
    
    /// <summary>
    /// Destroys given container.
    /// </summary>
    private void DestroyContainer()
    {
        // Removal uses the notification's own referenceID, not notificationObjectReferenceID, and
        // happens before the row is destroyed.
        NotificationsController.Instance.RemoveNotification(currentNotification.referenceID);
        // Unity defers Destroy to the end of the frame, so the row disappears after the controller
        // has already dropped the notification.
        Destroy(gameObject);
    }
}

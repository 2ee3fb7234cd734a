/*
 * Keeps the active notifications in allNotifications, keyed by each one's referenceID. The
 * AttemptSendNotification overloads build a Notification and pass it to
 * AttemptGenerateNotification. That method adds it only if no stored notification has the same
 * situation ID and message, and each add copies the values into AirportData.notifications. Entries
 * are removed by situation ID, by object ID or by referenceID. After
 * InitializeNotificationsSystem, UpdateNotifications rescans the dictionary once a second and sets
 * the zoom effect and colour of the notification bar buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NotificationsController : MonoBehaviour
{
	public static NotificationsController Instance;

    bool unseenGenericNotificationsExist;
    bool unseenContractNotificationsExist;
    bool operationsNotificationsExist;

    public GameObject notificationContainerPrefab;
    /// <summary>
    /// Keys are the GUID referenceIDs, so every lookup by situation or object ID has to scan all
    /// values.
    /// </summary>
    public Dictionary<string, Notification> allNotifications = new Dictionary<string, Notification>();

    Notification tempNotification;
    GameObject tempNotificationContainer;
    NotificationContainerUI tempNotificationContainerUI;
    List<Enums.MessageSeverity> tempMessageSeverityList;
    /// <summary>
    /// Created once and reused by every wait in UpdateNotifications.
    /// </summary>
    WaitForSeconds oneSecondWait;

    void Awake()
    {
        Instance = this;
    }
    public void InitializeNotificationsSystem()
    {
        tempMessageSeverityList = new List<Enums.MessageSeverity>();
        oneSecondWait = new WaitForSeconds(1);

        StartCoroutine(UpdateNotifications());
    }


    public void AttemptSendNotification(string text, Enums.NotificationType notificationType, Enums.MessageSeverity severity,  string notificationSituationReferenceID, bool canBeDuplicated)
    {
        // Appending a new GUID makes the situation ID unique, so the duplicate check will not
        // reject this notification. AttemptRemoveNotification called with the plain ID will not
        // find it later either.
        if (canBeDuplicated == true)
        {
            tempNotification = new Notification(text, Vector3.zero, false, notificationType, severity, notificationSituationReferenceID + System.Guid.NewGuid().ToString(), "", Enums.NotificationObjectType.Unspecified);
        }
        else
        {
            tempNotification = new Notification(text, Vector3.zero, false, notificationType, severity, notificationSituationReferenceID, "", Enums.NotificationObjectType.Unspecified);
        }

                
        AttemptGenerateNotification(tempNotification);
    }

    /// <summary>
    /// Notifications from these overloads are marked as locatable and keep the given location and
    /// object reference.
    /// </summary>
    public void AttemptSendNotification(string text, Vector3 initialNotificationLocation, Enums.NotificationType notificationType, Enums.MessageSeverity severity, string notificationSituationReferenceID, string notificationObjectReferenceID, Enums.NotificationObjectType notificationObjectType)
	{
		tempNotification = new Notification (text, initialNotificationLocation, true, notificationType, severity, notificationSituationReferenceID, notificationObjectReferenceID, notificationObjectType);

        AttemptGenerateNotification(tempNotification);
    }

    public void AttemptSendNotification(string text, Vector3 initialNotificationLocation, Enums.NotificationType notificationType, Enums.MessageSeverity severity, string notificationSituationReferenceID, string notificationObjectReferenceID, Enums.NotificationObjectType notificationObjectType, Enums.PersonProblem personProblem)
    {
        tempNotification = new Notification(text, initialNotificationLocation, true, notificationType, severity, notificationSituationReferenceID, notificationObjectReferenceID, notificationObjectType);

        AttemptGenerateNotification(tempNotification);
    }

    /// <summary>
    /// Compares tempNotification, which each overload sets just before this call, with every stored
    /// notification. If even one matches, the new one is dropped without notice.
    /// </summary>
    void AttemptGenerateNotification(Notification notification)
    {
        bool isDuplicate = false;

        foreach (var item in allNotifications.Values)
        {
            if (tempNotification.IsDuplicate(item))
            {                
                isDuplicate = true;
                break;
            }
        }

        if (isDuplicate == false)
        {
            AddNotification(tempNotification);
        }
    }

    public void AttemptRemoveNotification(string notificationSituationReferenceID)
    {
        // Only the first stored notification whose situation ID matches is removed, even if
        // several share it.
        if (NotificationExists(notificationSituationReferenceID))
        {
            RemoveNotification(GetNotificationBySituationReferenceID(notificationSituationReferenceID).referenceID);
        }
    }
    public void AttemptRemoveNotification(string notificationSituationReferenceID, Enums.PersonProblem personProblem)
    {
        if (NotificationExists(notificationSituationReferenceID))
        {
            RemoveNotification(GetNotificationBySituationReferenceID(notificationSituationReferenceID).referenceID);
        }
    }

    void AddNotification(Notification notification)
    {
        // Dictionary.Add throws on a repeated key, which the fresh GUID from the constructor
        // avoids. ToList hands AirportData a new list, refreshed on each add.
        allNotifications.Add(tempNotification.referenceID, tempNotification);
        AirportController.Instance.AirportData.notifications = allNotifications.Values.ToList();
    }
    public void RemoveNotification(string referenceID)
    {
        allNotifications.Remove(referenceID);
    }
    public void RemoveAllRelativeNotification(string notificationObjectReferenceID)
    {
        // Matches are gathered first and removed afterwards, because removing from a Dictionary
        // while enumerating its Values throws.
        List<Notification> notificationsToRemove = new List<Notification>();

        //Check which notifications should be removed
        foreach (var item in allNotifications.Values)
        {
            if (item.notificationObjectReferenceID.Equals(notificationObjectReferenceID))
            {
                notificationsToRemove.Add(item);
            }
        }

        //Remove notifications
        for (int i = 0; i < notificationsToRemove.Count; i++)
        {
            RemoveNotification(notificationsToRemove[i].referenceID);
        }
    }

    /// <summary>
    /// The flags are reset on each pass, then one scan sets them. Generic and Contract count only
    /// while hasBeenSeen is false, while any Operations notification counts whether it has been
    /// seen or not.
    /// </summary>
    IEnumerator UpdateNotifications()
    {
        while(true)
        {
            unseenGenericNotificationsExist = false;
            unseenContractNotificationsExist = false;
            operationsNotificationsExist = false;

            foreach (var item in allNotifications.Values)
            {
                if(item.notificationType == Enums.NotificationType.Generic)
                {
                    if (item.hasBeenSeen == false)
                    {
                        unseenGenericNotificationsExist = true;
                    }
                }
                if (item.notificationType == Enums.NotificationType.Contract)
                {
                    if (item.hasBeenSeen == false)
                    {
                        unseenContractNotificationsExist = true;
                    }
                }

                if (item.notificationType == Enums.NotificationType.Operations)
                {
                    operationsNotificationsExist = true;
                }
            }

            //Generic Notifications 
            if (unseenGenericNotificationsExist == true)
            {
                UIController.Instance.topPanel.notificationsBar.ToggleButtonZoomEffect(true, Enums.NotificationType.Generic);                
            }
            else
            {
                UIController.Instance.topPanel.notificationsBar.ToggleButtonZoomEffect(false, Enums.NotificationType.Generic);
            }

            //Contract Notifications
            if (unseenContractNotificationsExist == true)
            {
                UIController.Instance.topPanel.notificationsBar.ToggleButtonZoomEffect(true, Enums.NotificationType.Contract);
            }
            else
            {
                UIController.Instance.topPanel.notificationsBar.ToggleButtonZoomEffect(false, Enums.NotificationType.Contract);
            }

            //Operations Notifications
            if (operationsNotificationsExist == true)
            {
                UIController.Instance.topPanel.notificationsBar.ToggleButtonZoomEffect(true, Enums.NotificationType.Operations);
                // The Operations button also takes the most common severity among Operations
                // notifications; with none left, it gets Unspecified.
                UIController.Instance.topPanel.notificationsBar.SetButtonColor(Enums.NotificationType.Operations, GetAverageNotificationSeverity(Enums.NotificationType.Operations));
            }
            else
            {
                UIController.Instance.topPanel.notificationsBar.ToggleButtonZoomEffect(false, Enums.NotificationType.Operations);
                UIController.Instance.topPanel.notificationsBar.SetButtonColor(Enums.NotificationType.Operations, Enums.MessageSeverity.Unspecified);
            }


            yield return oneSecondWait;
        }
    }

    //Helper Functions
    bool NotificationExists(string notificationSituationReferenceID)
    {
        // Stops at the first notification whose situation ID matches.
        // GetNotificationBySituationReferenceID below scans the same way and returns null when
        // nothing matches.
        foreach (var item in allNotifications)
        {
            if(item.Value.notificationSituationReferenceID.Equals(notificationSituationReferenceID))
            {
                return true;
            }
        }

        return false;
    }
    Notification GetNotificationBySituationReferenceID(string notificationSituationReferenceID)
    {
        foreach (var item in allNotifications)
        {
            if (item.Value.notificationSituationReferenceID.Equals(notificationSituationReferenceID))
            {
                return item.Value;
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the most frequent severity of the given type: for severities A, B, B it returns B.
    /// OrderByDescending is stable, so on a tie the severity met first in the dictionary wins.
    /// First throws on an empty list, which UpdateNotifications avoids by calling this only when an
    /// Operations notification exists. tempMessageSeverityList must already have been created by
    /// InitializeNotificationsSystem.
    /// </summary>
    Enums.MessageSeverity GetAverageNotificationSeverity(Enums.NotificationType notificationType)
    {
        tempMessageSeverityList.Clear();

        foreach (var kvp in allNotifications)
        {
            if (kvp.Value.notificationType == notificationType)
            {
                tempMessageSeverityList.Add(kvp.Value.severity);
            }
        }

        return (from i in tempMessageSeverityList
                group i by i into grp
                orderby grp.Count() descending
                select grp.Key).First();
    }

}

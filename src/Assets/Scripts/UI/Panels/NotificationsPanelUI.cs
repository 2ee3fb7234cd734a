/*
 * Lists past notifications of a single type in a drop-down, with one prefab container per
 * notification under the ContainerList/List child. Showing the panel activates it, and the base
 * animation then calls UpdatePanel, which builds containers from NotificationsController's
 * dictionary. Hiding animates the panel out and destroys the containers. Changing the type clears
 * the list and rebuilds it. The list transform is only found in InitializePanel, so that call must
 * come before any other.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Drop-down panel that displays a log of previous notifications, filtered by notification type.
public class NotificationsPanelUI : TopPanelDropDownUI, IDropDownPanel
{
    public Enums.NotificationType currentDisplayedNotificationType;

    Transform notificationsListTransform;
    public GameObject notificationContainerPrefab;
    List<Notification> allNotificationsList;
    GameObject tempNotificationContainer;
    NotificationContainerUI tempNotificationContainerUI;

    public override void InitializePanel()
    {
        base.InitializePanel();
        // Required before DestroyContainers below and by every later operation on the list.
        notificationsListTransform = transform.Find("ContainerList").Find("List").transform;
        DestroyContainers();
        // The panel starts inactive, and ShowHidePanel reactivates it before animating.
        this.gameObject.SetActive(false);
    }

    public void ShowHidePanel(bool status, Enums.NotificationType currentDisplayedNotificationType)
    {
        // The filter is stored first, so the GenerateContainers run triggered by the show
        // animation uses the new type.
        this.currentDisplayedNotificationType = currentDisplayedNotificationType;
        ShowHidePanel(status);
    }

    public override void ShowHidePanel(bool status)
    {
        // Only changes of state act: showing a displayed panel or hiding a hidden one does
        // nothing.
        if (status && !isDisplayed)
        {
            this.gameObject.SetActive(true);
            StartCoroutine(AnimatePanel(true, "SlideInNotificationsPanel", "SlideOutNotificationsPanel", true));
        }
        else if (!status && isDisplayed)
        {
            StartCoroutine(AnimatePanel(false, "SlideInNotificationsPanel", "SlideOutNotificationsPanel", true));
            // Containers are destroyed right away, while the slide-out clip is still playing.
            DestroyContainers();
        }
    }

    public override void UpdatePanel()
    {
        GenerateContainers();
    }

    public void UpdateDisplayedNotificationType(Enums.NotificationType notificationType)
    {
        currentDisplayedNotificationType = notificationType;
        DestroyContainers();
        GenerateContainers();
    }

    private void GenerateContainers()
    {
        allNotificationsList = NotificationsController.Instance.allNotifications.Values.ToList();
        bool inputFoundAlready = false;

        for (int i = 0; i <  allNotificationsList.Count; i++)
        {
            // The flag is reset for each notification, since it marks a match for the current
            // entry only.
            inputFoundAlready = false;

            if (allNotificationsList[i] == null)
                continue;

            if (allNotificationsList[i].notificationType != currentDisplayedNotificationType)
                continue;

            for (int j = 0; j < notificationsListTransform.childCount; j++)
            {
                // Matching is by message text, so two notifications of the same type with
                // identical messages produce a single container.
                if (notificationsListTransform.GetChild(j).GetComponent<NotificationContainerUI>().currentNotification.message == allNotificationsList[i].message)
                {
                    inputFoundAlready = true;
                    break;
                }
            }

            if (inputFoundAlready)
                continue;

            // Reuses a container already holding this exact notification object; otherwise a new
            // one is instantiated and initialized.
            tempNotificationContainer = GetNotificationContainerByNotification(allNotificationsList[i]);

            if (tempNotificationContainer == null)
            {
                tempNotificationContainer = GameObject.Instantiate(notificationContainerPrefab, notificationsListTransform);
                // The scale is reset to one after the container is parented under the list.
                tempNotificationContainer.GetComponent<RectTransform>().localScale = Vector3.one;

                tempNotificationContainerUI = tempNotificationContainer.GetComponent<NotificationContainerUI>();

                tempNotificationContainerUI.InititializeContainer();
                tempNotificationContainerUI.SetContainerValues(allNotificationsList[i], true);
            }
            else
            {
                tempNotificationContainer.GetComponent<NotificationContainerUI>().SetContainerValues(allNotificationsList[i], true);
            }
        }

        // Containers left with no notification are removed.
        for (int i = 0; i < notificationsListTransform.childCount; i++)
        {
            if (notificationsListTransform.GetChild(i).GetComponent<NotificationContainerUI>().currentNotification == null)
            {
                GameObject.Destroy(notificationsListTransform.GetChild(i).gameObject);
            }
        }
    }

    private GameObject GetNotificationContainerByNotification(Notification inputNotification)
    {
        for (int i = 0; i < notificationsListTransform.childCount; i++)
        {
            if (notificationsListTransform.GetChild(i).GetComponent<NotificationContainerUI>().currentNotification == inputNotification)
            {
                return notificationsListTransform.GetChild(i).gameObject;
            }
        }

        return null;
    }

    private void DestroyContainers()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every child is reached.
        for (int i = 0; i < notificationsListTransform.childCount; i++)
        {
            GameObject.Destroy(notificationsListTransform.GetChild(i).gameObject);
        }
    }
}

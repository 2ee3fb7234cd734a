/*
 * Describes one notification: its message, kind, severity, optional world location and the IDs of
 * the situation and object it refers to. The constructor gives each instance a new GUID as its
 * referenceID and records the current world time, so TimeController must already be set up.
 */
using UnityEngine;

[System.Serializable]
public class Notification
{
    public string referenceID;
    public string notificationSituationReferenceID;
	public bool canBeLocated;

	public Enums.NotificationObjectType notificationObjectType;
	public string notificationObjectReferenceID;

    public string message;
    public Vector3 notificationLocation;
    public Enums.NotificationType notificationType;
    public Enums.MessageSeverity severity;
	public WorldTime  occuranceTime;
	public bool hasBeenSeen;

	public Notification(string text, Vector3 notificationLocation, bool canBeLocated, Enums.NotificationType notificationType, Enums.MessageSeverity severity, string notificationSituationReferenceID, string notificationObjectReferenceID, Enums.NotificationObjectType notificationObjectType)
    {
		this.referenceID = System.Guid.NewGuid().ToString();
		this.notificationSituationReferenceID = notificationSituationReferenceID;
		this.notificationObjectReferenceID = notificationObjectReferenceID;
		this.canBeLocated = canBeLocated;
		this.notificationObjectType = notificationObjectType;

		this.message = text;
		this.notificationLocation = notificationLocation;
		this.notificationType = notificationType;
        this.severity = severity;        
        this.occuranceTime = TimeController.Instance.GetCurrentWorldTime();
    }

    /// <summary>
    /// Two notifications count as duplicates only when both the situation ID and the message match
    /// exactly; location, type and severity are not compared.
    /// </summary>
    public bool IsDuplicate(Notification comparingNotification)
    {
        if (comparingNotification.notificationSituationReferenceID.Equals(notificationSituationReferenceID))
        {
            if(message.Equals(comparingNotification.message))
            {
                return true;
            }
            return false;
        }
        return false;
    }
}

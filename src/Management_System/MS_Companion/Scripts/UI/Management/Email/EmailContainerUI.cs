/*
 * Displays one email as a row in the inbox list and handles hover, click, flag, read-state and
 * trash actions for it. InitializeContainer caches the child widgets, and SetContainerValues binds
 * an EmailModel and fills the row. The pointer handlers call DisplayOptions on hover, HideOptions
 * on exit and OpenEmail on click. Row colours come from EmailPanelUI.Instance and depend on the
 * model's isRead and isTutorial flags, so that instance must exist before these run.
 */
using System;
using EZCameraShake;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EmailContainerUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public EmailModel emailModel;

    Image containerBackground;
    Text subjectText;
    Text fromText;
    Text sentTimeText;
    Text sentDateText;
    Text messageText;
    GameObject flagButton;
    Image flagButtonImage;
    GameObject markAsUnReadButton;
    Image markAsUnReadButtonImage;
    GameObject trashButton;
    Image trashButtonImage;

    public void InitializeContainer()
    {
        containerBackground = transform.GetComponent<Image>();
        subjectText = transform.Find("SubjectText").GetComponent<Text>();
        fromText = transform.Find("FromText").GetComponent<Text>();
        sentTimeText = transform.Find("SentTimeText").GetComponent<Text>();
        sentDateText = transform.Find("SentDateText").GetComponent<Text>();
        messageText = transform.Find("MessageText").GetComponent<Text>();
        flagButton = transform.Find("FlagButton").gameObject;
        flagButtonImage = flagButton.GetComponent<Image>();
        markAsUnReadButton = transform.Find("MarkAsUnReadButton").gameObject;
        markAsUnReadButtonImage = markAsUnReadButton.GetComponent<Image>();
        trashButton = transform.Find("TrashButton").gameObject;
        trashButtonImage = trashButton.GetComponent<Image>();

        // SetFlagIcon and SetReadIcon read emailModel, so a model has to be assigned before this
        // runs. The mark-as-unread button stays shown, while the flag and trash buttons appear on
        // hover.
        flagButton.SetActive(false);
        markAsUnReadButton.SetActive(true);
        trashButton.SetActive(false);
        SetFlagIcon();
        SetReadIcon();
    }

    public void SetContainerValues(EmailModel email)
    {
        this.emailModel = email;
        // The sender is cut to at most 50 characters and "..." is always appended, even for short
        // ones: a 20-character sender shows all 20 plus "...".
        this.fromText.text = Utils.SafeSubstring(emailModel.from, 0, Utils.Clamp<int>(emailModel.from.Length, 0, 50)) + "...";
        this.sentTimeText.text = emailModel.sentWorldTime.ToShortTimeString();
        this.sentDateText.text = emailModel.sentWorldTime.ToShortDateString();
        this.subjectText.text = emailModel.subject;
        // Line breaks become spaces before the cut to 115 characters. The limit is taken from the
        // original text, whose length this one-for-one Replace does not change.
        this.messageText.text = Utils.SafeSubstring(emailModel.message1.Replace("\n", " "), 0, Utils.Clamp<int>(emailModel.message1.Length, 0, 115)) + "...";
        SetFlagIcon();
        SetReadIcon();
    }

    public void DisplayOptions()
    {
        if (emailModel.isTutorial)
        {
            containerBackground.color = EmailPanelUI.Instance.highlightedTutorialContainerColor;
        }
        else
        {
            containerBackground.color = EmailPanelUI.Instance.highlightedContainerColor;
        }
        flagButton.SetActive(true);
        trashButton.SetActive(true);
    }

    public void HideOptions()
    {
        // Restores the resting colour from the read and tutorial flags; the flag button stays
        // visible only for flagged emails, so the mark is seen without hovering.
        if (!emailModel.isRead)
        {
            if (emailModel.isTutorial)
                containerBackground.color = EmailPanelUI.Instance.unreadTutorialEmailContainerColor;
            else
                containerBackground.color = EmailPanelUI.Instance.unreadEmailContainerColor;
        }
        else
        {
            if (emailModel.isTutorial)
                containerBackground.color = EmailPanelUI.Instance.readTutorialEmailContainerColor;
            else
                containerBackground.color = EmailPanelUI.Instance.readEmailContainerColor;
        }
        if (!emailModel.isFlagged)
            flagButton.SetActive(false);
        else
            flagButton.SetActive(true);
        trashButton.SetActive(false);
    }
        
    public void OpenEmail()
    {
        // Hover options are cleared before the panel takes over the display of this email.
        HideOptions();
        EmailPanelUI.Instance.DisplayEmail(this);
    }

    public void FlagUnflagEmail()
    {
        if (!emailModel.isFlagged)
            emailModel.isFlagged = true;
        else
            emailModel.isFlagged = false;
        SetFlagIcon();
    }

    public void MarkEmailAsReadUnread()
    {
        if (!emailModel.isRead)
            emailModel.isRead = true;
        else
            emailModel.isRead = false;
        SetReadIcon();
    }

    public void TrashEmail()
    {
        HideOptions();
        // The panel is refreshed after the email is moved to trash so the list reflects the
        // change.
        EmailPanelUI.Instance.AddEmailToTrash(emailModel);
        EmailPanelUI.Instance.UpdatePanel();
    }

    // Set Icons:
    public void SetFlagIcon()
    {
        if (emailModel.isFlagged)
        {
            flagButton.SetActive(true);
            flagButtonImage.color = EmailPanelUI.Instance.highlightedFlagButtonColor;
        }
        else
        {
            // Unflagging only recolours the button; it stays visible until HideOptions runs on
            // pointer exit.
            flagButtonImage.color = EmailPanelUI.Instance.flagButtonColor;
        }
    }

    public void SetReadIcon()
    {
        // This also sets the background colour, so toggling read state while hovered replaces the
        // hover highlight with the resting colour until the pointer leaves and re-enters.
        if (emailModel.isRead)
        {
            markAsUnReadButtonImage.sprite = DataPlaceholder.Instance.readEmailIcon;
            if (emailModel.isTutorial)
                containerBackground.color = EmailPanelUI.Instance.readTutorialEmailContainerColor;
            else
                containerBackground.color = EmailPanelUI.Instance.readEmailContainerColor;
        }
        else
        {
            markAsUnReadButtonImage.sprite =  DataPlaceholder.Instance.unreadEmailIcon;
            if (emailModel.isTutorial)
                containerBackground.color = EmailPanelUI.Instance.unreadTutorialEmailContainerColor;
            else
                containerBackground.color = EmailPanelUI.Instance.unreadEmailContainerColor;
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

    public void OnPointerClick(PointerEventData eventData)
    {
        OpenEmail();
    }
}

/*
 * Drives the e-mail management panel: it lists one folder (inbox, saved or trash) as prefab
 * containers built from the sent e-mails held by EmailController, or shows one opened e-mail in a
 * detail view. InitializePanel must run first, because it finds every child object by hierarchy
 * name that later methods use. Two fields carry state between calls. currentEmailFolder decides
 * which e-mails GenerateContainers lists and which folder LoadPanel and GoBack reopen.
 * selectedEmailModel, set by DisplayEmail, is the e-mail that flag, save and trash act on. Folder
 * moves go through EmailController, and then the matching Display method rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EmailPanelUI : ManagementPanelUI
{
    /// <summary>
    /// Static handle assigned in InitializePanel, so it points at the most recently initialized
    /// panel.
    /// </summary>
    public static EmailPanelUI Instance;

    [Header("--- E-mail Panel UI ---")]
    public GameObject emailContainerPrefab;

    public Color unreadEmailContainerColor;

    public Color unreadTutorialEmailContainerColor;

    public Color readEmailContainerColor;

    public Color readTutorialEmailContainerColor;

    public Color highlightedContainerColor;

    public Color highlightedTutorialContainerColor;

    public Color flagButtonColor;

    public Color highlightedFlagButtonColor;

    private Transform emailList;

    private Transform headerButtons;

    private Button inboxButton;

    private Button savedButton;

    private Button trashButton;

    public InputField searchField;

    private Button emptyTrashButton;

    /// <summary>
    /// Folder whose e-mails are listed; GenerateContainers compares each e-mail's folder against
    /// it, and LoadPanel and GoBack use it to return to the same folder.
    /// </summary>
    private Enums.EmailFolder currentEmailFolder;

    private Transform selectedEmailPanel;

    private Transform selectedEmail;

    private Transform textArea;

    private Text selectedEmailToText;

    private Text selectedEmailFromText;

    private Text selectedEmailSentTimeText;

    private Text selectedEmailSentDateText;

    private Text selectedEmailSubjectText;

    private Text selectedEmailMessageText1;

    private Image selectedEmailImage;

    private Text selectedEmailMessageText2;

    private Text selectedEmailSignatureText;

    private LayoutElement imageLayout;

    /// <summary>
    /// Re-read from EmailController at the start of every GenerateContainers call.
    /// </summary>
    private List<EmailModel> allEmailsReferenceList;

    private GameObject tempEmailContainer;

    private EmailContainerUI tempEmailContainerUI;

    /// <summary>
    /// E-mail opened by DisplayEmail; FlagSelectedEmail, SaveSelectedEmail and TrashSelectedEmail
    /// all dereference it, so they need an e-mail to have been opened first.
    /// </summary>
    private EmailModel selectedEmailModel;

    /// <summary>
    /// Scratch reference shared by DisplayEmail and SearchEmails.
    /// </summary>
    private EmailModel tempEmail;

    /// <summary>
    /// Looks up each child by fixed names; renaming an object in the prefab makes Find return null
    /// and the following GetComponent call throw.
    /// </summary>
    public void InitializePanel()

    {
        EmailPanelUI.Instance = this;
        this.emailList = base.transform.Find("EmailDisplay").Find("EmailViewport").Find("EmailList");
        this.headerButtons = base.transform.Find("HeaderButtons");
        this.inboxButton = base.transform.Find("TopPanel").Find("InboxButton").GetComponent<Button>();
        this.savedButton = base.transform.Find("TopPanel").Find("SavedMessagesButton").GetComponent<Button>();
        this.trashButton = base.transform.Find("TopPanel").Find("TrashButton").GetComponent<Button>();
        this.searchField = this.headerButtons.Find("SearchField").GetComponent<InputField>();
        this.emptyTrashButton = this.headerButtons.Find("EmptyTrashButton").GetComponent<Button>();
        this.selectedEmailPanel = base.transform.Find("SelectedEmailPanel");
        this.selectedEmail = this.selectedEmailPanel.Find("SelectedEmail");
        this.textArea = this.selectedEmail.Find("TextArea");
        this.selectedEmailToText = this.textArea.Find("ToText").GetComponent<Text>();
        this.selectedEmailFromText = this.textArea.Find("FromText").GetComponent<Text>();
        this.selectedEmailSentTimeText = this.selectedEmailPanel.Find("ActionBar").Find("SentTimeText").GetComponent<Text>();
        this.selectedEmailSentDateText = this.selectedEmailPanel.Find("ActionBar").Find("SentDateText").GetComponent<Text>();
        this.selectedEmailSubjectText = this.textArea.Find("SubjectText").GetComponent<Text>();
        this.selectedEmailMessageText1 = this.textArea.Find("MessageText1").GetComponent<Text>();
        this.selectedEmailImage = this.textArea.Find("Image").GetComponent<Image>();
        this.imageLayout = this.selectedEmailImage.transform.GetComponent<LayoutElement>();
        this.selectedEmailMessageText2 = this.textArea.Find("MessageText2").GetComponent<Text>();
        this.selectedEmailSignatureText = this.textArea.Find("SignatureText").GetComponent<Text>();
        // Starts hidden and removes any containers left under EmailList in the scene.
        base.gameObject.SetActive(false);
        this.DestroyContainers();
    }

    public void LoadPanel()

    {
        // The first load always opens the inbox; later loads reopen whichever folder was last
        // shown.
        if (!this.initialLoadPerformed)
        {
            this.DisplayInbox();
            this.initialLoadPerformed = true;
        }
        else
        {
            Enums.EmailFolder currentEmailFolder = this.currentEmailFolder;
            if (currentEmailFolder != Enums.EmailFolder.Inbox)
            {
                if (currentEmailFolder != Enums.EmailFolder.Saved)
                {
                    if (currentEmailFolder == Enums.EmailFolder.Trash)
                    {
                        this.DisplayTrash();
                    }
                }
                else
                {
                    this.DisplaySaved();
                }
            }
            else
            {
                this.DisplayInbox();
            }
        }
        // Hands the list's RectTransform to the controller as the scroll target.
        ManagementPanelController.Instance.SetScrollRect(this.emailList.GetComponent<RectTransform>());
    }

    private void Update()

    {
        if (isDisplayed)
        {
            // While the panel is displayed, player keyboard input is switched off whenever the
            // search field has focus, so typed letters do not also reach player controls.
            Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = !searchField.isFocused;
        }
    }

    public void UpdatePanel()

    {
        // While a single e-mail is open the list is inactive, so no containers are rebuilt behind
        // the detail view.
        if (this.emailList.gameObject.activeInHierarchy)
            this.GenerateContainers();
    }

    public void DisplayInbox()

    {
        // Old containers are cleared first because GenerateContainers only adds missing ones and
        // would otherwise keep containers from another folder.
        this.DestroyContainers();
        this.emptyTrashButton.gameObject.SetActive(false);
        this.currentEmailFolder = Enums.EmailFolder.Inbox;
        this.GenerateContainers();
        this.emailList.gameObject.SetActive(true);
        this.selectedEmailPanel.gameObject.SetActive(false);
    }

    public void DisplaySaved()

    {
        this.DestroyContainers();
        this.emptyTrashButton.gameObject.SetActive(false);
        this.currentEmailFolder = Enums.EmailFolder.Saved;
        this.GenerateContainers();
        this.emailList.gameObject.SetActive(true);
        this.selectedEmailPanel.gameObject.SetActive(false);
    }

    public void DisplayTrash()

    {
        this.DestroyContainers();
        // Only the trash view shows the empty-trash button.
        this.emptyTrashButton.gameObject.SetActive(true);
        this.currentEmailFolder = Enums.EmailFolder.Trash;
        this.GenerateContainers();
        this.emailList.gameObject.SetActive(true);
        this.selectedEmailPanel.gameObject.SetActive(false);
    }

    //when button is pressed, closes email and reopens folder from which email was opened
    public void GoBack()

    {
        switch (this.currentEmailFolder)
        {
            case Enums.EmailFolder.Inbox:
                DisplayInbox();
                break;
            case Enums.EmailFolder.Saved:
                DisplaySaved();
                break;
            case Enums.EmailFolder.Trash:
                DisplayTrash();
                break;
        }
    }

    /// <summary>
    /// Replaces the list with the detail view; list containers are destroyed here and rebuilt when
    /// a folder is displayed again.
    /// </summary>
    public void DisplayEmail(EmailContainerUI emailContainer)

    {
        this.DestroyContainers();
        this.selectedEmailModel = emailContainer.emailModel;
        this.emailList.gameObject.SetActive(false);
        this.emptyTrashButton.gameObject.SetActive(false);
        this.selectedEmailPanel.gameObject.SetActive(true);
        // Moving the panel to the last sibling makes it draw above the other children of the
        // panel.
        this.selectedEmailPanel.SetAsLastSibling();
        this.tempEmail = emailContainer.emailModel;
        // Address lines are cut to their first 81 characters, and "..." is appended even when
        // nothing was cut.
        this.selectedEmailToText.text = "TO: " + Utils.SafeSubstring(tempEmail.to, 0, 81) + "...";
        this.selectedEmailFromText.text = "FROM: " + Utils.SafeSubstring(tempEmail.from, 0, 81) + "...";
        this.selectedEmailSentTimeText.text = this.tempEmail.sentWorldTime.ToShortTimeString();
        this.selectedEmailSentDateText.text = this.tempEmail.sentWorldTime.ToShortDateString();
        this.selectedEmailSubjectText.text = this.tempEmail.subject;
        this.selectedEmailMessageText1.text = this.tempEmail.message1;
        this.selectedEmailMessageText2.text = this.tempEmail.message2;
        this.selectedEmailSignatureText.text = this.tempEmail.signature;
        // The sprite is cleared first so an image from a previously opened e-mail never remains.
        this.selectedEmailImage.sprite = null;
        if (!this.tempEmail.imagePath.Equals(string.Empty))
        {
            this.imageLayout.enabled = true;
            this.selectedEmailImage.sprite = Utils.LoadImage(Application.dataPath + this.tempEmail.imagePath);
        }
        else
        {
            // With no image path the layout element is disabled, so the empty Image takes no space
            // between the two message texts.
            this.imageLayout.enabled = false;
        }
        // Opening an e-mail is what marks it as read.
        this.tempEmail.isRead = true;
    }

    public void FlagSelectedEmail()

    {
        // Toggles the flag on the opened e-mail, so calling it twice restores the original state.
        if (!this.selectedEmailModel.isFlagged)
        {
            this.selectedEmailModel.isFlagged = true;
        }
        else
        {
            this.selectedEmailModel.isFlagged = false;
        }
    }

    public void SaveSelectedEmail()

    {
        this.AddEmailToSaved(this.selectedEmailModel);
        // Highlights the Saved tab before showing the saved folder, so the tab colouring matches
        // the view.
        ManagementPanelController.Instance.UpdateMainTopPanelButtonsColoring(this.savedButton, Enums.ManagementPanelType.Email);
        this.DisplaySaved();
    }

    public void TrashSelectedEmail()

    {
        this.AddEmailToTrash(this.selectedEmailModel);
        this.DisplayInbox();
    }

    public void AddEmailToInbox(EmailModel emailModel)

    {
        EmailController.Instance.InboxEmail(emailModel);
        return;
    }

    public void AddEmailToSaved(EmailModel emailModel)

    {
        EmailController.Instance.SaveEmail(emailModel);
        return;
    }

    public void AddEmailToTrash(EmailModel emailModel)

    {
        // The first trash moves the e-mail into the trash; trashing it again while it is in the
        // trash deletes it through EmailController and refreshes the trash list.
        if (emailModel.isTrashed == false)
        {
            EmailController.Instance.TrashEmail(emailModel);
        }
        //in case an email is in the trash and is "trashed" again it is deleted completely
        else
        {
            EmailController.Instance.DeleteEmail(emailModel);
            DisplayTrash();
        }
        return;
    }

    public void EmptyTrash()

    {
        EmailController.Instance.EmptyTrash();
        // Only destroys the containers without regenerating, so the trash view stays empty
        // afterwards.
        DestroyContainers();
    }

    public void SearchEmails()

    {
        // Matching is case-insensitive because both the phrase and each subject are lowercased.
        var searchPhrase = this.searchField.text.ToLower();
        if (searchPhrase.Equals("Enter search phrase...") || searchPhrase.Equals(string.Empty))
        {
            // With an empty phrase every container that holds an e-mail is shown again; containers
            // are only hidden or shown, never destroyed.
            foreach (Transform emailContainers in emailList)
            {
                tempEmail = emailContainers.GetComponent<EmailContainerUI>().emailModel;
                if (tempEmail != null)
                {
                    emailContainers.gameObject.SetActive(true);
                }
                else
                {
                    emailContainers.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            foreach (Transform emailContainers in emailList)
            {
                tempEmail = emailContainers.GetComponent<EmailContainerUI>().emailModel;
                // Only the subject is searched, as a substring; for example "rep" matches a
                // subject "Weekly Report".
                if (tempEmail != null && tempEmail.subject.ToLower().Contains(searchPhrase))
                {
                    emailContainers.gameObject.SetActive(true);
                }
                else
                {
                    emailContainers.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Updates the list in place. It keeps sent e-mails, sorts them newest first, destroys
    /// containers whose e-mail has left the current folder and creates one for each current-folder
    /// e-mail that has none. Example: inbox view, sent e-mails at 9:00, 10:00 and 11:00, with 10:00
    /// in trash: the 10:00 container is removed if present, and 11:00 then 9:00 are created if
    /// missing.
    /// </summary>
    public void GenerateContainers()

    {
        this.allEmailsReferenceList = EmailController.Instance.emailData.allEmails;
        List<EmailModel> list = new List<EmailModel>();
        for (int i = 0; i < this.allEmailsReferenceList.Count; i++)
        {
            // E-mails with isSent false are never listed in any folder.
            if (!this.allEmailsReferenceList[i].isSent)
                continue;
            list.Add(this.allEmailsReferenceList[i]);
        }
        List<EmailModel> emailModels;
        emailModels = list.OrderByDescending<EmailModel, DateTime>((EmailModel email) =>

             email.sentWorldTime.Time).ToList<EmailModel>();
        for (int i = 0; i < emailModels.Count; i++)
        {
            if (emailModels[i].folder != this.currentEmailFolder)
            {
                GameObject emailContainerByEmailModel = this.GetEmailContainerByEmailModel(emailModels[i]);
                if (emailContainerByEmailModel != null && emailContainerByEmailModel.GetComponent<EmailContainerUI>().emailModel.folder != this.currentEmailFolder)
                    UnityEngine.Object.Destroy(emailContainerByEmailModel);
                continue;
            }
            GameObject emailContainerByEmailModel1 = this.GetEmailContainerByEmailModel(emailModels[i]);
            if (emailContainerByEmailModel1 == null)
            {
                // New containers are appended after existing children, so the newest-first order
                // holds for a fresh rebuild, while containers added to an existing list come after
                // the ones already there.
                var obj = Instantiate(this.emailContainerPrefab, this.emailList);
                // Forces unit local scale on the new container.
                obj.GetComponent<RectTransform>().localScale = Vector3.one;

                this.tempEmailContainerUI = obj.GetComponent<EmailContainerUI>();
                this.tempEmailContainerUI.InitializeContainer();
                this.tempEmailContainerUI.SetContainerValues(emailModels[i]);
            }
        }
    }

    /// <summary>
    /// Linear search comparing models by reference; returns null when no child holds the e-mail.
    /// Every child of EmailList is expected to carry an EmailContainerUI.
    /// </summary>
    public GameObject GetEmailContainerByEmailModel(EmailModel inputEmail)

    {
        for (int i = 0; i < this.emailList.childCount; i++)
        {
            if (this.emailList.GetChild(i).GetComponent<EmailContainerUI>().emailModel == inputEmail)
            {
                return this.emailList.GetChild(i).gameObject;
            }
        }
        return null;
    }

    private void DestroyContainers()

    {
        // Iterates backwards so removing children does not shift the indices still to be visited.
        for (int i = this.emailList.childCount - 1; i >= 0; i--)
        {
            Transform child = this.emailList.GetChild(i);
            // Destroy only takes effect at the end of the frame, so the child is detached first;
            // this lowers childCount at once, and GetEmailContainerByEmailModel calls in the same
            // frame never find a dying container.
            child.SetParent(null, false);
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
}

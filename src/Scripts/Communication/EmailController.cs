/*
 * Keeps the player's in-game mailbox: generators build EmailModel objects and pass them to
 * SendEmail, which only adds them to emailData.allEmails as unsent inbox mail. The SendEmails
 * coroutine, started by InitializeEmailSystem, delivers them later, marking them sent, stamping
 * the game time and raising a notification. Folder methods then move mails between Inbox, Saved
 * and Trash by changing flags; only DeleteEmail and EmptyTrash remove them from the list. Each
 * generator refreshes the sender and recipient address strings from the player profile before
 * sending, so the addresses reflect the current names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmailController : MonoBehaviour {

    /// <summary>
    /// Set by the last Awake to run; SendEmail reads the CEO address through this reference rather
    /// than through the current object.
    /// </summary>
    public static EmailController Instance;

    /// <summary>
    /// Holds every mail plus the spam-filter and welcome flags, so it is the state that gets
    /// serialized.
    /// </summary>
    public EmailData emailData;
    public string CEOEmailAddress;
    public string cityEmailAddress;
    /// <summary>
    /// Set during one delivery pass when anything was delivered, so the new-mail sound plays once
    /// per pass rather than once per mail.
    /// </summary>
    bool hasSentEmail;

    /// <summary>
    /// Reassigned to a new EmailModel in each generator, so mails already in the list are never
    /// overwritten.
    /// </summary>
    EmailModel tempEmailModel;
    List<EmailModel> tempEmailList;
    PlayerSessionProfileData playerSessionProfileData;

    /// <summary>
    /// Creates a fresh EmailData, so the mailbox starts empty until other code replaces emailData.
    /// </summary>
    private void Awake() {

        Instance = this;

        emailData = new EmailData();

        tempEmailList = new List<EmailModel>();
    }

    /// <summary>
    /// Must run after Awake; each call starts another delivery loop.
    /// </summary>
    public void InitializeEmailSystem() {

        // Covers an emailData whose list is null, so the delivery loop and SendEmail can index and
        // add without failing.
        if (emailData.allEmails == null) {
            emailData.allEmails = new List<EmailModel>();
        }

        StartCoroutine(SendEmails());
    }

    /// <summary>
    /// Runs forever. Each pass may add a spam mail, then delivers everything still unsent, then
    /// waits before the next pass.
    /// </summary>
    IEnumerator SendEmails() {

        while (true) {

            // Every now and then send a SPAM email, but only if no spam filter setting has been set by the user
            if (!emailData.hasSpamFilter && Utils.RandomRangeF(0, 100) <= 1f) {
                GenerateSpamEmail();
            }

            for (int i = 0; i < emailData.allEmails.Count; i++) {

                // Already-sent mails are skipped, so each mail is stamped and announced only once.
                if (!emailData.allEmails[i].isSent) {

                    emailData.allEmails[i].RecordSentTime();

                    emailData.allEmails[i].isSent = true;

                    NotificationsController.Instance.AttemptSendNotification("New E-mail! RE: " + emailData.allEmails[i].subject, Enums.NotificationType.Generic, Enums.MessageSeverity.Unspecified, "Email", true);

                    if (!hasSentEmail) {
                        hasSentEmail = true;
                    }
                }
            }

            if (hasSentEmail) {
                AudioController.Instance.PlayAudioClip(DataPlaceholderAudio.Instance.newEmailAudioClip, Enums.AudioOrigin.UI, 0.25f);
                hasSentEmail = false;
            }

            // Uses Utils.RandomRangeI between 15 and 30, so the gap between delivery passes
            // varies.
            yield return new WaitForSeconds(Utils.RandomRangeI(15f, 30f));
        }
    }

    // Generates several kinds of internal messages on request
    public void GenerateMessage(Enums.EmailMessageType messageType, EmailModel emailModel) {

        // Refreshes CEOEmailAddress before SendEmail writes it into the mail's 'to' field.
        UpdateEmailAddresses();

        // Only Contract and Receipt change the model. Contract fills message1 with the player's
        // first name, and Receipt fills the sender and signature. Every other type is sent exactly
        // as the caller built it.
        switch (messageType) {

            case Enums.EmailMessageType.Budget:

                break;

            case Enums.EmailMessageType.Contract:

                emailModel.message1 = "Dear " + GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerFirstName + ", \n \nA contract proposal from us has been sent to you. We see great potential in your airport and would like to expand our operations to your area. Please read it through thoroughly and consider the proposal.";
                
                break;

            case Enums.EmailMessageType.Government:

                break;

            case Enums.EmailMessageType.Incident:

                break;

            case Enums.EmailMessageType.Operations:

                break;

            case Enums.EmailMessageType.Staff:
               
                break;

            case Enums.EmailMessageType.Receipt:

                emailModel.from = "IQEA <noreply@iqea.com>";
                emailModel.signature = "Enjoy your new product! \n\nBest Regards, \n\nIQEA AB - Product Distribution \n\nAssistance: customer@iqea.com \nCARE LINE: +4608451337 \n(C) IQEA AB - Anything can be Cheap";

                break;
        }

        SendEmail(emailModel);
    }

    public void GenerateReport(Enums.EmailReportType reportType, EmailModel emailModel) {

        // No report type alters the model, so this call only refreshes the addresses and queues
        // the caller's mail.
        UpdateEmailAddresses();

        switch (reportType) {

            case Enums.EmailReportType.Airline:

                break;

            case Enums.EmailReportType.Budget:

                break;

            case Enums.EmailReportType.Passenger:

                break;

            case Enums.EmailReportType.Staff:

                break;

            case Enums.EmailReportType.Statistics:

                break;
        }

        SendEmail(emailModel);

    }

    public void GenerateWelcomeEmail() {

        // The flag lives in emailData, so the welcome mail is produced at most once for the data
        // it is saved with.
        if (!emailData.hasGeneratedWelcomeMail) {

            UpdateEmailAddresses();

            tempEmailModel = new EmailModel();

            tempEmailModel.subject = "Re: Welcome to your airport!";
            tempEmailModel.from = "Mayor Gregor Fonsworth <gregor.fonsworth" + cityEmailAddress;
            
            tempEmailModel.message1 = "Thank you for our last meeting and I hope you like your new digs. I know it isn't much but hopefully you'll do better than the last person who tried to build our town's proud airport. You've got A LOT of work ahead of you so you'd better get to it. I can't give you any tips because I really don't know how to run an airport but let me remind you that you have a budget to keep to and we count on you to get this place making a profit. Good luck and we'll talk soon I hope, or, well, my people will send you a message." + 
                "\n\nHere's the most important thing you need to know: " + 
                "\n\n1. Press TAB to open and close the Management Panel. Here you will find everything about the management perspective such as economy, staffing, purchasing new products, operations and more. This is your control panel! " +
                "\n2. Use the Manuals Panel for a guided instruction on how to build an airport. It can be pretty difficult so this might be of great assistance. " +
                "\n3. Press F1 for tips on how to interact with the UI and move about the screen. " +
                "\n\nThat's all! Best of luck to you!";

            tempEmailModel.signature = "Best Regards,\n\nGregor Fonsworth, Mayor";

            emailData.hasGeneratedWelcomeMail = true;

            SendEmail(tempEmailModel);

        }
    }

    private void GenerateSpamEmail() { 

        UpdateEmailAddresses();

        tempEmailModel = new EmailModel();

        tempEmailModel.subject = "Golden Opportunity ! ! ! PAY QUICK";
        tempEmailModel.from = "Dr William Monroe <drwilliammonro@yahoo6879.com>";

        tempEmailModel.message1 = "Good Day, My name is Dr William Monroe, a staff in the Private Clients Section of a well-known bank, here in London, England. One of our accounts, with holding balance of £15,000,000 (Fifteen Million Pounds Sterling) has been dormant and last operated three years ago. From my investigations and confirmation, the owner of the said account, a foreigner by name John Shumejda died on the 4th of January 2002 in a plane crash in Birmingham. Since then, nobody has done anything as regards the claiming of this money, as he has no family member that has any knowledge as to the existence of either the account or the funds; and also Information from the National Immigration also states that he was single on entry into the UK. I have decided to find a reliable foreign partner to deal with. I therefore propose to do business with you, standing in as the next of kin of these funds from the deceased and funds released to you after necessary processes have been followed. This transaction is totally free of risk and troubles as the fund is legitimate and does not originate from drug, money laundry, terrorism or any other illegal act." +
                "On your interest, let me hear from you URGENTLY. Best Regards, Dr William Monroe Financial Analysis and Remittance Manager";
        tempEmailModel.signature = "// Dr William Monroe";

        SendEmail(tempEmailModel);
    }

    // Deliver the email to inbox
    public void SendEmail(EmailModel email) {

        // Uses the last computed CEO address; a caller that skips UpdateEmailAddresses gets
        // whatever value was computed before.
        email.to = Instance.CEOEmailAddress;
        email.folder = Enums.EmailFolder.Inbox;

        // Added with isSent still false, so the mail stays hidden from the unread count until the
        // delivery loop picks it up.
        emailData.allEmails.Add(email);
    }

    /// <summary>
    /// Folder changes keep the mail in allEmails; only the folder and trash flag change.
    /// </summary>
    public void InboxEmail(EmailModel email) {

        email.isTrashed = false;
        email.folder = Enums.EmailFolder.Inbox;
    }

    public void SaveEmail(EmailModel email) {

        email.isTrashed = false;
        email.folder = Enums.EmailFolder.Saved;
    }

    // Deliver email to trash
    public void TrashEmail(EmailModel email) {
    
        email.isTrashed = true;
        email.folder = Enums.EmailFolder.Trash;

    }

    // Delete email from saved data
    public void DeleteEmail(EmailModel email) {

        // Removes the first matching entry and does nothing if the mail is absent.
        emailData.allEmails.Remove(email);

    }
    
    // Updates the email addresses by reading from different locations throughout the game
    void UpdateEmailAddresses() {

        playerSessionProfileData = GameDataController.Instance.GetUpdatedPlayerSessionProfileData();

        CEOEmailAddress = playerSessionProfileData.playerFirstName + " " + playerSessionProfileData.playerLastName + " <" + playerSessionProfileData.playerFirstName.ToLower() + "." + playerSessionProfileData.playerLastName.ToLower() + "@" + playerSessionProfileData.playerAirport.airportName.Replace(" ", string.Empty).ToLower() + ".com>";
        cityEmailAddress = "@" + playerSessionProfileData.playerAirport.city.cityName.Replace(" ", string.Empty).ToLower() + ".gov>";

    }
    
    // Deletes all trashed emails
    public void EmptyTrash() { 

        // Trashed mails are gathered first, because removing them inside the forward index loop
        // would shift the list and skip the entry that follows each removal.
        tempEmailList.Clear();

        for (int i = 0; i < emailData.allEmails.Count; i++) {
            // Selects by folder, not by isTrashed.
            if (emailData.allEmails[i].folder == Enums.EmailFolder.Trash) {
                tempEmailList.Add(emailData.allEmails[i]);
            }
        }

        for (int i = 0; i < tempEmailList.Count; i++) {
            DeleteEmail(tempEmailList[i]);
        }

    }

    // Returns the amount of unread emails
    public int GetNbrOfUnreadEmails() {

        int unread = 0;

        for (int i = 0; i < emailData.allEmails.Count; i++) {
            // Mails must be sent, unread and in the Inbox to count; saved or trashed unread mail
            // is excluded.
            if (emailData.allEmails[i].isSent && !emailData.allEmails[i].isRead && emailData.allEmails[i].folder == Enums.EmailFolder.Inbox) {
                unread++;
            }
        }

        return unread;
    }

}

[System.Serializable]
public class EmailData {

    public List<EmailModel> allEmails = new List<EmailModel>();

    public bool hasSpamFilter;
    public bool hasGeneratedWelcomeMail;
}

[System.Serializable]
public class EmailModel {

    // Runtime stuff which also needs to be saved
    public bool isSent, isRead, isFlagged, isTrashed, isTutorial;
    public Enums.EmailFolder folder;

    // Persisable stuff
    public string subject = string.Empty, to = string.Empty, from = string.Empty, message1 = string.Empty, imagePath = string.Empty, message2 = string.Empty, signature = string.Empty;
    public WorldTime sentWorldTime;

    public EmailModel() {

    }

    public EmailModel(string subject, string from, string message1, string signature) {
        this.subject = subject;
        this.from = from;
        this.message1 = message1;
        this.signature = signature;
    }

    public EmailModel(string subject, string from, string message1, string imagePath, string message2, string signature) {
        this.subject = subject;
        this.from = from;
        this.message1 = message1;
        this.imagePath = imagePath;
        this.message2 = message2;
        this.signature = signature;
    }

    /// <summary>
    /// Called by the delivery loop at the moment a mail is marked sent, so the stamp is game time,
    /// not the time it was generated.
    /// </summary>
    public void RecordSentTime() {
        sentWorldTime = TimeController.Instance.GetCurrentWorldTime();
    }
}

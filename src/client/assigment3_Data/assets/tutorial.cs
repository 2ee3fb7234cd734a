/*
 * Holds one tutorial step's header, instruction texts, image path, linked email and completion
 * condition, with flags for completion and activity that start false.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial
{
    public string headerText;
    public string startInstructionText;
    public string imagePath;
    public string endInstructionText;
    public EmailModel email;
    public TutorialController.CompletionCondition completeCondition;
    public bool isCompleted = false;
    public bool isActive = false;

    public Tutorial(string headerText, string startInstructiontext, string imagePath, string endInstructionText, 
        EmailModel email, TutorialController.CompletionCondition completeCondition)
    {
        this.headerText = headerText;
        this.startInstructionText = startInstructiontext;
        this.imagePath = imagePath;
        this.endInstructionText = endInstructionText;
        this.email = email;
        // This changes the email object passed in, flagging it as a tutorial email. A null email
        // throws a NullReferenceException here.
        this.email.isTutorial = true;
        this.completeCondition = completeCondition;
    }

}

/*
 * Drives the full-screen message panel shown when a new game starts. Awake caches the parts and
 * hides the message box while leaving the background image on. ShowWelcomeMessage generates the
 * welcome email, fills in a greeting with the player's first name and the fixed letter, then fades
 * the panel toward a set colour. The accept button hides everything at once and toggles the help
 * panel. ShowBackgroundImage gives a black cover and FadeHideMessageDisplay a fade-out; the two
 * IEnumerator methods are coroutines to be run with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Message panel in the start scene, used when a new game starts
/// </summary>
public class SceneMessagePanelUI : MonoBehaviour
{
    #region Fields
    Image backgroundImage;
    /// <summary>
    /// Colour the background fades to while the welcome letter is shown.
    /// </summary>
    public Color newGameFadedBackgroundColor;
    Transform messageDisplay;
    Transform textArea;
    Text headerText;
    Text messageText;
    Transform buttons;
    Button acceptButton;
    /// <summary>
    /// Set in Awake, so it refers to the last instance to wake.
    /// </summary>
    public static SceneMessagePanelUI Instance;

    /// <summary>
    /// Fixed letter body; ShowWelcomeMessage adds the header with the player's name separately.
    /// </summary>
    private string welcomeMessage = "Thank you for our last meeting and I hope you like your new digs. I know it isn't much but hopefully you'll do better than the last person who tried to build our town's proud airport. You've got A LOT of work ahead of you so you'd better get to it. I can't give you any tips because I really don't know how to run an airport but let me remind you that you have a budget to keep to and we count on you to get this place making a profit. Good luck and we'll talk soon I hope, or, well, my people will send you a message.\n\nHere's the most important thing you need to know: \n\n1. Press TAB to open and close the Management Panel. Here you will find everything about the management perspective such as economy, staffing, purchasing new products, operations and more. This is your control panel! \n2. Use the Manuals Panel for a guided instruction on how to build an airport. It can be pretty difficult so this might be of great assistance. \n3. Press F1 for tips on how to interact with the UI and move about the screen. \n\nThat's all! Best of luck to you! \n\nBest Regards,\n\nGregor Fonsworth, Mayor\n\nP.S. I've sent this message to your inbox as well, so that you don't feel too lost. Good luck!";
    #endregion

    #region Startup
    void Awake()
    {
        Instance = this;
        backgroundImage = transform.GetComponent<Image>();
        messageDisplay = transform.Find("MessageDisplay").transform;
        textArea = messageDisplay.Find("TextArea").transform;
        headerText = textArea.Find("HeaderText").GetComponent<Text>();
        messageText = textArea.Find("MessageText").GetComponent<Text>();
        buttons = textArea.Find("Buttons").transform;
        acceptButton = buttons.Find("AcceptButton").GetComponent<Button>();
        // Accepting hides the panel at once, with no fade.
        acceptButton.onClick.AddListener(() => { InstantHideMessageDisplay(); });
        backgroundImage.enabled = true;
        // The background starts enabled while the message box is hidden, so the panel can cover
        // the scene before any text appears.
        messageDisplay.gameObject.SetActive(false);
    }
    #endregion

    #region Display Methods
    public IEnumerator ShowWelcomeMessage()
    {
        EmailController.Instance.GenerateWelcomeEmail();
        // For example, a first name of "Sam" gives the header "Dear Sam, ".
        headerText.text = "Dear " + GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerFirstName + ", ";
        messageText.text = welcomeMessage;
        messageDisplay.gameObject.SetActive(true);
        // The coroutine ends only when the fade does, so a caller yielding on ShowWelcomeMessage
        // waits for the fade.
        yield return StartCoroutine(UIController.Instance.FadeComponentColor(transform, newGameFadedBackgroundColor, 10));
    }

    public void ShowBackgroundImage()
    {
        gameObject.SetActive(true);
        backgroundImage.enabled = true;
        // Fully opaque black, so the scene stays hidden until a fade changes the colour.
        backgroundImage.color = Color.black;
    }

    public void InstantHideMessageDisplay()
    {
        headerText.text = string.Empty;
        messageText.text = string.Empty;
        messageDisplay.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // Runs after the panel is deactivated. It toggles the help panel rather than setting a
        // fixed state, so the result depends on that panel's current state.
        HelpPanelUI.Instance.TogglePanel();
    }

    public IEnumerator FadeHideMessageDisplay()
    {
        // Activated first so the fade coroutine can start on this object; the object is
        // deactivated again once the fade finishes.
        gameObject.SetActive(true);
        headerText.text = string.Empty;
        messageText.text = string.Empty;
        messageDisplay.gameObject.SetActive(false);
        yield return StartCoroutine(UIController.Instance.FadeComponentColor(transform, Singleton<DataPlaceholder>.Instance.invisibleColorReference, 10));
        gameObject.SetActive(false);
    }
    #endregion
}

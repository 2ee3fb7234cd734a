/*
 * Shows one reusable modal dialog in two modes: a yes/no question whose answer goes to a callback,
 * or a message with a single OK button. Each Show method switches which buttons are visible,
 * rebinds their click listeners so earlier callbacks do not fire again, sets the text, and moves
 * the panel to the last sibling so it draws above its siblings. The static Instance is set in
 * Awake to the last panel that woke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogPanel : MonoBehaviour
{
    public static DialogPanel Instance;

    private Text messageText;

    private Button OKButton;

    private Button yesButton;

    private Button noButton;

    private Button closeButton;

    void Awake()
    {
        Instance = this;
        
        messageText = transform.Find("MessageText").GetComponent<Text>();

        OKButton = transform.Find("OKButton").GetComponent<Button>();
        
        yesButton = transform.Find("YesButton").GetComponent<Button>();

        noButton = transform.Find("NoButton").GetComponent<Button>();
        
        closeButton = transform.Find("CloseButton").GetComponent<Button>();

        // This OK listener is replaced whenever a ShowMessagePanel overload runs, while the close
        // button keeps its listener for the panel's whole life.
        OKButton.onClick.AddListener(delegate { HidePanel(); });

        closeButton.onClick.AddListener(delegate { HidePanel(); });
        
        closeButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on every question and writes the whole ColorBlock back, because Button.colors returns a
    /// struct copy and changing that copy alone would not affect the button.
    /// </summary>
    private void SetButtonColors()
    {
        ColorBlock tempColorBlock = yesButton.colors;
        
        tempColorBlock.normalColor = Singleton<DataPlaceholderColors>.Instance.defaultButtonColorGreen;

        yesButton.colors = tempColorBlock;
        
        tempColorBlock = noButton.colors;

        tempColorBlock.normalColor = Singleton<DataPlaceholderColors>.Instance.defaultButtonColorRed;

        noButton.colors = tempColorBlock;
    }

    /// <summary>
    /// Calls the three-argument overload first, which hides the close button, and then shows it
    /// again only when showCloseButton is true.
    /// </summary>
    public void ShowQuestionPanel(Action<bool> confirmationAction, string message, bool forceHide, bool showCloseButton)
    {
        ShowQuestionPanel(confirmationAction, message, forceHide);

        if (showCloseButton)
        {
            closeButton.gameObject.SetActive(true);
        }
    }

    public void ShowQuestionPanel(Action<bool> confirmationAction, string message, bool forceHide)
    {
        SetButtonColors();

        closeButton.gameObject.SetActive(false);
        
        OKButton.gameObject.SetActive(false);

        yesButton.gameObject.SetActive(true);

        noButton.gameObject.SetActive(true);

        messageText.text = message;

        yesButton.onClick.RemoveAllListeners();

        yesButton.onClick.AddListener(delegate 
        {
            confirmationAction.Invoke(true);

            // When forceHide is false the panel stays open after the callback, so the callback or
            // other code has to call HidePanel.
            if (forceHide)
            {
                HidePanel();
            }
        });

        noButton.onClick.RemoveAllListeners();

        noButton.onClick.AddListener(delegate
        {
            confirmationAction.Invoke(false);

            if (forceHide)
            {
                HidePanel();
            }
        });

        ShowPanel();
    }

    public void ShowMessagePanel(string message)
    {
        closeButton.gameObject.SetActive(false);

        OKButton.onClick.RemoveAllListeners();

        OKButton.onClick.AddListener(delegate { HidePanel(); });

        OKButton.gameObject.SetActive(true);

        yesButton.gameObject.SetActive(false);

        noButton.gameObject.SetActive(false);

        messageText.text = message;

        ShowPanel();
    }

    /// <summary>
    /// Unlike the one-argument overload, this does not hide the close button, so the button stays
    /// as the last call left it.
    /// </summary>
    public void ShowMessagePanel(Action action, string message)
    {
        OKButton.gameObject.SetActive(true);

        yesButton.gameObject.SetActive(false);

        noButton.gameObject.SetActive(false);

        messageText.text = message;

        OKButton.onClick.RemoveAllListeners();

        OKButton.onClick.AddListener(delegate
        {
            // The action runs before the panel hides; if it throws, HidePanel is not reached.
            action.Invoke();
            
            HidePanel();
        });
        
        ShowPanel();
    }

    private void ShowPanel()
    {
        Utils.AttemptEnableDisableGameObject(gameObject, true);
        
        transform.SetAsLastSibling();
    }

    public void HidePanel()
    {
        Utils.AttemptEnableDisableGameObject(gameObject, false);
    }
}

/*
 * Shows short on-screen messages in one panel, placed at the screen centre, at a screen position,
 * or at a world point converted to screen space. ShowText sets the upper-cased text, its color,
 * the background and the canvas sorting, and marks the panel as displayed. The timed variants run
 * a coroutine that fades the text and background in from invisible, waits, starts a fade-out,
 * waits one more second and then calls HidePanel. Each caller sets the position before ShowText
 * runs, so the panel is placed before it appears. Instance points to the last panel that ran
 * Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameMessagePanelUI : MonoBehaviour
{
    public static GameMessagePanelUI Instance;

    private Transform gameMessageDisplay;

    private Image gameMessageBackground;

    public Text messageText;

    public Image panelImage;

    public RectTransform rect;

    /// <summary>
    /// Size from the scene layout; Start widens the panel to the screen width, and HidePanel
    /// restores this size.
    /// </summary>
    private Vector2 originalSize;

    public Color gameMessageBackgroundColor;

    public Canvas textCanvas;

    public Canvas panelCanvas;
    
    /// <summary>
    /// True from a non-empty ShowText until HidePanel.
    /// </summary>
    public bool isDisplayed = false;

    void Awake()
    {
        Instance = this;

        gameMessageBackgroundColor = Singleton<DataPlaceholderColors>.Instance.defaultPanelColor;
        
        rect = transform.GetComponent<RectTransform>();

        originalSize = rect.sizeDelta;

        messageText = transform.Find("GameMessageText").GetComponent<Text>();

        gameMessageDisplay = messageText.transform.Find("GameMessageDisplay");
        
        gameMessageBackground = gameMessageDisplay.GetComponent<Image>();
    }

    void Start()
    {
        // Sets the panel 25 units tall and as wide as the screen at start; later changes to
        // Screen.width are not followed.
        rect.sizeDelta = new Vector2(Screen.width, 25f);

        HidePanel();
    }

    public void ShowText(string text, Color textColor, bool displayBackground, Color backgroundColor)
    {
        // An empty string leaves the panel untouched, so no message shows and isDisplayed keeps
        // its value.
        if (!text.Equals(string.Empty))
        {
            // The color is set even when the image stays disabled, so it applies if a later call
            // enables the background.
            panelImage.color = backgroundColor;
            
            if (displayBackground)
            {
                if (!panelImage.enabled)
                {
                    panelImage.enabled = true;
                }
            }
            else
            {
                if (panelImage.enabled)
                {
                    panelImage.enabled = false;
                }
            }

            gameMessageDisplay.gameObject.SetActive(true);

            messageText.text = text.ToUpper();

            messageText.color = textColor;

            // Text canvas order 1 over panel canvas order 0 keeps the text drawn above the
            // background.
            textCanvas.overrideSorting = true;

            textCanvas.sortingOrder = 1;

            panelCanvas.overrideSorting = true;

            panelCanvas.sortingOrder = 0;

            isDisplayed = true;
        }
    }
    
    public void ShowTextMiddle(string text, Color textColor, bool displayBackground)
    {
        // Screen.width / 2 is integer division, so on a 1365-pixel-wide screen x is 682, not
        // 682.5.
        rect.position = new Vector2(Screen.width / 2, Screen.height / 2);

        ShowText(text, textColor, displayBackground, gameMessageBackgroundColor);
    }

    public void ShowTextMiddle(string text, Color textColor, bool displayBackground, float seconds)
    {
        rect.position = new Vector2(Screen.width / 2, Screen.height / 2);

        ShowTextDuration(text, textColor, displayBackground, gameMessageBackgroundColor, seconds);
    }

    public void ShowTextMiddle(string text, Color textColor, bool displayBackground, Color backgroundColor)
    {
        rect.position = new Vector2(Screen.width / 2, Screen.height / 2);

        ShowText(text, textColor, displayBackground, backgroundColor);
    }

    public void ShowTextMiddle(string text, Color textColor, bool displayBackground, Color backgroundColor, float seconds)
    {
        rect.position = new Vector2(Screen.width / 2, Screen.height / 2);

        ShowTextDuration(text, textColor, displayBackground, backgroundColor, seconds);
    }

    public void ShowTextAtPos(string text, Color textColor, bool displayBackground, Vector2 position)
    {
        // Places the panel 75 units below the given point; for example, a point at (400, 300) puts
        // it at (400, 225).
        rect.position = new Vector2(position.x, position.y - 75f);
        
        ShowText(text, textColor, displayBackground, gameMessageBackgroundColor);
    }

    public void ShowTextAtPos(string text, Color textColor, bool displayBackground, Vector2 position, Color backgroundColor)
    {
        rect.position = new Vector2(position.x, position.y - 75f);

        ShowText(text, textColor, displayBackground, backgroundColor);
    }

    /// <summary>
    /// The Vector2 becomes a world point with z 0, and the main camera converts it to screen space.
    /// </summary>
    public void ShowTextDuration(string text, Color textColor, bool displayBackground, Vector2 position, float seconds)
    {
        rect.position = Singleton<CameraController>.Instance.mainCamera.WorldToScreenPoint(position);

        ShowTextDurationStartup(text, textColor, displayBackground, gameMessageBackgroundColor, seconds);
    }

    public void ShowTextDuration(string text, Color textColor, bool displayBackground, Color backgroundColor, float seconds)
    {
        rect.position = new Vector2(Screen.width / 2, Screen.height / 2);

        ShowTextDurationStartup(text, textColor, displayBackground, backgroundColor, seconds);
    }

    private void ShowTextDurationStartup(string text, Color textColor, bool displayBackground, Color backgroundColor, float seconds)
    {
        if (displayBackground)
        {
            if (!panelImage.enabled)
            {
                panelImage.enabled = true;
            }
        }
        else
        {
            if (panelImage.enabled)
            {
                panelImage.enabled = false;
            }
        }

        // Stopping every coroutine here cancels an earlier timed message and any fades it started,
        // so the new message replaces the old one instead of being hidden by the old timer.
        StopAllCoroutines();

        StartCoroutine(ShowTextDurationEnumerator(text, textColor, displayBackground, backgroundColor, seconds));
    }

    /// <summary>
    /// Uses fixed texts and durations: 2 seconds for the funds and time-speed messages and 5
    /// seconds for loading and saving. Message types without a case show nothing.
    /// </summary>
    public void ShowTextDuration(Enums.GenericMessageType messageType, bool displayBackground)
    {
        rect.position = new Vector2(Screen.width / 2, Screen.height / 2);

        switch (messageType)
        { 
            case Enums.GenericMessageType.InsufficientFunds:
                StartCoroutine(ShowTextDurationEnumerator("Insufficient funds!", Color.red, displayBackground, gameMessageBackgroundColor, 2f));
                break;
            case Enums.GenericMessageType.PausedTime:
                StartCoroutine(ShowTextDurationEnumerator("Time paused", Color.white, displayBackground, gameMessageBackgroundColor, 2f));
                break;
            case Enums.GenericMessageType.NormalTime:
                StartCoroutine(ShowTextDurationEnumerator("Normal time", Color.white, displayBackground, gameMessageBackgroundColor, 2f));
                break;
            case Enums.GenericMessageType.DoubleTime:
                StartCoroutine(ShowTextDurationEnumerator("Double time", Color.white, displayBackground, gameMessageBackgroundColor, 2f));
                break;
            case Enums.GenericMessageType.TrippleTime:
                StartCoroutine(ShowTextDurationEnumerator("Tripple time", Color.white, displayBackground, gameMessageBackgroundColor, 2f));
                break;
            case Enums.GenericMessageType.SlowMoTime:
                StartCoroutine(ShowTextDurationEnumerator("Slow-motion time", Color.white, displayBackground, gameMessageBackgroundColor, 2f));
                break;
            case Enums.GenericMessageType.Loading:
                StartCoroutine(ShowTextDurationEnumerator("Loading...", Color.white, displayBackground, gameMessageBackgroundColor, 5f));
                break;
            case Enums.GenericMessageType.Saving:
                StartCoroutine(ShowTextDurationEnumerator("Saving...", Color.white, displayBackground, gameMessageBackgroundColor, 5f));
                break;
        }
    }

    private IEnumerator ShowTextDurationEnumerator(string text, Color textColor, bool displayBackground, Color backgroundColor, float seconds)
    {
        ShowText(text, textColor, displayBackground, backgroundColor);

        // Both colors start invisible so the fades below run from invisible to the requested
        // colors; this also overrides the text color that ShowText just set.
        gameMessageBackground.color = Singleton<DataPlaceholder>.Instance.invisibleColorReference;

        messageText.color = Singleton<DataPlaceholder>.Instance.invisibleColorReference;

        // The fades run alongside this coroutine, so the wait below starts as soon as they begin.
        StartCoroutine(UIController.Instance.FadeComponentColor(gameMessageBackground.transform, backgroundColor, 10));

        StartCoroutine(UIController.Instance.FadeComponentColor(messageText.transform, textColor, 10));

        yield return new WaitForSeconds(seconds);

        StartCoroutine(UIController.Instance.FadeComponentColor(gameMessageBackground.transform, Singleton<DataPlaceholder>.Instance.invisibleColorReference, 10));

        StartCoroutine(UIController.Instance.FadeComponentColor(messageText.transform, Singleton<DataPlaceholder>.Instance.invisibleColorReference, 10));

        // Waits one second after starting the fade-out before hiding the panel.
        yield return new WaitForSeconds(1f);
        
        HidePanel();
    }

    public void HidePanel()
    {
        // Clearing the text hides the message; the display child and its background stay active
        // and keep their last colors.
        messageText.text = string.Empty;

        panelImage.enabled = false;

        rect.sizeDelta = originalSize;

        isDisplayed = false;
    }
}

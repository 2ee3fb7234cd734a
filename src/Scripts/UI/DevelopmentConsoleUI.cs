/*
 * Builds and drives the on-screen development console: it locates its child list, input field and
 * three filter buttons, turns log entries into timestamped, colour-coded text rows, and keeps the
 * button tints in step with the filter flags held by DevelopmentConsoleController. Typed commands
 * are handed to that controller, and the controller's flags are read back to decide each button's
 * colour. InitializeDevelopmentConsole must run before any other member, since it fills every
 * private reference and the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevelopmentConsoleUI : MonoBehaviour
{
    #region Variables
    // Singleton
    // Make this a singleton to run less of a chance of having multiple controllers try to load and edit the data
    public static DevelopmentConsoleUI Instance;

    private Transform logMessageList;
    public GameObject logMessageContainerPrefab;

    /// <summary>
    /// Scratch values reused by every GenerateLogEntryMessage call; they hold no state between
    /// calls.
    /// </summary>
    private string tempLogMessage;
    private Color tempLogMessageColor;

    // Buttons
    private Button showLogsButton;
    private Button showErrorsButton;
    private Button showWarningsButton;

    /// <summary>
    /// Captured at initialization so a button can return to its starting tint when its filter is
    /// off.
    /// </summary>
    private Color showLogsButtonOriginalColor;
    private Color showErrorsButtonOriginalColor;
    private Color showWarningsButtonOriginalColor;

    public Color showLogsButtonHighlightedColor;
    public Color showErrorsButtonHighlightedColor;
    public Color showWarningsButtonHighlightedColor;

    // Inputs
    private InputField consoleInputField;
    private string tempConsoleInputMessage;
    #endregion
    #region Init & Actions & Clear & Generate
    public void InitializeDevelopmentConsole()
    {
        Instance = this;

        // Every lookup below is by child name, so renaming these objects in the hierarchy breaks
        // initialization.
        logMessageList = transform.Find("LogMessageList");

        consoleInputField = transform.Find("ConsoleInputField").GetComponent<InputField>();

        showLogsButton = transform.Find("HeaderBar").Find("ShowLogsButton").GetComponent<Button>();
        showErrorsButton = transform.Find("HeaderBar").Find("ShowErrorsButton").GetComponent<Button>();
        showWarningsButton = transform.Find("HeaderBar").Find("ShowWarningsButton").GetComponent<Button>();

        showLogsButtonOriginalColor = showLogsButton.image.color;
        showErrorsButtonOriginalColor = showErrorsButton.image.color;
        showWarningsButtonOriginalColor = showWarningsButton.image.color;
        
        // bindings
        showLogsButton.onClick.AddListener(delegate
        {
            UpdateConsoleLogPreferences("logs");
        });
        showErrorsButton.onClick.AddListener(delegate
        {
            UpdateConsoleLogPreferences("errors");
        });
        showWarningsButton.onClick.AddListener(delegate
        {
            UpdateConsoleLogPreferences("warnings");
        });

        // clear all
        ClearAllLogMessageEntries();
        // Brings the logs and errors button tints in line with the controller's current flags at
        // start-up.
        HighlightButton("logs");
        HighlightButton("errors");
    }
    public void AnalyzeConsoleInput()
    {
        // The text is read before the field is reset to its prompt, and only the read copy is sent
        // on to the controller.
        tempConsoleInputMessage = consoleInputField.text;
        consoleInputField.text = "Enter command...";

        DevelopmentConsoleController.Instance.AnalyzeConsoleInput(tempConsoleInputMessage);
    }

    public void ClearAllLogMessageEntries()
    {
        for (int i = 0; i < logMessageList.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and the child indices do
            // not shift while this loop runs.
            Destroy(logMessageList.GetChild(i).gameObject);
        }
    }
    public void GenerateLogEntryMessage(LogEntry logEntry)
    {
        tempLogMessage = string.Empty;
        tempLogMessageColor = DataPlaceholder.Instance.whiteColor;

        // The stack trace field doubles as a marker for console traffic, so these marker checks
        // must come before the plain Log and Error branches or console echoes would be styled as
        // ordinary logs; for example a Log with text "help" and marker "consoleInput" becomes "<<
        // help" in dark grey.
        if (logEntry.type == LogType.Log && logEntry.stackTrace.Equals("consoleInput"))
        {
            tempLogMessage = "<< " + logEntry.logString;
            tempLogMessageColor = DataPlaceholder.Instance.darkGreyColor;
        }
        else if (logEntry.type == LogType.Log && logEntry.stackTrace.Equals("consoleOutput"))
        {
            tempLogMessage = ">> " + logEntry.logString;
            tempLogMessageColor = DataPlaceholder.Instance.lightGreenColor;
        }
        else if (logEntry.type == LogType.Error && logEntry.stackTrace.Equals("consoleOutput"))
        {
            tempLogMessage = ">> " + logEntry.logString;
            tempLogMessageColor = DataPlaceholder.Instance.lightRedColor;
        }
        else if (logEntry.type == LogType.Log)
        {
            tempLogMessage = logEntry.logString;
            tempLogMessageColor = DataPlaceholder.Instance.whiteColor;
        }
        else if (logEntry.type == LogType.Error || logEntry.type == LogType.Exception)
        {
            tempLogMessage = logEntry.logString + " ||| STACK TRACE: " + logEntry.stackTrace;
            tempLogMessageColor = DataPlaceholder.Instance.lightRedColor;
        }
        else if (logEntry.type == LogType.Warning)
        {
            tempLogMessage = logEntry.logString;
            tempLogMessageColor = DataPlaceholder.Instance.orangeColor;
        }

        // time stamp the log
        tempLogMessage = TimeController.Instance.GetCurrentContinuousTime().ToShortTimeString() + " - " + tempLogMessage;


        GenerateLogEntryContainer(tempLogMessage, tempLogMessageColor);
    }
    private void GenerateLogEntryContainer(string logMessage, Color logMessageColor)
    {
        GameObject newLogEntry = Instantiate(logMessageContainerPrefab, logMessageList);
        // Forces unit local scale on each new row so it shows at its native size inside the list.
        newLogEntry.GetComponent<RectTransform>().localScale = Vector3.one;

        //  set the text
        newLogEntry.GetComponent<Text>().text = logMessage;
        newLogEntry.GetComponent<Text>().color = logMessageColor;
    }
    public void UpdateConsoleLogPreferences(string preferenceIdentifier)
    {
        // this first updates the controller preferences
        DevelopmentConsoleController.Instance.UpdateConsolePreferences(preferenceIdentifier);
        // then this method (UI) highlights the appropriate button
        HighlightButton(preferenceIdentifier);
    }
    public void HighlightButton(string preferenceIdentifier)
    {
        // An identifier matching no case leaves every button unchanged.
        switch (preferenceIdentifier)
        {
            case "logs":
                if(DevelopmentConsoleController.Instance.showLogs == true)
                {
                    showLogsButton.image.color = showLogsButtonHighlightedColor;
                }
                else
                {
                    showLogsButton.image.color = showLogsButtonOriginalColor;
                }
                break;
            case "errors":
                if(DevelopmentConsoleController.Instance.showErrors == true)
                {
                    showErrorsButton.image.color = showErrorsButtonHighlightedColor;
                }
                else
                {
                    showErrorsButton.image.color = showErrorsButtonOriginalColor;
                }
                break;
            case "warnings":
                if(DevelopmentConsoleController.Instance.showWarnings == true)
                {
                    showWarningsButton.image.color = showWarningsButtonHighlightedColor;
                }
                else
                {
                    showWarningsButton.image.color = showWarningsButtonOriginalColor;
                }
                break;
            default:
                break;
        }
    }
    #endregion
}

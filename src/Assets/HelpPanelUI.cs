/*
 * Singleton help overlay whose text lists the game's controls. Awake registers the instance,
 * caches the child objects by name and hooks the close button. Start then builds three text
 * columns from the key bindings on PlayerInputController.Instance, so that instance must exist
 * when Start runs, and finally hides the panel. After that, TogglePanel and HidePanel switch three
 * objects together: the help display, the arrow overlay and the close button.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class HelpPanelUI : MonoBehaviour
{
    #region Instance
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one, and other scripts reach
    /// the panel only through this field.
    /// </summary>
    public static HelpPanelUI Instance;
    #endregion

    #region Display Right
    private Text mainText1;
    private Text mainText2;
    private Text mainText3;
    #endregion

    /// <summary>
    /// These public fields are overwritten by name lookups in Awake, so anything assigned in the
    /// inspector is replaced.
    /// </summary>
    public Transform helpDisplayTransform;
    public Transform arrowOverlayPanel;
    public Transform textsTransform;
    private Button closeButton;

    #region Initialization
    private void Awake()
    {
        // Assigning in Awake makes the instance available to other scripts' Start methods.
        Instance = this;

        // Find Transform
        helpDisplayTransform = transform.Find("HelpDisplay").transform;
        arrowOverlayPanel = transform.Find("ArrowOverlayPanel").transform;
        textsTransform = helpDisplayTransform.Find("Texts").transform;

        // Find Variables
        mainText1 = textsTransform.Find("MainText1").GetComponent<Text>();
        mainText2 = textsTransform.Find("MainText2").GetComponent<Text>();
        mainText3 = textsTransform.Find("MainText3").GetComponent<Text>();
        // The close button is a direct child of this object rather than part of HelpDisplay, so
        // each show or hide call has to switch it separately.
        closeButton = transform.Find("CloseButton").GetComponent<Button>();

        // Set Close Button Listener
        closeButton.onClick.AddListener(() => { HidePanel(); });
    }

    private void Start()
    {
        // Main Text 1
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine("Building Tips");
        // An empty AppendLine adds a blank line that separates the paragraphs in the Text
        // component.
        stringBuilder.AppendLine(string.Empty);

        stringBuilder.AppendLine("To demolish a specific object, hold CTRL when corresponding object is selected in building panel and left click to remove. To delete areas or rooms, press the area and select the appropriate button.");
        stringBuilder.AppendLine(string.Empty);

        // Bindings are read only once, here in Start, so changing a binding later does not update
        // the help text.
        stringBuilder.AppendLine("To build holding points, build a taxiway path. Right click on a taxiway node (press " + PlayerInputController.Instance.toggleTaxiways + " for visual guidance).");
        stringBuilder.AppendLine(string.Empty);

        mainText1.text = stringBuilder.ToString();

        // Main Text 2
        stringBuilder = new StringBuilder();
        stringBuilder.AppendLine("Shortcuts:");
        stringBuilder.AppendLine(string.Empty);

        stringBuilder.AppendLine("Help: " + PlayerInputController.Instance.showHelp);
        stringBuilder.AppendLine(string.Empty);

        stringBuilder.AppendLine("Move Camera: W, S, A, D");
        stringBuilder.AppendLine("Rotate Camera: " + PlayerInputController.Instance.rotateLeft + " " + PlayerInputController.Instance.rotateRight);
        stringBuilder.AppendLine("Zoom Camera: Scroll or " + PlayerInputController.Instance.zoomIn + " & " + PlayerInputController.Instance.zoomOut);
        // These KeyCode values are written out as their enum names, such as "Period" and "Comma",
        // and are not read from PlayerInputController.
        stringBuilder.AppendLine("Rotate Object: Middle Mouse or " + KeyCode.Period + " & " + KeyCode.Comma + " or R");
        stringBuilder.AppendLine("Close Panels: " + KeyCode.Escape);
        stringBuilder.AppendLine(string.Empty);

        stringBuilder.AppendLine("Management Panel: " + PlayerInputController.Instance.toggleManagementPanel);
        stringBuilder.AppendLine("Flight Planner: " + PlayerInputController.Instance.toggleFlightPlanner);
        stringBuilder.AppendLine(string.Empty);

        stringBuilder.AppendLine("Toggle Zones: " + PlayerInputController.Instance.toggleZones);
        stringBuilder.AppendLine("Toggle Rooms: " + PlayerInputController.Instance.toggleRooms);
        stringBuilder.AppendLine("Toggle Queues: " + PlayerInputController.Instance.toggleQueues);
        stringBuilder.AppendLine("Toggle Baggage: " + PlayerInputController.Instance.toggleBaggage);
        stringBuilder.AppendLine("Toggle Taxiways: " + PlayerInputController.Instance.toggleTaxiways);
        mainText2.text = stringBuilder.ToString();

        // Main Text 3
        stringBuilder = new StringBuilder();
        stringBuilder.AppendLine("Pause: " + PlayerInputController.Instance.pause);
        // The speed keys 1 to 3 are literal text and are not looked up from the input controller.
        stringBuilder.AppendLine("Normal Speed: 1");
        stringBuilder.AppendLine("Double Speed: 2");
        stringBuilder.AppendLine("Triple Speed: 3");
        stringBuilder.AppendLine(string.Empty);

        stringBuilder.AppendLine("Debug Panel: " + PlayerInputController.Instance.debugPanel);
        stringBuilder.AppendLine("Console Panel: " + PlayerInputController.Instance.console);
        stringBuilder.AppendLine(string.Empty);

        // This line is a literal string and does not change with the showHelp binding.
        stringBuilder.AppendLine("PRESS F1 TO CLOSE THIS PANEL!");

        mainText3.text = stringBuilder.ToString();

        // Hiding happens after the texts are filled, so the panel starts hidden but ready to show.
        HidePanel();
    }
    #endregion

    #region Show / Hide Information
    /// <summary>
    /// Toggle the help panel visibility.
    /// </summary>
    public void TogglePanel()
    {
        // Only the help display's activeInHierarchy decides the direction, and the overlay and
        // close button follow it. If this object itself is inactive, the display reads as inactive
        // and all three are switched on.
        if (helpDisplayTransform.gameObject.activeInHierarchy)
        {
            Utils.AttemptEnableDisableGameObject(helpDisplayTransform.gameObject, false);
            Utils.AttemptEnableDisableGameObject(arrowOverlayPanel.gameObject, false);
            Utils.AttemptEnableDisableGameObject(closeButton.gameObject, false);
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(helpDisplayTransform.gameObject, true);
            Utils.AttemptEnableDisableGameObject(arrowOverlayPanel.gameObject, true);
            Utils.AttemptEnableDisableGameObject(closeButton.gameObject, true);
        }
    }

    /// <summary>
    /// Hide the panel, if active.
    /// </summary>
    public void HidePanel()
    {
        // Does nothing when the panel is already hidden. Both Start and the close button's
        // listener use it.
        if (helpDisplayTransform.gameObject.activeInHierarchy)
        {
            Utils.AttemptEnableDisableGameObject(helpDisplayTransform.gameObject, false);
            Utils.AttemptEnableDisableGameObject(arrowOverlayPanel.gameObject, false);
            Utils.AttemptEnableDisableGameObject(closeButton.gameObject, false);
        }
    }
    #endregion
}

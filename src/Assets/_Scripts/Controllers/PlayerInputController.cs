#region Header
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#endregion

public class PlayerInputController : Singleton<PlayerInputController>
{
    /// <summary>
    /// A flag that enables the user to disable/enable keyboard input from the user.
    /// </summary>
    public bool allowPlayerKeyboardInput = false;

    /// <summary>
    /// A flag that enables the user to disable/enable mouse input from the user.
    /// </summary>
    public bool allowPlayerMouseInput = false;

    /// <summary>
    /// The keycode for moving the camera to the north direction.
    /// </summary>
    private KeyCode forward;

    /// <summary>
    /// The keycode for moving the camera to the south direction.
    /// </summary>
    private KeyCode backward;

    /// <summary>
    /// The keycode for moving the camera to the east direction.
    /// </summary>
    private KeyCode right;

    /// <summary>
    /// The keycode for moving the camera to the west direction.
    /// </summary>
    private KeyCode left;

    /// <summary>
    /// The keycode for zooming the camera towards the map center (keypad layout).
    /// </summary>
    public KeyCode zoomInKeypad;

    /// <summary>
    /// The keycode for zooming the camera towards the map center (standard keyboard layout).
    /// </summary>
    public KeyCode zoomIn;

    /// <summary>
    /// The keycode for zooming the camera away from the map center (keypad layout).
    /// </summary>
    public KeyCode zoomOutKeypad;

    /// <summary>
    /// The keycode for zooming the camera away from the map center (standard keyboard layout).
    /// </summary>
    public KeyCode zoomOut;

    /// <summary>
    /// The keycode for rotating the camera rightwards (clock-wise).
    /// </summary>
    [HideInInspector]
    public KeyCode rotateRight;

    /// <summary>
    /// The keycode for rotating the camera leftwards (counter clock-wise).
    /// </summary>
    [HideInInspector]
    public KeyCode rotateLeft;

    /// <summary>
    /// The keycode for pausing time.
    /// </summary>
    [HideInInspector]
    public KeyCode pause;

    /// <summary>
    /// The keycode for setting time flow to normal.
    /// </summary>
    [HideInInspector]
    public KeyCode normalTime;

    /// <summary>
    /// The keycode for setting time flow to 1.5x normal.
    /// </summary>
    [HideInInspector]
    public KeyCode doubleTime;

    /// <summary>
    /// The keycode for setting time flow to 3x normal.
    /// </summary>
    [HideInInspector]
    public KeyCode tripleTime;

    /// <summary>
    /// The keycode for setting time flow to 0.5x normal.
    /// </summary>
    [HideInInspector]
    public KeyCode halfTime;

    /// <summary>
    /// The keycode for showing the help panel.
    /// </summary>
    [HideInInspector]
    public KeyCode showHelp;

    /// <summary>
    /// The keycode for showing/hiding the debug actions panel.
    /// </summary>
    [HideInInspector]
    public KeyCode debugPanel;

    /// <summary>
    /// The keycode for showing/hiding the console dispaly.
    /// </summary>
    [HideInInspector]
    public KeyCode console;

    /// <summary>
    /// The keycode for showing/hiding the UI from sight.
    /// </summary>
    [HideInInspector]
    public KeyCode hideUI;

    /// <summary>
    /// The keycode for showing/hiding the panels from sight.
    /// </summary>
    [HideInInspector]
    public KeyCode hideUIShowPanels;

    /// <summary>
    /// The keycode for enabling/disabling room overlays.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleRooms;

    /// <summary>
    /// The keycode for enabling/disabling zone overlays.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleZones;

    /// <summary>
    /// The keycode for enabling/disabling queue overlays.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleQueues;

    /// <summary>
    /// The keycode for enabling/disabling taxiway overlays.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleTaxiways;

    /// <summary>
    /// The keycode for enabling/disabling baggage overlays.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleBaggage;

    /// <summary>
    /// The keycode for enabling/disabling the flight planner panel.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleFlightPlanner;

    /// <summary>
    /// The keycode for enabling/disabling the management panel.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleManagementPanel;

    /// <summary>
    /// The keycode for toggling bullozer mode.
    /// </summary>
    [HideInInspector]
    public KeyCode toggleBullozer;

    //=======================================================================================
    //=======================================================================================

    //The Awake function, which gets called when the game is firstly loaded into memory.
    private void Awake()
    {
        // Runs the base Singleton setup before any key bindings are assigned.
        base.Awake();
        // These bindings are assigned in Awake, so they replace any values set in the Inspector
        // for the public zoom fields. The four movement keys are private and only read by
        // HasMovedCamera.
        forward = KeyCode.W;
        backward = KeyCode.S;
        right = KeyCode.D;
        left = KeyCode.A;
        rotateRight = KeyCode.E;
        rotateLeft = KeyCode.Q;
        pause = KeyCode.P;
        // Alpha1 to Alpha3 are the top-row digit keys, not the keypad digits.
        normalTime = KeyCode.Alpha1;
        doubleTime = KeyCode.Alpha2;
        tripleTime = KeyCode.Alpha3;
        halfTime = KeyCode.BackQuote;
        showHelp = KeyCode.F1;
        debugPanel = KeyCode.F10;
        console = KeyCode.F9;
        hideUI = KeyCode.F4;
        hideUIShowPanels = KeyCode.F3;
        toggleRooms = KeyCode.H;
        toggleZones = KeyCode.Z;
        toggleQueues = KeyCode.U;
        toggleTaxiways = KeyCode.T;
        toggleBaggage = KeyCode.Y;
        toggleFlightPlanner = KeyCode.F;
        toggleManagementPanel = KeyCode.Tab;
        toggleBullozer = KeyCode.B;
        zoomInKeypad = KeyCode.KeypadPlus;
        zoomIn = KeyCode.K;
        zoomOutKeypad = KeyCode.KeypadMinus;
        zoomOut = KeyCode.M;
    }

    //===============================================================================================
    //===============================================================================================

    /// <summary>
    /// The function that begins recording player input as the game progresses. 
    /// </summary>
    public void InitializePlayerInput()
    {
        // The selection controller is initialized before the loop starts, because the Escape
        // handling clears its selectedObject.
        SelectionController.Instance.InitializeSelectionController();
        // Each call starts another loop. Call this once, or every key press is handled once per
        // running loop and a toggle pressed once would flip twice.
        StartCoroutine(RecordPlayerInput());
    }

    //RecordPlayerInput function, that records player input and takes action based on that input.
    private IEnumerator RecordPlayerInput()
    {
        // Yields once per frame. GetKeyDown is true only in the frame a key goes down, so each
        // press is acted on once per loop.
        while (true)
        {
            //if we hit the escape key, AND no other panels are displayed, we want to display the game menu.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is checked before the keyboard flag, so it still works while keyboard
                // input is disabled. The final branch is reached only when the game menu is hidden
                // and some other panel is shown.
                if (!UIController.Instance.AnyPanelDisplayed() && !UIController.Instance.gameMenuPanel.IsDisplayed)
                {
                    UIController.Instance.gameMenuPanel.ShowHidePanel(true);
                }
                //if the game menu is already triggered, hide it.
                else if (UIController.Instance.gameMenuPanel.IsDisplayed)
                {
                    UIController.Instance.gameMenuPanel.ShowHidePanel(false);
                }
                //otherwise, check if we have any panels displayed. if we do, deactivate weach.
                else
                {
                    UIController.Instance.HideAllPanels();
                    // With demolition active, only the demolition modes are switched off below,
                    // and the overlays, panels and selection are left as they are.
                    if (!DemolitionController.Instance.demolitionActive)
                    {
                        UIController.Instance.ShowHideZones(false);
                        UIController.Instance.ShowHideRooms(false);
                        UIController.Instance.ShowHideQueueOverlays(false);
                        UIController.Instance.ShowHideConveyorBelts(false);
                        UIController.Instance.HideAllPanels();
                        UIController.Instance.HideAllObjectPanels();
                        UIController.Instance.AttemptClosePlaceablePanel();
                        UIController.Instance.ShowHideManagementPanel(false);
                        SelectionController.Instance.selectedObject = null;
                        Singleton<ConnectionLineHandler>.Instance.DisableConnectionLine();
                        // The build-attempt flag is kept when a build was actually performed.
                        if (!PlacementController.Instance.performedBuild)
                        {
                            ObjectPlacementController.hasAttemptedBuild = false;
                        }
                    }
                    else
                    {
                        DemolitionController.Instance.ToggleFoundationDemolition(false);
                    }
                    DemolitionController.Instance.ToggleFoundationDemolition(false);
                    DemolitionController.Instance.ToggleDemolition(false);

                    //re-enable inputs.
                    allowPlayerKeyboardInput = true;
                    // Closing panels with Escape restores both input flags, even if
                    // IsPlayerControlAllowed(false) cleared them.
                    allowPlayerMouseInput = true;
                }
            }
            //======================================================================================

            if (allowPlayerKeyboardInput)
            {
                // The keyboard flag also gates camera movement. canMoveCamera is rewritten every
                // frame to match the flag, so a change takes effect on the next frame.
                if (!Singleton<CameraController>.Instance.canMoveCamera)
                {
                    Singleton<CameraController>.Instance.canMoveCamera = true;
                }
                //controls.
                if (Input.GetKeyDown(showHelp))
                {
                    UIController.Instance.ToggleHelpPanel();
                }
                if (Input.GetKeyDown(hideUI))
                {
                    UIController.Instance.ToggleAllUIPanels();
                }
                if (Input.GetKeyDown(hideUIShowPanels))
                {
                    UIController.Instance.ToggleStaticUIPanels();
                }

                if (Input.GetKeyDown(toggleZones))
                {
                    UIController.Instance.ToggleZones();
                }
                if (Input.GetKeyDown(toggleRooms))
                {
                    UIController.Instance.ToggleRooms();
                }
                if (Input.GetKeyDown(toggleQueues))
                {
                    UIController.Instance.ToggleQueueOverlays();
                }
                if (Input.GetKeyDown(toggleBaggage))
                {
                    UIController.Instance.ToggleConveyorBeltsArrowSprites();
                }
                if (Input.GetKeyDown(toggleTaxiways))
                {
                    UIController.Instance.ToggleTaxiwayOverlay();
                }
                if (Input.GetKeyDown(toggleFlightPlanner))
                {
                    UIController.Instance.ToggleFlightPlannerPanel();
                }
                if (Input.GetKeyDown(toggleManagementPanel))
                {
                    UIController.Instance.ToggleManagementPanel();
                }

                if (Input.GetKeyDown(debugPanel))
                {
                    UIController.Instance.ShowHideActionDisplay();
                }
                if (Input.GetKeyDown(console))
                {
                    UIController.Instance.ShowHideConsoleDisplay();
                }
                if (Input.GetKeyDown(toggleBullozer))
                {
                    DemolitionController.Instance.ToggleDemolition();
                }

                // Space always toggles pause as well as the pause binding, and it cannot be
                // rebound through this field.
                if (Input.GetKeyDown(pause) || Input.GetKeyDown(KeyCode.Space))
                {
                    Singleton<TimeController>.Instance.TogglePauseTime();
                }
                if (Input.GetKeyDown(normalTime))
                {
                    Singleton<TimeController>.Instance.NormalTime();
                }
                if (Input.GetKeyDown(doubleTime))
                {
                    Singleton<TimeController>.Instance.DoubleTime();
                }
                if (Input.GetKeyDown(tripleTime))
                {
                    Singleton<TimeController>.Instance.TripleTime();
                }
                if (Input.GetKeyDown(halfTime))
                {
                    Singleton<TimeController>.Instance.HalfTime();
                }

                if (Input.GetKeyDown(rotateLeft))
                {
                    // Rotation is in fixed quarter turns, with negative values turning left.
                    Singleton<CameraController>.Instance.RotateCamera(-90f);
                }
                if (Input.GetKeyDown(rotateRight))
                {
                    Singleton<CameraController>.Instance.RotateCamera(90f);
                }
                // GetKey is true on every frame the key is held, so ZoomCamera receives -2 once
                // per frame. At 60 fps, one second of holding makes 60 calls. Holding both the
                // letter key and the keypad key still gives only one call per frame.
                if (Input.GetKey(zoomOut) || Input.GetKey(zoomOutKeypad))
                {
                    Singleton<CameraController>.Instance.ZoomCamera(-2f);
                }
                // This is not exclusive with zooming out. If keys for both directions are held,
                // both calls run in the same frame.
                if (Input.GetKey(zoomIn) || Input.GetKey(zoomInKeypad))
                {
                    Singleton<CameraController>.Instance.ZoomCamera(2f);
                }
            }
            else
            {
                // While keyboard input is disabled, camera movement is blocked on every frame.
                Singleton<CameraController>.Instance.canMoveCamera = false;
            }
            //==========================================================================================
            
            if (allowPlayerMouseInput)
            {
                //do nothing.
            }
            yield return null;
        }
        
    }

    //Functions
    //===========================================================================================

    //HasMovedCamera function, which checks whether or not we have moved the camera at all.
    public bool HasMovedCamera()
    {
        // Only reports whether a movement key is held in the current frame. It does not move the
        // camera and does not check allowPlayerKeyboardInput.
        if (Input.GetKey(forward) || Input.GetKey(backward) || Input.GetKey(right) || Input.GetKey(left))
        {
            return true;
        }
        return false;
    }
    // IsPlayerControlAllowed function, which, when called, sets the allow player control value.
    public void IsPlayerControlAllowed(bool status)
    {
        // Keyboard and mouse input are always set together here. To change only one, write its
        // field directly.
        if (status)
        {
            allowPlayerKeyboardInput = true;
            allowPlayerMouseInput = true;
        }
        else
        {
            allowPlayerKeyboardInput = false;
            allowPlayerMouseInput = false;
        }
    }
    //===============================================================================
    // IsHoldingDownControl function.
    public bool IsHoldingDownControl()
    {
        // True while either Control key is held, checked in the current frame.
        return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
    }
}

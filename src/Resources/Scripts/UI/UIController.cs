/*
 * Runs the in-game HUD: it gathers references to its child panels, initializes them, and then
 * opens, closes and toggles them, keeping groups of panels mutually exclusive. InitializeUI is
 * expected to run after Awake and before LoadUI, which loads saved panel state, picks the start
 * message and ends by hiding every panel. Most toggles read a panel's own displayed flag or active
 * state, while a few local booleans (action display, console, color picker, taxiway) track state
 * that the controller drives itself. It also flips world overlays for zones, rooms, conveyor belts
 * and queue points held in BuildingController caches, and provides a frame-counted color fade
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can reach the controller through it once this object has
    /// woken.
    /// </summary>
    public static UIController Instance = null;

    /// <summary>
    /// Static mirror of whether the HUD is shown; ToggleAllUIPanels and ToggleStaticUIPanels write
    /// it.
    /// </summary>
    public static bool showUI = true;

    /// <summary>
    /// Inspector slots for the child panels; InitializeUI reassigns every one of them with a
    /// lookup, so inspector values do not survive that call.
    /// </summary>
    [Header("Control Panels")]
    public TopPanelUI topPanel = null;
    public PlaceablePanelUI placeablePanel = null;
    public GameMenuPanelUI gameMenuPanel = null;
    public BottomPanelUI bottomPanel = null;
    public DevelopmentPanelUI developmentPanel = null;
    public ColorPickerPanelUI colorPickerPanel = null;
    public RightClickOptionsPanelUI rightClickOptionsPanel = null;
    public ManagementPanelController managementPanelController = null;
    public FlightPlannerPanelUI flightPlannerPanel = null;
    public ObjectPanelUI objectPanel = null;
    public PassengerUI passengerPanel = null;
    public EmployeeUI employeePanel = null;
    public SpeechBubbleUI speechBubble = null;
    public AssetUI assetPanel = null;
    public FlightInformationDisplayUI flightInformationPanel = null;
    public GameTestVersionsLabelsHandler gameTestVersionLabelsHandler = null;

    /// <summary>
    /// Found by path in InitializeUI and inset by AdjustUIToScreenAspectRatio on narrower screens.
    /// </summary>
    private RectTransform menuPanelsRectTransform = null;

    /// <summary>
    /// Local records of whether the development panel's action and console displays are open;
    /// ShowHideActionDisplay and ShowHideConsoleDisplay decide from these flags rather than by
    /// asking the panel.
    /// </summary>
    private bool actionDisplayActive = false;
    private bool consoleDisplayActive = false;
    /// <summary>
    /// True while the color picker is open from this controller, and it decides which branch
    /// ToggleColorPickerPanelOnCanvas takes.
    /// </summary>
    public bool colorPickerPanelActive = false;

    /// <summary>
    /// Tracked here rather than read from TaxiwayController; both ToggleTaxiwayOverlay overloads
    /// keep it in step with the calls they make.
    /// </summary>
    public bool taxiwayDisplayed = false;
    /// <summary>
    /// Set when the color picker is opened; while it is true, AttemptClosePlaceablePanel leaves the
    /// placeable panel open.
    /// </summary>
    public bool hasUsedColorPicker = false;
    /// <summary>
    /// Holds the state given to the last non-null belt visited by ToggleConveyorBeltsArrowSprites.
    /// </summary>
    public bool conveyorbeltsToggled = false;
    /// <summary>
    /// Holds the state given to the last non-null zone visited by ToggleZones.
    /// </summary>
    public bool toggledZones = false;

    public static bool windowOpen = false;

    #region Initialization

    /// <summary>
    /// Runs before start
    /// </summary>
    void Awake() => Instance = this;

    /// <summary>
    /// Get references to components and set settings
    /// </summary>
    public void InitializeUI()
    {
        //Get references to all UI objects
        topPanel = GetComponentInChildren<TopPanelUI>(true);
        // Passing true includes inactive children, so panels that start hidden are still found; a
        // panel that is absent leaves its field null.
        placeablePanel = GetComponentInChildren<PlaceablePanelUI>(true);
        gameMenuPanel = GetComponentInChildren<GameMenuPanelUI>(true);
        bottomPanel = GetComponentInChildren<BottomPanelUI>(true);
        developmentPanel = GetComponentInChildren<DevelopmentPanelUI>(true);
        // Reset so that the first ShowHideActionDisplay call after initialization shows the
        // display.
        actionDisplayActive = false;
        managementPanelController = GetComponentInChildren<ManagementPanelController>(true);
        flightPlannerPanel = GetComponentInChildren<FlightPlannerPanelUI>(true);
        colorPickerPanel = GetComponentInChildren<ColorPickerPanelUI>(true);
        rightClickOptionsPanel = GetComponentInChildren<RightClickOptionsPanelUI>(true);
        colorPickerPanelActive = false;
        objectPanel = GetComponentInChildren<ObjectPanelUI>(true);
        passengerPanel = GetComponentInChildren<PassengerUI>(true);
        employeePanel = GetComponentInChildren<EmployeeUI>(true);
        speechBubble = GetComponentInChildren<SpeechBubbleUI>(true);
        assetPanel = GetComponentInChildren<AssetUI>(true);
        flightInformationPanel = GetComponentInChildren<FlightInformationDisplayUI>(true);
        // Transform.Find returns null when the Canvas or MenuPanels child is missing, and the
        // chained call would then throw.
        menuPanelsRectTransform = transform.Find("Canvas").Find("MenuPanels").GetComponent<RectTransform>();
        gameTestVersionLabelsHandler = GetComponentInChildren<GameTestVersionsLabelsHandler>(true);

        // This check only logs; the initialization calls below still run and need these
        // references.
        if (topPanel == null || placeablePanel == null || gameMenuPanel == null || bottomPanel == null || passengerPanel == null || employeePanel == null || assetPanel == null
            || colorPickerPanel == null || managementPanelController == null)
            Debug.Log("Check connections in UIController");

        //Initialize UI panels
        topPanel.InitializePanel();
        placeablePanel.InitializePlaceablePanel();
        gameMenuPanel.InitializePanel();
        managementPanelController.InitializeManagementPanel();
        flightPlannerPanel.InitializeFlightPlannerPanel();
        bottomPanel.InitializeBottomPanel();
        developmentPanel.InitializeDevelopmentPanel();
        objectPanel.Initialize();
        DialogPanel.Instance.HidePanel();

        // Runs last, after menuPanelsRectTransform has been looked up above.
        AdjustUIToScreenAspectRatio();
    }

    /// <summary>
    /// Uses topPanel, so InitializeUI must have run first; the closing HideAllPanels call makes the
    /// game start with every menu and object panel closed.
    /// </summary>
    public void LoadUI()
    {
        topPanel.LoadTopPanel();
        // Goes through the ManagementPanelController singleton rather than the field assigned in
        // InitializeUI.
        ManagementPanelController.Instance.LoadManagementPanel();

        // A new game shows the welcome message as a coroutine, ContinueGame leaves the message
        // display as it is, and any other load setting hides it at once.
        if (SaveLoadGameDataController.Instance.inputGameLoadSetting == Enums.GameLoadSetting.NewGame)
            StartCoroutine(SceneMessagePanelUI.Instance.ShowWelcomeMessage());
        else if (SaveLoadGameDataController.Instance.inputGameLoadSetting != Enums.GameLoadSetting.ContinueGame)
            SceneMessagePanelUI.Instance.InstantHideMessageDisplay();

        HideAllPanels();
    }

    /// <summary>
    /// Insets the menu panels for aspect ratios under 1.7, which covers 4:3 (about 1.33) and 16:10
    /// (1.6) but not 16:9 (about 1.78).
    /// </summary>
    private void AdjustUIToScreenAspectRatio()
    {
        // Reads the ratio from the AspectUtility component on the main camera, which must be
        // present.
        float orginalAspectRatio = Camera.main.transform.GetComponent<AspectUtility>().originalAspectRatio;

        if (orginalAspectRatio < 1.7f)
        {
            // An offsetMin.y of 52 raises the bottom edge and an offsetMax.y of -52 lowers the top
            // edge, leaving the horizontal offsets untouched.
            menuPanelsRectTransform.offsetMin = new Vector2(menuPanelsRectTransform.offsetMin.x, 52);
            menuPanelsRectTransform.offsetMax = new Vector2(menuPanelsRectTransform.offsetMax.x, -52);
        }
    }

    #endregion

    #region Visibility Controller

    /// <summary>
    /// Toggles the player UI canvas
    /// </summary>
    public void ToggleAllUIPanels()
    {
        // Deactivating this object also hides every child panel; showUI is kept in step for code
        // that checks it.
        if (gameObject.activeInHierarchy)
        {
            showUI = false;
            gameObject.SetActive(false);
        }
        else
        {
            showUI = true;
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Show or hide the weather panel
    /// </summary>
    public void ToggleWeatherPanel()
    {
        // The four top-panel drop-downs are exclusive: the other three close first, then the
        // weather panel flips on its IsDisplayed state.
        topPanel.gaPanel.ShowHidePanel(false);
        topPanel.notificationsPanel.ShowHidePanel(false);
        topPanel.flightSchedulePanel.ShowHidePanel(false);

        if (topPanel.weatherPanel.IsDisplayed)
            topPanel.weatherPanel.ShowHidePanel(false);
        else
            topPanel.weatherPanel.ShowHidePanel(true);
    }

    /// <summary>
    /// Show or hide the schedule panel
    /// </summary>
    public void ToggleFlightSchedulePanel()
    {
        // Same exclusive pattern as the weather toggle, with the flight schedule panel as the one
        // that flips.
        topPanel.gaPanel.ShowHidePanel(false);
        topPanel.notificationsPanel.ShowHidePanel(false);
        topPanel.weatherPanel.ShowHidePanel(false);

        if (topPanel.flightSchedulePanel.IsDisplayed)
            topPanel.flightSchedulePanel.ShowHidePanel(false);
        else
            topPanel.flightSchedulePanel.ShowHidePanel(true);
    }

    /// <summary>
    /// Show or hide the GA panel
    /// </summary>
    public void ToggleGAPanel()
    {
        // Same exclusive pattern, with the GA panel as the one that flips.
        topPanel.flightSchedulePanel.ShowHidePanel(false);
        topPanel.notificationsPanel.ShowHidePanel(false);
        topPanel.weatherPanel.ShowHidePanel(false);

        if (topPanel.gaPanel.IsDisplayed)
            topPanel.gaPanel.ShowHidePanel(false);
        else
            topPanel.gaPanel.ShowHidePanel(true);
    }

    /// <summary>
    /// Show or hide the notification panel
    /// </summary>
    public void ToggleNotificationsPanel(Enums.NotificationType notificationType)
    {
        topPanel.flightSchedulePanel.ShowHidePanel(false);
        topPanel.gaPanel.ShowHidePanel(false);
        topPanel.weatherPanel.ShowHidePanel(false);

        // When the panel is open on the same type, it closes and passes Generic as the type; when
        // open on another type, it switches content without closing; when closed, it opens on the
        // requested type. The as casts assume notificationsPanel is a NotificationsPanelUI.
        if (topPanel.notificationsPanel.IsDisplayed)
        {
            if ((topPanel.notificationsPanel as NotificationsPanelUI).currentDisplayedNotificationType == notificationType)
                (topPanel.notificationsPanel as NotificationsPanelUI).ShowHidePanel(false, Enums.NotificationType.Generic);
            else
                (topPanel.notificationsPanel as NotificationsPanelUI).UpdateDisplayedNotificationType(notificationType);
        }
        else
            (topPanel.notificationsPanel as NotificationsPanelUI).ShowHidePanel(true, notificationType);
    }

    /// <summary>
    /// Toggle display of the top and bottom panels, as well as the specified placeable UI
    /// </summary>
    public void ToggleStaticUIPanels()
    {
        // The placeable panel's active state stands for the whole group: if it is active, every
        // listed panel is hidden and showUI is cleared; otherwise every one is shown.
        if (placeablePanel.gameObject.activeInHierarchy)
        {
            showUI = false;
            topPanel.ShowHidePanel(false);
            placeablePanel.HidePlaceablePanel();
            gameMenuPanel.ShowHidePanel(false);
            managementPanelController.ShowHideManagementPanel(false);
            flightPlannerPanel.ShowHidePanel(false);
            bottomPanel.gameObject.SetActive(false);
        }
        else
        {
            showUI = true;
            topPanel.ShowHidePanel(true);
            // Showing only reactivates the placeable object, while hiding above goes through
            // HidePlaceablePanel.
            placeablePanel.gameObject.SetActive(true);
            gameMenuPanel.ShowHidePanel(true);
            managementPanelController.ShowHideManagementPanel(true);
            flightPlannerPanel.ShowHidePanel(true);
            bottomPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Show or hide the route manager
    /// </summary>
    public void ToggleFlightPlannerPanel()
    {
        // Closing the management panel this way also hides the top panel.
        ShowHideManagementPanel(false);

        if (flightPlannerPanel.isDisplayed)
        {
            flightPlannerPanel.ShowHidePanel(false);
            // The flight information panel is hidden on both branches.
            flightInformationPanel.HidePanel();
        }
        else
        {
            flightPlannerPanel.ShowHidePanel(true);
            flightInformationPanel.HidePanel();
        }
    }

    /// <summary>
    /// Show or hide the management panel
    /// </summary>
    public void ToggleManagementPanel()
    {
        // Keeps the management panel and flight planner exclusive; the top panel follows the
        // management panel's visibility.
        ShowHideFlightPlannerPanel(false);

        if (managementPanelController.isDisplayed)
        {
            managementPanelController.ShowHideManagementPanel(false);
            topPanel.ShowHidePanel(false);
        }
        else
        {
            managementPanelController.ShowHideManagementPanel(true);
            topPanel.ShowHidePanel(true);
        }
    }

    /// <summary>
    /// Toggle game menu panel visibility
    /// </summary>
    public void ToggleGameMenuPanel()
    {
        // HideAllPanels also hides the game menu, so the isDisplayed check below reads the state
        // left after that call.
        HideAllPanels();

        if (gameMenuPanel.isDisplayed)
            gameMenuPanel.ShowHidePanel(false);
        else
            gameMenuPanel.ShowHidePanel(true);
    }

    /// <summary>
    /// Load the color picker panel for the given object
    /// </summary>
    public void ToggleColorPickerPanelInWorld(PlaceableObject obj, bool loadPanelInWorld)
    {
        // Always loads, unlike the canvas variant; both flags become true, which also stops
        // AttemptClosePlaceablePanel from closing the placeable panel.
        colorPickerPanel.LoadPanel(obj, loadPanelInWorld);
        colorPickerPanelActive = true;
        hasUsedColorPicker = true;
    }

    public void ToggleColorPickerPanelOnCanvas(PlaceableObject obj, bool loadPanelInWorld)
    {
        // Toggles on colorPickerPanelActive; hiding also clears hasUsedColorPicker, which lets
        // AttemptClosePlaceablePanel close the placeable panel again.
        if (!colorPickerPanelActive)
        {
            colorPickerPanel.LoadPanel(obj, loadPanelInWorld);
            colorPickerPanelActive = true;
            hasUsedColorPicker = true;
        }
        else
        {
            colorPickerPanel.HidePanel();
            colorPickerPanelActive = false;
            hasUsedColorPicker = false;
        }
    }

    public void ToggleRightClickOptionPanel(PlaceableObject obj)
    {
        // Loads the options for obj on every call; no toggle state is kept here.
        rightClickOptionsPanel.LoadPanel(obj);
    }

    /// <summary>
    /// Hides all menu, settings and object panels
    /// </summary>
    public void HideAllPanels()
    {
        // Closes menus first, then the singleton settings, help and description panels, then every
        // object panel.
        ShowHideGameMenuPanel(false);
        ShowHideManagementPanel(false);
        ShowHideFlightPlannerPanel(false);
        topPanel.HideAllDropDowns();

        // The placeable panel stays open once a build has been attempted.
        if (!ObjectPlacementController.hasAttemptedBuild)
            placeablePanel.HidePlaceablePanel();

        SaveLoadPanelUI.Instance.HidePanel();
        GameplaySettingsPanel.Instance.HidePanel();
        AudioSettingsPanel.Instance.HidePanel();
        HelpPanelUI.Instance.HidePanel();
        ObjectDescriptionPanelUI.Instance.HidePanel();

        HideAllObjectPanels();
    }

    /// <summary>
    /// Hides all of the object panels
    /// </summary>
    public void HideAllObjectPanels()
    {
        objectPanel.HidePanel();
        passengerPanel.HidePanel();
        employeePanel.HidePanel();
        assetPanel.HidePanel();
        flightInformationPanel.HidePanel();

        developmentPanel.HideActionDisplay();

        colorPickerPanel.HidePanel();
        rightClickOptionsPanel.HidePanel();

        StructureUpgradeUI.Instance.HidePanel();

        // The selection canvas is kept while ConnectionLineHandler is enabled.
        if (!ConnectionLineHandler.Instance.IsEnabled)
            SelectionCanvas.Instance.HideSelectionCanvas();

        // Player keyboard and mouse input are re-enabled every time the object panels are hidden.
        PlayerInputController.Instance.allowPlayerKeyboardInput = true;
        PlayerInputController.Instance.allowPlayerMouseInput = true;
    }

    /// <summary>
    /// Hides the game menu
    /// </summary>
    public void HideAllStaticPanels()
    {
        gameMenuPanel.ShowHidePanel(false);
    }

    /// <summary>
    /// Show or hide the game menu panel
    /// </summary>
    public void ShowHideGameMenuPanel(bool status)
    {
        gameMenuPanel.ShowHidePanel(status);
    }

    /// <summary>
    /// Show or hide the management panel
    /// </summary>
    public void ShowHideManagementPanel(bool status)
    {
        // The top panel shares the management panel's visibility in both directions.
        managementPanelController.ShowHideManagementPanel(status);
        topPanel.ShowHidePanel(status);
    }

    /// <summary>
    /// Attempt to close the placeable panel if it's closable
    /// </summary>
    public void AttemptClosePlaceablePanel()
    {
        // Closes only if the panel is active, no build has been attempted, and the color picker
        // has not been opened since it was last hidden through the canvas toggle.
        if (placeablePanel.gameObject.activeInHierarchy && !ObjectPlacementController.hasAttemptedBuild && !hasUsedColorPicker)
        {
            ObjectDescriptionPanelUI.Instance.HidePanel();
            placeablePanel.HidePlaceablePanel();
        }
    }

    /// <summary>
    /// Show or hide the route manager panel
    /// </summary>
    public void ShowHideFlightPlannerPanel(bool status)
    {
        flightPlannerPanel.ShowHidePanel(status);
        // Hidden whatever the status is, so it is closed both when the planner is shown and when
        // it is hidden.
        flightInformationPanel.HidePanel();
    }

    /// <summary>
    /// Show or hide the action display
    /// </summary>
    public void ShowHideActionDisplay()
    {
        // Decides by the local flag rather than by querying the development panel.
        if (!actionDisplayActive)
        {
            developmentPanel.ShowActionDisplay();
            actionDisplayActive = true;
        }
        else
        {
            developmentPanel.HideActionDisplay();
            actionDisplayActive = false;
        }
    }

    /// <summary>
    /// Show or hide the console
    /// </summary>
    public void ShowHideConsoleDisplay()
    {
        if (!consoleDisplayActive)
        {
            developmentPanel.ShowConsoleDisplay();
            consoleDisplayActive = true;
        }
        else
        {
            developmentPanel.HideConsoleDisplay();
            consoleDisplayActive = false;
        }
    }

    /// <summary>
    /// Show the gameplay settings panel
    /// </summary>
    public void ShowGameplaySettingsPanel()
    {
        // The sibling settings panels are hidden first, so only one is open at a time.
        HideAllMainMenuPanels();
        GameplaySettingsPanel.Instance.ShowPanel();
    }

    /// <summary>
    /// Show the audio settings panel
    /// </summary>
    public void ShowAudioSettingsPanel()
    {
        HideAllMainMenuPanels();
        AudioSettingsPanel.Instance.ShowPanel();
    }

    /// <summary>
    /// Show the load game panel
    /// </summary>
    public void ShowLoadPanel()
    {
        HideAllMainMenuPanels();
        SaveLoadPanelUI.Instance.LoadLoadPanel();
    }

    /// <summary>
    /// Show the save game panel
    /// </summary>
    public void ShowSavePanel(System.Action onSaveAction)
    {
        HideAllMainMenuPanels();
        SaveLoadPanelUI.Instance.LoadSavePanel(onSaveAction);
    }    

    /// <summary>
    /// Used to hide all child panels contained within the settings panel
    /// </summary>
    public void HideAllMainMenuPanels()
    {
        // Covers the settings and save/load panels only; the help panel is hidden separately in
        // HideAllPanels.
        GameplaySettingsPanel.Instance.HidePanel();
        SaveLoadPanelUI.Instance.HidePanel();
        AudioSettingsPanel.Instance.HidePanel();
    }

    /// <summary>
    /// Toggle the help panel
    /// </summary>
    public void ToggleHelpPanel()
    {
        HelpPanelUI.Instance.TogglePanel();
    }

    /// <summary>
    /// Toggle all placeable zones
    /// </summary>
    public void ToggleZones()
    {
        // Each zone flips on its own sprite state, so zones in mixed states stay mixed;
        // toggledZones ends with the result for the last non-null zone and is unchanged when the
        // cache has none.
        foreach (System.Collections.Generic.KeyValuePair<string, PlaceableZone> p in BuildingController.Instance.cachedPlaceableZones)
        {
            // Entries that compare equal to null, which in Unity includes destroyed objects, are
            // skipped.
            if (p.Value == null)
                continue;

            if (!p.Value.spriteTransform.gameObject.activeInHierarchy)
            {
                p.Value.ToggleSprite(true);
                toggledZones = true;
            }
            else
            {
                p.Value.ToggleSprite(false);
                toggledZones = false;
            }
        }
    }

    /// <summary>
    /// Show or hide all placeable zones
    /// </summary>
    public void ShowHideZones(bool value)
    {
        // Unlike ToggleZones, sets every zone to the same value and leaves toggledZones unchanged.
        foreach (System.Collections.Generic.KeyValuePair<string, PlaceableZone> p in BuildingController.Instance.cachedPlaceableZones)
        {
            if (p.Value == null)
                continue;

            p.Value.ToggleSprite(value);
        }
    }

    /// <summary>
    /// Toggle all placeable rooms
    /// </summary>
    public void ToggleRooms()
    {
        // Same per-room flip as ToggleZones, with no flag recorded.
        foreach (System.Collections.Generic.KeyValuePair<string, PlaceableRoom> p in BuildingController.Instance.cachedRooms)
        {
            if (p.Value == null)
                continue;

            if (p.Value.spriteTransform.gameObject.activeInHierarchy)
                p.Value.ToggleSprite(false);
            else
                p.Value.ToggleSprite(true);
        }
    }

    /// <summary>
    /// Show or hide all placeable rooms
    /// </summary>
    public void ShowHideRooms(bool value)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, PlaceableRoom> p in BuildingController.Instance.cachedRooms)
        {
            if (p.Value == null)
                continue;

            p.Value.ToggleSprite(value);
        }
    }

    /// <summary>
    /// Toggle all conveyor belts
    /// </summary>
    public void ToggleConveyorBeltsArrowSprites()
    {
        // ToggleAssetsSprites runs once per belt with that belt's new state, so with belts in
        // mixed states the last belt decides the asset sprites and conveyorbeltsToggled.
        foreach (System.Collections.Generic.KeyValuePair<string, ConveyorBeltModel> p in BuildingController.Instance.cachedConveyorBelts)
        {
            if (p.Value == null)
                continue;

            if (p.Value.IsArrowActivated())
            {
                p.Value.ToggleArrowSprite(false);
                AirportController.Instance.ToggleAssetsSprites(false);
                conveyorbeltsToggled = false;
            }
            else
            {
                p.Value.ToggleArrowSprite(true);
                AirportController.Instance.ToggleAssetsSprites(true);
                conveyorbeltsToggled = true;
            }
        }
    }

    /// <summary>
    /// Show or hide all conveyor belts
    /// </summary>
    public void ShowHideConveyorBelts(bool value)
    {
        // Sets only the arrows; asset sprites and conveyorbeltsToggled are left as they are.
        foreach (System.Collections.Generic.KeyValuePair<string, ConveyorBeltModel> p in BuildingController.Instance.cachedConveyorBelts)
        {
            if (p.Value == null)
                continue;

            p.Value.ToggleArrowSprite(value);
        }
    }

    /// <summary>
    /// Toggle all queue overlays
    /// </summary>
    public void ToggleQueueOverlays()
    {
        // Each queue point flips on its own overlay state, so mixed states stay mixed.
        foreach (System.Collections.Generic.KeyValuePair<string, QueuePointModel> p in BuildingController.Instance.cachedQueuePoints)
        {
            if (p.Value == null)
                continue;

            if (p.Value.IsQueueOverlayActivated())
                p.Value.ToggleQueueOverlay(false);
            else
                p.Value.ToggleQueueOverlay(true);
        }
    }

    /// <summary>
    /// Show or hide all queue overlays
    /// </summary>
    public void ShowHideQueueOverlays(bool status)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, QueuePointModel> p in BuildingController.Instance.cachedQueuePoints)
        {
            if (p.Value == null)
                continue;

            p.Value.ToggleQueueOverlay(status);
        }
    }

    public void ToggleTaxiwayOverlay()
    {
        if (taxiwayDisplayed == false)
        {
            taxiwayDisplayed = true;
            TaxiwayController.Instance.ToggleTaxiwayOverlay(true);
        }
        else
        {
            TaxiwayController.Instance.ToggleTaxiwayOverlay(false);
            taxiwayDisplayed = false;
        }
    }

    /// <summary>
    /// Calls TaxiwayController only when value differs from taxiwayDisplayed, so repeated calls
    /// with the same value do nothing.
    /// </summary>
    public void ToggleTaxiwayOverlay(bool value)
    {
        if (value && !taxiwayDisplayed)
        {
            taxiwayDisplayed = value;
            TaxiwayController.Instance.ToggleTaxiwayOverlay(value);
        }
        else if (!value && taxiwayDisplayed)
        {
            TaxiwayController.Instance.ToggleTaxiwayOverlay(value);
            taxiwayDisplayed = value;
        }
    }

    #endregion

    #region Child Panel Animators

    /// <summary>
    /// Fades the first of Text, Image or SpriteRenderer found on the transform and exits at once if
    /// there is none. timeToFade counts frames, not seconds: each frame adds 1/timeToFade to the
    /// blend, so 4 gives 0.25, 0.5, 0.75 and 1 and stops after four frames, once the blended color
    /// equals endColor. Color.Lerp clamps its factor, so 0 gives infinity, clamps to 1 and finishes
    /// in one frame; if the start color already equals endColor the loop never runs.
    /// </summary>
    public IEnumerator FadeComponentColor(Transform componentToFade, Color endColor, int timeToFade)
    {
        Text textComponent = null;
        Image imageComponent = null;
        SpriteRenderer spriteRendererComponent = null;
        Color startColor;

        if(componentToFade.GetComponent<Text>() != null)
        {
            textComponent = componentToFade.GetComponent<Text>();
            startColor = textComponent.color;
        }
        else if (componentToFade.GetComponent<Image>() != null)
        {
            imageComponent = componentToFade.GetComponent<Image>();
            startColor = imageComponent.color;
        }
        else if (componentToFade.GetComponent<SpriteRenderer>() != null)
        {
            spriteRendererComponent = componentToFade.GetComponent<SpriteRenderer>();
            startColor = spriteRendererComponent.color;
        }
        else
            yield break;

        Color compareColor = startColor;
        float counter = 0;
        float lerpValue = 0;
        float lerpTime = timeToFade;

        while (!compareColor.Equals(endColor))
        {
            counter++;
            lerpValue = counter / lerpTime;

            if (textComponent != null)
                textComponent.color = Color.Lerp(startColor, endColor, lerpValue);
            else if (imageComponent != null)
                imageComponent.color = Color.Lerp(startColor, endColor, lerpValue);
            else if (spriteRendererComponent != null)
                spriteRendererComponent.color = Color.Lerp(startColor, endColor, lerpValue);

            compareColor = Color.Lerp(startColor, endColor, lerpValue);

            // One blend step per rendered frame.
            yield return null;
        }
    }

    /// <summary>
    /// Mixes each panel's own displayed flag with activeInHierarchy; the latter is false for every
    /// panel while this controller's object is inactive.
    /// </summary>
    public bool AnyPanelDisplayed()
    {
        return managementPanelController.isDisplayed || placeablePanel.isPanelOpen || flightPlannerPanel.isDisplayed || objectPanel.gameObject.activeInHierarchy ||
            passengerPanel.gameObject.activeInHierarchy || employeePanel.gameObject.activeInHierarchy || assetPanel.gameObject.activeInHierarchy || flightInformationPanel.gameObject.activeInHierarchy;
    }

    #endregion
}

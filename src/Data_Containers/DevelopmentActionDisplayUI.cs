/*
 * Drives an in-game developer panel. After InitializeDevelopmentActionDisplay is called, it finds
 * named group objects under a "Columns" child and pulls Toggle, Button, Dropdown and Slider
 * components out of them by name. It then attaches listeners that forward each change or click to
 * singleton controllers, mostly DevelopmentActionController. Finally it copies current controller
 * flags into several toggles and fills the enum-backed dropdowns with enum member names. Dropdown
 * positions are turned back into enum values through Enum.GetValues, so the fill order and the
 * lookup order must match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Holds references to every panel control so the listeners and the private spawn, contract and
/// notification helpers can read their state when a button is clicked.
/// </summary>
public class DevelopmentActionDisplayUI : MonoBehaviour
{
    /// <summary>
    /// Assigned inside InitializeDevelopmentActionDisplay rather than in a Unity lifecycle method,
    /// so it stays null until that method has run.
    /// </summary>
    public static DevelopmentActionDisplayUI Instance;

    /// <summary>
    /// Direct child named "Columns"; each of its children is one column of control groups.
    /// </summary>
    private Transform columnTransform;
    /// <summary>
    /// Column transforms in sibling order. Enums.DeveloperColumns values are cast to int and used
    /// as indexes into this list, so the scene's child order must line up with that enum.
    /// </summary>
    private List<Transform> columns;
    /// <summary>
    /// Scratch list reused for every dropdown fill in LoadDefaultDropdownValues. It is cleared
    /// before each enum is written into it.
    /// </summary>
    private List<string> tempEnumStrings;

    #region Player Input Controls
    private Transform playerInputGroup;
    /// <summary>
    /// Together with the mouse and UI toggles, this forwards its value to
    /// DevelopmentActionController as a BoolIdentifier and is preset from PlayerInputController and
    /// GameController flags.
    /// </summary>
    private UnityEngine.UI.Toggle allowKeyboardInputToggle;
    private UnityEngine.UI.Toggle allowMouseInputToggle;
    private UnityEngine.UI.Toggle showUIToggle;
    #endregion

    #region Air Traffic Controls
    private Transform airTrafficControlGroup;
    private UnityEngine.UI.Toggle ignoreAllocationTimerToggle;
    private UnityEngine.UI.Toggle aircraftTimeoutToggle;
    private UnityEngine.UI.Button clearAircraftPathsButton;
    #endregion

    #region Node Controls
    private Transform nodeGroup;
    private UnityEngine.UI.Button unoccupyAllPersonNodesButton;
    private UnityEngine.UI.Button unoccupyAllRoadNodesButton;
    private UnityEngine.UI.Button unoccupyAllConveyorBeltNodesButton;
    #endregion

    #region Spawn Baggage Controls
    private Transform spawnBaggageGroup;
    private UnityEngine.UI.Button spawnAllPassengerBaggageButton;
    private UnityEngine.UI.Button spawnRandomBaggageButton;
    #endregion

    #region Day State Controls
    private Transform dayStateGroup;
    private UnityEngine.UI.Button morningButton;
    private UnityEngine.UI.Button middayButton;
    private UnityEngine.UI.Button afternoonButton;
    private UnityEngine.UI.Button eveningButton;
    private UnityEngine.UI.Button nightButton;
    #endregion

    #region Weather Controls
    private Transform weatherGroup;
    private UnityEngine.UI.Toggle simulateWeatherToggle;
    private UnityEngine.UI.Button regenerateWeatherButton;
    /// <summary>
    /// Options are the WeatherCondition names in Enum.GetValues order, so the selected index picks
    /// the enum value at the same position.
    /// </summary>
    private UnityEngine.UI.Dropdown weatherStateDropdown;
    private UnityEngine.UI.Toggle rainToggle;
    private UnityEngine.UI.Toggle hailToggle;
    private UnityEngine.UI.Toggle sleetToggle;
    private UnityEngine.UI.Toggle snowToggle;
    private UnityEngine.UI.Toggle fogToggle;
    private UnityEngine.UI.Toggle windToggle;
    private UnityEngine.UI.Button triggerLightningStikeButton;
    /// <summary>
    /// Filled with GetComponentInChildren because the named object is searched together with its
    /// descendants for the Slider.
    /// </summary>
    private UnityEngine.UI.Slider precipitationIntensitySlider;
    private UnityEngine.UI.Slider precipitationTransitionDurationSlider;
    #endregion

    #region Airport Toggles
    private Transform airportGroup;
    private UnityEngine.UI.Toggle debugAirportToggle;
    #endregion

    #region Business Toggles
    private Transform businessGroup;
    private UnityEngine.UI.Toggle debugBusinessToggle;
    private UnityEngine.UI.Toggle debugSandboxToggle;
    #endregion

    #region Road Traffic Controls
    private Transform roadTrafficGroup;
    private UnityEngine.UI.Toggle spawnVehiclesToggle;
    #endregion

    #region Aircraft Controls
    private Transform spawnAircraftsGroup;
    /// <summary>
    /// Filled with AircraftType names. SpawnAircraft maps its index back to the enum.
    /// </summary>
    private UnityEngine.UI.Dropdown aircraftTypeDropdown;
    /// <summary>
    /// This class never adds options to this dropdown. SpawnAircraft passes along only the caption
    /// text currently shown on it.
    /// </summary>
    private UnityEngine.UI.Dropdown airlineLiveryDropdown;
    private UnityEngine.UI.Toggle hasEmergencyToggle;
    private UnityEngine.UI.Toggle needsMaintenanceAircraftToggle;
    private UnityEngine.UI.Toggle lowFuelAircraftToggle;
    private UnityEngine.UI.Button spawnAircraftButton;
    #endregion

    #region Vehicle Controls
    private Transform spawnVehiclesGroup;
    private UnityEngine.UI.Dropdown vehicleTypeDropdown;
    private UnityEngine.UI.Toggle spawnAtDepotToggle;
    private UnityEngine.UI.Toggle needsMaintenanceVehicleToggle;
    private UnityEngine.UI.Button spawnVehicleButton;
    #endregion

    #region Staff Controls
    private Transform spawnStaffGroup;
    private UnityEngine.UI.Dropdown staffTypeDropdown;
    private UnityEngine.UI.Toggle spawnInStaffRoomToggle;
    private UnityEngine.UI.Button spawnStaffButton;
    private UnityEngine.UI.Button regenerateAllStaffToolingButton;
    private UnityEngine.UI.Button clearStaffRoomOfAllowedEmployeeTypesButton;
    private UnityEngine.UI.Button fireAllStaffButton;
    #endregion

    #region Passenger Controls
    private Transform spawnPassengersGroup;
    /// <summary>
    /// Not enum-filled here. SpawnPassengers maps its index to a TravelDirection with a switch on 0
    /// and 1.
    /// </summary>
    private UnityEngine.UI.Dropdown passengerDirectionDropdown;
    /// <summary>
    /// Only its caption text is read and passed on as the location string.
    /// </summary>
    private UnityEngine.UI.Dropdown passengerLocationDropdown;
    private UnityEngine.UI.Toggle needsBathroomToggle;
    private UnityEngine.UI.Toggle isHungryToggle;
    private UnityEngine.UI.Toggle isTiredToggle;
    private UnityEngine.UI.Toggle isBoredToggle;
    private UnityEngine.UI.Text passengerStateDropdownLabel;
    private UnityEngine.UI.Button spawnPassengersButton;
    private UnityEngine.UI.Button sendAllPassengersHomeButton;
    #endregion

    #region Business Contract Controls
    private Transform contractGroup;
    /// <summary>
    /// Filled with BusinessType names. AcceptRandomContract maps the index back to the enum.
    /// </summary>
    private UnityEngine.UI.Dropdown businessTypeDropdown;
    private UnityEngine.UI.Button acceptRandomContractButton;
    private UnityEngine.UI.Button regenerateContractsButton;
    #endregion

    #region Service Delivery Controls
    private Transform jobTaskGroup;
    private UnityEngine.UI.Button clearAllJobTasksButton;
    private UnityEngine.UI.Button regenerateContinuousJobTasks;
    private UnityEngine.UI.Button cleanAllFloorsButton;
    #endregion

    #region Construction Controls
    private Transform constructionGroup;
    private UnityEngine.UI.Toggle simulateConstructionToggle;
    private UnityEngine.UI.Toggle simulateMaterialToggle;
    private UnityEngine.UI.Button summonContractorsButton;
    private UnityEngine.UI.Button dismissContractorsButton;
    private UnityEngine.UI.Button rebuildAllObjectsButton;
    #endregion

    #region Fuel Depot Controls
    private Transform fuelDepotGroup;
    private UnityEngine.UI.Button restockFuelDepotsButton;
    private UnityEngine.UI.Button depleteFuelDepotsButton;
    #endregion

    #region Notification Controls
    private Transform notificationGroup;
    /// <summary>
    /// The notification type and severity dropdowns are filled from NotificationType and
    /// MessageSeverity and read separately by SendNotification.
    /// </summary>
    private UnityEngine.UI.Dropdown notificationTypeDropdown;
    private UnityEngine.UI.Dropdown severityTypeDropdown;
    private UnityEngine.UI.Button sendNotificationButton;
    private UnityEngine.UI.Button deleteNotificationButton;
    #endregion

    /// <summary>
    /// Must run once before the panel is used, after the controllers it reads in LoadDefaultValues
    /// exist. A second call would add every listener again, so each click or change would run its
    /// handler twice.
    /// </summary>
    public void InitializeDevelopmentActionDisplay()
    {
        // Set first so other code can reach the panel as soon as initialization starts.
        Instance = this;

        // Transform.Find with a plain name searches only direct children. If the child is absent
        // it returns null, and the loop below would then throw.
        columnTransform = transform.Find("Columns");
        columns = new List<Transform>();
        tempEnumStrings = new List<string>();

        // Collects the columns in sibling order so the DeveloperColumns casts below index the
        // intended child.
        for (int i = 0; i < columnTransform.childCount; i++)
        {
            columns.Add(columnTransform.GetChild(i));
        }

        // Each group is looked up by name only inside its own column. If a group is moved to
        // another column in the scene, this Find returns null and the control lookups that use the
        // group throw a NullReferenceException.
        playerInputGroup = columns[(int)Enums.DeveloperColumns.Column1].Find("PlayerInputGroup");
        airTrafficControlGroup = columns[(int)Enums.DeveloperColumns.Column1].Find("AirTrafficControlGroup");
        nodeGroup = columns[(int)Enums.DeveloperColumns.Column1].Find("NodeGroup");
        dayStateGroup = columns[(int)Enums.DeveloperColumns.Column2].Find("DayStateGroup");
        weatherGroup = columns[(int)Enums.DeveloperColumns.Column2].Find("WeatherGroup");
        airportGroup = columns[(int)Enums.DeveloperColumns.Column2].Find("AirportGroup");
        businessGroup = columns[(int)Enums.DeveloperColumns.Column2].Find("BusinessGroup");
        roadTrafficGroup = columns[(int)Enums.DeveloperColumns.Column2].Find("RoadTrafficGroup");
        spawnBaggageGroup = columns[(int)Enums.DeveloperColumns.Column1].Find("SpawnBaggageGroup");
        spawnAircraftsGroup = columns[(int)Enums.DeveloperColumns.Column3].Find("SpawnAircraftGroup");
        spawnVehiclesGroup = columns[(int)Enums.DeveloperColumns.Column3].Find("SpawnVehicleGroup");
        spawnStaffGroup = columns[(int)Enums.DeveloperColumns.Column3].Find("SpawnStaffGroup");
        spawnPassengersGroup = columns[(int)Enums.DeveloperColumns.Column3].Find("SpawnPassengersGroup");
        contractGroup = columns[(int)Enums.DeveloperColumns.Column4].Find("ContractGroup");
        jobTaskGroup = columns[(int)Enums.DeveloperColumns.Column4].Find("JobTaskGroup");
        constructionGroup = columns[(int)Enums.DeveloperColumns.Column4].Find("ConstructionGroup");
        fuelDepotGroup = columns[(int)Enums.DeveloperColumns.Column4].Find("FuelDepotGroup");
        notificationGroup = columns[(int)Enums.DeveloperColumns.Column5].Find("NotificationGroup");

        // Every control is found by exact child name under its group and then fetched with
        // GetComponent. A renamed object, or one missing the expected component, leaves null and
        // fails when the listener is attached.
        allowKeyboardInputToggle = playerInputGroup.Find("AllowKeyboardInputToggle").GetComponent<UnityEngine.UI.Toggle>();
        allowMouseInputToggle = playerInputGroup.Find("AllowMouseInputToggle").GetComponent<UnityEngine.UI.Toggle>();
        showUIToggle = playerInputGroup.Find("ShowUIToggle").GetComponent<UnityEngine.UI.Toggle>();
        ignoreAllocationTimerToggle = airTrafficControlGroup.Find("IgnoreAllocationTimerToggle").GetComponent<UnityEngine.UI.Toggle>();
        aircraftTimeoutToggle = airTrafficControlGroup.Find("AircraftTimeoutToggle").GetComponent<UnityEngine.UI.Toggle>();
        clearAircraftPathsButton = airTrafficControlGroup.Find("ClearAircraftPathsButton").GetComponent<UnityEngine.UI.Button>();
        unoccupyAllPersonNodesButton = nodeGroup.Find("UnoccupyAllPersonNodesButton").GetComponent<UnityEngine.UI.Button>();
        unoccupyAllRoadNodesButton = nodeGroup.Find("UnoccupyAllRoadNodesButton").GetComponent<UnityEngine.UI.Button>();
        unoccupyAllConveyorBeltNodesButton = nodeGroup.Find("UnoccupyAllConveyorBeltNodesButton").GetComponent<UnityEngine.UI.Button>();
        spawnAllPassengerBaggageButton = spawnBaggageGroup.Find("SpawnAllPassengerBaggageButton").GetComponent<UnityEngine.UI.Button>();
        spawnRandomBaggageButton = spawnBaggageGroup.Find("SpawnRandomBaggageButton").GetComponent<UnityEngine.UI.Button>();
        morningButton = dayStateGroup.Find("MorningButton").GetComponent<UnityEngine.UI.Button>();
        middayButton = dayStateGroup.Find("MiddayButton").GetComponent<UnityEngine.UI.Button>();
        afternoonButton = dayStateGroup.Find("AfternoonButton").GetComponent<UnityEngine.UI.Button>();
        eveningButton = dayStateGroup.Find("EveningButton").GetComponent<UnityEngine.UI.Button>();
        nightButton = dayStateGroup.Find("NightButton").GetComponent<UnityEngine.UI.Button>();
        simulateWeatherToggle = weatherGroup.Find("SimulateWeatherToggle").GetComponent<UnityEngine.UI.Toggle>();
        regenerateWeatherButton = weatherGroup.Find("RegenerateWeatherButton").GetComponent<UnityEngine.UI.Button>();
        weatherStateDropdown = weatherGroup.Find("WeatherStateDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        // Assigns the same toggle as the lookup a few lines above, so the field ends up with the
        // same component.
        simulateWeatherToggle = weatherGroup.Find("SimulateWeatherToggle").GetComponent<UnityEngine.UI.Toggle>();
        rainToggle = weatherGroup.Find("RainToggle").GetComponent<UnityEngine.UI.Toggle>();
        hailToggle = weatherGroup.Find("HailToggle").GetComponent<UnityEngine.UI.Toggle>();
        sleetToggle = weatherGroup.Find("SleetToggle").GetComponent<UnityEngine.UI.Toggle>();
        snowToggle = weatherGroup.Find("SnowToggle").GetComponent<UnityEngine.UI.Toggle>();
        fogToggle = weatherGroup.Find("FogToggle").GetComponent<UnityEngine.UI.Toggle>();
        windToggle = weatherGroup.Find("WindToggle").GetComponent<UnityEngine.UI.Toggle>();
        triggerLightningStikeButton = weatherGroup.Find("TriggerLightningStikeButton").GetComponent<UnityEngine.UI.Button>();
        // GetComponentInChildren checks the named object and then its descendants, so the Slider
        // may sit on a child of the named object.
        precipitationIntensitySlider = weatherGroup.Find("PrecipitationIntensitySlider").GetComponentInChildren<UnityEngine.UI.Slider>();
        precipitationTransitionDurationSlider = weatherGroup.Find("PrecipitationTransitionDurationSlider").GetComponentInChildren<UnityEngine.UI.Slider>();
        // Both the airport and business groups contain a child called "DebugToggle". Which one is
        // meant depends only on the group being searched.
        debugAirportToggle = airportGroup.Find("DebugToggle").GetComponent<UnityEngine.UI.Toggle>();
        debugBusinessToggle = businessGroup.Find("DebugToggle").GetComponent<UnityEngine.UI.Toggle>();
        debugSandboxToggle = businessGroup.Find("SandboxToggle").GetComponent<UnityEngine.UI.Toggle>();
        spawnVehiclesToggle = roadTrafficGroup.Find("SpawnVehiclesToggle").GetComponent<UnityEngine.UI.Toggle>();
        aircraftTypeDropdown = spawnAircraftsGroup.Find("AircraftTypeDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        airlineLiveryDropdown = spawnAircraftsGroup.Find("AirlineLiveryDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        hasEmergencyToggle = spawnAircraftsGroup.Find("HasEmergencyToggle").GetComponent<UnityEngine.UI.Toggle>();
        // "NeedsMaintenanceToggle" also exists under the vehicle group, so each of the two fields
        // depends on its parent group to tell them apart.
        needsMaintenanceAircraftToggle = spawnAircraftsGroup.Find("NeedsMaintenanceToggle").GetComponent<UnityEngine.UI.Toggle>();
        lowFuelAircraftToggle = spawnAircraftsGroup.Find("LowFuelToggle").GetComponent<UnityEngine.UI.Toggle>();
        spawnAircraftButton = spawnAircraftsGroup.Find("SpawnAircraftButton").GetComponent<UnityEngine.UI.Button>();
        vehicleTypeDropdown = spawnVehiclesGroup.Find("VehicleTypeDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        spawnAtDepotToggle = spawnVehiclesGroup.Find("SpawnAtDepotToggle").GetComponent<UnityEngine.UI.Toggle>();
        needsMaintenanceVehicleToggle = spawnVehiclesGroup.Find("NeedsMaintenanceToggle").GetComponent<UnityEngine.UI.Toggle>();
        spawnVehicleButton = spawnVehiclesGroup.Find("SpawnVehicleButton").GetComponent<UnityEngine.UI.Button>();
        staffTypeDropdown = spawnStaffGroup.Find("StaffTypeDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        spawnInStaffRoomToggle = spawnStaffGroup.Find("SpawnInStaffRoomToggle").GetComponent<UnityEngine.UI.Toggle>();
        spawnStaffButton = spawnStaffGroup.Find("SpawnStaffButton").GetComponent<UnityEngine.UI.Button>();
        regenerateAllStaffToolingButton = spawnStaffGroup.Find("RegenerateAllStaffToolingButton").GetComponent<UnityEngine.UI.Button>();
        clearStaffRoomOfAllowedEmployeeTypesButton = spawnStaffGroup.Find("ClearStaffRoomOfAllowedEmployeeTypesButton").GetComponent<UnityEngine.UI.Button>();
        fireAllStaffButton = spawnStaffGroup.Find("FireAllStaffButton").GetComponent<UnityEngine.UI.Button>();
        passengerDirectionDropdown = spawnPassengersGroup.Find("PassengerDirectionDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        passengerLocationDropdown = spawnPassengersGroup.Find("PassengerLocationDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        needsBathroomToggle = spawnPassengersGroup.Find("NeedsBathroomToggle").GetComponent<UnityEngine.UI.Toggle>();
        isHungryToggle = spawnPassengersGroup.Find("IsHungryToggle").GetComponent<UnityEngine.UI.Toggle>();
        isTiredToggle = spawnPassengersGroup.Find("IsTiredToggle").GetComponent<UnityEngine.UI.Toggle>();
        isBoredToggle = spawnPassengersGroup.Find("IsBoredToggle").GetComponent<UnityEngine.UI.Toggle>();
        spawnPassengersButton = spawnPassengersGroup.Find("SpawnPassengersButton").GetComponent<UnityEngine.UI.Button>();
        sendAllPassengersHomeButton = spawnPassengersGroup.Find("SendAllPassengersHomeButton").GetComponent<UnityEngine.UI.Button>();
        businessTypeDropdown = contractGroup.Find("BusinessTypeDropdown").GetComponent<UnityEngine.UI.Dropdown>();
        acceptRandomContractButton = contractGroup.Find("AcceptRandomContractButton").GetComponent<UnityEngine.UI.Button>();
        regenerateContractsButton = contractGroup.Find("RegenerateContractsButton").GetComponent<UnityEngine.UI.Button>();
        clearAllJobTasksButton = jobTaskGroup.Find("ClearAllJobTasksButton").GetComponent<UnityEngine.UI.Button>();
        regenerateContinuousJobTasks = jobTaskGroup.Find("RegenerateContinuousJobTasksButton").GetComponent<UnityEngine.UI.Button>();
        cleanAllFloorsButton = jobTaskGroup.Find("CleanAllFloorsButton").GetComponent<UnityEngine.UI.Button>();
        simulateConstructionToggle = constructionGroup.Find("SimulateConstructionToggle").GetComponent<UnityEngine.UI.Toggle>();
        simulateMaterialToggle = constructionGroup.Find("SimulateMaterialToggle").GetComponent<UnityEngine.UI.Toggle>();
        summonContractorsButton = constructionGroup.Find("SummonContractorsButton").GetComponent<UnityEngine.UI.Button>();
        dismissContractorsButton = constructionGroup.Find("DismissContractorsButton").GetComponent<UnityEngine.UI.Button>();
        rebuildAllObjectsButton = constructionGroup.Find("RebuildAllObjectsButton").GetComponent<UnityEngine.UI.Button>();
        restockFuelDepotsButton = fuelDepotGroup.Find("RestockFuelDepotsButton").GetComponent<UnityEngine.UI.Button>();
        depleteFuelDepotsButton = fuelDepotGroup.Find("DepleteFuelDepotsButton").GetComponent<UnityEngine.UI.Button>();
        // Dropdown and Button here resolve through the UnityEngine.UI using directive to the same
        // types as the fully qualified fields.
        notificationTypeDropdown = notificationGroup.Find("NotificationTypeDropdown").GetComponent<Dropdown>();
        severityTypeDropdown = notificationGroup.Find("SeverityTypeDropdown").GetComponent<Dropdown>();
        sendNotificationButton = notificationGroup.Find("SendNotificationButton").GetComponent<Button>();
        deleteNotificationButton = notificationGroup.Find("DeleteNotificationButton").GetComponent<Button>();

        // Input Events
        #region Input
        allowKeyboardInputToggle.onValueChanged.AddListener((bool value) =>
        {
            // Most toggles go through SetSpecificBoolValue with a BoolIdentifier. The controller,
            // not this panel, decides which flag that identifier changes.
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.AllowKeyboardInput, value);
        });
        allowMouseInputToggle.onValueChanged.AddListener((bool value) =>
        {
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.AllowMouseInput, value);
        });
        showUIToggle.onValueChanged.AddListener((bool value) =>
        {
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.ShowUI, value);
        });
        debugAirportToggle.onValueChanged.AddListener((bool value) =>
        {
            // The airport debug toggle has a listener but is not preset in LoadDefaultValues, so
            // its starting state is whatever the scene gives it.
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.DebugModeAirport, value);
        });
        unoccupyAllPersonNodesButton.onClick.AddListener(() =>
        {
            // The three node buttons each clear occupancy in a different system: the grid for
            // people, TrafficController for roads, and the conveyor belt controller for belts.
            GridController.Instance.UnoccupyAllPersonNodes();
        });
        unoccupyAllRoadNodesButton.onClick.AddListener(() =>
        {
            TrafficController.Instance.UnoccupyAllRoadNodes();
        });
        unoccupyAllConveyorBeltNodesButton.onClick.AddListener(() =>
        {
            ConveyorBeltSystemController.Instance.UnoccupyAllConveyorBeltNodes();
        });
        debugBusinessToggle.onValueChanged.AddListener((bool value) =>
        {
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.DebugModeBusiness, value);
        });
        debugSandboxToggle.onValueChanged.AddListener((bool value) =>
        {
            // The sandbox toggle skips DevelopmentActionController and calls GameController
            // directly with the new value.
            GameController.Instance.EnableFullSandbox(value);
        });
        ignoreAllocationTimerToggle.onValueChanged.AddListener((bool value) =>
        {
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.IgnoreAllocationTimer, value);
        });
        aircraftTimeoutToggle.onValueChanged.AddListener((bool value) =>
        {
            // Writes the AirTrafficController field directly. This toggle is not preset from that
            // field, so it can start out of step with it.
            AirTrafficController.Instance.enableAircraftTimout = value;
        });
        clearAircraftPathsButton.onClick.AddListener(() =>
        {
            // Clearing aircraft paths is done by telling TaxiwayController to release all of its
            // nodes.
            TaxiwayController.Instance.ReleaseAllNodes();
        });
        spawnVehiclesToggle.onValueChanged.AddListener((bool value) =>
        {
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.SpawnVehicles, value);
        });
        #endregion
    
        // Day State Events
        #region Day State
        morningButton.onClick.AddListener(() =>
        {
            // The five day buttons each pass a fixed DayState. The "midday" button sends
            // DayState.Noon.
            DevelopmentActionController.Instance.SetDayState(Enums.DayState.Morning);
        });
        middayButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.SetDayState(Enums.DayState.Noon);
        });
        afternoonButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.SetDayState(Enums.DayState.Afternoon);
        });
        eveningButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.SetDayState(Enums.DayState.Evening);
        });
        nightButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.SetDayState(Enums.DayState.Night);
        });
        #endregion

        // Weather Events
        #region Weather
        simulateWeatherToggle.onValueChanged.AddListener((bool value) =>
        {
            DevelopmentActionController.Instance.SetSpecificBoolValue(Enums.BoolIdentifier.SimulateWeather, value);
        });
        regenerateWeatherButton.onClick.AddListener(() =>
        {
            WeatherController.Instance.RegenerateWeather();
        });
        weatherStateDropdown.onValueChanged.AddListener((int selectedIndex) =>
        {
            // Enum.GetValues returns values ordered by their underlying numbers, and
            // LoadDefaultDropdownValues builds the options in that same order. Option index i
            // therefore maps to the i-th value; selecting the third option yields element 2 of the
            // array. An index beyond the array length would throw IndexOutOfRangeException.
            Enums.WeatherCondition selectedWeatherState = ((Enums.WeatherCondition[])global::System.Enum.GetValues(typeof(Enums.WeatherCondition)))[selectedIndex];
            DevelopmentActionController.Instance.SetWeatherCondition(selectedWeatherState);
        });
        rainToggle.onValueChanged.AddListener((bool value) =>
        {
            // The rain, hail, sleet, snow and fog toggles go to the weather system configurator,
            // while wind and lightning go to WeatherController itself.
            WeatherController.Instance.weatherSystemConfigurator.RainToggleChanged(value);
        });
        hailToggle.onValueChanged.AddListener((bool value) =>
        {
            WeatherController.Instance.weatherSystemConfigurator.HailToggleChanged(value);
        });
        sleetToggle.onValueChanged.AddListener((bool value) =>
        {
            WeatherController.Instance.weatherSystemConfigurator.SleetToggleChanged(value);
        });
        snowToggle.onValueChanged.AddListener((bool value) =>
        {
            WeatherController.Instance.weatherSystemConfigurator.SnowToggleChanged(value);
        });
        fogToggle.onValueChanged.AddListener((bool value) =>
        {
            WeatherController.Instance.weatherSystemConfigurator.FogChanged(value);
        });
        windToggle.onValueChanged.AddListener((bool value) =>
        {
            WeatherController.Instance.ToggleWind(value);
        });
        triggerLightningStikeButton.onClick.AddListener(() =>
        {
            WeatherController.Instance.TriggerLightningStrike();
        });
        precipitationIntensitySlider.onValueChanged.AddListener((float value) =>
        {
            // The raw slider value is passed on. Its range comes from the slider's minimum and
            // maximum set in the scene.
            WeatherController.Instance.weatherSystemConfigurator.IntensitySliderChanged(value);
        });
        precipitationTransitionDurationSlider.onValueChanged.AddListener((float value) =>
        {
            WeatherController.Instance.weatherSystemConfigurator.TransitionDurationSliderChanged(value);
        });
        #endregion

        // Aircraft Events
        #region Aircraft
        spawnAircraftButton.onClick.AddListener(() =>
        {
            // The spawn, contract and notification buttons call private helpers that read the
            // dropdowns and toggles at click time instead of caching them.
            SpawnAircraft();
        });
        #endregion
    
        // Vehicle Events
        #region Vehicle
        spawnVehicleButton.onClick.AddListener(() =>
        {
            SpawnVehicle();
        });
        #endregion
    
        // Staff Events
        #region Staff
        spawnStaffButton.onClick.AddListener(() =>
        {
            SpawnStaff();
        });
        regenerateAllStaffToolingButton.onClick.AddListener(() =>
        {
            // Staff tooling regeneration and staff-room clearing go through
            // DevelopmentActionController, while firing everyone goes straight to
            // AirportController.
            DevelopmentActionController.Instance.RegenerateAllStaffToolingButton();
        });
        clearStaffRoomOfAllowedEmployeeTypesButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.ClearStaffRoomOfAllowedEmployeeTypes();
        });
        fireAllStaffButton.onClick.AddListener(() =>
        {
            AirportController.Instance.FireAllEmployees();
        });
        #endregion

        // Passenger Events
        #region Passenger
        spawnPassengersButton.onClick.AddListener(() =>
        {
            SpawnPassengers();
        });
        sendAllPassengersHomeButton.onClick.AddListener(() =>
        {
            AirportController.Instance.SendAllPassengersHome();
        });
        #endregion
    
        // Baggage Events
        #region Baggage
        spawnAllPassengerBaggageButton.onClick.AddListener(() =>
        {
            // Spawning baggage for all passengers is started as a coroutine by the controller, so
            // it may spread over several frames. Random baggage is spawned with a direct call.
            DevelopmentActionController.Instance.StartSpawnPassengerBaggageCoroutine();
        });
        spawnRandomBaggageButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.SpawnBaggage();
        });
        #endregion
    
        // Business Contract Events
        #region Business Contract
        acceptRandomContractButton.onClick.AddListener(() =>
        {
            AcceptRandomContract();
        });
        regenerateContractsButton.onClick.AddListener(() =>
        {
            // Regenerating contracts is done by clearing the businesses that have not been
            // accepted.
            BusinessController.Instance.ClearNonAcceptedBusinesses();
        });
        #endregion
    
        // Service Delivery Events
        #region Service Delivery
        clearAllJobTasksButton.onClick.AddListener(() =>
        {
            JobTaskController.Instance.ClearAllJobTasks();
        });
        regenerateContinuousJobTasks.onClick.AddListener(() =>
        {
            JobTaskController.Instance.RegenerateContinuousJobTasks();
        });
        cleanAllFloorsButton.onClick.AddListener(() =>
        {
            JobTaskController.Instance.RemoveAllFloorCleaningJobTasks();
        });
        #endregion
    
        // Construction Events
        #region Construction
        simulateConstructionToggle.onValueChanged.AddListener((bool value) =>
        {
            // Both construction toggles write ConstructionController fields directly.
            // LoadDefaultValues reads the same fields back into the toggles.
            ConstructionController.Instance.simulateConstruction = value;

        });
        simulateMaterialToggle.onValueChanged.AddListener((bool value) =>
        {
            ConstructionController.Instance.simulateConstructionMaterialUsage = value;
        });
        summonContractorsButton.onClick.AddListener(() =>
        {
            // If no contractor business is current, a random Contractor contract is accepted
            // first. This step runs before DeployContractors, so the deploy call comes after the
            // contractor has been set up.
            if (BusinessController.Instance.CurrentContractor == null)
            {
                DevelopmentActionController.Instance.AcceptRandomContract(Enums.BusinessType.Contractor);
            }
            // Deploys with a fixed count of 50. Dismissal below uses a fixed count of 10.
            ConstructionController.Instance.DeployContractors(50);
        });
        dismissContractorsButton.onClick.AddListener(() =>
        {
            ConstructionController.Instance.DismissContractors(10);
        });
        rebuildAllObjectsButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.RebuildAllObjects();
        });
        #endregion
    
        // Fuel Depot Events
        #region Fuel Despot
        restockFuelDepotsButton.onClick.AddListener(() =>
        {
            // Restocking and depleting fuel depots are both handled by DevelopmentActionController
            // with no arguments.
            DevelopmentActionController.Instance.RestockFuelDepots();
        });
        depleteFuelDepotsButton.onClick.AddListener(() =>
        {
            DevelopmentActionController.Instance.DepleteFuelDepots();
        });
        #endregion
    
        // Notification Events
        #region Notification
        sendNotificationButton.onClick.AddListener(() =>
        {
            // Only the send button gets a listener in this method.
            SendNotification();
        });
        #endregion
    
    // Runs after all listeners are attached. Setting Toggle.isOn to a different value fires
    // onValueChanged, so each preset toggle also pushes its controller's current value back
    // through its listener.
    LoadDefaultValues();
        // Dropdowns are filled last. Until then they hold whatever options the scene defined.
        LoadDefaultDropdownValues();
    }

    /// <summary>
    /// Copies current controller state into a subset of toggles. Toggles not set here keep their
    /// scene state, and every controller read here must already exist.
    /// </summary>
    private void LoadDefaultValues()
    {
        // Toggle
        allowKeyboardInputToggle.isOn = PlayerInputController.Instance.allowPlayerKeyboardInput;
        allowMouseInputToggle.isOn = PlayerInputController.Instance.allowPlayerMouseInput;
        showUIToggle.isOn = GameController.Instance.showUI;
        simulateConstructionToggle.isOn = ConstructionController.Instance.simulateConstruction;
        simulateMaterialToggle.isOn = ConstructionController.Instance.simulateConstructionMaterialUsage;
        debugBusinessToggle.isOn = BusinessController.Instance.debugMode;
        // The allocation-timer toggle is preset from AirTrafficController.debugMode.
        ignoreAllocationTimerToggle.isOn = AirTrafficController.Instance.debugMode;
        spawnVehiclesToggle.isOn = TrafficController.Instance.spawnVehicles;
        simulateWeatherToggle.isOn = WeatherController.Instance.simulateWeather;
    }

    /// <summary>
    /// Repeats one pattern per enum-backed dropdown: clear the options, clear the shared buffer,
    /// add each member name in Enum.GetValues order, then add them all. That order is what the
    /// index lookups in the listeners and helpers rely on.
    /// </summary>
    private void LoadDefaultDropdownValues()
    {
        // ClearOptions comes first, so calling this again replaces the options instead of
        // appending a second copy.
        weatherStateDropdown.ClearOptions();
        tempEnumStrings.Clear();
        // Cast and ToList turn the untyped array from GetValues into a typed list without changing
        // its order.
        List<Enums.WeatherCondition> weatherStates = global::System.Enum.GetValues(typeof(Enums.WeatherCondition)).Cast<Enums.WeatherCondition>().ToList();
        for (int i = 0; i < weatherStates.Count; i++)
        {
            // ToString on an enum value gives the member name, which becomes the option label.
            tempEnumStrings.Add(weatherStates[i].ToString());
        }
        // AddOptions creates its own option entries from the strings, so clearing tempEnumStrings
        // for the next dropdown does not empty this one.
        weatherStateDropdown.AddOptions(tempEnumStrings);

        aircraftTypeDropdown.ClearOptions();
        tempEnumStrings.Clear();
        List<Enums.AircraftType> aircraftTypes = global::System.Enum.GetValues(typeof(Enums.AircraftType)).Cast<Enums.AircraftType>().ToList();
        for (int i = 0; i < aircraftTypes.Count; i++)
        {
            tempEnumStrings.Add(aircraftTypes[i].ToString());
        }
        aircraftTypeDropdown.AddOptions(tempEnumStrings);

        vehicleTypeDropdown.ClearOptions();
        tempEnumStrings.Clear();
        List<Enums.VehicleType> vehicleTypes = global::System.Enum.GetValues(typeof(Enums.VehicleType)).Cast<Enums.VehicleType>().ToList();
        for (int i = 0; i < vehicleTypes.Count; i++)
        {
            tempEnumStrings.Add(vehicleTypes[i].ToString());
        }
        vehicleTypeDropdown.AddOptions(tempEnumStrings);

        staffTypeDropdown.ClearOptions();
        tempEnumStrings.Clear();
        List<Enums.EmployeeType> employeeTypes = global::System.Enum.GetValues(typeof(Enums.EmployeeType)).Cast<Enums.EmployeeType>().ToList();
        for (int i = 0; i < employeeTypes.Count; i++)
        {
            tempEnumStrings.Add(employeeTypes[i].ToString());
        }
        staffTypeDropdown.AddOptions(tempEnumStrings);

        businessTypeDropdown.ClearOptions();
        tempEnumStrings.Clear();
        List<Enums.BusinessType> businessTypes = global::System.Enum.GetValues(typeof(Enums.BusinessType)).Cast<Enums.BusinessType>().ToList();
        for (int i = 0; i < businessTypes.Count; i++)
        {
            tempEnumStrings.Add(businessTypes[i].ToString());
        }
        businessTypeDropdown.AddOptions(tempEnumStrings);

        notificationTypeDropdown.ClearOptions();
        tempEnumStrings.Clear();
        List<Enums.NotificationType> notificationTypes = global::System.Enum.GetValues(typeof(Enums.NotificationType)).Cast<Enums.NotificationType>().ToList();
        for (int i = 0; i < notificationTypes.Count; i++)
        {
            tempEnumStrings.Add(notificationTypes[i].ToString());
        }
        notificationTypeDropdown.AddOptions(tempEnumStrings);

        severityTypeDropdown.ClearOptions();
        tempEnumStrings.Clear();
        // MessageSeverity fills the severity dropdown independently of the notification type
        // dropdown above it.
        List<Enums.MessageSeverity> severityTypes = global::System.Enum.GetValues(typeof(Enums.MessageSeverity)).Cast<Enums.MessageSeverity>().ToList();
        for (int i = 0; i < severityTypes.Count; i++)
        {
            tempEnumStrings.Add(severityTypes[i].ToString());
        }
        severityTypeDropdown.AddOptions(tempEnumStrings);
    }

    #region Independant Event Methods
    /// <summary>
    /// Collects the aircraft settings at click time and hands them to DevelopmentActionController
    /// in one call.
    /// </summary>
    private void SpawnAircraft()
    {
        // Maps the dropdown index to an AircraftType through the same GetValues order used when
        // the options were built.
        Enums.AircraftType aircraftType = ((Enums.AircraftType[])global::System.Enum.GetValues(typeof(Enums.AircraftType)))[aircraftTypeDropdown.value];
        // Passes the livery as the dropdown's visible caption text rather than as an index.
        string liveryString = airlineLiveryDropdown.captionText.text;
        bool hasEmergency = hasEmergencyToggle.isOn;
        bool needsMaintenance = needsMaintenanceAircraftToggle.isOn;
        bool lowFuel = lowFuelAircraftToggle.isOn;

        DevelopmentActionController.Instance.SpawnAircraft(aircraftType, hasEmergency, needsMaintenance, lowFuel, liveryString);
    }

    /// <summary>
    /// Reads the vehicle type by index and the two flags from their toggles, then forwards them.
    /// </summary>
    private void SpawnVehicle()
    {
        Enums.VehicleType vehicleType = ((Enums.VehicleType[])global::System.Enum.GetValues(typeof(Enums.VehicleType)))[vehicleTypeDropdown.value];
        bool spawnAtDepot = spawnAtDepotToggle.isOn;
        bool needsMaintenance = needsMaintenanceVehicleToggle.isOn;

        DevelopmentActionController.Instance.SpawnVehicle(vehicleType, spawnAtDepot, needsMaintenance);
    }

    private void SpawnStaff()
    {
        // The staff dropdown was filled from EmployeeType, so its index picks the EmployeeType at
        // that position.
        Enums.EmployeeType employeeType = ((Enums.EmployeeType[])global::System.Enum.GetValues(typeof(Enums.EmployeeType)))[staffTypeDropdown.value];
        bool spawnInStaffRoom = spawnInStaffRoomToggle.isOn;

        DevelopmentActionController.Instance.SpawnStaff(employeeType, spawnInStaffRoom);
    }

    /// <summary>
    /// Builds a passenger request from the passenger controls and forwards it with the direction,
    /// location text and four need flags.
    /// </summary>
    private void SpawnPassengers()
    {
        Enums.TravelDirection direction;
        // Index 0 gives Departure and 1 gives Arrival. Any other index also falls back to
        // Departure, so the scene's option order decides the meaning.
        switch (passengerDirectionDropdown.value)
        {
            case 0:
                direction = Enums.TravelDirection.Departure;
                break;
            case 1:
                direction = Enums.TravelDirection.Arrival;
                break;
            default:
                direction = Enums.TravelDirection.Departure;
                break;
        }
        // The location is sent as the caption text of the location dropdown, not as an index or
        // enum.
        string locationString = passengerLocationDropdown.captionText.text;
        bool needsBathroom = needsBathroomToggle.isOn;
        bool isHungry = isHungryToggle.isOn;
        bool isTired = isTiredToggle.isOn;
        bool isBored = isBoredToggle.isOn;

        DevelopmentActionController.Instance.SpawnPassenger(direction, locationString, needsBathroom, isHungry, isTired, isBored);
    }

    /// <summary>
    /// Maps the business dropdown index to a BusinessType and asks the controller to accept a
    /// random contract of that type.
    /// </summary>
    private void AcceptRandomContract()
    {
        Enums.BusinessType businessType = ((Enums.BusinessType[])global::System.Enum.GetValues(typeof(Enums.BusinessType)))[businessTypeDropdown.value];

        DevelopmentActionController.Instance.AcceptRandomContract(businessType);
    }

    /// <summary>
    /// Maps the two dropdown indexes to their enums independently, so the type and severity can be
    /// combined in any way before the notification is sent.
    /// </summary>
    private void SendNotification()
    {
        Enums.NotificationType notificationType = ((Enums.NotificationType[])global::System.Enum.GetValues(typeof(Enums.NotificationType)))[notificationTypeDropdown.value];
        Enums.MessageSeverity severity = ((Enums.MessageSeverity[])global::System.Enum.GetValues(typeof(Enums.MessageSeverity)))[severityTypeDropdown.value];

        DevelopmentActionController.Instance.SendNotification(notificationType, severity);
    }
    #endregion
}

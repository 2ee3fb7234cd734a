/*
 * Defines the game's named constant sets as enums nested inside Enums, so other code refers to
 * them as Enums.TimeState, Enums.ItemType and so on. The regions group them into core simulation,
 * business simulation, UI and miscellaneous sets. Above the enums sit fields of many of these
 * types; most are static and shared program-wide, and the rest exist only on an Enums instance.
 * Every field starts at its enum's zero member until it is assigned. Only Gender assigns its own
 * numbers, so in every other enum the values run from zero in declaration order, and inserting or
 * reordering members renumbers everything after them.
 */
using UnityEngine;

public class Enums
{
    /// <summary>
    /// Each static field is public, mutable, shared global state. It starts at the member with
    /// value 0, here PreAlpha, until some code assigns it.
    /// </summary>
    public static Enums.MajorGameVersionType majorGameVersionType;
    public static Enums.OperationSystemType operationSystemType;
    public static Enums.DifficultySetting difficultySetting;
    public static Enums.UpgradeCategories upgradeCategories;
    public static Enums.GameLoadSetting gameLoadSetting;
    public static Enums.UnitSystem unitSystem;
    /// <summary>
    /// Starts at Pause, the 0 member of TimeState, so an unassigned read reports paused time.
    /// </summary>
    public static Enums.TimeState timeState;
    public static Enums.TimeUnit timeUnit;
    public static Enums.DayState dayState;
    /// <summary>
    /// Defaults to Monday, because Unspecified is placed last in Weekday rather than at 0.
    /// </summary>
    public static Enums.Weekday weekday;
    public static Enums.Season season;
    public static Enums.HolidayType holidayType;
    public static Enums.WeatherCondition weatherCondition;
    public static Enums.PrecipitationType precipitationType;
    public static Enums.WeatherDataType weatherDataType;
    public static Enums.WindDirection windDirection;
    public static Enums.EnvironmentTerrainObjectType environmentTerrainObjectType;
    public static Enums.StatisticsType statisticsType;
    public static Enums.BusinessClass businessClass;
    public static Enums.FranchiseType franchiseType;
    public static Enums.ProcureableProductCategory procureableProductCategory;
    public static Enums.ProcureableProductSubCategory procureableProductSubCategory;
    public static Enums.ProcureableProductType procureableProductType;
    public static Enums.DeliveryContainerType deliveryContainerType;
    public static Enums.DeliveryContentType deliveryContentType;
    public static Enums.JobTaskType jobTaskType;
    public static Enums.JobTaskOccuranceType jobTaskOccuranceType;
    public static Enums.VehicleJobTaskType vehicleJobType;
    public static Enums.JobTaskStatusType jobTaskStatusType;
    public static Enums.PersonType personType;
    public static Enums.PersonWealthClass personWealthClass;
    /// <summary>
    /// Starts as Gender.Any, because Any is the member explicitly set to 0 even though it is
    /// written last.
    /// </summary>
    public static Enums.Gender gender;
    /// <summary>
    /// Defaults to ExtremelySatisfied, the first and so 0 member of Mood.
    /// </summary>
    public static Enums.Mood mood;
    public static Enums.PersonNeed personNeed;
    public static Enums.MovementMethod movementMethod;
    public static Enums.MovementType movementType;
    public static Enums.AstarDistanceType astarDistanceType;
    /// <summary>
    /// Defaults to CanNotMove, because PersonProblem has no neutral member at 0.
    /// </summary>
    public static Enums.PersonProblem personProblem;
    public static Enums.BagModelType bagModelType;
    public static Enums.CarryOnBagModel carryOnBagModel;
    public static Enums.CheckInBagModel checkInBagModel;
    public static Enums.ToolType toolType;
    public static Enums.AssetCarryType assetCarryType;
    public static Enums.TransportableAssetAction transportableAssetAction;
    public static Enums.EmployeeType employeeType;
    public static Enums.EmployeeActivity employeeActivity;
    public static Enums.EmployeeAction employeeAction;
    public static Enums.EmployeeJobTaskType employeeJobTaskType;
    public static Enums.ConstructionOperation constructionOperation;
    public static Enums.ConstructionLocation constructionLocation;
    public static Enums.VehicleType vehicleType;
    public static Enums.VehicleDoorType vehicleBoardingDoor;
    public static Enums.TrailerType trailerType;
    public static Enums.TrailerConnectionType trailerConnectionType;
    /// <summary>
    /// This field holds a ServiceVehicleActivity and defaults to Idle (0), not None (1).
    /// </summary>
    public static Enums.ServiceVehicleActivity vehicleActivity;
    public static Enums.ServiceVehicleAction serviceVehicleAction;
    public static Enums.TransportationVehicleActivity transportationVehicleActivity;
    public static Enums.TransportationVehicleAction transportationVehicleAction;
    /// <summary>
    /// The fields from here through objectRotation have no static modifier, except servicePhase.
    /// Each Enums instance therefore carries its own copy, and they can't be read through the type
    /// name as the static fields can.
    /// </summary>
    public Enums.AircraftEngineType aircraftType;
    /// <summary>
    /// Starts at DHC6, because Unspecified is the last member of AircraftType (8), not the 0
    /// member.
    /// </summary>
    public Enums.AircraftType aircraftName;
    public static Enums.ServicePhase servicePhase;
    public Enums.FlightType flightType;
    public Enums.FlightRouteType flightRouteType;
    public Enums.DelayActionType delayActionType;
    public Enums.ThreeStepScale threeStepScale;
    public Enums.RunwayRequest runwayRequest;
    public Enums.RunwayOperationTypes runwayOperationTypes;
    public Enums.FuelType aircraftFuel;
    public Enums.TransitDirection transitDirection;
    public Enums.PathDirection pathDirection;
    public Enums.ObjectType objectType;
    public Enums.ObjectRotation objectRotation;
    /// <summary>
    /// Fields are static again from here, except foundationType and the email and business fields
    /// further down.
    /// </summary>
    public static Enums.PlacementType placementType;
    public static Enums.RoadType roadType;
    /// <summary>
    /// Instance field; starts at Grass, the 0 member of FoundationType.
    /// </summary>
    public Enums.FoundationType foundationType;
    public static Enums.BuilderPieceType builderPieceType;
    public static Enums.Direction direction;
    public static Enums.DirectionNonCompass directionNonCompass;
    public static Enums.CornerType cornerType;
    public static Enums.QueueType queueType;
    public static Enums.QueueMode queueMode;
    public static Enums.LightingMode lightingMode;
    public static Enums.StructureType buildingType;
    public static Enums.ItemType itemType;
    public static Enums.InteractionItemGroup interactionItemGroup;
    public static Enums.InteractionItemEntryType interactionItemEntryType;
    public static Enums.ZoneType zoneType;
    public static Enums.GenericZoneType genericZoneType;
    public static Enums.SpecificZoneType specificZoneType;
    public static Enums.RoomType roomType;
    public static Enums.ObjectPoolType objectPoolType;
    /// <summary>
    /// The next five fields are instance fields. employeeFolder is declared with the EmailFolder
    /// type, so it holds Inbox, Saved or Trash, not an EmployeeFolder member, and starts at Inbox.
    /// </summary>
    public Enums.EmailMessageType emailMessageType;
    public Enums.EmailReportType emailReportType;
    public Enums.EmailFolder emailFolder;
    public Enums.EmailFolder employeeFolder;
    public Enums.BusinessType businessType;
    /// <summary>
    /// All remaining fields are static.
    /// </summary>
    public static Enums.ButtonCharacter buttonCharacter;
    public static Enums.IconType iconType;
    public static Enums.GenericMessageType genericMessageType;
    public static Enums.MessageSeverity messageSeverity;
    public static Enums.ObjectPanelDisplayType objectPanelDisplayType;
    public static Enums.ManagementPanelType managementPanelType;
    public static Enums.ManagementSpecificPanelType managementSpecificPanelType;
    public static Enums.PlaceablePanelType placeablePanelType;
    public static Enums.EconomyValueType economyValueType;
    public static Enums.SliderType sliderType;
    public static Enums.SliderValueType sliderValueType;
    public static Enums.SelectionImage selectionImage;
    public static Enums.ColorType colorType;
    public static Enums.MapDisplayType mapDisplayType;
    public static Enums.PositionInText textPosition;
    public static Enums.AudioOrigin audioOrigin;
    public static Enums.OperatorType operatorType;
    public static Enums.BoolIdentifier boolIdentifier;

    #region Core Simulation Related Enums

    /// <summary>
    /// Members ascend from PreAlpha (0) to Full (3), so a numeric comparison such as value &gt;=
    /// Beta is true for Beta and Full.
    /// </summary>
    public enum MajorGameVersionType { PreAlpha, Alpha, Beta, Full }

    public enum OperationSystemType { Windows, Windows86x, macOS, macOS86x, Linux }

    /// <summary>
    /// Ordered by rising difficulty, with Easy at 0 and Extreme at 3.
    /// </summary>
    public enum DifficultySetting { Easy, Moderate, Difficult, Extreme }

    /// <summary>
    /// The blank line splits six upgrades (0 to 5) from four conveyor belt path and security tiers
    /// (6 to 9). The names echo ProcureableProductType, but the numbers differ: ShopUpgrade is 1
    /// here and 13 there, so the two can only be matched by name.
    /// </summary>
    public enum UpgradeCategories
    {
        ConveyorBeltSystem,
        ShopUpgrade, FoodUpgrade,
        Avgas100LLFuelServiceUpgrade,
        JetA1FuelServiceUpgrade,
        NightFlights,

        AdvancedConveyorBeltSystemPaths,
        TierOneSecureConveyorBeltSystem,
        TierTwoSecureConveyorBeltSystem,
        TierThreeSecureConveyorBeltSystem,
    }

    /// <summary>
    /// The two editor variants sit at 2 and 3, after the normal NewGame and ContinueGame.
    /// </summary>
    public enum GameLoadSetting { NewGame, ContinueGame, EditorNewGame, EditorContinueGame }

    public enum UnitSystem { Metric, Imperial }

    // Time Simulation

    public enum TimeState { Pause, Normal, Double, Triple }

    /// <summary>
    /// Ordered from the smallest unit to the largest, Second at 0 through Day at 3.
    /// </summary>
    public enum TimeUnit { Second, Minute, Hour, Day }

    /// <summary>
    /// Six parts of the day in clock order, Morning at 0 through Night at 5.
    /// </summary>
    public enum DayState { Morning, Forenoon, Noon, Afternoon, Evening, Night }

    /// <summary>
    /// Monday is 0 and Sunday is 6, unlike System.DayOfWeek, where Sunday is 0. Casting
    /// DayOfWeek.Sunday to Weekday would yield Monday.
    /// </summary>
    public enum Weekday { Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday, Unspecified }

    /// <summary>
    /// Five seasons; Monsoon is appended at 4 after the usual four.
    /// </summary>
    public enum Season { Spring, Summer, Autumn, Winter, Monsoon }

    public enum HolidayType
    { NewYear, Easter, SpringBreak, Midsummer, IndustryVacation, Ramadan, Halloween, AutumnBreak, ChineseNewYear, Chanuka, Christmas, WinterVacation }

    // Weather Simulation

    public enum WeatherCondition
    {
        /// <summary>
        /// Each source line groups related conditions: heat (0 to 3), mild and moisture (4 to 8),
        /// rain, hail and sleet (9 to 14), cold and snow (15 to 19), wind (20 to 23), then sand,
        /// fog and mist (24 to 26). Sunny is the default.
        /// </summary>
        Sunny, Hot, Drought, Wildfire,
        Clear, Dry, Cloudy, Humid, Wet,
        Rainy, RainStorm, Hail, HailStorm, Sleet, SleetStorm,
        Cold, Snow, SnowStorm, Blizzard, Avalanche,
        Windy, Hurricane, Typhoons, Tornado,
        SandStorm, Foggy, Mist
    }

    /// <summary>
    /// None is 0, so an unassigned value means no precipitation. Hail is 2 here but 11 in
    /// WeatherCondition, so the two enums do not convert by number.
    /// </summary>
    public enum PrecipitationType { None, Rain, Hail, Sleet, Snow }

    /// <summary>
    /// Actual is 0 and Forecast is 1.
    /// </summary>
    public enum WeatherDataType { Actual, Forecast }

    /// <summary>
    /// Eight compass points clockwise from north, one every 45 degrees, so value × 45 is the
    /// bearing; for example, SE is 3, giving 135 degrees.
    /// </summary>
    public enum WindDirection { N, NE, E, SE, S, SW, W, NW }

    /// <summary>
    /// Rock is the default member.
    /// </summary>
    public enum EnvironmentTerrainObjectType { Rock, Bush, Tree }

    #endregion

    #region Business Simulation Related Enums

    // Statistics

    public enum StatisticsType
    {
        /// <summary>
        /// Each source line is one group: passengers 0 to 4, employees 5 to 8, aircraft 9 to 13,
        /// money 14 and 15. Each group except money ends with its grade member.
        /// </summary>
        CurrentTotalPassengers, ArrivingPassengers, DepartingPassengers, ProcessedPassengers, PassengerGrade,
        CurrentTotalEmployees, HiredEmployees, FiredEmployees, EmployeeGrade,
        ArrivingAircrafts, ParkedAircrafts, DepartingAircrafts, ProcessedAircrafts, AirlineGrade,
        MoneyEarned, MoneySpent
    }

    // Franchise

    public enum BusinessClass { Cheap, Small, Medium, Large, Exclusive }

    /// <summary>
    /// None is 0, so an unassigned franchise type means no franchise.
    /// </summary>
    public enum FranchiseType { None, Shop, Available, Restaurant, Cafe, Bar, Priority }

    // Business

    public enum BusinessType { Unspecified, Contractor, AviationFuelSupplier, Bank, Airline, Franchise }

    // Procurement

    public enum ProcureableProductCategory { Unspecified, Structures, Items, Systems, Vehicles, Others }

    /// <summary>
    /// Unspecified is 0, as in ProcureableProductCategory.
    /// </summary>
    public enum ProcureableProductSubCategory { Unspecified, ServiceVehicles, Trailers, TurnaroundServices, Persons }

    /// <summary>
    /// There is no Unspecified member, so the default value is AVGAS100LLFuelTruck (0). The four
    /// conveyor upgrades occupy 9 to 12.
    /// </summary>
    public enum ProcureableProductType
    {
        AVGAS100LLFuelTruck, JetA1FuelTruck, ServiceTruck, ServiceTruckTrailer,
        AntiSpam, TrailScanner, DocumentScanner, MindReader, BaggageHandling, 
        AdvancedConveyorBeltSystemPathsUpgrade, TierOneSecureConveyorBeltSystemUpgrade, TierTwoSecureConveyorBeltSystemUpgrade, TierThreeSecureConveyorBeltSystemUpgrade, 
        ShopUpgrade, FoodUpgrade, Avgas100LLFuelService, JetA1FuelService, NightFlightsUpgrade
    }

    /// <summary>
    /// Unspecified is 0; Seat through Tool follow from 1 to 6.
    /// </summary>
    public enum DeliveryContainerType
    {
        Unspecified,
        Seat,
        CarryOnBaggage,
        CheckedInBaggage,
        DeliveryBox,
        FuelTank,
        Tool
    }

    /// <summary>
    /// The four fuels sit at 16 to 19 in the same order as FuelType's 0 to 3, so FuelType + 16
    /// gives the matching content; for example, JetA1 is 3 there and 19 here.
    /// </summary>
    public enum DeliveryContentType
    {
        Unspecified,
        Person,
        Clothes,
        Souvenirs,
        Spirits,
        Electronics,
        Cigarettes,
        Perfume,
        Candy,
        Organics,
        Guns,
        Explosives,
        Drugs,
        Money,
        Magazines,
        ConstructionMaterial,
        Gasoline,
        Diesel,
        Avgas100LL,
        JetA1
    }

    // Job Tasks

    public enum JobTaskType { Employee, Vehicle }

    /// <summary>
    /// Once is 0 and is the default.
    /// </summary>
    public enum JobTaskOccuranceType { Once, Continuous }

    /// <summary>
    /// Unspecified is 0; the four concrete task kinds are 1 to 4.
    /// </summary>
    public enum VehicleJobTaskType
    {
        Unspecified,
        AircraftRefueling,
        CargoLoading,
        CargoUnloading,
        CargoTransit
    }

    /// <summary>
    /// Unspecified is 0, so a fresh status is neither on time nor completed.
    /// </summary>
    public enum JobTaskStatusType { Unspecified, OnTime, Initiated, Delayed, Cancelled, Completed, Blocked }

    // Persons

    public enum PersonType { Any, Passenger, Employee }

    /// <summary>
    /// Any is 0 and is the default, followed by Low and High.
    /// </summary>
    public enum PersonWealthClass { Any, Low, High }

    /// <summary>
    /// Numbers are explicit, with Any at 0 and Female at 1. Casting an int such as 3 produces a
    /// value with no name, and Enum.IsDefined returns false for it.
    /// </summary>
    public enum Gender { Female = 1, Male = 2, Any = 0 }

    /// <summary>
    /// Satisfaction falls as the number rises: ExtremelySatisfied is 0, the plain Satisfied is 3 in
    /// the middle, and ExtremelyUnsatisfied is 6.
    /// </summary>
    public enum Mood { ExtremelySatisfied, VerySatisfied, SomewhatSatisfied, Satisfied, SomewhatUnsatisfied, VeryUnsatisfied, ExtremelyUnsatisfied }

    /// <summary>
    /// Four needs, Bladder at 0 through Fun at 3.
    /// </summary>
    public enum PersonNeed { Bladder, Hunger, Energy, Fun }

    /// <summary>
    /// Direct is 0 and is the default.
    /// </summary>
    public enum MovementMethod { Direct, Path }

    public enum MovementType { ExactTarget, AlmostOnTarget, NearTarget }

    /// <summary>
    /// No field above has this type; None is 0.
    /// </summary>
    public enum DistanceType { None, Random, Nearest, ApproximatelyNearest }

    /// <summary>
    /// Manhattan is 0 and is the default.
    /// </summary>
    public enum AstarDistanceType { Manhattan, Greedy }

    /// <summary>
    /// Fourteen members with no neutral value, so a zeroed field reads as CanNotMove.
    /// </summary>
    public enum PersonProblem
    {
        CanNotMove,
        CanNotCheckIn,
        CanNotPassSecurity,
        CanNotReachStaffRoom,
        CanNotReachWorkPosition,
        CanNotRelievSelf,
        CanNotEat,
        CanNotRest,
        CanNotHaveFun,
        CanNotBoard,
        CanNotLeaveSecurity,
        CanNotClaimBaggage,
        CanNotPassCustoms,
        CanNotLeaveAirport
    }

    // Passengers

    public enum BagModelType { Briefcase, Backpack, SmallRollBag, BigRollBag }

    /// <summary>
    /// The same model names carry different numbers in each bag enum. Backpack is 1 in
    /// BagModelType, 2 here and 0 in CheckInBagModel, so converting between them must go by name.
    /// </summary>
    public enum CarryOnBagModel { Briefcase, SmallRollBag, Backpack }

    /// <summary>
    /// SmallRollBag is 1 here and in CarryOnBagModel, but 2 in BagModelType.
    /// </summary>
    public enum CheckInBagModel { Backpack, SmallRollBag, BigRolLBag }

    /// <summary>
    /// The first nine members, 0 to 8, have the same names and positions as EmployeeAction, apart
    /// from the desk wait name at 5. From 9 the lists diverge:
    /// MoveToTransportVehicleBaggageClaimPoint here and MoveToTransitStructureControllerDeboarding
    /// there.
    /// </summary>
    public enum PassengerAction
    {
        Unspecified,
        MoveToQueueEntryPoint,
        EnterQueue,
        MoveThroughStaticQueue,
        MoveThroughDynamicQueue,
        WaitForDeskInteractionPoint,
        InteractWithDesk,
        LeaveQueue,
        DeboardTransportationVehicle,
        MoveToTransportVehicleBaggageClaimPoint,
        ClaimTransportationVehicleBaggage,
        MoveToTransitStructureControllerDeboarding,
        InitiateCheckIn,
        CheckIn,
        DropBags,
        LeaveCheckIn,
        InitiatePassSecurity,
        WaitForXRayDropBagPointAvailability,
        MoveToXRayDropBagPoint,
        DropBagAtXRay,
        WaitForMetalDetectorAvailability,
        MoveToMetalDetectorEntryPoint,
        EnterMetalDetector,
        MoveThroughMetalDetector,
        MoveToXRayBagPickUpPoint,
        PickUpBagAtXRay,
        LeaveSecurity,
        MoveToBathroom,
        MoveToReliefItem,
        AdjustReliefItemPositioning,
        EnterOpenReliefItem,
        EnterCloseReliefItem,
        InteractWithReliefItem,
        LeaveOpenReliefItem,
        LeaveCloseReliefItem,
        MoveToSinkItem,
        AdjustSinkItemPositioning,
        InteractWithSinkItem,
        LeaveBathroom,
        InitiateEating,
        MoveToEatingSeat,
        AdjustEatingSeatPositioning,
        Eat,
        LeaveEatingSeat,
        MoveToRestingItem,
        AdjustRestingItemPositioning,
        Rest,
        LeaveRestingItem,
        MoveToShop,
        Shop,
        Wander,
        StandStill,
        MoveToGateArea,
        InitiateAircraftBoarding,
        FinishAircraftBoarding,
        BoardAircraft,
        DeboardAircraft,
        MoveToBaggageClaimArea,
        MoveToConveyorBelt,
        WaitForBaggageToAppear,
        MoveToSecureZoneExitEntryPoint,
        MoveThroughSecureZoneExit,
        LeaveSecureZoneExitArea,
        MoveToTransitStructureControllerBoardingPoint,
        WaitForTransportationVehicle,
        BoardTransportationVehicle
    }

    /// <summary>
    /// Empty (0) and Test (1) match EmployeeActivity. DeboardTransport is 2 here but 3 there,
    /// because EmployeeActivity inserts EnrouteToAirport.
    /// </summary>
    public enum PassengerActivity
    {
        Empty,
        Test,
        DeboardTransport,
        CheckIn,
        PassSecurity,
        UseBathroom,
        Eat,
        Rest,
        HaveFun,
        Wander,
        StandStill,
        GoToGate,
        BoardAircraft,
        DeboardAircraft,
        ClaimBaggage,
        PassCustoms,
        LeaveSecureZone,
        LeaveAirport
    }

    // Employees

    public enum ToolType
    {
        /// <summary>
        /// None is last (5), so an unassigned ToolType reads as Clipboard, not None.
        /// </summary>
        Clipboard,
        Hammer,
        Broom,
        Wrench,
        Computer,
        None
    }

    /// <summary>
    /// Any is 0 and None is 6, so the default means any carry position.
    /// </summary>
    public enum AssetCarryType
    {
        Any,
        RightHand,
        LeftHand,
        AnyHand,
        Front,
        Back,
        None
    }

    /// <summary>
    /// None is 0 and is the default.
    /// </summary>
    public enum TransportableAssetAction
    {
        None,
        PassThroughXRay,
        EnterConveyorBeltSystem,
        HoldForConveyorBeltSystemEntry,
        PassThroughConveyorBeltSystem,
        PlotPathToWaitObject,
        Wait,
        PlotPathToCargoBay,
        GetAvailableCargoBayParkingPath,
        ParkAtCargoBay,
        PlotPathToCargoClaimArea,
        WaitForClaim
    }

    /// <summary>
    /// CargoBay is 0 and is the default.
    /// </summary>
    public enum TransportableAssetTargetObjectType
    {
        CargoBay,
        CargoWarehouse,
        CargoClaimArea
    }

    /// <summary>
    /// All is 0, so the default covers every employee type rather than one.
    /// </summary>
    public enum EmployeeType
    {
        All,
        Contractor,
        AirportStaff,
        Security,
        Janitor,
        ServiceTechnician,
        RampAgent,
        AircraftMaintenanceTechnician,
        Mechanic,
        FranchiseStaff,
        CEO,
        CFO,
        CIO,
        COO,
        HRDirector,
        ProcurementDirector,
        StrategyDirector,
        CorporateAffairsDirector,
        GeneralCounsel
    }

    /// <summary>
    /// Empty is 0; EnrouteToAirport at 2 shifts every later member by one relative to the shared
    /// names in PassengerActivity.
    /// </summary>
    public enum EmployeeActivity
    {
        Empty,
        Test,
        EnrouteToAirport,
        DeboardTransport,
        GoToStaffRoom,
        PassSecurity,
        Work,
        UseBathroom,
        Eat,
        Rest,
        Wander,
        StandStill,
        LeaveSecureZone,
        LeaveAirport
    }

    public enum EmployeeAction
    {
        /// <summary>
        /// Unspecified is 0 and is the default.
        /// </summary>
        Unspecified,
        MoveToQueueEntryPoint,
        EnterQueue,
        MoveThroughStaticQueue,
        MoveThroughDynamicQueue,
        WaitForInteractionPoint,
        InteractWithDesk,
        LeaveQueue,
        DeboardTransportationVehicle,
        MoveToTransitStructureControllerDeboarding,
        MoveToStaffRoom,
        InitiatePassSecurity,
        WaitForXRayDropBagPointAvailability,
        MoveToXRayDropBagPoint,
        DropBagAtXRay,
        WaitForMetalDetectorAvailability,
        GoToMetalDetectorEntryPoint,
        EnterMetalDetector,
        MoveThroughMetalDetector,
        MoveToXRayBagPickUpPoint,
        PickUpBagAtXRay,
        LeaveSecurity,
        GoToJobTaskMaterial,
        PickUpJobTaskMaterial,
        MoveToJobTaskLocation,
        AdjustJobTaskLocationPositioning,
        WaitForWorkToStart,
        WaitForJobSiteOccupancy,
        Work,
        FinishWork,
        MoveToRestingItem,
        AdjustRestingItemPositioning,
        Rest,
        LeaveRestingItem,
        Wander,
        StandStill,
        MoveToSecureZoneExitEntryPoint,
        MoveThroughSecureZoneExit,
        LeaveSecureZoneExitArea,
        MoveToTransitStructureControllerBoardingPoint,
        WaitForTransportationVehicle,
        BoardTransportationVehicle
    }

    /// <summary>
    /// Unspecified is 0; the job kinds run from 1 to 18.
    /// </summary>
    public enum EmployeeJobTaskType
    {
        Unspecified,
        InformationDesk,
        CheckInDesk,
        SecurityStationOperation,
        SecurityStationHelp,
        SecurityStationSearch,
        SecurityStationMetalDetector,
        BoardingDesk,
        FranchiseStaffing,
        ObjectCleaning,
        FloorCleaning,
        ServiceRound,
        CargoBayLoading,
        CargoBayUnloading,
        ConveyorBeltScanningStation,
        ObjectMaintenance,
        AircraftMaintenance,
        RescureTransportableAsset,
        RemoveTransportableAsset
    }

    /// <summary>
    /// Construct is 0 and is the default.
    /// </summary>
    public enum ConstructionOperation { Construct, Deconstruct }

    public enum ConstructionLocation { Near, Random }

    /// <summary>
    /// The numbers don't line up with ToolType: Clipboard is 0 there but UseClipboard is 1 here,
    /// while Broom and UseBroom are both 2. Mapping between them must go name by name.
    /// </summary>
    public enum EmployeeWorkAnimationType { Construct, UseClipboard, UseBroom, UseWrench, UseComputer }

    // Vehicles

    public enum VehicleType
    {
        /// <summary>
        /// Unspecified is 0 and Any is last (16). FuelTruck sits beside the two fuel-specific
        /// trucks at 7 to 9.
        /// </summary>
        Unspecified,
        PersonCar,
        Taxi,
        Limousine,
        Bus,
        ContractorShuttle,
        ServiceTruck,
        FuelTruck,
        FuelTruckAvgas100LL,
        FuelTruckJetA1,
        AviationFuelSupplyTruck,
        BeltLoader,
        SecurityCar,
        DeliveryTruck,
        Metro,
        Aircraft,
        Any
    }

    public enum VehicleDoorType
    {
        /// <summary>
        /// Single doors occupy 0 to 9 and the groups FrontDoors through AllDoors 10 to 13. These
        /// are plain sequential values, not bit flags, so AllDoors is not a combination of the
        /// others.
        /// </summary>
        RightFrontDoor,
        LeftFrontDoor,
        RightRearDoor,
        LeftRearDoor,
        FrontCargoDoor,
        RearCargoDoor,
        DriversDoor,
        PassengerEntryDoorFront,
        PassengerEntryDoorRear,
        CateringTruckDoor,
        FrontDoors,
        RearDoors,
        CargoDoors,
        AllDoors
    }

    public enum TrailerType { Unspecified, BaggageCart }

    public enum TrailerConnectionType { Vehicle, Trailer }

    public enum ServiceVehicleActivity
    {
        /// <summary>
        /// Idle is 0 and None is 1, so a fresh value reads Idle.
        /// </summary>
        Idle,
        None,
        GoToAirport,
        GoToVehicleDepot,
        PerformJobTask,
        RefuelAtDepot,
        Roam,
        LeaveAirport,
        Test
    }

    public enum ServiceVehicleAction
    {
        /// <summary>
        /// There is no Unspecified member, so the default is MoveToCheckPoint. The blank-line
        /// groups are checkpoint and depot (0 to 5), job task (6 to 9), roaming and exit (10 and
        /// 11), fuel depot (12 to 16) and cargo bay (17 to 21).
        /// </summary>
        MoveToCheckPoint,
        PassCheckPoint,
        MoveToVehicleDepot,
        ParkAtVehicleDepot,
        WaitAtVehicleDepot,
        ExitVehicleDepot,

        MoveToJobTaskObject,
        ParkAtJobTaskObject,
        PerformJobTask,
        ExitJobTaskObject,

        MoveToRoamingPosition,
        MoveToWorldExit,

        MoveToFuelDepot,
        WaitAtFuelDepot,
        ParkAtFuelDepot,
        WaitForFuelTruckRefuelingCompletion,
        ExitFuelDepot,

        MoveToCargoBay,
        WaitForCargoBayOccupancy,
        ParkAtCargoBay,
        WaitForCargoBayTransitCompletion,
        ExitCargoBay
    }

    public enum TransportationVehicleActivity
    {
        /// <summary>
        /// Empty is 0 and Test is 1, as in the person activity enums.
        /// </summary>
        Empty,
        Test,
        GoToAirport,
        GoToVehicleDepot,
        Roam,
        LeaveAirport
    }

    public enum TransportationVehicleAction
    {
        /// <summary>
        /// There is no neutral member; the default is MoveToTransitStructure.
        /// </summary>
        MoveToTransitStructure,
        WaitAtTransitStructure,
        ParkAtTransitStructure,
        UnloadShippment,
        LoadShippment,
        ExitTransitStructure,
        MoveToRoamingPosition,
        MoveToWorldExit
    }

    // Aircrafts

    public enum AircraftEngineType { Jet, Prop }

    /// <summary>
    /// Unspecified is last (8), so the default is DHC6.
    /// </summary>
    public enum AircraftType { DHC6, CESSNA208, CRJ700, ATR72, B737600, BAE146, CESSNA182, B737800, Unspecified }

    /// <summary>
    /// The default is Landing (0); Idle and Test are appended at 11 and 12.
    /// </summary>
    public enum AircraftAction { Landing, VacateRunway, TaxiingToStand, Parking, ShutDown, StartUp, PushBack, TaxiingToRunway, EnterRunway, Takeoff, Liftoff, Idle, Test }

    /// <summary>
    /// NoService is 0, so an unassigned phase means no service is running.
    /// </summary>
    public enum ServicePhase { NoService, Deboarding, Refueling, Boarding, Pushback }

    /// <summary>
    /// The 0 member is the unassigned flight type.
    /// </summary>
    public enum FlightType { Unspeficied, Commercial, GeneralAviation, Freight, VIP, Military }

    public enum FlightRouteType { Domestic, International }

    /// <summary>
    /// Ask is 0 and is the default.
    /// </summary>
    public enum DelayActionType { Ask, AlwaysDelay, AlwaysSendAway }

    /// <summary>
    /// Ascending size, Small at 0 to Large at 2.
    /// </summary>
    public enum ThreeStepScale { Small, Medium, Large }

    /// <summary>
    /// Arrival is 0 here but 1 in RunwayOperationTypes, where Both takes 0, so the two enums don't
    /// convert by casting.
    /// </summary>
    public enum RunwayRequest { Arrival, Departure, Cross }

    public enum RunwayOperationTypes { Both, Arrival, Departure }

    /// <summary>
    /// Gasoline is 0; see DeliveryContentType for the matching fuels at 16 to 19.
    /// </summary>
    public enum FuelType { Gasoline, Diesel, Avgas100LL, JetA1 }

    // Structures

    public enum TransitDirection { Loading, Unloading }

    /// <summary>
    /// Forward is 0 and is the default.
    /// </summary>
    public enum PathDirection { Forward, Backward }

    /// <summary>
    /// Structure is 0 and is the default.
    /// </summary>
    public enum ObjectType { Structure, Item, Zone, Room }

    public enum ObjectRotation { horizontal, vertical }

    /// <summary>
    /// NonDragable is 0; LineDragableAlt is appended at 3.
    /// </summary>
    public enum PlacementType { NonDragable, LineDragable, SquareDragable, LineDragableAlt }

    /// <summary>
    /// Unspecified sits at 3, so the default is NormalRoad.
    /// </summary>
    public enum RoadType { NormalRoad, ServiceRoad, Both, Unspecified, Terrain }

    /// <summary>
    /// Unspecified sits at 3, so the default is Grass.
    /// </summary>
    public enum FoundationType { Grass, Asphalt, Concrete, Unspecified, Yellow }

    /// <summary>
    /// Unspecified is last (6); the default is HumanBodyFluids.
    /// </summary>
    public enum FilthTileType { HumanBodyFluids, Water, Trash, Dust, Snow, Oil, Unspecified }

    public enum BuilderPieceType
    {
        /// <summary>
        /// Straight is 0 and is the default.
        /// </summary>
        Straight,
        Turn,
        TTurn,
        XTurn,
        End,
        DoubleEnd,
        Corner,
        ThreeTurn,
        ThreeTurnFlipped,
        Center,
        SingleToNormal,
        SingleToNormalFlipped,
        SingleTurn,
        SingleStraight,
        SingleTTurn
    }

    /// <summary>
    /// Clockwise from north, so value × 90 is the bearing and (value + 2) % 4 is the opposite; for
    /// example, E (1) gives W (3).
    /// </summary>
    public enum Direction { N, E, S, W }

    /// <summary>
    /// Same clockwise order as Direction, so a cast maps N to Front, E to Right, S to Back and W to
    /// Left.
    /// </summary>
    public enum DirectionNonCompass { Front, Right, Back, Left }

    /// <summary>
    /// Corners run clockwise at 0 to 3 and sides at 4 to 7, then Center at 8. A side here equals
    /// its DirectionNonCompass value plus 4; for example, Right is 5 here and 1 there.
    /// </summary>
    public enum CornerType { TopRight, BottomRight, BottomLeft, TopLeft, Front, Right, Back, Left, Center }

    /// <summary>
    /// Static is 0 and is the default.
    /// </summary>
    public enum QueueType { Static, Dynamic }

    public enum QueueMode { Placement, Projection }

    /// <summary>
    /// Nearest is 0 and is the default.
    /// </summary>
    public enum QueueableObjectPreferenceType { Nearest, LeastOccupied, MostOccupied, Cyclic, Random }

    /// <summary>
    /// Instant is 0 and is the default.
    /// </summary>
    public enum LightingMode { Instant, Timed }

    public enum StructureType
    {
        /// <summary>
        /// There is no Unspecified member, so the default is Road.
        /// </summary>
        Road,
        Taxiway,
        Runway,
        AircraftStand,
        TerminalFoundation,
        TerminalWall,
        Floor,
        BasicFuelDepot,
        BusStop,
        SideWalk,
        PAPI,
        Tarmac,
        BasicWeatherStation,
        AdvancedWeatherStation,
        AdvancedFuelDepot,
        BasicVehicleDepot,
        AdvancedVehicleDepot,
        RoadCheckPoint,
        SmallATCTower,
        RunwayExtension,
        Crosswalk,
        CarDropOff,
        AttachableFuelTank,
        ContractorDeliverySite,
        Vegetation,
        DeliverySite,
        Fence,
        TaxiwayNode,
        LightPole
    }

    public enum ItemType
    {
        /// <summary>
        /// AVAILABLE and AVAILABLE1 hold values 35 and 39. Removing either would shift every later
        /// member, such as CargoBay at 41.
        /// </summary>
        InformationDesk,
        CheckInDesk,
        SmallDoor,
        LargeDoor,
        BusShelter,
        BaggageCartStation,
        Sofa,
        SmallPlant,
        LargePlant,
        MovingWalkway,
        Trashcan,
        GateSeating,
        BoardingDesk,
        Armchair,
        SmallTable,
        QueuePoint,
        SecurityStation,
        ConveyorBelt,
        Toilet,
        Sink,
        SelfCheckIn,
        VendingMachine,
        OfficeDesk,
        AdvancedSecurityAreaExit,
        BasicSecurityAreaExit,
        Urinal,
        ShopCounter,
        SmallShelf, MediumShelf, LargeShelf, Shelves,
        CafeCounter,
        CafeWorkBench,
        CafeFridge,
        Counters,
        AVAILABLE,
        GenericConveyorBeltScanner,
        SpecificConveyorBeltScanner,
        ConveyorBeltScanningStation,
        AVAILABLE1,
        ConveyorBeltSeparator,
        CargoBay,
        UndergroundConveyorBelt,
        MediumDoor,
        QueueableItem,
        InteractionItem,
        SmallConveyorBeltLoop,
        MediumConveyorBeltLoop,
        LargeConveyorBeltLoop,
        SmallCargoWarehouse,
        LargeCargoWarehouse,
        AirportScreens,
        SmallSecurityStation,
        ConveyorBeltCargoDestroyer
    }

    /// <summary>
    /// Inside is 0 and is the default.
    /// </summary>
    public enum ItemPlacementArea { Inside, Outside, Both }

    public enum ConnectableObjectType
    {
        /// <summary>
        /// Names overlap other enums with different numbers: CargoBay is 0 here but 41 in ItemType,
        /// and AircraftStand is 2 here but 3 in StructureType.
        /// </summary>
        CargoBay,
        SecurityStation,
        AircraftStand,
        TaxiwayNode,
        CheckInDesk,
        BaggageClaim,
        BoardingDesk
    }

    public enum InteractionItemGroup
    {
        /// <summary>
        /// None is 0 and is the default.
        /// </summary>
        None,
        Seats,
        ReliefItems,
        WashItems,
        Shelves,
        Desks,
        ConveyorBelts,
        InformationItems,
        GarbageContainers
    }

    public enum InteractionItemEntryType
    {
        /// <summary>
        /// Front is 0 and is the default.
        /// </summary>
        Front,
        Back
    }

    /// <summary>
    /// TierOne through TierThree are 0 to 2 here but 7 to 9 in UpgradeCategories.
    /// </summary>
    public enum SecurityTier { TierOne, TierTwo, TierThree }

    public enum ConveyorBeltNodeType
    {
        /// <summary>
        /// Unspecified is 0 and is the default.
        /// </summary>
        Unspecified,
        OvergroundBelt,
        UndergroundBelt,
        TiltTray,
        Escalator,
        Scanner,
        CargoBayDeparture,
        CargoBayArrival,
        CheckInExit,
        ScanningStation,
        CargoDestroyer
    }

    public enum ConveyorBeltSortingSetting
    {
        /// <summary>
        /// None is 0, so an unassigned setting means no sorting.
        /// </summary>
        None,
        ToDestination,
        ForwardAndLeft,
        ForwardAndRight,
        LeftAndRight
    }

    // Zones

    public enum TravelDirection { Arrival, Departure, Unspecified }

    /// <summary>
    /// None is 0 and is the default.
    /// </summary>
    public enum TutorialBranchType { None, Construction, Aircraft, Franchise, ConveyorBeltSystem }

    // Generic Zone

    public enum ZoneType { GenericZoneType, SpecificZoneType }

    /// <summary>
    /// OpenZone is 0 and is the default.
    /// </summary>
    public enum GenericZoneType { OpenZone, SecureZone, GlobalZone }

    // Specific Zone

    public enum SpecificZoneType { StaffZone, PriorityZone, ConstructionZone, None, RestrictedZone, Nursery }

    // Room

    public enum RoomType { StaffRoom, PriorityRoom, Bathroom, FoodRoom, ShopRoom, None, DomesticBaggageClaimArea, InternationalBaggageClaimArea }

    public enum ObjectPoolType
    {
        /// <summary>
        /// Unspecified is 0 and is the default; three taxiway pools sit at 23 to 25.
        /// </summary>
        Unspecified,
        Passenger,
        Employee,
        Contractor,
        Bag,
        Tool,
        Goods,
        PersonCar,
        Bus,
        DeliveryTruck,
        ContractorShuttle,
        BaggageCart,
        EmailContainer,
        TerminalFoundation,
        TerminalWall,
        Floor,
        Zone,
        ConveyorBelt,
        QueuePoint,
        Sidewalk,
        Tarmac,
        GenericRoad,
        ServiceRoad,
        SmallTaxiway,
        LargeTaxiway,
        Taxiway,
        GenericSpriteObject
    }

    #endregion

    #region UI Related Enums

    // Email

    public enum EmailMessageType { Unspecified, Government, Budget, Staff, Operations, Contract, Incident, Receipt }

    /// <summary>
    /// Statistics is 0 and is the default.
    /// </summary>
    public enum EmailReportType { Statistics, Budget, Passenger, Staff, Airline }

    /// <summary>
    /// Inbox is 0; both emailFolder and employeeFolder start there.
    /// </summary>
    public enum EmailFolder { Inbox, Saved, Trash }

    /// <summary>
    /// Staff is 0 and is the default.
    /// </summary>
    public enum EmployeeFolder { Staff, Applicants }

    // Notifications

    public enum NotificationType { Generic, Contract, Operations }

    /// <summary>
    /// Unspecified is 0 and is the default.
    /// </summary>
    public enum NotificationObjectType { Unspecified, Person, Asset, Aircraft, Vehicle, PlaceableObject }

    // UI Elements

    public enum ButtonCharacter { Hover, Click, Open, Close, Accept, Deny, SignContract }

    /// <summary>
    /// Confused is appended last at 8.
    /// </summary>
    public enum IconType { TimeIcon, BathroomIcon, RestaurantIcon, RestingIcon, ShoppingIcon, DepartureIcon, SecurityIcon, BaggageIcon, Confused }

    /// <summary>
    /// PausedTime through TrippleTime are 1 to 4, one above TimeState's Pause through Triple (0 to
    /// 3); for example, TimeState.Double (2) + 1 gives DoubleTime (3). SlowMoTime (5) has no
    /// TimeState counterpart.
    /// </summary>
    public enum GenericMessageType { InsufficientFunds, PausedTime, NormalTime, DoubleTime, TrippleTime, SlowMoTime, Loading, Saving }

    /// <summary>
    /// Ascending severity, Unspecified at 0 to Critical at 4.
    /// </summary>
    public enum MessageSeverity { Unspecified, Low, Medium, High, Critical }

    /// <summary>
    /// CheckInDeskDisplay is 0 and is the default.
    /// </summary>
    public enum ObjectPanelDisplayType { CheckInDeskDisplay, InformationDeskDisplay, SecurityStationDisplay, VehicleDepotDisplay, FuelDepotDisplay, StandDisplay, RunwayDisplay, BathroomDisplay, BusinessRoomDisplay, BaggageClaimDisplay, BusDisplay, FuelTruckDisplay }

    /// <summary>
    /// Dashboard is 1 here but 0 in ManagementSpecificPanelType, so the two don't convert by
    /// casting.
    /// </summary>
    public enum ManagementPanelType { CEO, Dashboard, Email, Data, Economy, Staff, Operations, Manuals, Settings }

    public enum ManagementSpecificPanelType
    {
        Dashboard,
        Inbox,
        Budget,
        Loan,
        Contract,
        Staff,
        Shift,
        Applicant,
        Committee,
        OperationsOverview,
        JobTask,
        Construction,
        Procurement,
        Incident
    }

    /// <summary>
    /// Structures is 0 and is the default.
    /// </summary>
    public enum PlaceablePanelType { Structures, Infrastructure, Items, Areas }

    public enum EconomyValueType
    {
        /// <summary>
        /// TotalFunds is 0 and is the default.
        /// </summary>
        TotalFunds,
        HourlyBalance,
        HourlyIncome,
        HourlyOutcome,
        OperatingExpenses,
        MaintenanceExpenses,
        EmployeeExpenses,
        IncidentExpenses,
        LawsuitExpenses
    }

    /// <summary>
    /// MoneySlider is 0 and is the default.
    /// </summary>
    public enum SliderType { MoneySlider, TimeSlider }

    /// <summary>
    /// Percent is 0 and is the default.
    /// </summary>
    public enum SliderValueType { Percent, Integer }

    public enum SelectionImage { Circle, Square }

    /// <summary>
    /// White is 0 and is the default.
    /// </summary>
    public enum ColorType { White, Black, Red }

    public enum MapDisplayType { SetAirportLocation, CEOPanel, FlightPanel }

    /// <summary>
    /// Top is 0 and is the default.
    /// </summary>
    public enum PositionInText { Top, Right, Bottom, Left, Center }

    #endregion

    #region Misc Enums

    /// <summary>
    /// CoreSimulation is 0 and is the default.
    /// </summary>
    public enum AudioOrigin { CoreSimulation, BuildingSimulation, AgentSimulation, UI }

    /// <summary>
    /// Add is 0 and is the default.
    /// </summary>
    public enum OperatorType { Add, Subtract, Multiply, Divide }

    /// <summary>
    /// Column1 through Column5 are 0 to 4.
    /// </summary>
    public enum DeveloperColumns { Column1, Column2, Column3, Column4, Column5 }

    public enum BoolIdentifier
    {
        /// <summary>
        /// Serialize flags occupy 2 to 9 and Deserialize flags 10 to 17 in the same order, so
        /// adding 8 pairs them; for example, SerializeZones is 4 and DeserializeZones is 12.
        /// </summary>
        AutoLoad,
        PrintDebugLogs,
        SerializeGameData,
        SerializeStructures,
        SerializeZones,
        SerializeItems,
        SerializeAircrafts,
        SerializeVehicles,
        SerializePersons,
        SerializeAssets,
        DeserializeGameData,
        DeserializeStructures,
        DeserializeZones,
        DeserializeItems,
        DeserializeAircrafts,
        DeserializeVehicles,
        DeserializePersons,
        DeserializeAssets,
        AllowKeyboardInput,
        AllowMouseInput,
        ShowUI,
        SimulateConstruction,
        DebugModeBusiness,
        IgnoreAllocationTimer,
        SpawnVehicles,
        SimulateWeather,
        DebugModeAirport,
        AlwaysAcceptGA
    }

    #endregion
}

/*
 * Central asset registries reached as singletons: DataPlaceholder holds cursors, sprites, colors
 * and materials, DataPlaceholderAudio holds sound clips, DataPlaceholderColors holds UI and
 * gameplay colors, and DataPlaceholderPerson holds the parts used to draw people. Nearly all
 * values are assigned in the Unity inspector, so the helper methods only work once those arrays
 * are filled in the order they expect. The lookup helpers turn a name or an enum into a fixed
 * array index. The random helpers pick an entry through Utils.RandomRangeI, passing the array
 * length minus one as the upper bound. DataPlaceholderColors alone derives values at runtime,
 * copying two flat colors into hidden button defaults in Awake.
 */
using UnityEngine;

/// <summary>
/// Other scripts read these fields through Singleton&lt;DataPlaceholder&gt;.Instance, as
/// EnvironmentTerrainObject does for its sprites and colors.
/// </summary>
public class DataPlaceholder : Singleton<DataPlaceholder>
{
    [Header("Generic Game Attributes")]
    public Texture2D normalCursor;
    public Texture2D bulldozerCursor;
    [Space]
    public Sprite genericSquare;
    public Sprite genericCircle;

    [Header("Generic Game Colors")]
    public Color whiteColor;
    public Color lightGreyColor;
    public Color darkGreyColor;
    public Color lightRedColor;
    public Color darkRedColor;
    public Color lightGreenColor;
    public Color darkGreenColor;
    public Color lightBlueColor;
    public Color darkBlueColor;
    public Color yellowColor;
    public Color orangeColor;
    public Color purpleColor;
    public Color blackColor;


    [Header("Other Game Colors")]
    public Color fadedColor;
    public Color invisibleColorReference;

    [Header("Generic Item Materials")]
    public Material nonLitMateral;
    public Material generalDiffuseMaterial;

    [Header("Generic Placement Smoke Materials")]
    public Material paricleNonLitMateral;
    public Material particleGeneralDiffuseMaterial;

    [Header("Airport Logos")]
    public Sprite[] airportLogos;

    [Header("Business Logos")]
    public Sprite[] franchiseLogos;

    [Header("Airline Logos")]
    public Sprite[] airlineLogos;
    /// <summary>
    /// Lowercases the name and maps each of eight known airline names to a fixed slot, so
    /// airlineLogos needs at least eight entries in that order. Example: a name matching the sixth
    /// case in any letter case returns airlineLogos[5]. A null name throws when ToLower is called.
    /// </summary>
    public static Sprite GetAirlineLogo(string airlineName)
    {
        // Lowercasing makes the match case-insensitive, so every case label must stay in lower
        // case to be reachable.
        switch (airlineName.ToLower())
        {
            // Slot order in airlineLogos must match the order of these cases.
            case "stripeair":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[0];
            case "clm":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[1];
            case "ga":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[2];
            case "nas":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[3];
            case "airstrada":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[4];
            case "maple":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[5];
            case "skylink":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[6];
            case "swiftly":
                return Singleton<DataPlaceholder>.Instance.airlineLogos[7];
            default:
                // Unknown names reuse slot 0, the same logo as the first case, rather than
                // returning null.
                return Singleton<DataPlaceholder>.Instance.airlineLogos[0];
        }
    }

    [Header("Procureable Product Sprites")]
    public Sprite[] procureableProductSprites;

    [Header("Product Sprites")]
    public Sprite[] clothesSprites;
    public Sprite[] magazinesSprites;
    public Sprite[] boxSprite;

    [Header("Weather Icons")]
    public Sprite[] weatherIconSprites;

    [Header("Season Icons")]
    public Sprite winterSeasonIcon;
    public Sprite springSeasonIcon;
    public Sprite summerSeasonIcon;
    public Sprite autumnSeasonIcon;

    [Header("Contract Icons")]
    public Sprite airlineIcon;
    public Sprite aviationFuelSupplierIcon;
    public Sprite contractorIcon;
    public Sprite franchiseIcon;

    [Header("Contract Icons")]
    public Sprite AVGAS100LLIcon;
    public Sprite JetA1Icon;

    [Header("Other Icons")]
    public Sprite questionMarkIcon;

    [Header("Smiley Icons")]
    public Sprite[] smileyIconSprites;

    [Header("Job Task Icons")]
    public Sprite[] jobTaskTypeSprites;

    [Header("Board Sprites & Colors")]
    public Sprite[] executiveFrameSprites;
    public Color frameBackgroundColor;

    [Header("Conveyor Belt Sprites")]
    public Sprite[] carriedBaggageSprites;
    public Sprite[] checkedInBaggageSprites;
    /// <summary>
    /// Bag colors have no helper here; callers pick from them directly.
    /// </summary>
    public Color[] bagColors;

    [Header("Tool Sprites")]
    public Sprite[] toolSprites;

    [Header("Other Person Sprites")]
    public Sprite[] speechBubbleIcons;

    [Header("Contractor Colors & Sprites")]
    public Sprite constructionOverlaySprite;
    public Sprite deconstructionOverlaySprite;
    [Space]
    public Color constructionOverlayTextLabelColor;
    public Color deconstructionOverlayTextLabelColor;
    [Space]
    public Sprite contractorHelmet;

    [Header("Environment Terrain Object")]
    public Sprite[] environmentTerrainObjectSprites;
    public Color[] environmentTerrainObjectColors;

    [Header("Tile Sprites")]
    public Sprite[] queueSprite;
    public Sprite[] conveyorBeltSprite;
    public Sprite[] filthTiles;
    public Sprite[] damageTiles;

    [Header("Wall Sprites")]
    public Sprite straightWallSprite;
    public Sprite turnWallSprite;
    public Sprite tTurnWallSprite;
    public Sprite xTurnWallSprite;
    public Sprite endWallSprite;
    public Sprite doubleEndWallSprite;

    [Header("Floor Sprites")]
    public Sprite[] floorsSprite;

    [Header("Road Sprites")]
    public Sprite straightRoadSprite;
    public Sprite turnRoadSprite;
    public Sprite cornerRoadSprite;
    public Sprite doubleEndSmallRoadSprite;
    public Sprite singleEndSmallRoadSprite;
    public Sprite centerRoadSprite;
    public Sprite straightSingleRoadSprite;
    public Sprite turnSingleRoadSprite;
    public Sprite tTurnSingleRoadSprite;
    public Sprite XTurnSingleRoadSprite;
    public Sprite threeTurnSingleRoadSprite;
    public Sprite threeTurnSingleFlippedRoadSprite;
    public Sprite tTurnSingleToNormalRoadSprite;
    public Sprite singleToNormalRoadSprite;
    public Sprite singleToNormalFlippedRoadSprite;

    [Header("Service Road Sprites")]
    public Sprite straightServiceSprite;
    public Sprite turnServiceSprite;
    public Sprite cornerServiceSprite;
    public Sprite doubleEndSmallServiceSprite;
    public Sprite singleEndSmallServiceSprite;
    public Sprite centerServiceSprite;
    public Sprite straightSingleServiceSprite;
    public Sprite turnSingleServiceSprite;
    public Sprite tTurnSingleServiceSprite;
    public Sprite XTurnSingleServiceSprite;
    public Sprite threeTurnSingleServiceSprite;
    public Sprite threeTurnSingleFlippedServiceSprite;
    public Sprite tTurnSingleToNormalServiceSprite;
    public Sprite singleToNormalServiceSprite;
    public Sprite singleToNormalFlippedServiceSprite;

    [Header("Tear Sprites")]
    public Sprite[] smallStandTear;
    public Sprite[] mediumStandTear;

    [Header("Foundation Sprites")]
    public Sprite[] smallGrassSprites;
    public Sprite smallConcreteSprite;
    public Sprite[] smallAsphaltSprites;

    [Header("Runway Sprites")]
    public GameObject runwayEndGrass;
    public GameObject runwayMiddleGrass;
    public GameObject runwayEndAsphalt;
    public GameObject runwayMiddleAsphalt;
    public GameObject runwayWideEndAsphalt;
    public GameObject runwayWideMiddleAsphalt;

    [Header("Runway Letters")]
    public Sprite runwayLetter09;
    public Sprite runwayLetter18;
    public Sprite runwayLetter27;
    public Sprite runwayLetter36;

    [Header("Zone Sprites")]
    public Sprite specificZoneSprite;
    public Sprite genericZoneSprite;

    [Header("Conveyor Belt Sprites")]
    public Sprite turnConveyorBeltSprite;
    public Sprite straightConveyorBeltSprite;
    public Sprite endConveyorBeltSprite;
    public Sprite doubleEndConveyorBeltSprite;
    public Sprite conveyorBeltEscalatorCover;
    public Sprite conveyorBeltTiltTray;

    [Header("Conveyor Belt Type Icon Sprites")]
    public Sprite[] conveyorBeltTypeIconSprites;

    [Header("Conveyor Belt Scanner Type Sign Sprites")]
    public Sprite[] conveyorBeltScanningTypeSprites;
    /// <summary>
    /// Maps five delivery content types to slots 0 to 4 of conveyorBeltScanningTypeSprites.
    /// Example: Explosives returns slot 2. Every other content type returns null, so callers must
    /// cope with a missing sign.
    /// </summary>
    public static Sprite GetScanningSignByContent(Enums.DeliveryContentType contentType)
    {
        switch (contentType)
        {
            // Slot order in conveyorBeltScanningTypeSprites must follow these cases.
            case Enums.DeliveryContentType.Organics:
                return Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[0];
            case Enums.DeliveryContentType.Guns:
                return Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[1];
            case Enums.DeliveryContentType.Explosives:
                return Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[2];
            case Enums.DeliveryContentType.Drugs:
                return Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[3];
            case Enums.DeliveryContentType.Money:
                return Singleton<DataPlaceholder>.Instance.conveyorBeltScanningTypeSprites[4];
            default:
                return null;
        }
    }

    [Header("Arrow Direction Sprites")]
    public Sprite smallArrowDirectionStraight;
    public Sprite smallArrowDirectionCurved;

    [Header("Vehicle Chassie Colors")]
    public Color[] vehicleChassieColors;

    [Header("UI Chassie Colors")]
    public Sprite openSignSprite;
    public Sprite closedSignSprite;
    public Sprite readEmailIcon;
    public Sprite unreadEmailIcon;

    /// <summary>
    /// With no Header of its own, this field shows in the inspector right after the UI Chassie
    /// Colors block.
    /// </summary>
    public Sprite[] easterEggs;

    /// <summary>
    /// Picks a small asphalt sprite through Utils.RandomRangeI, bounded by 0 and the array length
    /// minus one.
    /// </summary>
    public Sprite GetRandomAsphalt()
    {
        return smallAsphaltSprites[Utils.RandomRangeI(0, smallAsphaltSprites.Length - 1)];
    }
}

/// <summary>
/// Holds sound clips grouped by the headers below; its random helpers follow the same pattern as
/// GetRandomAsphalt.
/// </summary>
public class DataPlaceholderAudio : Singleton<DataPlaceholderAudio>
{
    [Header("--- Core Simulation ---")]
    [Space]
    [Header("Economy Sounds")]
    public AudioClip payAudioClip;
    [Space]
    [Header("Email Sounds")]
    public AudioClip newEmailAudioClip;
    public AudioClip openEmailAudioClip;
    public AudioClip moveEmailAudioClip;
    public AudioClip trashEmailAudioClip;
    public AudioClip sendEmailAudioClip;

    [Space]
    [Header("--- Building Simulation ---")]
    [Header("Placement Sounds")]
    public AudioClip placeObjectAudioClip;
    public AudioClip placeStructureAudioClip;
    public AudioClip placeItemAudioClip;
    public AudioClip removeObjectAudioClip;
    public AudioClip removeStructureAudioClip;
    public AudioClip removeItemAudioClip;

    /// <summary>
    /// The Agent Simulation, UI Sounds and Button Sounds headers all attach to
    /// genericClickAudioClip, so they stack above it in the inspector.
    /// </summary>
    [Space]
    [Header("--- Agent Simulation ---")]

    [Header("--- UI Sounds ---")]
    [Header("Button Sounds")]
    public AudioClip genericClickAudioClip;
    [Space]
    [Header("Contract Sounds")]
    public AudioClip signButtonAudioClip;

    [Space]
    [Header("Contractor Sounds")]
    public AudioClip dialContractors;
    public AudioClip[] constructionSounds;
    /// <summary>
    /// Returns a random construction clip, using the same bounds as GetRandomAsphalt.
    /// </summary>
    public AudioClip GetRandomConstructionAudioClip()
    {
        return constructionSounds[Utils.RandomRangeI(0, constructionSounds.Length - 1)];
    }

    [Space]
    [Header("Aircraft Sounds")]
    public AudioClip touchDown;
    public AudioClip genericStandAmbiance;

    [Space]
    [Header("Props")]
    public AudioClip[] propLoops;
    public AudioClip propShutDown1;
    public AudioClip propStartUp1;

    /// <summary>
    /// takeoffSFXObject is a GameObject, not a clip, kept beside the prop takeoff sounds.
    /// </summary>
    public GameObject takeoffSFXObject;
    public AudioClip[] propTakeoffSounds;

    [Space]
    [Header("Jets")]
    public AudioClip[] jetLoops;
    public AudioClip jetShutDown1;
    public AudioClip jetStartUp1;

    public AudioClip[] jetTakeoffSounds;

    [Space]
    [Header("Person Sounds")]
    public AudioClip checkInClip;
    public AudioClip flushToiletClip;
    public AudioClip rinseSinkClip;

    public AudioClip[] terminalAmbiance;
    /// <summary>
    /// The same random pick, over terminalAmbiance.
    /// </summary>
    public AudioClip GetRandomTerminalAudioClip()
    {
        return terminalAmbiance[Utils.RandomRangeI(0, terminalAmbiance.Length - 1)];
    }
}

/// <summary>
/// Colors for overlays, filth, rooms, staff groups and fuel, with helpers that choose a color from
/// an enum.
/// </summary>
public class DataPlaceholderColors : Singleton<DataPlaceholderColors>
{
    [Header("Bright Colors")]
    public Color brightGreenColor;
    public Color brightRedColor;

    [Header("Flat Colors")]
    public Color flatGreenColor;
    public Color flatOrangeColor;
    public Color flatRedColor;

    [Header("Placement Colors")]
    public Color isLegalOverlayColor;
    public Color notLegalOverlayColor;
    public Color demolitionOverlayColor;
    public Color defaultPanelColor;
    [Space]
    public Color objectSelectionCollor;

    [Space]
    public Color defaultShadowColor;

    [Header("Filth Tile Colors")]
    public Color[] humanBodyFluidsfilthTileColors;
    public Color[] waterFilthTileColors;
    public Color[] dustFilthTileColors;
    public Color[] oilFilthTileColors;

    [Header("UI Chassie Colors")]
    public Color secureColor;
    public Color priorityRoomColor;
    public Color shopRoomColor;
    public Color foodRoom;
    public Color bathroomColor;
    public Color staffRoomColor;
    public Color baggageClaimAreaColor;
    public Color selectionCanvasColor;

    [Header("Employee Container Colors")]
    public Color airportStaffColor;
    public Color airportStaffLightColor;
    public Color securtyStaffColor;
    public Color securtyStaffLightColor;
    public Color rampAgentStaffColor;
    public Color rampAgentStaffLightColor;
    public Color executiveStaffColor;
    public Color executiveStaffLightColor;

    [Header("Fuel Colors")]
    public Color JetA1Color;
    public Color Avgas100llColor;

    /// <summary>
    /// Hidden from the inspector because Awake overwrites these defaults.
    /// </summary>
    [HideInInspector]
    public Color defaultButtonColorGreen;
    [HideInInspector]
    public Color defaultButtonColorRed;

    [Header("Other Colors")]
    public Color airportCEOYellow;


    /// <summary>
    /// Runs the base Awake first, then copies the flat green and red into the button defaults;
    /// Color is a struct, so later edits to flatGreenColor or flatRedColor do not reach the
    /// defaults.
    /// </summary>
    public void Awake()
    {
        base.Awake();

        defaultButtonColorGreen = flatGreenColor;
        defaultButtonColorRed = flatRedColor;
    }

    /// <summary>
    /// Three staff types have their own colors, and the nine executive roles share
    /// executiveStaffColor. Example: CFO returns executiveStaffColor. Any type not listed falls
    /// back to airportStaffColor, so a new employee type looks like airport staff until a case is
    /// added.
    /// </summary>
    public Color GetColorByEmployeeType(Enums.EmployeeType employee)
    {
        switch (employee)
        {
            case Enums.EmployeeType.AirportStaff:
                return airportStaffColor;
            case Enums.EmployeeType.RampAgent:
                return rampAgentStaffColor;
            case Enums.EmployeeType.Security:
                return securtyStaffColor;
            case Enums.EmployeeType.CEO:
            case Enums.EmployeeType.CFO:
            case Enums.EmployeeType.CIO:
            case Enums.EmployeeType.COO:
            case Enums.EmployeeType.HRDirector:
            case Enums.EmployeeType.ProcurementDirector:
            case Enums.EmployeeType.StrategyDirector:
            case Enums.EmployeeType.CorporateAffairsDirector:
            case Enums.EmployeeType.GeneralCounsel:
                return executiveStaffColor;
            default:
                return airportStaffColor;
        }
    }

    /// <summary>
    /// Mirrors GetColorByEmployeeType case for case with the light variants, so both switches must
    /// be changed together to keep a type's dark and light colors paired.
    /// </summary>
    public Color GetLightColorByEmployeeType(Enums.EmployeeType employee)
    {
        switch (employee)
        {
            case Enums.EmployeeType.AirportStaff:
                return airportStaffLightColor;
            case Enums.EmployeeType.RampAgent:
                return rampAgentStaffLightColor;
            case Enums.EmployeeType.Security:
                return securtyStaffLightColor;
            case Enums.EmployeeType.CEO:
            case Enums.EmployeeType.CFO:
            case Enums.EmployeeType.CIO:
            case Enums.EmployeeType.COO:
            case Enums.EmployeeType.HRDirector:
            case Enums.EmployeeType.ProcurementDirector:
            case Enums.EmployeeType.StrategyDirector:
            case Enums.EmployeeType.CorporateAffairsDirector:
            case Enums.EmployeeType.GeneralCounsel:
                return executiveStaffLightColor;
            default:
                return airportStaffLightColor;
        }
    }

    /// <summary>
    /// Keeps the room color's RGB and replaces its alpha with the opacity clamped to 0..1. Example:
    /// an opacity of 1.4 gives alpha 1, and -0.3 gives alpha 0. Both baggage claim types share one
    /// color, and any other room type returns opaque white, ignoring the opacity.
    /// </summary>
    public Color GetRoomColorByTypeAndOpacity(Enums.RoomType roomType, float opacity)
    {
        switch (roomType)
        {
            case Enums.RoomType.PriorityRoom:
                return new Color(priorityRoomColor.r, priorityRoomColor.g, priorityRoomColor.b, Mathf.Clamp01(opacity));
            case Enums.RoomType.Bathroom:
                return new Color(bathroomColor.r, bathroomColor.g, bathroomColor.b, Mathf.Clamp01(opacity));
            case Enums.RoomType.ShopRoom:
                return new Color(shopRoomColor.r, shopRoomColor.g, shopRoomColor.b, Mathf.Clamp01(opacity));
            case Enums.RoomType.FoodRoom:
                return new Color(foodRoom.r, foodRoom.g, foodRoom.b, Mathf.Clamp01(opacity));
            case Enums.RoomType.StaffRoom:
                return new Color(staffRoomColor.r, staffRoomColor.g, staffRoomColor.b, Mathf.Clamp01(opacity));
            case Enums.RoomType.DomesticBaggageClaimArea:
            case Enums.RoomType.InternationalBaggageClaimArea:
                return new Color(baggageClaimAreaColor.r, baggageClaimAreaColor.g, baggageClaimAreaColor.b, Mathf.Clamp01(opacity));
            default:
                return Color.white;
        }
    }
}

/// <summary>
/// Person parts with no methods: skin, clothes and hair for the top-down sprites, and separate
/// face, hair, nose, mouth, eye and clothing parts for the portrait photos, some split into female
/// and male sets.
/// </summary>
public class DataPlaceholderPerson : Singleton<DataPlaceholderPerson>
{
    public GameObject personPhotoContainer;

    [Header("Generic Person Attributes")]
    public Color[] personSkinColor;
    public Color[] personShirtColors;

    [Header("Person 2D Sprites & Colors")]
    public Sprite[] hairStyles;
    public Color[] hairColors;
    public Sprite[] headTypes;
    public Sprite[] personTopDownClothesColorable;
    public Sprite[] personTopDownClothesNonColorable;
    public Color[] personColorsForNonColorable;
    public Color[] personPantsColors;
    public Sprite[] rampEmployeeClothes;
    public Color[] rampEmployeeColors;
    public Sprite[] rampEmployeeHeadWear;
    public Sprite[] airportStaffEmployeeClothes;
    public Sprite[] securityEmployeeClothes;
    public Sprite[] personShoes;

    [Header("Person Photo Sprites")]
    public Sprite[] personPhotoFacesFemale;
    public Sprite[] personPhotoFacesMale;
    public Sprite[] personPhotoHairsFemale;
    public Sprite[] personPhotoHairsMale;
    public Sprite[] personPhotoNoses;
    public Sprite[] personPhotoMouthsFemale;
    public Sprite[] personPhotoMouthsMale;
    public Sprite[] personPhotoEyes;
    public Sprite[] personPhotoClothesNonColorableFemale;
    public Sprite[] personPhotoClothesNonColorableMale;
    public Sprite[] personPhotoClothesColorable;
}

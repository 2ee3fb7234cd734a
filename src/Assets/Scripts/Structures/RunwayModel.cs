/*
 * Models a runway built from end and middle piece prefabs laid along its local x axis between
 * startPos and endPos, and runs the queue that lets one aircraft at a time use it. UpdateRunway
 * picks the prefabs from size and foundation, and GenerateRunway rebuilds every piece, registering
 * each piece's taxiway nodes in tnList and tbnList so the next rebuild or Remove can unregister
 * them. Extensions and upgrades change startPos, endPos or runwayFoundation, rebuild, then charge
 * the player. Landings and takeoffs wear Condition down by a weight and foundation factor and
 * collect a fee or a fine. Aircraft call RequestRunwayEntry, are released one at a time through
 * their callback, and must call ReportRunwayExit to let the next one in; RunwayModelSerializeable
 * carries the saved fields to and from SetObjectFromSerializer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Implements IFoundation through the FoundationType property, which reads and writes
/// runwayFoundation directly.
/// </summary>
public class RunwayModel : PlaceableStructure, IFoundation
{
    /// <summary>
    /// Do not use this function anymore. Gets confusing since grid squares are 10x10 and runway is in meters.
    /// </summary>
    public float Length { get { return length * 2; } }
    /// <summary>
    /// We display the double of the length we gave in the editor since the airport is just half the real runway. <para/>
    /// We do this since players only need to build half the runway and we then mirror it to the other side. This makes
    /// it impossible for players to make mistakes with its under or over length.
    /// </summary>
    public string LengthAsString 
    {
        get 
        { 
            // The unit comes from game settings, and "F0" prints a whole number with no decimals,
            // so Length 400 gives "400 M". The feet branch converts the same doubled value first.
            if(Singleton<GameController>.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric)
            {
                return (Length).ToString("F0") + " M";
            }
            else
            {
                return (Utils.ConvertMToFeet(Length)).ToString("F0") + " FT";
            }
        }
    }
    /// <summary>
    /// Grass is cheaper than asphalt so the operations cost should also returned divided by 2 if the foundation is grass.
    /// </summary>
    public override float OperationsCost 
    { 
        get 
        { 
            // operationsCost * Length / 2 equals operationsCost * length, so the rate applies to
            // the built half only; e.g. operationsCost 2 and Length 400 give 400, or 200 on grass.
            if(runwayFoundation == Enums.FoundationType.Grass)
            {
                return (operationsCost * Length / 2) * 0.5f;
            }
            else
            {
                return operationsCost * Length / 2;
            }
        } 
    }

    /// <summary>
    /// Same value as GetCurrentInQueue. Neither counts the aircraft already released onto the
    /// runway, because TryProcessNext removes it from the list.
    /// </summary>
    public int AircraftQueueLength { get { return aircraftQueue.Count; } }

    /// <summary>
    /// Points other systems at the runway's centre rather than its pivot, since GenerateRunway
    /// moves middlePosition between startPos and endPos.
    /// </summary>
    public override Transform Transform { get { return middlePosition; } }

    [UnityEngine.Space]
    [UnityEngine.Header("-- Runway Model --")]

    public string runwayName;               // ID of the particular runway e.g. 05L
    public Enums.FoundationType runwayFoundation;
    /// <summary>
    /// Any value other than Small selects the wide asphalt prefabs in UpdateRunway, whatever the
    /// foundation.
    /// </summary>
    public Enums.ThreeStepScale size;
    public Enums.RunwayOperationTypes runwayOperationTypes;
    public string currentCategory;
    /// <summary>
    /// Derived from the z rotation in SetDirection at each rebuild. It drives touchdown checks, the
    /// wind index, boundary orientation and compass letters.
    /// </summary>
    public Enums.Direction direction;
    /// <summary>
    /// Overwritten by every GenerateRunway as 20 times the piece units, so a value set in the
    /// inspector only lasts until the first rebuild.
    /// </summary>
    public float length;                    // Length in meters
    /// <summary>
    /// Set once VerifyApproachLights places lights, and saved with the runway so that loading
    /// recreates them.
    /// </summary>
    public bool hasApproachLights;

    #region Runway transforms
    /// <summary>
    /// In each of these three arrays, index 0 belongs to the start side and index 1 to the end
    /// side. Each array needs at least two entries, and GenerateRunway repositions them on every
    /// rebuild.
    /// </summary>
    public Transform[] takeoffPoints;       // Start and end takeoff points
    public Transform[] aircraftSpawnPoints; // Where aircraft spawn to make them face the ATC control zone

    public Transform[] touchDownZones;      // Where landing aircraft touch the runway 
    #endregion

    #region Runway Positions
    /// <summary>
    /// Local x offsets from the runway pivot, in the same units as piece positions. GenerateRunway
    /// shrinks both by 20 while placing middle pieces and restores them before it returns.
    /// </summary>
    public int startPos;                    // Front position of the runway
    public int endPos;                      // End of the runway
    /// <summary>
    /// Step between middle pieces, and the amount an extension moves one bound. Zero disables
    /// middle pieces entirely.
    /// </summary>
    public int pieceOffset;                 // The offset between the runway pieces
    #endregion

    /// <summary>
    /// These counters only grow, and both are saved and restored.
    /// </summary>
    public int nbrOfLandings;
    public int nbrOfTakeoffs;

    /// <summary>
    /// Both are placed on the inner bounds during generation and tinted by SetDamageLevel.
    /// </summary>
    public Transform tearFront;             // Front runway wear and tear effect
    public Transform tearBack;              // Back runway wear and tear effect
    public Color grassTearColor;
    public Color asphaltTearColor;

    /// <summary>
    /// Saved and restored flags; nothing else in this class reads them.
    /// </summary>
    public bool acceptCommercial = true;
    public bool acceptGA = true;

    /// <summary>
    /// Found under spriteTransform in Awake. ClearRunwayPieces destroys every child of it, so
    /// nothing that must survive a rebuild should be parented here.
    /// </summary>
    private Transform pieceParent;      // The parent on which everything on the runway will be parented to
    /// <summary>
    /// Set when an item is released from the queue and kept until the next release.
    /// </summary>
    private AircraftQueueItem currentQueueItem; // Reference to the current waiting aircraft on the runway
    /// <summary>
    /// A linked list so priority flights can be moved to the head with AddFirst. Entries are kept
    /// unique by referenceID.
    /// </summary>
    private LinkedList<AircraftQueueItem> aircraftQueue = new LinkedList<AircraftQueueItem>();
    /// <summary>
    /// True from the moment an aircraft is released until ReportRunwayExit. While it is true, new
    /// requests only wait in the queue.
    /// </summary>
    private bool isProcessingQueue;   // Decides weather an aircraft can enter the runway or not.
    /// <summary>
    /// Taken from the "RunwayLetter" child of the newest end pieces; SetRunwayCompassLetters gives
    /// it a sprite.
    /// </summary>
    private SpriteRenderer startPieceLetter;     // spriteRenderer of the first runway piece indicating the compass direction
    private SpriteRenderer endPieceLetter;       // spriteRenderer of the last runway piece indicating the compass direction
    /// <summary>
    /// Created on demand and parented to the runway itself rather than pieceParent, so rebuilding
    /// the pieces keeps these lights.
    /// </summary>
    private GameObject approachLightFront;  // Gameobject holding the refernce to the approach light in the front (width of all runway lights in 1 directions + approach light = runway length)
    private GameObject approachLightBack;

    /// <summary>
    /// Both lists hold the node components of the current pieces, so the next rebuild or Remove can
    /// unregister them from the taxiway system.
    /// </summary>
    private System.Collections.Generic.List<TaxiwayBuilderNode> tbnList;
    private System.Collections.Generic.List<TaxiwayNodeAttacher> tnList;

    bool announcerAttached;

    /// <summary>
    /// Child named "MiddlePosition", moved to the runway's centre on each generation.
    /// </summary>
    private Transform middlePosition;

    /// <summary>
    /// Counts releases from the queue; SortQueue uses its parity to decide whether departures get
    /// priority.
    /// </summary>
    int counter;

    private void Awake()
    {
        base.Awake();
        tnList = new System.Collections.Generic.List<TaxiwayNodeAttacher>();
        tbnList = new System.Collections.Generic.List<TaxiwayBuilderNode>();
        // Find returns null if a child of that name is missing, and every rebuild would then fail.
        // Both lists must exist before the first GenerateRunway.
        pieceParent = spriteTransform.Find("RunwayPieces");
        middlePosition = transform.Find("MiddlePosition");
    }

    // Use this for initialization
    void Start()
    {
        // The runway starts free, so the first request is released at once.
        isProcessingQueue = false;
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        // Taxiways refresh first. UpdateRunway then builds the pieces, registers their nodes and
        // refreshes the taxiways again.
        base.ChangeToPlaced(setFolder);
        TaxiwayController.Instance.UpdateAllTaxiways();
        TaxiwayController.Instance.UpdateAllTaxiwayBuilders();
        UpdateRunway();
        // We set the name to runway and the amount of runways plus one. (0 + 1 becomes 1 - RUNWAY   1. 1 + 1 becomes 2 - RUNWAY   2).
        // if there are no runways, set the name to runway   1.
        if (Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway) != null)
            runwayName = "RUNWAY   " + (Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway).Count);
        else
            runwayName = "RUNWAY   1";
    }

    public override void ChangeToBuilt(bool activateOnBuild)
    {
        // Always passes false to the base, so the activateOnBuild argument has no effect here.
        base.ChangeToBuilt(false);
    }

    #region Update Functionality

    protected override void UpdateObjectFunctionality()
    {
        // Exactly 0 marks the runway broken, and any positive Condition clears it unless a repair
        // is in progress. In that case isBroken keeps its previous value.
        if (Condition == 0)
            isBroken = true;
        else if (Condition > 0 && !isBeingRepaired)
            isBroken = false;

        // Warns below 0.2 even when the runway is not broken. The notification key is the
        // reference ID plus "tooDamaged", the same key the else branch removes, so recovery clears
        // exactly this notice.
        if (isBroken || Condition < 0.2f)
        {
            AddAnnouncer(DataPlaceholderUI.Instance.UIExclamation);
            NotificationsController.Instance.AttemptSendNotification("A runway is damaged. Consider repairing it.", middlePosition.position,
                            Enums.NotificationType.Operations, Enums.MessageSeverity.High,
                            GetReferenceID() + "tooDamaged", GetReferenceID(), Enums.NotificationObjectType.PlaceableObject);
        }
        else
        {
            RemoveAnnouncer();
            NotificationsController.Instance.AttemptRemoveNotification(GetReferenceID() + "tooDamaged");
        }
    }

    private void SetDirection()
    {
        // Compares the exact z angle. Only 0, 90 and 180 map to E, N and W; every other angle, 270
        // included, gives S.
        if (transform.eulerAngles.z == 0)
            direction = Enums.Direction.E;
        else if (transform.eulerAngles.z == 90)
            direction = Enums.Direction.N;
        else if (transform.eulerAngles.z == 180)
            direction = Enums.Direction.W;
        else
            direction = Enums.Direction.S;
    }
    #endregion

    #region Runway Functions

    #region TouchdownZone
    // Used in AircraftController to know if the landing aircraft passed the touchdown point of the runway based on windspeed position
    public bool TouchDownZonePassed(int runwayDirectionIndex, Vector2 position)
    {
        // Index 0 lands toward increasing coordinates and index 1 toward decreasing ones, except
        // on S runways, where the y checks flip. E and W runways share the x checks. E.g. on an N
        // runway with zone 0 at y 50, an aircraft at y 60 using index 0 has passed; one exactly at
        // 50 has not.
        if (direction == Enums.Direction.N)
        {
            if (runwayDirectionIndex == 0)
            {
                if (position.y > touchDownZones[0].position.y)
                {
                    return true;
                }
            }

            if (runwayDirectionIndex == 1)
            {
                if (position.y < touchDownZones[1].position.y)
                {
                    return true;
                }
            }
        }
        else if (direction == Enums.Direction.S)
        {
            if (runwayDirectionIndex == 0)
            {
                if (position.y < touchDownZones[0].position.y)
                {
                    return true;
                }
            }

            if (runwayDirectionIndex == 1)
            {
                if (position.y > touchDownZones[1].position.y)
                {
                    return true;
                }
            }
        }
        else
        {
            if (runwayDirectionIndex == 0)
            {
                if (position.x > touchDownZones[0].position.x)
                {
                    return true;
                }
            }

            if (runwayDirectionIndex == 1)
            {
                if (position.x < touchDownZones[1].position.x)
                {
                    return true;
                }
            }
        }

        // Also reached for any index other than 0 or 1.
        return false;
    }
    #endregion

    #region Direction
    // Returns the direction index based on the direction and wind direction. 
    //  0..........1
    // START     END
    //   Westward
    //  1..........0
    // END    START
    public int GetCurrentDirection()
    {
        // Only N runways get their own wind split; E, S and W runways all use the second rule.
        float windDir = WeatherController.Instance.GetCurrentWeatherData().windDirection;

        if (direction == Enums.Direction.N)
        {
            // Wind at or above 270, or at or below 90, gives 0; e.g. 45 gives 0 and 200 gives 1.
            if (windDir >= 270f || windDir <= 90f)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            // Wind from 0 to 180 inclusive gives 1; e.g. 45 gives 1 here, where an N runway would
            // give 0.
            if (windDir >= 0f && windDir <= 180f)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
    #endregion

    #region Extension
    /// <summary>
    /// Order matters: the bound moves before the rebuild so the new piece exists, and the panel
    /// refresh sees the new length. Payment at the GetExtensionPrice rate comes last.
    /// </summary>
    public void ExtendRunway()
    {
        // Add the pieceOffset to the endPos
        endPos += pieceOffset;
        // generate a new runway based on new settings
        UpdateRunway();
        // Close the upgrade panel so it removes away the subcomponents that are no longer needed.
        StructureUpgradeUI.Instance.SetUpgradePanel(this);
        // Make the player pay the expansion fee.
        EconomyController.Instance.PayForConstruction(GetExtensionPrice(), transform);
    }

    public void ExtendRunwayReversed()
    {
        // Mirror of ExtendRunway that grows the start side; e.g. startPos -40 with pieceOffset 20
        // becomes -60.
        startPos -= pieceOffset;
        UpdateRunway();
        StructureUpgradeUI.Instance.SetUpgradePanel(this);
        EconomyController.Instance.PayForConstruction(GetExtensionPrice(), transform);
    }
    #endregion

    #region Upgrade

    public Enums.FoundationType FoundationType { get => runwayFoundation; set => runwayFoundation = value; }

    /// <summary>
    /// Only Asphalt is acted on; any other value is ignored.
    /// </summary>
    public void SetFoundationType(Enums.FoundationType foundationType)
    {
        if (foundationType == Enums.FoundationType.Asphalt)
        {
            SetFoundationToAsphalt();
        }
    }

    private void SetFoundationToAsphalt()
    {
        // Changes only a grass runway. Other foundations stay as they are, and no rebuild happens.
        if (runwayFoundation == Enums.FoundationType.Grass)
        {
            runwayFoundation = Enums.FoundationType.Asphalt;
            UpdateRunway();
        }
    }

    /// <summary>
    /// Rebuilds and refreshes the panel, then charges GetUpgradeCost, which is Length times 100;
    /// e.g. 40000 for a 400 runway.
    /// </summary>
    public void UpdgradeFoundationToAsphalt()
    {
        SetFoundationToAsphalt();
        StructureUpgradeUI.Instance.SetUpgradePanel(this);
        EconomyController.Instance.PayForConstruction(GetUpgradeCost(), transform);
    }

    public void VerifyApproachLights()
    {
        /// Only asphalt runways have approach lights
        if (runwayFoundation != Enums.FoundationType.Grass)
        {
            // Lights are created only while the flag is false, and AddApproachLights is
            // null-guarded, so repeat calls do not duplicate them. On grass the whole method does
            // nothing, and any existing lights stay where they are.
            if (!hasApproachLights)
            AddApproachLights();

            // Repositions on every call so the lights follow the bounds after an extension.
            SetApproachLightPosition();

            hasApproachLights = true;
        }
    }

    private void AddApproachLights()
    {
        // Each light is created at most once while its reference is non-null. Both are parented to
        // the runway, so they move and rotate with it.
        if (approachLightFront == null)
        {
            approachLightFront = Instantiate(DataPlaceholderStructures.Instance.runwayApproachLightSmall);
            approachLightFront.transform.SetParent(this.transform);
        }

        if (approachLightBack == null)
        {
            approachLightBack = Instantiate(DataPlaceholderStructures.Instance.runwayApproachLightSmall);
            approachLightBack.transform.SetParent(this.transform);
        }
    }

    public void BuildPapiLights()
    {
        // Hands placement of a PAPI structure to BuildingController; nothing on this runway
        // changes.
        Singleton<BuildingController>.Instance.SpawnStructure(Enums.StructureType.PAPI);
    }

    private void SetApproachLightPosition()
    {
        // Ensures both lights exist before they are positioned.
        AddApproachLights();

        if (approachLightFront != null)
        {
            // Each light sits 70 units beyond its outer bound; e.g. endPos 60 puts the front light
            // at 130, and startPos -40 puts the back light at -110. The 270 and 90 degree
            // rotations make them face opposite ways.
            approachLightFront.transform.localPosition = new Vector2(endPos + 70, 0);
            approachLightFront.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
        }

        if (approachLightBack != null)
        {
            approachLightBack.transform.localPosition = new Vector2(startPos - 70, 0);
            approachLightBack.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }
    }

    #endregion

    #region Runway Generation

    private void UpdateRunway()
    {
        // Small runways take grass or asphalt pieces by foundation; every other size uses the wide
        // asphalt pieces.
        if (size == Enums.ThreeStepScale.Small)
        {
            if (runwayFoundation == Enums.FoundationType.Grass)
            {
                GenerateRunway(Singleton<DataPlaceholder>.Instance.runwayEndGrass, Singleton<DataPlaceholder>.Instance.runwayMiddleGrass);
            }
            else
            {
                GenerateRunway(Singleton<DataPlaceholder>.Instance.runwayEndAsphalt, Singleton<DataPlaceholder>.Instance.runwayMiddleAsphalt);
            }
        }
        else
        {
            GenerateRunway(Singleton<DataPlaceholder>.Instance.runwayWideEndAsphalt, Singleton<DataPlaceholder>.Instance.runwayWideMiddleAsphalt);
        }
        
        // Once the new boundary is registered, terrain objects inside it are removed and the
        // taxiways refreshed.
        Singleton<EnvironmentController>.Instance.AttemptRemoveTerrainObjects(this);
        TaxiwayController.Instance.UpdateAllTaxiways();
    }

    private void GenerateRunway(GameObject end, GameObject middle)
    {
        // Direction must be set first, because the boundary, the compass letters and later
        // touchdown checks read it.
        SetDirection();
        // Old nodes are unregistered and old pieces destroyed before new ones are made, so tnList
        // and tbnList only hold current pieces.
        ClearRunwayPieces();
        int totalRunwayLength = 0;

        // Rotation truncated to whole degrees, used for both end pieces.
        int t = (int)transform.eulerAngles.z;

        #region StartPiece
        GameObject p1 = Instantiate(end);
        p1.transform.parent = pieceParent;
        p1.transform.localPosition = Utils.RoundVectorToInt(new Vector2(startPos, 0));
        // The start piece is turned 180 degrees from the runway so both end pieces face outward.
        p1.transform.eulerAngles = new Vector3(0, 0, t + 180);
        p1.transform.localScale = Vector3.one;

        // Each end piece needs a "RunwayLetter" child with a SpriteRenderer, and every piece needs
        // "Nodes" and "BuilderNodes" children, or these lookups fail.
        startPieceLetter = p1.transform.Find("RunwayLetter").GetComponent<SpriteRenderer>();

        // Modify node connector positions to find the center
        Transform nodes = p1.transform.Find("Nodes");

        // Every node takes this runway's foundation and is announced as both placed and built, so
        // the taxiway system treats it as a finished connection.
        foreach(Transform n in nodes)
        {
            TaxiwayNodeAttacher tna = n.GetComponent<TaxiwayNodeAttacher>();
            tna.FoundationType = runwayFoundation;
            tna.connector = n;

            tnList.Add(tna);
            tna.NotifyOnPlaced();
            tna.NotifyOnBuild();
        }

        Transform builderNodes = p1.transform.Find("BuilderNodes");

        foreach (Transform n in builderNodes)
        {
            // Builder nodes get this runway as plo, then are reset and added to the builder list.
            TaxiwayBuilderNode tbn = n.GetComponent<TaxiwayBuilderNode>();
            tbn.foundationType = runwayFoundation;
            tbn.plo = this;
            tbn.connector = n;

            tbnList.Add(tbn);
            tbn.ResetAndAddToList();
        }

        // Each end piece counts as 3 units of length, and each middle piece as 1.
        totalRunwayLength += 3;
        #endregion

        #region EndPiece
        GameObject p2 = Instantiate(end);
        p2.transform.parent = pieceParent;
        p2.transform.localPosition = Utils.RoundVectorToInt(new Vector2(endPos, 0));
        p2.transform.eulerAngles = new Vector3(0, 0, t);
        p2.transform.localScale = Vector3.one;

        endPieceLetter = p2.transform.Find("RunwayLetter").GetComponent<SpriteRenderer>();
        Transform nodes2 = p2.transform.Find("Nodes");

        foreach (Transform n in nodes2)
        {
            TaxiwayNodeAttacher tna = n.GetComponent<TaxiwayNodeAttacher>();

            tna.FoundationType = runwayFoundation;
            tna.connector = n;

            tnList.Add(tna);
            tna.NotifyOnPlaced();
            tna.NotifyOnBuild();

        }

        Transform builderNodes2 = p2.transform.Find("BuilderNodes");

        foreach (Transform n in builderNodes2)
        {
            TaxiwayBuilderNode tbn = n.GetComponent<TaxiwayBuilderNode>();
            tbn.foundationType = runwayFoundation;
            tbn.plo = this;
            tbn.connector = n;

            tbnList.Add(tbn);

            tbn.ResetAndAddToList();
        }

        totalRunwayLength += 3;
        #endregion

        #region MiddlePieces
        // move the pieces to the start offset +20 so we dont instantiate a piece on the start and end positions
        startPos += 20;
        // move the pieces to the end offset -20 so we dont instantiate a piece on the start and end positions
        endPos -= 20;
        // If we have two free spaces to instantiate new runway pieces do so on a loop.
        if (startPos != 0 && endPos != 0 && pieceOffset != 0)
        {
            // Middle pieces run from the shifted startPos to the shifted endPos inclusive. E.g.
            // startPos -40, endPos 60 and pieceOffset 20 shift to -20 and 40, giving pieces at
            // -20, 0, 20 and 40, four units. If either shifted bound is 0, or pieceOffset is 0, no
            // middle piece is made and only the 6 end units count.
            for (int i = startPos; i <= endPos; i += pieceOffset)
            {

                GameObject p = Instantiate(middle);
                p.transform.parent = pieceParent;
                p.transform.localPosition = Utils.RoundVectorToInt(new Vector2(i, 0));
                // Middle pieces copy the runway rotation, rounded per axis.
                p.transform.eulerAngles = Utils.RoundVectorToInt(transform.eulerAngles);
                p.transform.localScale = Vector3.one;

                // Modify node connector positions to find the center
                Transform nodesA = p.transform.Find("Nodes");

                foreach (Transform n in nodesA)
                {
                    TaxiwayNodeAttacher tna = n.GetComponent<TaxiwayNodeAttacher>();
                    tna.FoundationType = runwayFoundation;
                    tna.connector = n;

                    tnList.Add(tna);
                    tna.NotifyOnPlaced();
                    tna.NotifyOnBuild();
                }

                Transform builderNodesA = p.transform.Find("BuilderNodes");

                foreach (Transform n in builderNodesA)
                {
                    TaxiwayBuilderNode tbn = n.GetComponent<TaxiwayBuilderNode>();
                    tbn.foundationType = runwayFoundation;
                    tbn.plo = this;
                    tbn.connector = n;

                    tbnList.Add(tbn);
                    tbn.ResetAndAddToList();
                }

                totalRunwayLength++;
            }
        }

        #endregion

        // Units times 20: the example gives 3 + 3 + 4 = 10 units, so length 200 and Length 400.
        length = totalRunwayLength * 20;
        // Wear effects sit on the inner bounds, which are still shifted at this point.
        tearBack.localPosition  = new Vector2(startPos, 0);
        tearFront.localPosition = new Vector2(endPos, 0);

        #region Set rect and area fields
        Transform[] borders = boundary.GetBorder();
        // Move and setup the boundary rect based on direction
        if (direction == Enums.Direction.N || direction == Enums.Direction.S)
        {
            // Adjust middle position
            middlePosition.position = new Vector2(transform.position.x, transform.position.y + ((startPos + endPos) / 2));

            // Integer division of the bounds is unaffected by the symmetric 20 shift. In the
            // example, (-20 + 40) / 2 = 10, so the centre is moved 10 along world y and the
            // boundary spans length, 200, around it. The cross-axis edges keep their current
            // values.
            boundary.SetBorder(new Vector2(borders[0].position.x, middlePosition.position.y - (length / 2)),
                               new Vector2(borders[1].position.x, middlePosition.position.y + (length / 2)));
            // The resized boundary is registered with the main grid under this runway's reference
            // ID.
            Singleton<GridController>.Instance.AddObjectToMainGrid(boundary, GetReferenceID());
        }
        else if (direction == Enums.Direction.E || direction == Enums.Direction.W)
        {
            // Adjust middle position
            middlePosition.position = new Vector2(transform.position.x + ((startPos + endPos) / 2), transform.position.y);

            // Same layout along world x for E and W runways.
            boundary.SetBorder(new Vector2(middlePosition.position.x - (length / 2), borders[0].position.y),
                                new Vector2(middlePosition.position.x + (length / 2), borders[1].position.y));
            Singleton<GridController>.Instance.AddObjectToMainGrid(boundary, GetReferenceID());
        }

        // objectGridSize.x holds the runway length in its own frame; GetGameWorldClickData swaps
        // the axes for N and S.
        objectGridSize = new Vector2(length, objectGridSize.y);
        #endregion

        // Refreshes the selection outline when something is selected, so a selected runway's
        // outline follows its new size.
        if (SelectionController.Instance.selectedObject != null)
            SelectionCanvas.Instance.SetSelectionCanvasSizeAndPosition(objectGridSize, middlePosition.position, transform.eulerAngles);

        SetDamageLevel();

        // Restores the outer bounds; everything below, and the values that get saved, use them.
        startPos -= 20;
        endPos += 20;

        // Approach lights and compass letters depend on the restored bounds and on the new end
        // pieces.
        VerifyApproachLights();
        SetRunwayCompassLetters();
        #region Runway series of points positioning

        // Relative to the outer bounds: spawn at startPos - 550, takeoff at startPos - 30 and
        // touchdown at startPos, mirrored on the other side at endPos + 550, endPos + 30 and
        // endPos.
        aircraftSpawnPoints[0].localPosition = new Vector2(-700 + startPos + 150, 0);
        takeoffPoints[0].localPosition       = new Vector2(-200 + startPos + 170, 0);
        touchDownZones[0].localPosition      = new Vector2(-150 + startPos + 150, 0);

        aircraftSpawnPoints[1].localPosition = new Vector2(700 + endPos - 150, 0);
        takeoffPoints[1].localPosition       = new Vector2(200 + endPos - 170, 0);
        touchDownZones[1].localPosition      = new Vector2(150 + endPos - 150, 0);

        #endregion

        #region Attempts to add new taxiway connections to fullfill the new runway connections.
        // Runs only after every piece exists, so each node can find neighbours on the rebuilt
        // runway.
        for (int i = 0; i < tbnList.Count; i++)
        {
            tbnList[i].UpdatePiece();
        }

        for (int i = 0; i < tnList.Count; i++)
        {
            tnList[i].UpdateTaxiwayNode();
        }

        TaxiwayController.Instance.UpdateAllTaxiwayBuilders();
        #endregion
    }

    public override GameWorldClickData GetGameWorldClickData()
    {
        // N and S runways swap width and length so the click area matches their world orientation.
        if (direction == Enums.Direction.N || direction == Enums.Direction.S)
        {
            return new GameWorldClickData(middlePosition.position, new Vector2[1] { new Vector2(objectGridSize.y, objectGridSize.x) });
        }
        else
        {
            return new GameWorldClickData(middlePosition.position, new Vector2[1] { objectGridSize });
        }
    }

    private void SetRunwayCompassLetters()
    {
        // Each direction gives the two end letters a pair of opposite headings. N and S use the
        // same two sprites on swapped ends, as do E and W.
        if (direction == Enums.Direction.N)
        {
            endPieceLetter.sprite       = Singleton<DataPlaceholder>.Instance.runwayLetter18;
            startPieceLetter.sprite     = Singleton<DataPlaceholder>.Instance.runwayLetter36;
        }
        else if (direction == Enums.Direction.E)
        {
            startPieceLetter.sprite     = Singleton<DataPlaceholder>.Instance.runwayLetter09;
            endPieceLetter.sprite       = Singleton<DataPlaceholder>.Instance.runwayLetter27;
        }
        else if (direction == Enums.Direction.S)
        {
            startPieceLetter.sprite     = Singleton<DataPlaceholder>.Instance.runwayLetter18;
            endPieceLetter.sprite       = Singleton<DataPlaceholder>.Instance.runwayLetter36;
        }
        else
        {
            endPieceLetter.sprite       = Singleton<DataPlaceholder>.Instance.runwayLetter09;
            startPieceLetter.sprite     = Singleton<DataPlaceholder>.Instance.runwayLetter27;
        }
    }

    private void ClearRunwayPieces()
    {
        // Nodes are unregistered before their pieces are destroyed.
        for (int i = 0; i < tbnList.Count; i++)
        {
            TaxiwayController.Instance.RemoveBuilderNode(tbnList[i]);
        }

        for (int i = 0; i < tnList.Count; i++)
        {
            tnList[i].RemoveThisNode();
        }

        tbnList.Clear();
        tnList.Clear();

        // Unity defers Destroy to the end of the frame, so childCount stays fixed while this index
        // loop runs.
        for (int i = 0; i < pieceParent.childCount; i++)
        {
            Destroy(pieceParent.GetChild(i).gameObject);
        }
    }

    public override void Remove()
    {
        // Taxiway nodes are unregistered before the base removal.
        for (int i = 0; i < tbnList.Count; i++)
        {
            TaxiwayController.Instance.RemoveBuilderNode(tbnList[i]);
        }

        for (int i = 0; i < tnList.Count; i++)
        {
            tnList[i].RemoveThisNode();
        }

        base.Remove();
    }

    #endregion

    #region Event and Variables Reporting
    public void ReportLanding(Enums.ThreeStepScale weightClass)
    {
        nbrOfLandings++;
        // Runway should use condition here since a large aircraft physically will have more impact on it than a small  airplane.
        float damage = GetWeightDamageMultiplier(weightClass) / 100;

        // The multiplier divided by 100 gives the wear; e.g. a Large aircraft on grass gives 10 /
        // 100 = 0.1, so a landing passes 0.2 to UseObject. No wear is applied once Condition is 0.
        if (Condition > 0)
            UseObject(2f * damage, true, false);

        // Wear effects are refreshed even when no wear was applied.
        SetDamageLevel();

        // To simplify we always calculate the runway when the plane landed in regards to time.
        if (Singleton<AirportController>.Instance.IsTimeWithinRestrictedOperationTime(Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan().Add(new System.TimeSpan(1, 0, 0))))
        {
            // The check uses the current continuous time plus one hour. If that falls in
            // restricted hours, a fine replaces the usage fee, so each landing makes exactly one
            // charge.
            NotificationsController.Instance.AttemptSendNotification("An aircraft arrived during restricted hours. The airport will be forced to pay a fine to the city!",
                                                                      Enums.NotificationType.Operations, Enums.MessageSeverity.High,
                                                                      string.Empty, false);
            EconomyController.Instance.PayArrivalDepartureAfterRestrictedTime(weightClass, transform);
        }
        else
        {
            EconomyController.Instance.CollectRunwayUseageFee(weightClass, transform);
        }
    }

    public void ReportTakeoff(Enums.ThreeStepScale weightClass)
    {
        nbrOfTakeoffs++;
        float damage = GetWeightDamageMultiplier(weightClass) / 100;

        // Same rule as a landing at half the wear; e.g. a Small aircraft on asphalt gives 0.65 /
        // 100 = 0.0065.
        if (Condition > 0)
            UseObject(1f * damage, true, false);

        SetDamageLevel();

        // To simplify we always calculate the runway when the plane landed in regards to time.
        if (Singleton<AirportController>.Instance.IsTimeWithinRestrictedOperationTime(Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan().Add(new System.TimeSpan(1, 0, 0))))
        {
            // Same one-hour-ahead test and fine-or-fee choice as ReportLanding.
            NotificationsController.Instance.AttemptSendNotification("An aircraft departed after restricted hours. You will be forced to pay a fine to the city!",
                                                          Enums.NotificationType.Operations, Enums.MessageSeverity.High,
                                                          string.Empty, false);
            EconomyController.Instance.PayArrivalDepartureAfterRestrictedTime(weightClass, transform);
        }
        else
        {
            EconomyController.Instance.CollectRunwayUseageFee(weightClass, transform);
        }
    }

    private float GetWeightDamageMultiplier(Enums.ThreeStepScale weightClass)
    {
        // Wear grows with weight and falls with harder foundations: grass, then concrete, then the
        // last branch, which covers asphalt and any other foundation.
        if (weightClass == Enums.ThreeStepScale.Small)
        {
            if (runwayFoundation == Enums.FoundationType.Grass)
            {
                return 1;
            }
            else if (runwayFoundation == Enums.FoundationType.Concrete)
            {
                return 0.75f;
            }
            else
            {
                return 0.65f;
            }
        }
        else if (weightClass == Enums.ThreeStepScale.Medium)
        {
            if (runwayFoundation == Enums.FoundationType.Grass)
            {
                return 4;
            }
            else if (runwayFoundation == Enums.FoundationType.Concrete)
            {
                return 2;
            }
            else
            {
                return 1.5f;
            }
        }
        else if (weightClass == Enums.ThreeStepScale.Large)
        {
            if (runwayFoundation == Enums.FoundationType.Grass)
            {
                return 10;
            }
            else if (runwayFoundation == Enums.FoundationType.Concrete)
            {
                return 4;
            }
            else
            {
                return 3;
            }
        }
        else
        {
            // Any weight class outside the three sizes gets factor 1.
            return 1; // return without issues (null)
        }
    }

    /// <summary>
    /// Sets the runway tear and wear effects based on the "Condition" value of the runway. Lower condition = higher damage.
    /// </summary>
    private void SetDamageLevel()
    {
        // Back
        if (tearBack != null)
        {
            // Alpha is 1 minus Condition, so Condition 1 hides the wear and 0.25 gives alpha 0.75.
            // The RGB comes from asphaltTearColor for every foundation.
            for (int i = 0; i < tearBack.childCount; i++)
            {
                SpriteRenderer sr = tearBack.GetChild(i).GetComponent<SpriteRenderer>();
                sr.color = new Color(asphaltTearColor.r, asphaltTearColor.g, asphaltTearColor.b, 1 - Condition);
            }
        }

        // Front
        if (tearFront != null)
        {
            for (int i = 0; i < tearFront.childCount; i++)
            {
                SpriteRenderer sr = tearFront.GetChild(i).GetComponent<SpriteRenderer>();
                sr.color = new Color(asphaltTearColor.r, asphaltTearColor.g, asphaltTearColor.b, 1 - Condition);
            }
        }
    }

    public int GetRepairCost()
    {
        // Length times 10, scaled by the missing condition and truncated to int; e.g. Length 400
        // at Condition 0.75 gives 4000 - 3000 = 1000.
        return (int)((Length * 10) - (Condition * (Length * 10)));
    }

    public void RepairRunway()
    {
        // Payment is taken before Condition is reset, because GetRepairCost reads the current
        // Condition.
        EconomyController.Instance.PayRepairCostForObject(GetRepairCost(), transform);
        Condition = 1;
        SetDamageLevel();
        // Re-evaluating clears isBroken and removes the damage notice, unless isBeingRepaired is
        // set.
        UpdateObjectFunctionality();
    }

    #endregion

    #region Queue Management
    public void RequestRunwayEntry(System.Action entryCallback, Enums.AircraftAction aircraftAction, Enums.RunwayRequest runwayRequest, string referenceID)
    {
        // A repeated referenceID is ignored, so an aircraft cannot hold two places. A new request
        // joins the tail and is released at once if the runway is free.
        if (!ReferenceContainsInQueue(referenceID))
        {
            AircraftQueueItem newItem = new AircraftQueueItem(entryCallback, aircraftAction, runwayRequest, referenceID);
            aircraftQueue.AddLast(newItem);
            TryProcessNext();
        }
    }

    private void TryProcessNext()
    {
        // Releases at most one aircraft; nothing happens while one is on the runway or the queue
        // is empty.
        if (!isProcessingQueue && aircraftQueue.Count > 0)
        {
            // Counted before sorting, so the 2nd, 4th and every later even release gives
            // departures priority.
            counter++;

            // Sort the queue before releasing aircrafts from it.
            SortQueue();

            currentQueueItem = aircraftQueue.First.Value;
            aircraftQueue.RemoveFirst();
            // The flag is set before the callback runs, so a callback that requests entry again
            // only queues.
            isProcessingQueue = true;
            currentQueueItem.runwayEntryCallback();
        }
    }

    private void SortQueue()
    {
        // Only the first crossing request in queue order is promoted.
        AircraftQueueItem crossingFlight = null;

        // Always check first if there are crospsing flights. No matter what they always take priority
        for (int i = 0; i < aircraftQueue.Count; i++)
        {
            if (aircraftQueue.ElementAt(i).runwayRequest == Enums.RunwayRequest.Cross)
            {
                crossingFlight = aircraftQueue.ElementAt(i);
                break;
            }
        }

        // If there is a crossing flight, put it first into the sequence by removing and adding at first index.
        if (crossingFlight != null)
        {
            aircraftQueue.Remove(crossingFlight);
            aircraftQueue.AddFirst(crossingFlight);
        }

        // Every 2nd flight attempt to get the departure flights.
        if (counter % 2 == 0)
        {
            // On even counts, the first departure moves in front of everything, a crossing flight
            // included. E.g. [Arrival, Cross, Departure] becomes [Cross, Arrival, Departure] and
            // then [Departure, Cross, Arrival]. If no departure exists, the variable still holds
            // any crossing flight found above, which is moved to the front again, leaving the
            // order unchanged.
            for (int i = 0; i < aircraftQueue.Count; i++)
            {
                if (aircraftQueue.ElementAt(i).runwayRequest == Enums.RunwayRequest.Departure)
                {
                    crossingFlight = aircraftQueue.ElementAt(i);
                    break;
                }
            }

            // If there is a departure flight, put it first into the sequence by removing and adding at first index.
            if (crossingFlight != null)
            {
                aircraftQueue.Remove(crossingFlight);
                aircraftQueue.AddFirst(crossingFlight);
            }
        }
    }

    

    public void ClearQueue()
    {
        // Each queued aircraft still known to AirTrafficController has its coroutines stopped,
        // Initialize called on its am and is launched again; unknown IDs are skipped.
        for (int i = 0; i < aircraftQueue.Count; i++)
        {
            AircraftController ac = Singleton<AirTrafficController>.Instance.GetAircraftByReferenceID(aircraftQueue.ElementAt(i).referenceID);
            if (ac != null)
            {
                ac.StopAllCoroutines();
                ac.am.Initialize();
                ac.LaunchAircraft();
            }
        }

        // Only waiting entries are removed. The released aircraft and isProcessingQueue are left
        // as they are.
        aircraftQueue.Clear();
    }

    public void ReportRunwayExit()
    {
        // The runway's occupant must call this once it leaves; otherwise the queue never advances.
        isProcessingQueue = false;
        TryProcessNext();
    }

    #endregion

    #region Queue Helpers
    private bool ReferenceContainsInQueue(string reference)
    {
        for (int i = 0; i < aircraftQueue.Count; i++)
        {
            // Linear match on referenceID across the waiting entries only.
            if (aircraftQueue.ElementAt(i).referenceID.Equals(reference))
                return true;
        }
        return false;
    }

    public int GetCurrentInQueue()
    {
        return aircraftQueue.Count;
    }
    #endregion

    public float GetExtensionPrice()
    {
        // A flat price per extension whatever the length: 10000 on grass, 20000 otherwise.
        if (runwayFoundation == Enums.FoundationType.Grass)
        {
            return 10000;
        }
        else
        {
            return 20000;
        }
    }

    public float GetUpgradeCost()
    {
        // E.g. Length 400 gives 40000.
        return Length * 100;
    }

    #region Serialize and Deserialize
    public void SetObjectFromSerializer(RunwayModelSerializeable rms)
    {
        // Restores the saved fields; this method itself does not rebuild the pieces.
        base.SetObjectFromSerializer(rms);

        runwayFoundation = rms.runwayFoundation;
        runwayOperationTypes = rms.runwayOperationTypes;
        direction = rms.direction;
        length = rms.length;
        startPos = rms.startPos;
        endPos = rms.endPos;
        pieceOffset = rms.pieceOffset;
        size = rms.size;
        nbrOfLandings = rms.nbrOfLandings;
        nbrOfTakeoffs = rms.nbrOfTakeoffs;
        acceptCommercial = rms.acceptCommercial;
        acceptGA = rms.acceptGA;

        hasApproachLights = rms.hasApproachLights;

        // Approach lights are recreated and placed from the restored startPos and endPos.
        if (hasApproachLights)
        {
            AddApproachLights();
            SetApproachLightPosition();
        }
    }

    #endregion
}

/// <summary>
/// Plain data copy of a runway for saving; each field mirrors the RunwayModel field of the same
/// name.
/// </summary>
[System.Serializable]
public class RunwayModelSerializeable : PlaceableStructureSerializable
{
    public Enums.FoundationType runwayFoundation;
    public Enums.ThreeStepScale size;
    public Enums.RunwayOperationTypes runwayOperationTypes;
    public Enums.Direction direction;
    public float length;                
    public bool acceptCommercial;
    public bool acceptGA;
    public bool hasApproachLights;
    public int startPos;                    
    public int endPos;                      
    public int pieceOffset;
    public int nbrOfLandings;
    public int nbrOfTakeoffs;

    /// <summary>
    /// After the base copy, fills exactly the fields that SetObjectFromSerializer reads back.
    /// </summary>
    public void SetObjectForSerializer(RunwayModel rm)
    {
        base.SetObjectForSerializer(rm);
        runwayFoundation = rm.runwayFoundation;
        runwayOperationTypes = rm.runwayOperationTypes;
        direction = rm.direction;
        length = rm.length;
        startPos = rm.startPos;
        endPos = rm.endPos;
        pieceOffset = rm.pieceOffset;
        size = rm.size;
        nbrOfLandings = rm.nbrOfLandings;
        nbrOfTakeoffs = rm.nbrOfTakeoffs;
        acceptCommercial = rm.acceptCommercial;
        acceptGA = rm.acceptGA;
        hasApproachLights = rm.hasApproachLights;
    }
}
#endregion

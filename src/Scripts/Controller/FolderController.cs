using UnityEngine;

public class FolderController : MonoBehaviour
{
    #region Instance

    /// <summary>
    /// Set in Awake. If several instances exist, the last one to wake wins.
    /// </summary>
    public static FolderController Instance;
    void Awake() { Instance = this; }

    #endregion
    // These are all the declarations for the folders used on the game.

    // This is the main folder which contains all the other folders.
    private Transform gameObjectsFolder;

    /// <summary>
    /// Filled by InitializeFolderController; until that runs, every folder here is null.
    /// </summary>
    public Transform locationPointsFolder;

    private Transform structuresFolder;
    private Transform prebuiltStructuresFolder;
    private Transform zonesFolder;
    private Transform itemsFolder;
    private Transform roomsFolder;
    private Transform containersFolder;
    private Transform agentFolders;

    /* All folder definitions regarding the Structures */
    private Transform terminalFoundationFolder;
    private Transform terminalWallFolder;
    private Transform sideWalkFolder;
    private Transform roadFolder;
    private Transform floorFolder;
    private Transform busStopFolder;
    private Transform taxiwayFolder;
    private Transform standFolder;
    private Transform tarmacFolder;
    private Transform runwayFolder;
    private Transform terrainObjectFolder;
    private Transform otherStructures;
    /* This is the root for all System Created structures instantiated */
    public Transform prebuiltRoad;

    /* All folder definitions regarding the Items */
    private Transform baggageBeltFolder;
    private Transform otherItems;

    /* All folder definitions regarding containers. */
    public Transform genericAssetFolder;
    public Transform emailContainerFolder;
    public Transform employeeContainerFolder;

    /* Agent folders */
    private Transform aircraftFolder;
    private Transform vehicleFolder;

    /// <summary>
    /// This method initializes the folders for all gameobjects spawned in the game.
    /// </summary>
    public void InitializeFolderController()
    {
        // Height of a hierarchy is the parent and all of his children.
        gameObjectsFolder = GameObject.Find("GameObjectsFolder").transform;

        // From now on the search is only for two "GameObjects" below the Height Hierarchy. Hence why we look for children of children.
        locationPointsFolder = gameObjectsFolder.Find("LocationPoints").transform;
        // Each Find matches a direct child by name only. A renamed or missing child makes Find
        // return null, and the .transform call then throws, so the scene hierarchy must use
        // exactly these names.
        structuresFolder = gameObjectsFolder.Find("Structures").transform;
        prebuiltStructuresFolder = gameObjectsFolder.Find("PrebuiltStructures").transform;
        zonesFolder = gameObjectsFolder.Find("Zones").transform;
        itemsFolder = gameObjectsFolder.Find("Items").transform;
        roomsFolder = gameObjectsFolder.Find("Rooms").transform;
        containersFolder = gameObjectsFolder.Find("Containers").transform;
        agentFolders = gameObjectsFolder.Find("Agents").transform;

        // We start the hirarchy of all the Structures and Zones.
        terminalFoundationFolder = structuresFolder.Find("TerminalFoundation").transform;
        // These lookups need structuresFolder from above, so this block must stay after it.
        terminalWallFolder = structuresFolder.Find("TerminalWall").transform;
        sideWalkFolder = structuresFolder.Find("SideWalk").transform;
        roadFolder = structuresFolder.Find("Road").transform;
        floorFolder = structuresFolder.Find("Floor").transform;
        busStopFolder = structuresFolder.Find("BusStop").transform;
        taxiwayFolder = structuresFolder.Find("Taxiway").transform;
        standFolder = structuresFolder.Find("Stand").transform;
        tarmacFolder = structuresFolder.Find("Tarmac").transform;
        runwayFolder = structuresFolder.Find("Runway").transform;
        terrainObjectFolder = structuresFolder.Find("TerrainObject").transform;
        otherStructures = structuresFolder.Find("OtherStructures").transform;

        // We start the Hierarchy of all Structures made by the System.
        prebuiltRoad = prebuiltStructuresFolder.Find("PrebuiltRoad").transform;

        // From here we start the hierarchy of all the Items.
        baggageBeltFolder = itemsFolder.Find("ConveyorBelt").transform;
        // Conveyor belts live under a child named ConveyorBelt, although the field is named
        // baggageBeltFolder.
        otherItems = itemsFolder.Find("OtherItems").transform;

        // From here we start the hierarchy of all the Containers.
        genericAssetFolder = containersFolder.Find("GenericAsset").transform;
        // Container folders are public so other classes can parent their entries here directly.
        emailContainerFolder = containersFolder.Find("EmailContainer").transform;
        employeeContainerFolder = containersFolder.Find("EmployeeContainer").transform;

        // From this point we start with the hierarchy of all the agents.
        aircraftFolder = agentFolders.Find("Aircraft").transform;
        // Only these two agent folders exist; other agent names get null from GetFolder(string).
        vehicleFolder = agentFolders.Find("Vehicle").transform;
    }

    /// <summary>
    /// This method returns the correct stucture folder depending on what it receives as a parameter.
    /// </summary>
    /// <param name="structureType">The particular structure type that it is being requested.</param>
    /// <returns>Returns the apropiate structure folder depending on the requested structure type.</returns>
    public Transform GetFolder(Enums.StructureType structureType)
    {
        // AircraftStand maps to Stand and Vegetation to TerrainObject. Any type without a case,
        // including values added to the enum later, goes to OtherStructures.
        switch (structureType)
        {
            case Enums.StructureType.TerminalFoundation:
                return terminalFoundationFolder;
            case Enums.StructureType.TerminalWall:
                return terminalWallFolder;
            case Enums.StructureType.SideWalk:
                return sideWalkFolder;
            case Enums.StructureType.Road:
                return roadFolder;
            case Enums.StructureType.Floor:
                return floorFolder;
            case Enums.StructureType.BusStop:
                return busStopFolder;
            case Enums.StructureType.Taxiway:
                return taxiwayFolder;
            case Enums.StructureType.AircraftStand:
                return standFolder;
            case Enums.StructureType.Tarmac:
                return tarmacFolder;
            case Enums.StructureType.Runway:
                return runwayFolder;
            case Enums.StructureType.Vegetation:
                return terrainObjectFolder;
            default:
                return otherStructures;
        }
    }

    /// <summary>
    /// This method returns the correct item folder depending on what it receives as a parameter.
    /// </summary>
    /// <param name="itemType">The particular item type that it is being requested.</param>
    /// <returns>Returns the apropiate item folder depending on the requested item type.</returns>
    public Transform GetFolder(Enums.ItemType itemType)
    {
        // Only conveyor belts have their own folder; every other item type goes to OtherItems.
        switch (itemType)
        {
            case Enums.ItemType.ConveyorBelt:
                return baggageBeltFolder;
            default:
                return otherItems;
        }
    }

    /// <summary>
    /// This method returns the correct zone folder depending on what it receives as a parameter.
    /// </summary>
    /// <returns>Returns the only Zone folder which has zone types nested within such as Generic and Specific Zones.</returns>
    public Transform GetFolder()
    {
        // All zones share one folder whatever their type.
        return zonesFolder;
    }

    public Transform GetFolder(Enums.RoomType roomType)
    {
        // The room type is ignored; all rooms share one folder.
        return roomsFolder;
    }

    /// <summary>
    /// This method returns the correct agent folder depending on what it receives a parameter.
    /// </summary>
    /// <param name="folderName">The particular folder type that it is being requested.</param>
    /// <returns>Returns the apropiate agent folder.</returns>
    public Transform GetFolder(string folderName)
    {
        // Matching ignores case, e.g. "Aircraft" and "AIRCRAFT" both match. Any other name returns
        // null, and a null name throws.
        switch(folderName.ToLower())
        {
            case "aircraft":
                return aircraftFolder;
            case "vehicle":
                return vehicleFolder;
            default:
                return null;
        }
    }
}

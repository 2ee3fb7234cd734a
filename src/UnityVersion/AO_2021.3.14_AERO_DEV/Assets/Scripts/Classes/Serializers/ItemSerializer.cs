/*
 * Holds the saved data for placed items in eight typed lists: generic items, conveyor belt
 * scanners, conveyor belts, interaction items, check-in desks, security stations, boarding desks
 * and cargo bays. The constructor creates every list empty, so entries can be added without null
 * checks. TotalObjectsCount gives the size across all eight lists. CreateFromJSON rebuilds a
 * wrapper from a JSON string through JsonUtility.
 */
using static Enums;
using UnityEngine;

public class ItemWrapper
{
    public System.Collections.Generic.List<PlaceableItemSerializable> items;
    public System.Collections.Generic.List<ConveyorBeltScannerControllerSerializable> conveyorBeltScanners;
    public System.Collections.Generic.List<ConveyorBeltModelSerializable> conveyorBelts;
    public System.Collections.Generic.List<InteractionItemSerializable> interactionItems;
    public System.Collections.Generic.List<CheckInDeskSerializable> checkInDesks;
    public System.Collections.Generic.List<SecurityStationSerializable> securityStations;
    public System.Collections.Generic.List<BoardingDeskSeralizable> boardingDesks;
    public System.Collections.Generic.List<CargoBaySerializeable> cargoBays;

    private int totalObjectsCount;

    public ItemWrapper()
    {
        items = new System.Collections.Generic.List<PlaceableItemSerializable>();
        conveyorBeltScanners = new System.Collections.Generic.List<ConveyorBeltScannerControllerSerializable>();
        conveyorBelts = new System.Collections.Generic.List<ConveyorBeltModelSerializable>();
        interactionItems = new System.Collections.Generic.List<InteractionItemSerializable>();
        checkInDesks = new System.Collections.Generic.List<CheckInDeskSerializable>();
        securityStations = new System.Collections.Generic.List<SecurityStationSerializable>();
        boardingDesks = new System.Collections.Generic.List<BoardingDeskSeralizable>();
        cargoBays = new System.Collections.Generic.List<CargoBaySerializeable>();
    }


    /// <summary>
    /// Adds the counts of all eight lists; for example, 4 items and 2 cargo bays with the rest
    /// empty give 6.
    /// </summary>
    public int TotalObjectsCount
    {
        get { return items.Count + conveyorBeltScanners.Count + conveyorBelts.Count + interactionItems.Count + checkInDesks.Count + securityStations.Count + boardingDesks.Count + cargoBays.Count; } 
    }

    /// <summary>
    /// JsonUtility creates the wrapper and fills its public list fields from matching JSON keys.
    /// </summary>
    public static ItemWrapper CreateFromJSON(string jsonString)
    {
        return UnityEngine.JsonUtility.FromJson<ItemWrapper>(jsonString);
    }
}

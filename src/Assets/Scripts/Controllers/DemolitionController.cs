using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

// Demolition controller: This class manages everything to do with demolition.
public class DemolitionController : MonoBehaviour
{
    // Instance
    public static DemolitionController Instance;


    // Variables
    private WaitForSeconds demolitionEffectWaitTime = new WaitForSeconds(1.25f);
    /// <summary>
    /// Written only by ToggleDemolition(bool). While true, the bulldozer cursor and grid are shown.
    /// </summary>
    [HideInInspector] public bool demolitionActive;
    /// <summary>
    /// Only ToggleFoundationDemolition writes this. The plain toggles leave it as it was.
    /// IsRemoveableObject reads it to decide whether built terminals can be removed.
    /// </summary>
    [HideInInspector] public bool foundationDemolisher;
    [HideInInspector] public bool containsOccupiedTaxiway;


    // Constructor
    private void Awake()
    {
        // Instance
        Instance = this;
    }


    // Toggle demolition
    public void ToggleDemolition(bool status)
    {
        // Stored before branching, so each branch and everything it calls already sees the new
        // state.
        demolitionActive = status;

        // Toggle demolition
        if(demolitionActive)
        {
            // Set bool which checks if function for "build" was ever activated
            ObjectPlacementController.hasAttemptedBuild = true;

            // Hide canvas panels
            UIController.Instance.HideAllPanels();

            // Toggle grid drawing
            EnvironmentController.Instance.StartDrawGrid();

            // Change cursor
            Cursor.SetCursor(DataPlaceholder.Instance.bulldozerCursor, Vector2.zero, CursorMode.Auto);

            // Enable light
            if(LightController.Instance.OutsideLightsShouldBeTurnedOn() && !MouseLightHandler.Instance.isEnabled)
                MouseLightHandler.Instance.EnableLight();
        }

        // Toggle other modes
        else
        {
            // The off branch undoes the on branch except for the hidden panels. The light is
            // disabled even if it was never enabled.
            EnvironmentController.Instance.StopDrawGrid();
            Cursor.SetCursor(DataPlaceholder.Instance.normalCursor, Vector2.zero, CursorMode.Auto);
            MouseLightHandler.Instance.DisableLight();
        }
    }


    // Toggle
    public void ToggleDemolition()
    {
        // Flips the current state, the same as ToggleDemolition(!demolitionActive).
        if(demolitionActive)
            ToggleDemolition(false);

        else
            ToggleDemolition(true);
    }


    // Toggle foundation demolition
    public void ToggleFoundationDemolition(bool status)
    {
        // Enable demolition anyways
        ToggleDemolition(status);

        // Foundation demolition
        foundationDemolisher = status;
    }


    // Check if placeableobject should be constructed
    private bool ShouldConstruct(PlaceableObject plo)
    {
        // Each type of construction criteria goes here
        if(plo is PlaceableZone)
            return false;

        // If it is a room
        if(plo is PlaceableRoom)
            return false;

        // If it is a queuepoint (bad to go through construction operations)
        if(plo is QueuePointModel)
            return false;

        // By default object should be constructed
        return true;
    }



    // Demolition of a single placeableobject (non list)
    public void DemolishSinglePlaceableObject(PlaceableObject plo)
    {
        // Depending on construction mode
        // Apply construction operation
        if(ConstructionController.Instance.simulateConstruction && ShouldConstruct(plo))
            AddRemoveToConstructionQueue(plo);

        // Otherwise directly demolish the object
        else
            StartCoroutine(DemolishObject(plo));
    }



    // Ignores any requirements and demolishes
    public void DemolishObjectDirectly(PlaceableObject placeableObject)
    {
        // Demolish directly
        StartCoroutine(DemolishObject(placeableObject));
    }



    // Demolish list of objects
    public void DemolishListOfObjects(List<PlaceableObject> list, bool allowAllDemolish)
    {
        // Ensure list only contains distinct entries
        list = list.Distinct().ToList();

        // Destroy each object in the list
        for(int i = 0; i < list.Count; i++)
        {
            // If the given input is taking into account the clickable criteria for each object, skip this object
            if(!allowAllDemolish && !IsRemoveableObject(list[i]))
                continue;

            // Make sure that the object can demolish
            if(!((IRemovableObject)list[i]).CanDemolish())
                continue;
            
            // Object can be demolished - demolish now
            if(list[i] is PlaceableStructure || (list[i] is PlaceableItem))
            {
                // Depending on construction mode
                // Apply construction operation
                if(ConstructionController.Instance.simulateConstruction)
                    AddRemoveToConstructionQueue(list[i]);

                // Otherwise directly demolish the object
                else
                    StartCoroutine(DemolishObject(list[i]));
            }

            // Other types
            else
                StartCoroutine(DemolishObject(list[i]));
        }
    }



    // Demolish object
    IEnumerator DemolishObject(PlaceableObject plo)
    {
        // Cease all operations to the PlaceableObject (including pathfinding grid rebuild)
        // Notify listeners that object is about to be removed
        plo?.Remove();


        // A. Unsubscribe to time updates
        // Avoid errors
        if(plo is IObserverSecondsTime)
            TimeController.Instance.Unsubscribe(plo as IObserverSecondsTime);

        // These are separate ifs, not else-if, so an object observing several time scales is
        // unsubscribed from each of them.
        if(plo is IObserverMinutesTime)
            TimeController.Instance.Unsubscribe(plo as IObserverMinutesTime);

        if(plo is IObserverHoursTime)
            TimeController.Instance.Unsubscribe(plo as IObserverHoursTime);

        if(plo is IObserverDaysTime)
            TimeController.Instance.Unsubscribe(plo as IObserverDaysTime);


        // B. Start sprite fade & destroy effect (particle + scaling + spinning)
        if(!(plo is PlaceableRoom) && plo.hasOverlaySprite)
        {
            // Landscaping and runways - restore earth patches
            if(plo is PlaceableStructure && plo.hasBeenBuilt)
                // Add the patch that should be displayed after the demolition
                EnvironmentController.Instance.PlaceEarthPatches(plo.Transform.position, plo.GetAdjustedObjectAreaSize());

            // A. Sprites - keep the sprite to play destroy effects, but other overlays should be removed
            plo.overlay.TogglePlacementOverlayActivationStatus(false);
            // Overlays go off and the sprite is hidden at once, but particles only play when
            // construction completion is above 0. An object that was never started vanishes
            // without an effect yet still waits the shared 1.25 s before the grid update. Only
            // queue points skip that wait.
            plo.overlay.ToggleConstructionOverlayActivationStatus(false);

            // Hide sprite
            plo.ToggleSprite(false);

            // Effects only if partially or fully build
            if(plo.GetConstructionCompletionPercentage() > 0f)
                plo.overlay.TriggerPlacementEffect();
        }


        // C. Don't wait for particle effect if queue point
        if(!(plo is QueuePointModel))
            yield return demolitionEffectWaitTime;


        // D. Rebuild pathfinding grid
        GridController.Instance.UpdateWalkableAreaInMainGrid(plo.boundary);
        
        
        // E. Object - either poolable (remove objects from pool as well), otherwise game object is destroyed
        if(plo.isPoolable)
        {
            // Structures
            if(plo is PlaceableStructure)
                ObjectPoolController.Instance.RestoreObjectToPool(plo.gameObject);

            // Items
            else if(plo is PlaceableItem)
                ObjectPoolController.Instance.RestoreObjectToPool(plo.gameObject);
        }

        // Normal removal
        else if(plo != null)
            Destroy(plo.gameObject);
    }



    // Check if list contains anything that is considered occupied
    public bool ContainsOccupiedObjects(List<PlaceableObject> ploList)
    {
        // Check each object
        for(int i = 0; i < ploList.Count; i++)
        {
            // Taxiways
            if(ploList[i] is TaxiwayModel)
            {
                // Query taxiway controller what the node at the current position has
                Nodes.TaxiwayNode node = TaxiwayController.Instance.GetNodeAtPosition(ploList[i].transform.position);

                // No node at the position counts as unoccupied. The loop returns on the first
                // occupied taxiway. Non-taxiway entries and an empty list give false.
                if(node != null && node.GetOccupiedCount() > 0)
                    return true;
            }
        }

        // All good, nothing occupied
        return false;
    }



    // All criteria should be specified within this function, so that when opening the demolition menu, you will only
    // see objects you can demolish directly
    public bool IsRemoveableObject(PlaceableObject plo)
    {
        // Sanity check
        if(plo == null)
            return false;

        // Cannot remove these at all
        if(plo.isFixedObject)
            return false;

        // Rooms are not removable
        if(plo is PlaceableRoom)
            return false;

        // Zones cannot be removed this way
        if(plo is PlaceableZone)
            return false;

        // QueuePoints
        if(plo is QueuePointModel)
            return false;

        // Not built objects have the lowest priority when clicked upon
        if(!plo.isBuilt)
            return true;

        // Terminal
        if(plo is PlaceableTerminal)
        {
            // Only with foundation demolisher
            if(foundationDemolisher)
                return true;

            // Otherwise
            else
            {
                // A built terminal needs the foundation demolisher. An unbuilt terminal never gets
                // here, because the isBuilt check above already returned true.
                return false;
            }
        }
            
        // Runways can still not be removed (because this requires a special operation)
        if(plo is RunwayModel)
            return false;

        // Stands can still not be removed (because of Ctrl+Shift click)
        if(plo is StandModel)
            return false;

        // Anything reaching here is built and is not a terminal, runway or stand. Because of the
        // earlier isBuilt check, unbuilt runways and stands are still removable.
        return true;
    }


    // Add remove operation to the construction queue
    private void AddRemoveToConstructionQueue(PlaceableObject plo)
    {
        // Determine if object should be added to the construction queue, or has previously been added and should be removed
        if(plo.isBuilt && !plo.constructionInProgress && !plo.deconstructionInProgress)
        {
            // Add
            ConstructionController.Instance.AddObjectToOperationsQueue(plo, Enums.ConstructionOperation.Deconstruct);

            // Show text
            GameMessagePanelUI.Instance.ShowTextDuration("Object marked for demolish", Color.white, true, plo.transform.position, 0.5f);
        }

        else
        {
            // Otherwise remove from the queue
            ConstructionController.Instance.RemoveObjectFromOperationsQueue(plo);
        }
    }
}

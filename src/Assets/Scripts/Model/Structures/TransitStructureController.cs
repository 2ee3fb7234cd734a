using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stop where vehicles park and people queue, board and deboard. People move from the queueing list
/// to the boarding list and are then boarded through the AirportController. At most one vehicle
/// occupies the stop at a time, identified by reference ID, and an empty string means none.
/// </summary>
public class TransitStructureController : PlaceableStructure {

    [Space]
    [Header("--- Person Transit Structure ---")]
    public List<string> currentlyQueueingPersonReferenceIDs;
    public List<string> currentlyBoardingPersonReferenceIDs;
    public bool isOccupied;
    public string occupyingObjectReferenceID;

    /// <summary>
    /// Child transforms found by name in Awake; the prefab must provide all of them under
    /// LocationPoints.
    /// </summary>
    private Transform locationPoints, vehicleEntryPathsTransform, vehicleExitPathsTransform;

    private Transform personBoardingPoint, personAssemblyPoint, personDeboardingPoint, vehicleEntryPoint;
    private List<Transform> vehicleEntryPath, vehicleExitPath;

    /// <summary>
    /// The fields from startPos down to tempCounter are not used anywhere in the code shown.
    /// </summary>
    private Vector2 startPos, endPos;
    private PersonController tempPerson;
    private AssetController tempAsset;
    private int tempCounter;

    protected void Awake() {
        base.Awake();

        // Fresh lists and an empty occupant are set here so the Equals and Contains calls
        // elsewhere never run on null; SetObjectFromSerializer keeps this rule.
        currentlyQueueingPersonReferenceIDs = new List<string>();
        currentlyBoardingPersonReferenceIDs = new List<string>();
        occupyingObjectReferenceID = string.Empty;

        vehicleEntryPath = new List<Transform>();
        vehicleExitPath = new List<Transform>();

        locationPoints = this.transform.Find("LocationPoints").transform;
        // True for all transit structures below:
        personDeboardingPoint = locationPoints.Find("PersonDeboardingPoint").transform;
        personAssemblyPoint = locationPoints.Find("PersonAssemblyPoint").transform;
        personBoardingPoint = locationPoints.Find("PersonBoardingPoint").transform;
        vehicleEntryPoint = locationPoints.Find("VehicleEntryPoint").transform;
        vehicleEntryPathsTransform = locationPoints.Find("VehicleEntryPath").transform;
        vehicleExitPathsTransform = locationPoints.Find("VehicleExitPath").transform;

        // Child order in the hierarchy sets the order in which vehicles follow the path points.
        for (int i = 0; i < vehicleEntryPathsTransform.childCount; i++) {
            vehicleEntryPath.Add(vehicleEntryPathsTransform.GetChild(i));
        }
        for (int i = 0; i < vehicleExitPathsTransform.childCount; i++) {
            vehicleExitPath.Add(vehicleExitPathsTransform.GetChild(i));
        }
    }

    /// <summary>
    /// Before answering, the queue list is pruned of people who no longer exist and of people whose
    /// current transit structure is a different one. Demolition is refused while anyone remains
    /// queued or any vehicle occupies the stop; both messages can be shown.
    /// </summary>
    public override bool CanDemolish() {
        // Clean up the list before we leave
        List<string> removeQueue = new List<string>();

        for (int i = 0; i < currentlyQueueingPersonReferenceIDs.Count; i++) {
            PersonController personController = Singleton<AirportController>.Instance.GetPersonByReferenceID<PersonController>(currentlyQueueingPersonReferenceIDs[i]);

            // If the person is still alive
            if (personController != null) {
                // If they have another queue to go to
                if (personController.PersonModel.currentTransitStructureReferenceID != null && !personController.PersonModel.currentTransitStructureReferenceID.Equals(GetReferenceID())) {
                    removeQueue.Add(personController.GetPersonReferenceID());
                }
            }

            // If the person is dead, then just remove them from the queue list as well
            else {
                removeQueue.Add(currentlyQueueingPersonReferenceIDs[i]);

            }

        }

        // Removal runs in a second pass so the first loop's indexes stay valid.
        for (int i = 0; i < removeQueue.Count; i++) {
            currentlyQueueingPersonReferenceIDs.Remove(removeQueue[i]);
        }


        bool result = currentlyQueueingPersonReferenceIDs.Count == 0;

        if (!result) {
            DialogPanel.Instance.ShowMessagePanel("Cannot remove a transit structure with active queuers!");
        }

        if (!occupyingObjectReferenceID.Equals(string.Empty)) {
            result = false;
            DialogPanel.Instance.ShowMessagePanel("Cannot remove a transit structure with a vehicle occupying it!");
        }

        return result;
    }

    public Transform GetVehicleEntryPoint() {
        return vehicleEntryPoint;
    }

    public List<Transform> GetVehicleEntryPath() {
        return vehicleEntryPath;
    }

    /// <summary>
    /// The vehicle parks facing the rotation of the last entry path point, so the path needs at
    /// least one child.
    /// </summary>
    public Vector3 GetVehicleParkingRotation() {
        return vehicleEntryPath[vehicleEntryPath.Count - 1].eulerAngles;
    }

    public List<Transform> GetVehicleExitPath() {
        return vehicleExitPath;
    }

    /// <summary>
    /// Only valid while a vehicle occupies the stop; with an empty occupant ID the lookup result is
    /// used unchecked.
    /// </summary>
    public Transform GetRandomVehicleCargoPoint() {
        return Singleton<TrafficController>.Instance.GetVehicleByReferenceID<VehicleController>(occupyingObjectReferenceID).vdm.GetRandomCargoDoorPos();
    }

    /// <summary>
    /// First come, first served: a second caller is ignored until the current occupant calls
    /// Unoccupy.
    /// </summary>
    public void Occupy(string occupyingObjectReferenceID) {
        if (this.occupyingObjectReferenceID.Equals(string.Empty)) {
            this.occupyingObjectReferenceID = occupyingObjectReferenceID;
            isOccupied = true;
        }
    }

    /// <summary>
    /// Answers from the caller's view, so the occupant itself sees the stop as free. For example,
    /// with vehicle A parked, IsOccupied("A") is false and IsOccupied("B") is true.
    /// </summary>
    public bool IsOccupied(string occupyingObjectReferenceID) {
        if (isOccupied && this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID)) {
            return false;
        }

        return isOccupied;
    }

    /// <summary>
    /// Only the current occupant can free the stop; any other ID is ignored.
    /// </summary>
    public void Unoccupy(string occupyingObjectReferenceID) {
        if (this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID)) {
            this.occupyingObjectReferenceID = string.Empty;
            isOccupied = false;
        }
    }

    /// <summary>
    /// True only when a vehicle is parked and that vehicle's isLoading flag is set.
    /// </summary>
    public bool IsVehicleAvailable() {
        if (!isOccupied) {
            return false;
        }

        return (GetOccupyingVehicle().isLoading);
    }

    public TransportationVehicleModel GetOccupyingVehicle() {
        return Singleton<TrafficController>.Instance.GetVehicleByReferenceID<TransportationVehicleController>(occupyingObjectReferenceID).GetModel<TransportationVehicleModel>();
    }

    public Transform GetPersonBoardingPoint() {
        return personBoardingPoint;
    }

    public Transform GetPersonAssemblyPoint() {
        return personAssemblyPoint;
    }

    public Transform GetPersonDeboardingPoint() {
        return personDeboardingPoint;
    }

    /// <summary>
    /// Duplicate IDs are ignored, so a person is queued at most once.
    /// </summary>
    public void AddPersonToQueueingList(string personReferenceID) {
        if (!currentlyQueueingPersonReferenceIDs.Contains(personReferenceID)) {
            currentlyQueueingPersonReferenceIDs.Add(personReferenceID);
        }
    }

    public void RemovePersonFromQueueingList(string personReferenceID) {
        currentlyQueueingPersonReferenceIDs.Remove(personReferenceID);
    }

    /// <summary>
    /// Moves a person from queueing to boarding; removing from the queue is harmless if they were
    /// never queued.
    /// </summary>
    public void AddPersonToBoardingList(string personReferenceID) {
        if (!currentlyBoardingPersonReferenceIDs.Contains(personReferenceID)) {
            currentlyBoardingPersonReferenceIDs.Add(personReferenceID);
        }

        currentlyQueueingPersonReferenceIDs.Remove(personReferenceID);
    }


    public void RemovePersonFromBoardingList(string personReferenceID) {
        currentlyBoardingPersonReferenceIDs.Remove(personReferenceID);
    }


    /// <summary>
    /// Takes the person off the boarding list and boards them. If a vehicle is parked, its
    /// delivered count goes up by one per boarded person.
    /// </summary>
    public void RequestBoarding(PersonController person) {
        currentlyBoardingPersonReferenceIDs.Remove(person.GetPersonReferenceID());

        Singleton<AirportController>.Instance.BoardPerson(person, true);

        if (isOccupied) {
            GetOccupyingVehicle().currentQuantityDelivered += 1;
        }
    }

    public void SetObjectFromSerializer(TransitStructureControllerSerializable tsc) {
        base.SetObjectFromSerializer(tsc);

        // A null queue list resets both lists; the boarding list is loaded only when the queue
        // list is present.
        if (tsc.currentlyQueueingPersonReferenceIDs != null) {
            currentlyQueueingPersonReferenceIDs = tsc.currentlyQueueingPersonReferenceIDs;
            currentlyBoardingPersonReferenceIDs = tsc.currentlyBoardingPersonRefIDs;
        } else {
            currentlyQueueingPersonReferenceIDs = new List<string>();
            currentlyBoardingPersonReferenceIDs = new List<string>();
        }


        isOccupied = tsc.isOccupied;
        // A missing occupant ID becomes the empty string, which the occupancy checks treat as no
        // occupant.
        if (tsc.occupyingObjectReferenceID != null) {
            occupyingObjectReferenceID = tsc.occupyingObjectReferenceID;
        } else {
            occupyingObjectReferenceID = string.Empty;
        }
    }
}

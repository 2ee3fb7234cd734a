/*
 * Runs the construction simulation: placed objects are turned into construction orders that
 * contractors claim, work on and report back, while delivery-box construction material is ordered,
 * bound to orders and cleared once it is no longer needed. A singleton coroutine started by
 * StartConstructionSimulationCoroutines repeats a pass that force-completes the queue when
 * simulation is off, rebinds free material to orders that lack it, purges leftover material once
 * the queue is empty, and sends a shuttle for contractors who have stopped working. Objects enter
 * through AddObjectToOperationsQueue and leave through RemoveObjectFromOperationsQueue, or through
 * ReportOperationCompletion followed by ValidateConstructionOrderCompletion. Many private fields
 * are shared scratch values, so a value read from one is only meaningful until the next method or
 * coroutine step overwrites it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConstructionController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, assigned in Awake; other controllers and this class's own material
    /// lookups reach the queue through it.
    /// </summary>
    public static ConstructionController Instance;

    #region Data Classes
    /// <summary>
    /// Holds the order queue and the deployed-contractor count. Awake replaces it with a fresh
    /// instance, so any value set on it in the Inspector is discarded at startup.
    /// </summary>
    [Space]
    [Header("--- Construction Simulation Data ---")]
    public ConstructionSimulationData constructionSimulationData;
    #endregion

    /// <summary>
    /// When false, each simulation pass completes every queued order at once instead of waiting for
    /// contractors.
    /// </summary>
    [Space]
    [Header("--- Simulate Construction Bools ---")]
    public bool simulateConstruction;
    /// <summary>
    /// When true, each new construct order is created expecting material and a material delivery is
    /// requested for it. Deconstruct orders never expect material.
    /// </summary>
    public bool simulateConstructionMaterialUsage;

    #region Private Variables //--------------------------------------------------------------------------------------------------------------
    [Space]
    bool contractorsAreDeployed;

    /// <summary>
    /// Refreshed on every simulation pass from the delivery controller's count of
    /// construction-material orders.
    /// </summary>
    int nbrOfOrdersByContentType;

    /// <summary>
    /// Shared scratch order. It still holds the last value written by any method here, so read it
    /// only right after assigning it.
    /// </summary>
    ConstructionOrder tempConstructionOrder;
    /// <summary>
    /// Reused result buffer for GetConstructionOrdersByConstructionObjectReferenceID. It is cleared
    /// on every call, so a caller must finish iterating it before that method runs again.
    /// </summary>
    List<ConstructionOrder> tempConstructionOrderList;

    /// <summary>
    /// Per-order flag passed to the ConstructionOrder constructor inside the
    /// AddObjectToOperationsQueue loop.
    /// </summary>
    bool shouldHaveConstructionMaterial;

    /// <summary>
    /// Scratch objects and lists shared by the lookup methods below; each method overwrites them
    /// before it reads them.
    /// </summary>
    PlaceableObject tempConstructionObject;
    PlaceableObject tempComparingConstructionObject;
    List<PlaceableObject> tempObjectList;
    PlaceableStructure tempConstructionStructure;
    PlaceableItem tempConstructionItem;
    /// <summary>
    /// Asset list rebuilt by GetAvailableConstructionMaterial and by the clearing coroutine. The
    /// two share this field, so the list is only valid until the other one runs.
    /// </summary>
    List<AssetController> tempConstructionMaterialList;

    /// <summary>
    /// Re-entry guards: each is set while its coroutine runs, so the per-pass loop never starts a
    /// second rebinding or clearing coroutine alongside a running one.
    /// </summary>
    bool isReassigningConstructionMaterial;
    bool isRemovingConstructionMaterial;

    /// <summary>
    /// Best candidate found so far during GetNearestConstructionOrder, reset at the start of each
    /// call.
    /// </summary>
    ConstructionOrder tempNearestConstructionOrder;
    PlaceableObject tempNearestConstructionObject;

    /// <summary>
    /// Scratch values for pooled contractor objects and the contractor lists read from the airport
    /// controller.
    /// </summary>
    GameObject tempContractorObject;
    ContractorController tempContractorController;
    List<ContractorController> tempContractorList;

    GameObject tempContractorShuttle;
    /// <summary>
    /// Continuous game time of the last shuttle sent for leaving contractors. It is seeded when the
    /// simulation coroutine starts, so the first shuttle waits out the full interval.
    /// </summary>
    DateTime lastTimeRescueVehicleWasSent;
    TimeSpan tempTimeSpan;

    /// <summary>
    /// Reused buffer of object reference IDs collected by
    /// AssignConstructionMaterialToNearestConstructionOrder; cleared at the start of each call.
    /// </summary>
    List<string> tempReferenceIDList;

    /// <summary>
    /// Scratch material asset shared by the rebinding coroutine, the clearing coroutine and
    /// RemoveAssociatedConstructionMaterial. Each of them reassigns it before reading, and its
    /// value does not survive a yield.
    /// </summary>
    AssetController tempConstructionMaterial;
    #endregion

    #region Public Variables //---------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Sets up the singleton and the scratch buffers that later methods clear and refill without
    /// creating them first. tempConstructionOrderList must exist before any order lookup runs, or
    /// its Clear call would throw.
    /// </summary>
    public void Awake()
    {
        Instance = this;
        constructionSimulationData = new ConstructionSimulationData();

        tempConstructionOrderList = new List<ConstructionOrder>();
        tempReferenceIDList = new List<string>();
        tempObjectList = new List<PlaceableObject>();
    }

    /// <summary>
    /// Nothing here starts the simulation loop on its own; another component has to call this once,
    /// after TimeController is available, because the loop reads the current time on its first
    /// step.
    /// </summary>
    public void StartConstructionSimulationCoroutines()
    {
        StartCoroutine(UpdateConstructionSimulation());
    }
    #endregion

    public float constructionEnergyQuota = 10f;

    #region Private Methods //----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Endless per-pass loop. The order of steps matters: ForceCompleteConstructionQueue empties
    /// the queue, so in the same pass the rebinding step is skipped and orphan clearing is tried
    /// instead. Material rebinding runs only while orders exist, and clearing only while none do,
    /// so the two coroutines never compete for the same material. The pass then checks whether a
    /// shuttle is needed and waits on Utils.oneSecondWait.
    /// </summary>
    IEnumerator UpdateConstructionSimulation()
    {
        lastTimeRescueVehicleWasSent = TimeController.Instance.GetCurrentContinuousTime();

        while (true)
        {
            if (!simulateConstruction && constructionSimulationData.orderQueue.Count > 0)
            {
                ForceCompleteConstructionQueue();
            }

            if (constructionSimulationData.orderQueue.Count > 0 && !isReassigningConstructionMaterial)
            {
                StartCoroutine(AttemptReassignConstructionMaterialToConstructionObjects());
            }

            if (constructionSimulationData.orderQueue.Count == 0)
            {
                AttemptClearOrphanedConstructionMaterial();
            }

            AnalyzeConstructionDemand();
            nbrOfOrdersByContentType = AirportDeliveryController.Instance.GetNbrOfOrdersByContentType(Enums.DeliveryContentType.ConstructionMaterial);

            yield return Utils.oneSecondWait;
        }
    }
    /// <summary>
    /// Capacity used to turn a contractor count into a number of shuttles; see
    /// SpawnContractorShuttles.
    /// </summary>
    int nbrOfContractorsPerShuttle = 50;
    /// <summary>
    /// StartCoroutine runs SpawnContractors up to its first yield at once, and that yield comes
    /// after all the spawning, so the contractors exist by the time this call returns.
    /// </summary>
    public void DeployContractors(int nbrToCall)
    {
        StartCoroutine(SpawnContractors(nbrToCall));
    }
    /// <summary>
    /// Marks up to nbrToDismiss working contractors as not working and lowers the deployed count by
    /// one for each of them. They are not removed here. Once they are no longer working,
    /// LeavingContractorsExistInWorld reports them and a retrieval shuttle is sent. The count check
    /// runs after each dismissal, so when any working contractor exists at least one is dismissed,
    /// even for a request of zero. Example: five working and nbrToDismiss 2 gives two dismissed and
    /// the count lowered by 2.
    /// </summary>
    public void DismissContractors(int nbrToDismiss)
    {
        int dismissalCount = 0;

        tempContractorList = AirportController.Instance.GetDictionaryOfPersonType<ContractorController>().Values.ToList();
        tempContractorList = tempContractorList.Where(c => c.GetModel<EmployeeModel>().isWorking == true).ToList();
        
        if (tempContractorList.Count > 0)
        {
            for (int i = 0; i < tempContractorList.Count; i++)
            {
                dismissalCount += 1;

                constructionSimulationData.nbrOfDeployedContractors -= 1;
                tempContractorList[i].GetModel<EmployeeModel>().isWorking = false;

                if (dismissalCount >= nbrToDismiss)
                {
                    break;
                }
            }            
        }
        else
        {
            DialogPanel.Instance.ShowMessagePanel("No contractors left to send home!");
        }
    }
    /// <summary>
    /// Currently only decides whether a shuttle should come for leaving contractors.
    /// </summary>
    void AnalyzeConstructionDemand()
    {
        if (LeavingContractorsExistInWorld())
        {
            AttemptSendContractorRetrievalVehicle();
        }
    }
    /// <summary>
    /// True as soon as one contractor is both active in the hierarchy and still working. Pooled,
    /// inactive contractors are ignored.
    /// </summary>
    public bool ContractorsExistInWorld()
    {
        tempContractorList = AirportController.Instance.GetDictionaryOfPersonType<ContractorController>().Values.ToList();

        for (int i = 0; i < tempContractorList.Count; i++)
        {
            if (tempContractorList[i].gameObject.activeInHierarchy && tempContractorList[i].EmployeeModel.isWorking)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Mirror of ContractorsExistInWorld: it looks for an active contractor whose isWorking flag is
    /// false, which is how DismissContractors leaves them.
    /// </summary>
    bool LeavingContractorsExistInWorld()
    {
        tempContractorList = AirportController.Instance.GetDictionaryOfPersonType<ContractorController>().Values.ToList();

        for (int i = 0; i < tempContractorList.Count; i++)
        {
            if (tempContractorList[i].gameObject.activeInHierarchy && !tempContractorList[i].EmployeeModel.isWorking)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Sends at most one shuttle per call, and only when at least 15 minutes of continuous game
    /// time have passed since the last one and fewer than 3 contractor shuttles are in the world.
    /// Example: last sent at 10:00, checked at 10:14, so TotalMinutes is 14 and nothing is sent; at
    /// 10:15 a pooled bus is initialised, retyped as a contractor shuttle and queued for spawning.
    /// The timestamp resets only when a shuttle is actually sent.
    /// </summary>
    void AttemptSendContractorRetrievalVehicle()
    {
        tempTimeSpan = TimeController.Instance.GetCurrentContinuousTime() - lastTimeRescueVehicleWasSent;

        if (tempTimeSpan.TotalMinutes >= 15 && TrafficController.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.ContractorShuttle) < 3)
        {
            tempContractorShuttle = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bus, false);
            tempContractorShuttle.GetComponent<BusController>().Initialize();
            tempContractorShuttle.GetComponent<BusController>().GetModel<BusModel>().vehicleType = Enums.VehicleType.ContractorShuttle;
            TrafficController.Instance.AddVehicleToSpawnQueue(tempContractorShuttle.GetComponent<BusController>(), true);
            lastTimeRescueVehicleWasSent = TimeController.Instance.GetCurrentContinuousTime();
        }
    }
    /// <summary>
    /// Requires a signed contractor firm; without one, only a message is shown. Each iteration
    /// stops early once the firm reports zero deployable contractors, and otherwise pulls a pooled
    /// contractor, marks it as a hired, serialisable contractor and registers it with the airport.
    /// </summary>
    IEnumerator SpawnContractors(int nbrOfContractors)
    {
        ContractorModel contractorModel = BusinessController.Instance.CurrentContractor;

        if (contractorModel == null)
        {
            DialogPanel.Instance.ShowMessagePanel("Can not summon contractors as no contract with a firm has been signed!");
        }
        else
        {
            for (int i = 0; i < nbrOfContractors; i++)
            {
                // Checked before each spawn, so the firm's deployable count caps how many
                // contractors are created.
                if (contractorModel.GetNbrOfDeployableContractors == 0)
                {
                    break;
                }

                constructionSimulationData.nbrOfDeployedContractors += 1;

                tempContractorObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Contractor, false);

                if (tempContractorObject == null)
                {
                    print("WARNING");
                }

                tempContractorController = tempContractorObject.GetComponent<ContractorController>();

                if (tempContractorController == null)
                {
                    print(tempContractorObject.name);
                    print("WARNING2");
                }

                tempContractorController.Initialize();
                tempContractorController.GetModel<EmployeeModel>().employeeType = Enums.EmployeeType.Contractor;
                tempContractorController.GetModel<EmployeeModel>().isHired = true;
                tempContractorController.GetModel<EmployeeModel>().shouldSerialize = true;
                tempContractorController.GetModel<EmployeeModel>().Initialize(false);
                AirportController.Instance.AddPersonToList(tempContractorController);
            }

            // Shuttle count is worked out from the requested number passed in.
            SpawnContractorShuttles(nbrOfContractors);
        }

        yield return null;
    }
    /// <summary>
    /// The float cast avoids integer division before rounding up. Example: 120 contractors with 50
    /// per shuttle gives 2.4, rounded up to 3 shuttles; 0 gives 0 shuttles.
    /// </summary>
    void SpawnContractorShuttles(int nbrOfDeployedContractors)
    {
        var nbrOfShuttlesToSpawn = (int)Math.Ceiling((float)nbrOfDeployedContractors / nbrOfContractorsPerShuttle);

        for (int i = 0; i < nbrOfShuttlesToSpawn; i++)
        {
            TrafficController.Instance.SpawnVehicleInstantly(Enums.VehicleType.ContractorShuttle);
        }
    }
    /// <summary>
    /// Puts an object into a construct or deconstruct state, updates its overlay, effects and the
    /// statistics counters, and then queues orders. Orders are created only when none exist yet for
    /// the object's reference ID, so a repeated call updates the visuals and counters but adds no
    /// orders. One order is created per contractor slot, so several contractors can work the same
    /// object in parallel.
    /// </summary>
    public void AddObjectToOperationsQueue(PlaceableObject constructionObject, Enums.ConstructionOperation operationType)
    {
        AdjustConstructionObjectLayers(constructionObject, operationType);
        constructionObject.isBuilt = false;

        switch (operationType)
        {
            case Enums.ConstructionOperation.Construct:

                constructionObject.constructionInProgress = true;
                constructionObject.deconstructionInProgress = false;

                if (constructionObject.shouldToggleSprite)
                {
                    constructionObject.ToggleSprite(false);
                }
                if (constructionObject.hasOverlaySprite)
                {
                    constructionObject.overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Construct, constructionObject.hasBeenBuilt);
                }

                constructionObject.EnableDisableAllEffects(false);
                constructionObject.EnableDisableShadows(false);
                constructionObject.overlay.ToggleConstructionOverlayActivationStatus(true);

                StatisticsRepository.Instance.nbrOfObjectsToBuild += 1;

                if (constructionObject is PlaceableStructure)
                {
                    StatisticsRepository.Instance.nbrOfStructuresToBuild += 1;
                }
                else if (constructionObject is PlaceableItem)
                {
                    StatisticsRepository.Instance.nbrOfItemsToBuild += 1;
                }

                break;

            case Enums.ConstructionOperation.Deconstruct:

                constructionObject.deconstructionInProgress = true;
                constructionObject.constructionInProgress = false;

                if (constructionObject.hasOverlaySprite)
                {
                    constructionObject.overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Deconstruct, constructionObject.hasBeenBuilt);
                }

                constructionObject.EnableDisableAllEffects(false);
                constructionObject.overlay.ToggleConstructionOverlayActivationStatus(true);

                StatisticsRepository.Instance.nbrOfObjectsToDemolish += 1;

                break;
        }

        // Example: nbrOfContractorsPossible 3 creates three orders sharing the object's reference
        // ID; with material usage on and a construct operation, each also requests one material
        // delivery.
        if (ConstructionOrderDoesNotExists(constructionObject.GetReferenceID()))
        {
            // A value of 0 is raised to 1 on the object itself, so every queued object gets at
            // least one order.
            if (constructionObject.nbrOfContractorsPossible == 0)
            {
                constructionObject.nbrOfContractorsPossible = 1;
            }

            for (int i = 0; i < constructionObject.nbrOfContractorsPossible; i++)
            {
                if (simulateConstructionMaterialUsage && operationType == Enums.ConstructionOperation.Construct)
                {
                    OrderConstructionMaterial(constructionObject);
                    shouldHaveConstructionMaterial = true;
                }
                else
                {
                    shouldHaveConstructionMaterial = false;
                }

                // Structures send contractors to a random point inside their border, items to a
                // random point just outside their edge.
                if (constructionObject is PlaceableStructure)
                {
                    tempConstructionOrder = new ConstructionOrder(constructionObject.GetReferenceID(), constructionObject.transform.position,
                                                                  constructionObject.GetRandomPositionWithinBorder(), operationType,
                                                                  shouldHaveConstructionMaterial);
                }
                else if (constructionObject is PlaceableItem)
                {
                    tempConstructionOrder = new ConstructionOrder(constructionObject.GetReferenceID(), constructionObject.transform.position,
                                                                  constructionObject.GetRandomPositionOutsideBorderEdge(), operationType,
                                                                  shouldHaveConstructionMaterial);
                }

                constructionSimulationData.orderQueue.Add(tempConstructionOrder);
            }
        }
    }
    /// <summary>
    /// Cancels a queued operation, and the result depends on progress. A pending deconstruct that
    /// has removed anything, with completion below 1, is turned back into construction; one still
    /// fully intact is restored to built and its orders removed. A pending construct with any
    /// progress above 0 is flipped to deconstruction and its material released; one with no
    /// progress is demolished outright and the object's cost is handed to the economy controller's
    /// repayment. An object with no order is simply demolished.
    /// </summary>
    public void RemoveObjectFromOperationsQueue(PlaceableObject constructionObject)
    {
        if (constructionObject == null) { return; }

        tempConstructionOrder = GetConstructionOrderByConstructionObjectReferenceID(constructionObject.GetReferenceID(), false);
        if (tempConstructionOrder != null)
        {
            switch (tempConstructionOrder.operationType)
            {
                case Enums.ConstructionOperation.Deconstruct:

                    if (constructionObject.GetConstructionCompletionPercentage() < 1)
                    {
                        constructionObject.constructionInProgress = true;
                        constructionObject.deconstructionInProgress = false;

                        // Every order for the object is flipped, not just the first found, so
                        // contractors working other slots switch operation too.
                        tempConstructionOrderList = GetConstructionOrdersByConstructionObjectReferenceID(constructionObject.GetReferenceID());
                        for (int i = 0; i < tempConstructionOrderList.Count(); i++)
                        {
                            tempConstructionOrderList[i].operationType = Enums.ConstructionOperation.Construct;
                        }

                        constructionObject.overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Construct, constructionObject.hasBeenBuilt);
                    }
                    else
                    {
                        constructionObject.isBuilt = true;
                        constructionObject.deconstructionInProgress = false;

                        constructionObject.overlay.ToggleConstructionOverlayActivationStatus(false);
                        constructionObject.overlay.TogglePlacementOverlayActivationStatus(false);

                        if (constructionObject.hasEffects)
                        {
                            constructionObject.AttemptEnableEffects();
                        }

                        StatisticsRepository.Instance.nbrOfObjectsToDemolish -= 1;

                        // The returned list is the shared buffer, not the queue itself, so
                        // removing entries from the queue while looping over it is fine.
                        tempConstructionOrderList = GetConstructionOrdersByConstructionObjectReferenceID(constructionObject.GetReferenceID());
                        for (int i = 0; i < tempConstructionOrderList.Count(); i++)
                        {
                            constructionSimulationData.orderQueue.Remove(tempConstructionOrderList[i]);
                        }
                    }

                    break;

                case Enums.ConstructionOperation.Construct:

                    if (constructionObject.GetConstructionCompletionPercentage() > 0)
                    {
                        constructionObject.deconstructionInProgress = true;
                        constructionObject.constructionInProgress = false;

                        tempConstructionOrderList = GetConstructionOrdersByConstructionObjectReferenceID(constructionObject.GetReferenceID());
                        for (int i = 0; i < tempConstructionOrderList.Count(); i++)
                        {
                            tempConstructionOrderList[i].operationType = Enums.ConstructionOperation.Deconstruct;

                            if (tempConstructionOrderList[i].hasConstructionMaterialAssigned)
                            {
                                RemoveAssociatedConstructionMaterial(tempConstructionOrderList[i].constructionMaterialReferenceID);
                            }
                        }

                        constructionObject.overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Deconstruct, constructionObject.hasBeenBuilt);
                    }
                    else
                    {
                        DemolitionController.Instance.DemolishObjectDirectly(constructionObject);
                        EconomyController.Instance.CollectConstructionRepaymentCosts(constructionObject.ObjectCost, constructionObject.transform);

                        StatisticsRepository.Instance.nbrOfObjectsToBuild -= 1;

                        tempConstructionOrderList = GetConstructionOrdersByConstructionObjectReferenceID(constructionObject.GetReferenceID());
                        for (int i = 0; i < tempConstructionOrderList.Count(); i++)
                        {
                            constructionSimulationData.orderQueue.Remove(tempConstructionOrderList[i]);
                            if (tempConstructionOrderList[i].hasConstructionMaterialAssigned)
                            {
                                RemoveAssociatedConstructionMaterial(tempConstructionOrderList[i].constructionMaterialReferenceID);
                            }
                        }
                    }

                    break;
            }
        }
        else
        {
            DemolitionController.Instance.DemolishObjectDirectly(constructionObject);
        }
    }
    /// <summary>
    /// Called after a contractor finishes with an order. Completed orders are removed from the
    /// queue; unfinished ones lose their claim and contractor ID, so GetNearestConstructionOrder
    /// can hand them out again.
    /// </summary>
    public void ValidateConstructionOrderCompletion(ConstructionOrder constructionOrder)
    {
        tempConstructionObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(constructionOrder.constructionObjectReferenceID);

        if (constructionOrder.isCompleted || constructionOrder == null)
        {
            constructionSimulationData.orderQueue.Remove(constructionOrder);
        }
        else
        {
            constructionOrder.isClaimed = false;
            constructionOrder.claimingContractorReferenceID = string.Empty;
        }
    }
    /// <summary>
    /// Applies the result of a finished order to its object, but only if the work still makes
    /// sense: a construct needs the object to exist and not yet be built, a deconstruct needs it to
    /// exist. When that holds, the object is built or demolished, the counters are adjusted, and
    /// every order for the same object is marked completed with its material released. The order
    /// passed in is always marked completed, even when nothing was applied, so
    /// ValidateConstructionOrderCompletion will remove it.
    /// </summary>
    public void ReportOperationCompletion(ConstructionOrder constructionOrder)
    {
        tempConstructionObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(constructionOrder.constructionObjectReferenceID);

        var objectExistsAndShouldBeCompleted = false;

        if (constructionOrder.operationType == Enums.ConstructionOperation.Construct)
        {
            if (tempConstructionObject == null)
            {
                objectExistsAndShouldBeCompleted = false;
            }
            else if (tempConstructionObject != null && !tempConstructionObject.isBuilt)
            {
                objectExistsAndShouldBeCompleted = true;
            }
            else
            {
                objectExistsAndShouldBeCompleted = false;
            }
        }
        
        else if (constructionOrder.operationType == Enums.ConstructionOperation.Deconstruct)
        {
            if (tempConstructionObject != null)
            {
                objectExistsAndShouldBeCompleted = true;
            }
            else
            {
                objectExistsAndShouldBeCompleted = false;
            }
        }

        if(objectExistsAndShouldBeCompleted)
        {
            switch (constructionOrder.operationType)
            {
                case Enums.ConstructionOperation.Construct:
                    tempConstructionObject.overlay.ToggleConstructionOverlayActivationStatus(false);
                    tempConstructionObject.overlay.TogglePlacementOverlayActivationStatus(false);

                    tempConstructionObject.ChangeToBuilt(true);

                    StatisticsRepository.Instance.nbrOfObjectsToBuild -= 1;

                    if (tempConstructionObject is PlaceableStructure)
                    {
                        StatisticsRepository.Instance.nbrOfStructuresToBuild -= 1;
                    }
                    else if (tempConstructionObject is PlaceableItem)
                    {
                        StatisticsRepository.Instance.nbrOfItemsToBuild -= 1;
                    }

                    break;

                case Enums.ConstructionOperation.Deconstruct:
                    DemolitionController.Instance.DemolishObjectDirectly(tempConstructionObject);

                    StatisticsRepository.Instance.nbrOfObjectsToDemolish -= 1;
                    break;
            }

            tempConstructionObject.overlay.TriggerPlacementEffect();

            // Example: an object with three orders; the first contractor to report completes the
            // object and marks all three completed, so the other two contractors' later reports
            // only set the flag, and each validation removes its order.
            tempConstructionOrderList = GetConstructionOrdersByConstructionObjectReferenceID(tempConstructionObject.GetReferenceID());
            for (int i = 0; i < tempConstructionOrderList.Count(); i++)
            {
                tempConstructionOrderList[i].isCompleted = true;

                if (tempConstructionOrderList[i].hasConstructionMaterialAssigned)
                {
                    RemoveAssociatedConstructionMaterial(tempConstructionOrderList[i].constructionMaterialReferenceID);
                }
            }
        }

        constructionOrder.isCompleted = true;
    }
    /// <summary>
    /// Chooses the lookup strategy for a contractor; an unhandled location leaves the result null.
    /// </summary>
    public ConstructionOrder RequestAvailableConstructionOrder(ContractorController contractor, Enums.ConstructionLocation constructionLocation)
    {
        ConstructionOrder constructionOrder = null;

        switch (constructionLocation)
        {
            case Enums.ConstructionLocation.Near:
                constructionOrder = GetNearestConstructionOrder(contractor.transform.position, contractor.GetPersonReferenceID());
                break;
            case Enums.ConstructionLocation.Random:
                constructionOrder = GetRandomConstructionOrder(contractor.GetPersonReferenceID());
                break;
            default:
                break;
        }

        return constructionOrder;
    }
    /// <summary>
    /// Scans unclaimed orders and claims the one whose object is closest to referencePos. The
    /// search starts from the world diagonal, so any object within the grid can win. The &lt;=
    /// comparison means that on equal distances the later order in the queue wins. Orders still
    /// waiting for material are never candidates; instead, each scan asks for another delivery for
    /// them. Orders whose object can no longer be found are skipped. Returns null when nothing
    /// qualifies, and claims nothing in that case.
    /// </summary>
    public ConstructionOrder GetNearestConstructionOrder(Vector2 referencePos, string claimingContractorReferenceID)
    {
        float shortestDistance = GridController.Instance.WorldDiagonal;
        float potentialDistance = 0;

        tempNearestConstructionOrder = null;
        tempNearestConstructionObject = null;

        for (int i = 0; i < constructionSimulationData.orderQueue.Count; i++)
        {
            if (constructionSimulationData.orderQueue[i].isClaimed)
            {
                continue;
            }

            if (constructionSimulationData.orderQueue[i].shouldHaveConstructionMaterialAssigned && !constructionSimulationData.orderQueue[i].hasConstructionMaterialAssigned)
            {
                tempNearestConstructionObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(constructionSimulationData.orderQueue[i].constructionObjectReferenceID);

                if (tempNearestConstructionObject != null)
                {
                    // Runs for every waiting order on every scan; OrderConstructionMaterial's own
                    // count check limits how many deliveries this actually places.
                    ConstructionController.Instance.OrderConstructionMaterial(tempNearestConstructionObject);
                }
            }
            else
            {
                tempNearestConstructionObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(constructionSimulationData.orderQueue[i].constructionObjectReferenceID);

                if (tempNearestConstructionObject == null)
                {
                    continue;
                }

                potentialDistance = Vector2.Distance(tempNearestConstructionObject.transform.position, referencePos);

                if (potentialDistance <= shortestDistance)
                {
                    shortestDistance = potentialDistance;

                    tempNearestConstructionOrder = constructionSimulationData.orderQueue[i];
                }
            }
        }

        if (tempNearestConstructionOrder != null)
        {
            tempNearestConstructionOrder.isClaimed = true;
            tempNearestConstructionOrder.claimingContractorReferenceID = claimingContractorReferenceID;
        }

        return tempNearestConstructionOrder;
    }
    public ConstructionOrder GetRandomConstructionOrder(string claimingContractorReferenceID)
    {
        return null;
    }
    /// <summary>
    /// Places one construction-material delivery to the delivery site nearest the object, but only
    /// while queued orders outnumber the delivery controller's listed orders. Example: 4 queued
    /// orders and 4 listed deliveries means no new order; 5 queued orders allows one.
    /// </summary>
    public void OrderConstructionMaterial(PlaceableObject constructionObject)
    {
        if (constructionSimulationData.orderQueue.Count > AirportDeliveryController.Instance.allOrdersList.Count)
        {
            AirportDeliveryController.Instance.PlaceOrder(
                    constructionObject,
                    BuildingController.Instance.GetNearestStructure(Enums.StructureType.DeliverySite, constructionObject.transform.position),
                    TimeController.Instance.GetCurrentContinuousTime(),
                    GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName,
                    Enums.DeliveryContainerType.DeliveryBox,
                    Enums.DeliveryContentType.ConstructionMaterial,
                    1,
                    10
                    );
        }
    }
    /// <summary>
    /// Called with a material asset and its position. The material goes to the nearest object that
    /// still has an order waiting for material: the first such order for that object is given the
    /// material, and the material is pointed at the object. If no order is waiting, the material is
    /// removed from the world and returned to the pool. An object with several waiting orders
    /// appears once per order in the ID list, but only the first unmaterialised order is filled per
    /// call.
    /// </summary>
    public void AssignConstructionMaterialToNearestConstructionOrder(string constructionMaterialReferenceID, Vector3 referencePosition)
    {
        tempReferenceIDList.Clear();

        foreach (ConstructionOrder constructionOrder in constructionSimulationData.orderQueue)
        {
            if (constructionOrder.shouldHaveConstructionMaterialAssigned && !constructionOrder.hasConstructionMaterialAssigned)
            {
                tempReferenceIDList.Add(constructionOrder.constructionObjectReferenceID);
            }
        }

        tempObjectList = BuildingController.Instance.GetObjectListByReferenceIDs<PlaceableObject>(tempReferenceIDList);
        tempObjectList = tempObjectList.OrderBy(placeableObject => Vector2.Distance(referencePosition, placeableObject.transform.position)).ToList();

        if (tempObjectList.Count > 0)
        {
            tempConstructionObject = tempObjectList.First();
            
            GetConstructionOrderByConstructionObjectReferenceID(tempConstructionObject.GetReferenceID(), true).AssignConstructionMaterial(constructionMaterialReferenceID);
            (AirportController.Instance.GetAssetByReferenceID(constructionMaterialReferenceID) as GoodsController).AssignContentDestinationObject(tempConstructionObject.GetReferenceID());
        }
        else
        {
            RemoveAssociatedConstructionMaterial(constructionMaterialReferenceID);
        }
    }
    /// <summary>
    /// Walks the queue and gives each order waiting for material the next free material found by
    /// GetAvailableConstructionMaterial. The material is attached to the first unmaterialised order
    /// for the same object, which may be an earlier order than the one at i. The coroutine waits
    /// after each waiting order, and the loop rereads the queue Count every time, so orders added
    /// or removed during a wait are seen.
    /// </summary>
    IEnumerator AttemptReassignConstructionMaterialToConstructionObjects()
    {
        isReassigningConstructionMaterial = true;

        for (int i = 0; i < constructionSimulationData.orderQueue.Count; i++)
        {
            if (constructionSimulationData.orderQueue[i].shouldHaveConstructionMaterialAssigned && !constructionSimulationData.orderQueue[i].hasConstructionMaterialAssigned)
            {
                tempConstructionMaterial = GetAvailableConstructionMaterial();

                if (tempConstructionMaterial != null)
                {
                    GetConstructionOrderByConstructionObjectReferenceID(constructionSimulationData.orderQueue[i].constructionObjectReferenceID, true).AssignConstructionMaterial(tempConstructionMaterial.GetAssetReferenceID());
                    (tempConstructionMaterial as GoodsController).AssignContentDestinationObject(constructionSimulationData.orderQueue[i].constructionObjectReferenceID);
                }

                yield return Utils.veryShortWait;
            }
        }

        isReassigningConstructionMaterial = false;
    }
    /// <summary>
    /// Returns the first unclaimed material that is free to reuse. Material is free when it has no
    /// destination, or when its destination object is already built or can no longer be found; in
    /// those last two cases its destination is cleared before it is returned. Material bound to an
    /// existing object that is not yet built is left alone. Returns null when nothing qualifies.
    /// </summary>
    AssetController GetAvailableConstructionMaterial()
    {
        tempConstructionMaterialList = AirportController.Instance.GetAssetListByContainerAndContentType(Enums.DeliveryContainerType.DeliveryBox, Enums.DeliveryContentType.ConstructionMaterial);

        for (int i = 0; i < tempConstructionMaterialList.Count; i++)
        {
            if (tempConstructionMaterialList[i].GetModel<AssetModel>().isClaimed) { continue; }

            if ((tempConstructionMaterialList[i] as GoodsController).GetContentDestinationObject().Equals(string.Empty))
            {
                return tempConstructionMaterialList[i];
            }
            else
            {
                tempComparingConstructionObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>((tempConstructionMaterialList[i] as GoodsController).GetContentDestinationObject());

                if (tempComparingConstructionObject != null)
                {
                    if (tempComparingConstructionObject.isBuilt)
                    {
                        (tempConstructionMaterialList[i] as GoodsController).AssignContentDestinationObject(string.Empty);
                        return tempConstructionMaterialList[i];
                    }
                }
                else
                {
                    (tempConstructionMaterialList[i] as GoodsController).AssignContentDestinationObject(string.Empty);
                    return tempConstructionMaterialList[i];
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Removes a material asset from the airport's asset list and returns its object to the pool.
    /// An ID that no longer resolves to an asset is ignored.
    /// </summary>
    void RemoveAssociatedConstructionMaterial(string constructionMaterialReferenceID)
    {
        tempConstructionMaterial = AirportController.Instance.GetAssetByReferenceID(constructionMaterialReferenceID);

        if(tempConstructionMaterial != null)
        {
            AirportController.Instance.RemoveFromAssetList(tempConstructionMaterial);
            ObjectPoolController.Instance.RestoreObjectToPool(tempConstructionMaterial.gameObject);
        }
    }
    /// <summary>
    /// Linear search by the order's own ID; returns the first match or null.
    /// </summary>
    public ConstructionOrder GetConstructionOrderByConstructionOrderReferenceID(string constructionOrderReferenceID)
    {
        for (int i = 0; i < constructionSimulationData.orderQueue.Count; i++)
        {
            if (constructionSimulationData.orderQueue[i].constructionOrderReferenceID.Equals(constructionOrderReferenceID))
            {
                return constructionSimulationData.orderQueue[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the first queued order for the object, or null if there is none. With
    /// excludeHasConstructionMaterial true, orders that already have material are skipped, which is
    /// how callers find the next slot that still needs material.
    /// </summary>
    ConstructionOrder GetConstructionOrderByConstructionObjectReferenceID(string constructionObjectReferenceID, bool excludeHasConstructionMaterial)
    {
        for (int i = 0; i < constructionSimulationData.orderQueue.Count; i++)
        {
            if (excludeHasConstructionMaterial)
            {
                if (constructionSimulationData.orderQueue[i].hasConstructionMaterialAssigned)
                {
                    continue;
                }
            }

            if (constructionSimulationData.orderQueue[i].constructionObjectReferenceID.Equals(constructionObjectReferenceID))
            {
                return constructionSimulationData.orderQueue[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Collects all orders for the object into the shared buffer and skips null queue entries. Each
    /// call clears the previous result, because the same list instance is returned every time.
    /// </summary>
    List<ConstructionOrder> GetConstructionOrdersByConstructionObjectReferenceID(string constructionObjectReferenceID)
    {
        tempConstructionOrderList.Clear();
        for (int i = 0; i < constructionSimulationData.orderQueue.Count; i++)
        {
            if (constructionSimulationData.orderQueue[i] != null)
            {
                if (constructionSimulationData.orderQueue[i].constructionObjectReferenceID.Equals(constructionObjectReferenceID))
                {
                    tempConstructionOrderList.Add(constructionSimulationData.orderQueue[i]);
                }
            }
        }

        return tempConstructionOrderList;
    }
    public int GetOrderQueueCount()
    {
        return constructionSimulationData.orderQueue.Count;
    }
    #region Check
    /// <summary>
    /// Counts any order for the object, with or without material, so it is the duplicate check used
    /// before new orders are created.
    /// </summary>
    bool ConstructionOrderDoesNotExists(string constructionObjectReferenceID)
    {
        return GetConstructionOrderByConstructionObjectReferenceID(constructionObjectReferenceID, false) == null;
    }
    #endregion
    /// <summary>
    /// Sets the construction overlay for the given operation, passing whether the object has been
    /// built before.
    /// </summary>
    void AdjustConstructionObjectLayers(PlaceableObject constructionObject, Enums.ConstructionOperation operationType)
    {
        switch (operationType)
        {
            case Enums.ConstructionOperation.Construct:
                constructionObject.overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Construct, constructionObject.hasBeenBuilt);
                break;
            case Enums.ConstructionOperation.Deconstruct:
                constructionObject.overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Deconstruct, constructionObject.hasBeenBuilt);
                break;
        }
    }
    #endregion

    #region Clearing and Purging Methods //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// Starts the clearing coroutine only when construction material exists in the world and no
    /// clearing run is in progress.
    /// </summary>
    public void AttemptClearOrphanedConstructionMaterial()
    {
        if (AirportController.Instance.GetNumberOfAssetsExistingInWorldByContentType(Enums.DeliveryContentType.ConstructionMaterial) > 0 && !isRemovingConstructionMaterial)
        {
            StartCoroutine(SimulateClearingOfUnusedConstructionMaterial());
        }
    }
    /// <summary>
    /// Removes unused construction material one piece at a time, in shuffled order, waiting after
    /// each removal. It stops as soon as the queue gains an order, so material that a new order
    /// could use is kept. Each entry is looked up again by ID, because the list snapshot can be out
    /// of date after a wait. Material that is being handled is skipped.
    /// </summary>
    public IEnumerator SimulateClearingOfUnusedConstructionMaterial()
    {
        isRemovingConstructionMaterial = true;

        tempConstructionMaterialList = AirportController.Instance.GetAssetListByContainerAndContentType(Enums.DeliveryContainerType.DeliveryBox, Enums.DeliveryContentType.ConstructionMaterial);
        Utils.ShuffleList<AssetController>(tempConstructionMaterialList);

        for (int i = 0; i < tempConstructionMaterialList.Count; i++)
        {
            if (constructionSimulationData.orderQueue.Count > 0)
            {
                break;
            }

            tempConstructionMaterial = AirportController.Instance.GetAssetByReferenceID(tempConstructionMaterialList[i].GetAssetReferenceID());

            if (tempConstructionMaterial != null && !tempConstructionMaterial.GetModel<AssetModel>().isBeingHandled)
            {                
                AirportController.Instance.RemoveFromAssetList(tempConstructionMaterial);
                ObjectPoolController.Instance.RestoreObjectToPool(tempConstructionMaterial.gameObject);

                yield return Utils.veryShortWait;
            }
        }

        isRemovingConstructionMaterial = false;
    }
    /// <summary>
    /// Completes every order immediately, then empties the queue. The loop runs over a snapshot
    /// copy, so the iteration is unaffected by changes to the queue, and null entries are skipped.
    /// Because ReportOperationCompletion marks sibling orders completed and checks the object's
    /// state, an object with several orders is built or demolished only once.
    /// </summary>
    public void ForceCompleteConstructionQueue()
    {
        List<ConstructionOrder> tempQueueList = constructionSimulationData.orderQueue.ToList();

        for (int i = 0; i < tempQueueList.Count; i++)
        {
            if (tempQueueList[i] == null)
            {
                continue;
            }

            ReportOperationCompletion(tempQueueList[i]);
        }

        constructionSimulationData.orderQueue.Clear();
    }
    #endregion
}

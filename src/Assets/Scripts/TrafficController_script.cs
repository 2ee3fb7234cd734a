/*
 * Manages road traffic through three shared stores: a registry of vehicles and trailers keyed by
 * reference ID, a queue of vehicles waiting to enter the world, and a grid of road nodes keyed by
 * rounded position. InitializeTrafficController starts two coroutines. SpawnGenericTraffic draws
 * buses or person cars from the object pool and queues them. SpawnQueuedVehicles places the head
 * of the queue at an entry point whose cooldown has run out. GenerateWorldConnectionPoints
 * registers the entry/exit pairs that the spawner picks from. ReturnVehicle undoes a spawn by
 * releasing the vehicle's road nodes, unregistering it and restoring it to the pool.
 */
using Nodes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrafficController : Singleton<TrafficController>
{
    /// <summary>
    /// Keyed by VehicleModel.referenceID. AddVehicleToSpawnQueue registers a vehicle here before
    /// queueing it, so a queued vehicle is already counted as in the world.
    /// </summary>
    private Dictionary<string, VehicleController> allVehicles;
    private Dictionary<string, TrailerController> allTrailers;

    [Header("Vehicle Prefabs")]
    public GameObject busPrefab;
    public GameObject deliveryTruckPrefab;
    public GameObject personCarPrefab;
    public GameObject securityCarPrefab;
    public GameObject fuelTruckPrefab;
    public GameObject serviceTruckPrefab;
    [Space]
    [Header("Trailer Prefabs")]
    public GameObject baggageCart;
    [Space]
    [Header("Location Points")]

    private List<EntryExitPointPair> entryExitPointPairs;
    /// <summary>
    /// Grid spacing between road nodes in world units. It is passed to every RoadNode and used as
    /// the step size in UpdateRoadNodesBetween.
    /// </summary>
    public static int globalRoadNodeOffset = 4;
    /// <summary>
    /// Keys are positions rounded by Utils.RoundVectorByValue to 0.5. CreateNewNode and
    /// GetNodeAtPosition both round the same way, so their lookups line up.
    /// </summary>
    private Dictionary<Vector3, RoadNode> roadNodeList;
    private List<RoadNode> tempRoadNodeList;
    private RoadNode roadNode;
    private Vector3[] vectorArray;
    private Vector2 alteredStartPos;
    private Vector2 alteredEndPos;

    //Set up Location Points
    private GameObject objPlaceholder;
    private Transform roadLocationPointsFolder;
    public GameObject eastVehicleSpawnPoint;
    public GameObject westVehicleExitPoint;
    public GameObject westVehicleSpawnPoint;
    public GameObject eastVehicleExitPoint;
    public bool drawGizmo;

    public bool spawnVehicles;
    public bool spawnGenericTraffic;
    /// <summary>
    /// Scratch fields like this one are shared by the coroutines and the public spawn methods.
    /// Coroutines run on the main thread and yield only at loop boundaries, so one spawn pass
    /// finishes before another method can reuse them.
    /// </summary>
    private GameObject tempVehicleObject;
    private VehicleController tmpVehicle;
    /// <summary>
    /// Processed first-in first-out: SpawnQueuedVehicles always takes index 0.
    /// </summary>
    public List<VehicleController> vehicleQueue;
    /// <summary>
    /// Minimum gap, in continuous game time, between two spawns at the same entry/exit pair.
    /// </summary>
    private int spawnCoolDownMinutes;
    private DateTime lastTimeSpawned;
    private TimeSpan spawnSpan;

    private VehicleController tempVehicle;

    private EntryExitPointPair tempEntryExitPointPair;


    private List<Vector3> tmpPosList;
    private Enums.DayState tempDayState;
    private WorldTime tempWorldTime;

	/// <summary>
	/// Builds the empty collections. It needs a child transform named "RoadLocationPoints", which
	/// holds the generated spawn and exit point objects.
	/// </summary>
	private void Awake()
	{
        base.Awake();
        allVehicles = new Dictionary<string, VehicleController>();
        allTrailers = new Dictionary<string, TrailerController>();
        entryExitPointPairs = new List<EntryExitPointPair>();
        roadNodeList = new Dictionary<Vector3, RoadNode>();
        tempRoadNodeList = new List<RoadNode>();
        tmpPosList = new List<Vector3>();
        roadLocationPointsFolder = transform.Find("RoadLocationPoints").transform;
        vehicleQueue = new List<VehicleController>();
        spawnCoolDownMinutes = 5;
	}

	public void InitializeTrafficController()
	{
        StartCoroutine(SpawnGenericTraffic());
        StartCoroutine(SpawnQueuedVehicles());
	}


    /// <summary>
    /// Creates four point objects under the RoadLocationPoints folder. Only the east spawn and exit
    /// points get positions and rotations, and only that one pair is registered, so every queued
    /// vehicle enters at the east spawn point facing 90° around z.
    /// </summary>
    public void GenerateWorldConnectionPoints()
	{
        var worldSize = GridController.Instance.WorldSize;
        eastVehicleSpawnPoint = new GameObject("EastVehicleSpawnPoint");
        eastVehicleSpawnPoint.transform.SetParent(roadLocationPointsFolder);
        westVehicleExitPoint = new GameObject("WestVehicleExitPoint");
        westVehicleExitPoint.transform.SetParent(roadLocationPointsFolder);
        westVehicleSpawnPoint = new GameObject("WestVehicleSpawnPoint");
        westVehicleSpawnPoint.transform.SetParent(roadLocationPointsFolder);
        eastVehicleExitPoint = new GameObject("EastVehicleExitPoint");
        eastVehicleExitPoint.transform.SetParent(roadLocationPointsFolder);
        eastVehicleSpawnPoint.transform.position = new Vector2(worldSize.x / 2F + 7, -175F);
        eastVehicleSpawnPoint.transform.eulerAngles = new Vector3(0, 0, 90);
        eastVehicleExitPoint.transform.position = new Vector2(Utils.RoundToNearestGivenNumber(worldSize.x / 2, 4) + 0.5f, -199.5f);
        eastVehicleExitPoint.transform.eulerAngles = new Vector3(0, 0, 0);
        entryExitPointPairs.Add(new EntryExitPointPair(eastVehicleSpawnPoint.transform, eastVehicleExitPoint.transform));


    }

    /// <summary>
    /// Maps a vehicle type to its prefab. The four fuel-truck variants share fuelTruckPrefab, and
    /// any unlisted type gives null.
    /// </summary>
    public GameObject GetVehicleGameObject(Enums.VehicleType vehicleType)
	{
        switch(vehicleType)
		{
            case Enums.VehicleType.Bus:
                return busPrefab;
            case Enums.VehicleType.PersonCar:
                return personCarPrefab;
            case Enums.VehicleType.SecurityCar:
                return securityCarPrefab;
            case Enums.VehicleType.FuelTruck:
            case Enums.VehicleType.FuelTruckAvgas100LL:
            case Enums.VehicleType.FuelTruckJetA1:
            case Enums.VehicleType.AviationFuelSupplyTruck:
                return fuelTruckPrefab;
            case Enums.VehicleType.ServiceTruck:
                return serviceTruckPrefab;
            case Enums.VehicleType.DeliveryTruck:
                return deliveryTruckPrefab;
            default:
                return null;
		}
	}

    /// <summary>
    /// Every 5–10 seconds, and only while spawnGenericTraffic is set, it picks at most one pooled
    /// bus or person car. Inbound demand is checked first (half the time, 60% bus), then a
    /// time-of-day bus chance, then outbound demand. The vehicle is queued only if the world count
    /// plus the queue count of that type is below twice the matching structure count. For example,
    /// 3 bus stops allow queueing until the combined bus count reaches 6.
    /// </summary>
    private IEnumerator SpawnGenericTraffic()
	{
        int numberOfVehiclesInWorld = 0;
        int numberOfVehicleInQueue = 0;
        int numberOfRelatedVehicleStructuresInWorld = 0;
        float chance = 0;
        Enums.VehicleType spawnedVehicleType = Enums.VehicleType.Unspecified;
        while(true)
		{
            yield return new WaitForSeconds(Utils.RandomRangeF(5, 10));
            if(spawnGenericTraffic)
			{
                tempVehicleObject = null;
                // Arrival traffic is considered only when the airport status is on, or when
                // employees still need bringing in.
                if(AirportController.Instance.AirportData.airportStatus || AirportController.Instance.NeedToBringPersonsToAirportExist(Enums.PersonType.Employee, Enums.PersonWealthClass.Any, Enums.VehicleType.Any))
				{
                    if(AirportController.Instance.NeedToBringPersonsToAirportExist(Enums.PersonType.Any, Enums.PersonWealthClass.Any, Enums.VehicleType.Any) && Utils.ChanceOccured(0.5f))
					{
                        if(Utils.ChanceOccured(0.6f))
						{
                            spawnedVehicleType = Enums.VehicleType.Bus;
                            tempVehicleObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bus, false);
                        }
                        else
						{
                            spawnedVehicleType = Enums.VehicleType.PersonCar;
                            tempVehicleObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.PersonCar, false);
                        }
					}
                    if(tempVehicleObject == null)
					{
                        chance = 0;
                        tempDayState = TimeController.Instance.GetCurrentDayState();
                        // Evening and night give 5% only at hour 23, or at hours 0–4 with the
                        // NightFlights upgrade, and 0% otherwise. Every other day state gives 20%.
                        if(tempDayState == Enums.DayState.Evening || tempDayState == Enums.DayState.Night)
						{
                            tempWorldTime = TimeController.Instance.GetCurrentWorldTime();
                            if (tempWorldTime.Time.Hour > 22 || (tempWorldTime.Time.Hour >= 0 && tempWorldTime.Time.Hour <= 4 && AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.NightFlights)))
							{
                                chance = 0.05f;
							}
                            else
							{
                                chance = 0;
							}
						}
                        else
						{
                            chance = 0.2f;
						}
                        if(Utils.ChanceOccured(chance))
						{
                            spawnedVehicleType = Enums.VehicleType.Bus;
                            tempVehicleObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bus, false);
                        }
                    }
				}
                // Outbound demand always yields a bus, but only if nothing was picked above.
                if(tempVehicleObject == null && AirportController.Instance.NeedToBringPersonsFromAirportExist())
				{
                    spawnedVehicleType = Enums.VehicleType.Bus;
                    tempVehicleObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bus, false);
                }
                if(tempVehicleObject != null)
				{
                    // spawnedVehicleType and the three counters persist across loop passes. Only
                    // Bus or PersonCar can be picked here, so one of these branches always
                    // refreshes them.
                    if(spawnedVehicleType == Enums.VehicleType.Bus)
					{
                        numberOfVehicleInQueue = TrafficController.Instance.GetNbrOfVehiclesInQueueByType(Enums.VehicleType.Bus);
                        numberOfVehiclesInWorld = TrafficController.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.Bus);
                        numberOfRelatedVehicleStructuresInWorld = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.BusStop).Count;
					}
                    else if(spawnedVehicleType == Enums.VehicleType.PersonCar)
					{
                        numberOfVehicleInQueue = TrafficController.Instance.GetNbrOfVehiclesInQueueByType(Enums.VehicleType.PersonCar);
                        numberOfVehiclesInWorld = TrafficController.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.PersonCar);
                        numberOfRelatedVehicleStructuresInWorld = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.CarDropOff).Count;
                    }
                    if (numberOfVehiclesInWorld + numberOfVehicleInQueue < numberOfRelatedVehicleStructuresInWorld * 2)
					{
                        tempVehicleObject.GetComponent<IPoolableObject>().Initialize();
                        AddVehicleToSpawnQueue(tempVehicleObject.GetComponent<VehicleController>());
					}
                    
                }
            }
		}
	}

    /// <summary>
    /// Queues a vehicle of the given type at priority. Bus and ContractorShuttle both come from the
    /// bus pool. An aviation fuel supply truck is instantiated inactive from the prefab, and only
    /// when the airport has a road checkpoint and a fuel depot. Any other type leaves
    /// tempVehicleObject null and nothing is queued.
    /// </summary>
    public void SpawnVehicleInstantly(Enums.VehicleType vehicleType)
	{
        tempVehicleObject = null;
        switch(vehicleType)
		{
            case Enums.VehicleType.Bus:
            case Enums.VehicleType.ContractorShuttle:
                tempVehicleObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bus, false);
                break;
            case Enums.VehicleType.DeliveryTruck:
                tempVehicleObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.DeliveryTruck, false);
                break;
            case Enums.VehicleType.AviationFuelSupplyTruck:
                if(AirportController.Instance.HasRoadCheckpoint() && AirportController.Instance.hasFuelDepot)
				{
                    tempVehicleObject = Instantiate(TrafficController.Instance.fuelTruckPrefab, FolderController.Instance.GetFolder("vehicle"));
                    tempVehicleObject.SetActive(false);
				}
                break;
		}
        if(tempVehicleObject != null)
		{
            tempVehicleObject.GetComponent<IPoolableObject>().Initialize();
            // The pooled prefabs carry the generic type, so the specific variant is written into
            // the model after Initialize().
            switch(vehicleType)
			{
                case Enums.VehicleType.AviationFuelSupplyTruck:
                    tempVehicleObject.GetComponent<FuelTruckController>().GetModel<FuelTruckModel>().vehicleType = Enums.VehicleType.AviationFuelSupplyTruck;
                    break;
                case Enums.VehicleType.ContractorShuttle:
                    tempVehicleObject.GetComponent<BusController>().GetModel<BusModel>().vehicleType = Enums.VehicleType.ContractorShuttle;
                    break;
			}
            AddVehicleToSpawnQueue(tempVehicleObject.GetComponent<VehicleController>(), true);
		}
	}

    /// <summary>
    /// Checks once per second. Nothing spawns while the queue is empty, while spawnVehicles is off,
    /// or while TimeController is advancing time. The head is dequeued only when an entry pair is
    /// free, so a blocked head stays queued rather than being lost.
    /// </summary>
    private IEnumerator SpawnQueuedVehicles()
	{
        while(true)
		{
            if(vehicleQueue.Count > 0 && spawnVehicles && TimeController.Instance.isAdvancingTime == false)
			{
                tempEntryExitPointPair = GetAvailableEntryPoint();
                if (tempEntryExitPointPair != null)
				{
                    tempVehicle = vehicleQueue[0];
                    vehicleQueue.RemoveAt(0);
                    if(tempVehicle != null)
					{
                        tempVehicle.transform.position = tempEntryExitPointPair.entryPoint.transform.position;
                        tempVehicle.transform.eulerAngles = tempEntryExitPointPair.entryPoint.transform.eulerAngles;
                        // The vehicle is launched at top speed and is told which exit point
                        // belongs to the entry it used.
                        tempVehicle.GetModel<VehicleModel>().assignedExitPoint = tempEntryExitPointPair.exitPoint.position;
                        tempVehicle.GetModel<VehicleModel>().currentSpeed = tempVehicle.GetModel<VehicleModel>().topSpeed;
                        tempVehicle.Launch();
					}
				}
			}
            yield return Utils.oneSecondWait;
		}
	}

    public int GetNbrOfVehiclesInQueueByType(Enums.VehicleType vehicleType)
	{
        int vehicleNbr = 0;
        for(int i = 0; i < vehicleQueue.Count; i++)
		{
            if(vehicleQueue[i].VehicleModel.vehicleType == vehicleType)
			{
                vehicleNbr++;
			}
		}
        return vehicleNbr;
	}

    public int GetNbrOfVehiclesInWorldByType(Enums.VehicleType vehicleType)
	{
        int vehicleNbr = 0;
        foreach(KeyValuePair<string, VehicleController> kvp in allVehicles)
		{
            if(kvp.Value.VehicleModel.vehicleType == vehicleType)
			{
                vehicleNbr++;
			}
		}
        return vehicleNbr;
	}

    /// <summary>
    /// Fuel-truck variants are reset to the generic FuelTruck type so that the pooled object no
    /// longer carries the variant. The vehicle's road nodes are released before it leaves the
    /// registry and returns to the pool.
    /// </summary>
    public void ReturnVehicle(VehicleController vc)
	{
        if(vc.VehicleModel.vehicleType == Enums.VehicleType.FuelTruckAvgas100LL || vc.VehicleModel.vehicleType == Enums.VehicleType.FuelTruckJetA1 || vc.VehicleModel.vehicleType == Enums.VehicleType.AviationFuelSupplyTruck)
		{
            vc.VehicleModel.vehicleType = Enums.VehicleType.FuelTruck;
		}
        vc.ReleaseAllNodes();
        RemoveVehicleFromList(vc);
        ObjectPoolController.Instance.RestoreObjectToPool(vc.gameObject);
    }

    /// <summary>
    /// Starts at a random index and scans forward. If it reaches the end, a new random start is
    /// drawn. entryPairCount caps the total checks at the number of pairs, so a pair can be checked
    /// twice while another is never checked. With 3 pairs and a start of 2: pair 2 is checked (1
    /// check), then a new start of 0 checks pairs 0 and 1 (3 checks), and null is returned.
    /// </summary>
    private EntryExitPointPair GetAvailableEntryPoint()
	{
        int entryPairCount = 0;
        while(true)
		{
            int randomIndex = Utils.RandomRangeI(0, entryExitPointPairs.Count - 1);
            for (int i = randomIndex; i < entryExitPointPairs.Count; i++)
            {
                EntryExitPointPair entryExitPointPair = entryExitPointPairs[i];
                if (IsEntryPointAvailable(entryExitPointPair))
                {
                    return entryExitPointPair;
                }
                entryPairCount++;
                if (entryPairCount >= entryExitPointPairs.Count)
                {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Checking availability also claims the pair by stamping timeLastSpawned, so a successful call
    /// starts the 5-minute cooldown whether or not a vehicle is then placed.
    /// </summary>
    private bool IsEntryPointAvailable(EntryExitPointPair entryExitPointPair)
    {
        spawnSpan = TimeController.Instance.GetCurrentContinuousTime() - entryExitPointPair.timeLastSpawned;
        if (spawnSpan.TotalMinutes >= spawnCoolDownMinutes)
        {
            entryExitPointPair.timeLastSpawned = TimeController.Instance.GetCurrentContinuousTime();
            return true;
        }
        return false;
    }

    public GameObject GetTrailerGameObject(Enums.TrailerType trailerType)
	{
        switch(trailerType)
		{
            case Enums.TrailerType.BaggageCart:
                return baggageCart;
		}
        return null;
	}

    /// <summary>
    /// Always takes from the BaggageCart pool, then initializes, launches and registers the trailer
    /// before returning it.
    /// </summary>
    public TrailerController SpawnTrailer(Enums.TrailerType trailerType)
	{
        GameObject newTrailerObj = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.BaggageCart, true);
        TrailerController trailerController = newTrailerObj.GetComponent<TrailerController>();
        trailerController.Initialize();
        trailerController.Launch();
        AddTrailerToList(trailerController);
        return trailerController;
	}

    /// <summary>
    /// A normal add goes to the tail. A prioritized add goes to index 1 when the queue is not
    /// empty, so the vehicle about to spawn keeps its place: [A, B] becomes [A, X, B].
    /// </summary>
    public void AddVehicleToSpawnQueue(VehicleController vehicle, bool prioritize = false)
	{
        AddVehicleToList(vehicle);
        if (prioritize == false)
        {
            vehicleQueue.Add(vehicle);
        }
        else
        {
            int insertIndex = vehicleQueue.Count > 0 ? 1 : 0;
            vehicleQueue.Insert(insertIndex, vehicle);
        }
    }

    public void UpdateAllRoadNodes()
    {
        foreach (KeyValuePair<Vector3, RoadNode> kvp in roadNodeList)
        {
            kvp.Value.updateNode();
        }
    }

    public void UpdateRoadNodeAtPos(Vector2 position)
    {
        RoadNode nodeToUpate = GetNodeAtPosition(position);
        if(nodeToUpate != null)
		{
            nodeToUpate.updateNode();
        }
    }

    /// <summary>
    /// Widens the box between the two positions by half a node spacing on each side (4 / 2 = 2 in
    /// integer math), then walks a grid at the node spacing with one extra row and column on every
    /// edge. Positions with no node are skipped. For example, (10,10) and (18,10) become (8,8) and
    /// (20,12), giving ranges of −3 and −1, a 4×2 grid, and 6×4 = 24 probed positions.
    /// </summary>
    public void UpdateRoadNodesBetween(Vector2 firstPos, Vector2 secondPos)
	{
        tmpPosList.Clear();
        firstPos = new Vector2(Utils.RoundToNearestGivenNumber(firstPos.x - (globalRoadNodeOffset / 2), 0.5f), Utils.RoundToNearestGivenNumber(firstPos.y - (globalRoadNodeOffset / 2), 0.5f));
        secondPos = new Vector2(Utils.RoundToNearestGivenNumber(secondPos.x + (globalRoadNodeOffset / 2), 0.5f), Utils.RoundToNearestGivenNumber(secondPos.y + (globalRoadNodeOffset / 2), 0.5f));
        float xRange = (float)System.Math.Round((firstPos.x - secondPos.x) / globalRoadNodeOffset);
        float yRange = (float)System.Math.Round((firstPos.y - secondPos.y) / globalRoadNodeOffset);
        Vector2 gridSize = new Vector2(System.Math.Abs(xRange) + 1, System.Math.Abs(yRange) + 1);
        for (int x = -1; x < gridSize.x + 1; x++)
        {
            for (int y = -1; y < gridSize.y + 1; y++)
            {
                tmpPosList.Add(new Vector2(firstPos.x - x * globalRoadNodeOffset, firstPos.y - y * globalRoadNodeOffset));
            }
        }
        for(int i = 0; i < tmpPosList.Count; i++)
		{
            RoadNode nodeToUpdate = GetNodeAtPosition(tmpPosList[i]);
            if(nodeToUpdate != null)
			{
                nodeToUpdate.updateNode();
            }
		}
	}

    /// <summary>
    /// If a node already exists at the rounded position, that node is returned and the new name,
    /// type, flag and action are ignored.
    /// </summary>
    public RoadNode CreateNewNode(Vector3 position, string name, Enums.RoadType roadType, bool nodeNonDriveable, Action UpdateNodeAction)
	{
        //gets added to roadNodeList on creation;
        RoadNode newRoadNode = null;
        position = Utils.RoundVectorByValue(position, 0.5f);
        if (!roadNodeList.ContainsKey(position))
        {
            newRoadNode = new RoadNode(position, name, roadType, TrafficController.globalRoadNodeOffset, nodeNonDriveable, UpdateNodeAction);
            AddToRoadNodeList(newRoadNode);
        }
        else
		{
            newRoadNode = GetNodeAtPosition(position);
		}
        return newRoadNode;
	}

    public void AddToRoadNodeList(RoadNode rn)
	{
        if(rn != null && !roadNodeList.ContainsKey(rn.worldPosition))
		{
            roadNodeList.Add(rn.worldPosition, rn);
        }
	}

    public void RemoveNode(RoadNode rn)
	{
        roadNodeList.Remove(rn.worldPosition);
	}

    public void ClearRoadNodesList()
    {
        roadNodeList.Clear();
    }

    /// <summary>
    /// Both returns every node. Any other type counts only nodes whose roadType equals it exactly.
    /// </summary>
    public int GetSizeOfListByRoadType(Enums.RoadType roadType)
	{
        if(roadType == Enums.RoadType.Both)
		{
            return roadNodeList.Count;
		}
        return roadNodeList.Where(rn => (rn.Value.roadType == roadType)).Count();
	}

    public List<RoadNode> GetRoadNodeList()
	{
        return roadNodeList.Values.ToList();
	}

    /// <summary>
    /// Returns the shared tempRoadNodeList, which is cleared on every call, so a list from an
    /// earlier call changes under its holder. Null and non-drivable nodes are left out.
    /// </summary>
    public List<RoadNode> GetRoadNodeListByRoadType(Enums.RoadType roadType)
    {
        tempRoadNodeList.Clear();
        foreach (KeyValuePair<Vector3, RoadNode> kvp in roadNodeList)
        {
            if (kvp.Value == null)
            {
                continue;
            }
            if (kvp.Value.nodeNonDrivable == true)
            {
                continue;
            }
            if (kvp.Value.roadType == roadType)
            {
                tempRoadNodeList.Add(kvp.Value);
            }
        }
        return tempRoadNodeList;
    }

    public int GetRoadNodeListCount()
    {
        return roadNodeList.Count;
    }

    public void UnoccupyAllRoadNodes()
    {
        foreach (KeyValuePair<Vector3, RoadNode> rn in roadNodeList)
        {
            rn.Value.SetAsUnoccupied();
        }
    }

    /// <summary>
    /// Linear scan over drivable nodes of exactly the given roadType. The search starts at
    /// GridController.MaxSize, so nodes farther than that never win, and null comes back when
    /// nothing qualifies.
    /// </summary>
    public RoadNode GetNearestNode(Vector2 position, Enums.RoadType roadType)
    {
        RoadNode rn = null;
        float tempDistance = GridController.Instance.MaxSize;
        foreach (KeyValuePair<Vector3, RoadNode> node in roadNodeList)
        {
            if (node.Value.roadType != roadType)
            {
                continue;
            }
            if (node.Value.nodeNonDrivable == true)
            {
                continue;
            }
            var distance = Vector3.Distance(node.Value.worldPosition, position);
            if (distance < tempDistance)
            {
                rn = node.Value;
                tempDistance = distance;
            }
        }
        return rn;
    }

    public RoadNode GetRanomNodeByRoadType(Enums.RoadType roadType)
    {
        tempRoadNodeList = GetRoadNodeListByRoadType(roadType);
        return tempRoadNodeList[Utils.RandomRangeI(0, tempRoadNodeList.Count - 1)];
    }

    public RoadNode GetNodeAtPosition(Vector3 pos)
    {
        roadNode = null;
        roadNodeList.TryGetValue(Utils.RoundVectorByValue(pos, 0.5f), out roadNode);
        return roadNode;
    }

    /// <summary>
    /// Passing Both restricts the search to nodes whose own roadType is Both.
    /// </summary>
    public Enums.RoadType GetRoadTypeAtPosition(Vector2 position)
    {
        return GetNearestNode(position, Enums.RoadType.Both).roadType;
    }

    public void AddVehicleToList(VehicleController vc)
	{
        if(!allVehicles.ContainsKey(vc.VehicleModel.referenceID))
		{
            allVehicles.Add(vc.VehicleModel.referenceID, vc);
		}
	}

    public void RemoveVehicleFromList(VehicleController vc)
	{
        allVehicles.Remove(vc.VehicleModel.referenceID);
	}

    public Dictionary<string, VehicleController> GetVehicleList()
	{
        return allVehicles;
	}

    /// <summary>
    /// `as T` gives null both when the ID is unknown and when the stored vehicle is not a T.
    /// </summary>
    public T GetVehicleByReferenceID<T>(string referenceID) where T : VehicleController
    {
        VehicleController vehicleToReturn = null;
        allVehicles.TryGetValue(referenceID, out vehicleToReturn);
        return vehicleToReturn as T;
    }

    public bool CheckIfVehicleExists(string referenceID)
	{
        return GetVehicleByReferenceID<VehicleController>(referenceID) != null;
	}

    /// <summary>
    /// Destroys every registered vehicle's game object before emptying the registry.
    /// </summary>
    public void ClearVehicleList()
	{
        foreach(KeyValuePair<string, VehicleController> kvp in allVehicles)
		{
            VehicleController currentVehicle = kvp.Value;
            Destroy(currentVehicle.gameObject);
		}
        allVehicles.Clear();
	}

    /// <summary>
    /// Returns the first vehicle in dictionary order that is inside the area. If that vehicle is
    /// not a T, the result is null and the scan does not continue.
    /// </summary>
    public T GetVehicleFromPosition<T>(Vector3 position, int range) where T : VehicleController
	{
        foreach(KeyValuePair<string, VehicleController> kvp in allVehicles)
		{
            if(Utils.IsPositionWithinArea(kvp.Value.transform.position, range, position))
			{
                return kvp.Value as T;
			}
		}
        return null;
	}

    public void AddTrailerToList(TrailerController trailer)
    {
        if (!allTrailers.ContainsKey(trailer.GetModel<TrailerModel>().referenceID))
        {
            allTrailers.Add(trailer.GetModel<TrailerModel>().referenceID, trailer);
        }
    }

    public void RemoveTrailerFromList(TrailerController trailer)
    {
        allTrailers.Remove(trailer.GetModel<TrailerModel>().referenceID);
    }

    public Dictionary<string, TrailerController> GetTrailerList()
    {
        return allTrailers;
    }

    public T GetTrailerByReferenceID<T>(string referenceID) where T : TrailerController
    {
        TrailerController trailerToReturn = null;
        allTrailers.TryGetValue(referenceID, out trailerToReturn);
        return trailerToReturn as T;
    }

    public void ClearTrailerList()
    {
        allTrailers.Clear();
    }

    /// <summary>
    /// The null check is needed because the editor can draw gizmos before Awake has built the
    /// dictionary. Each node is shown as a sphere, green when activated and red otherwise, with a
    /// yellow bar toward each linked neighbour.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (roadNodeList != null)
        {
            foreach (KeyValuePair<Vector3, Nodes.RoadNode> kvp in roadNodeList)
            {
                if (kvp.Value != null)
                {
                    //Color changes 
                    if (kvp.Value.activated)
                        Gizmos.color = Color.green;
                    else
                        Gizmos.color = Color.red;

                    ////Drawing the main node
                    Gizmos.DrawSphere(kvp.Value.worldPosition, 0.2f);

                    //Color changes 
                    ////Drawing the directions
                    Gizmos.color = Color.yellow;
                    if (kvp.Value.frontNode != null)
                    {
                        Gizmos.DrawCube(new Vector2(kvp.Value.worldPosition.x, kvp.Value.worldPosition.y + 1), new Vector2(0.5f, 1f));
                    }
                    if (kvp.Value.rightNode != null)
                    {
                        Gizmos.DrawCube(new Vector2(kvp.Value.worldPosition.x + 1, kvp.Value.worldPosition.y), new Vector2(1f, 0.5f));
                    }
                    if (kvp.Value.backNode != null)
                    {
                        Gizmos.DrawCube(new Vector2(kvp.Value.worldPosition.x, kvp.Value.worldPosition.y - 1), new Vector2(0.5f, 1f));
                    }
                    if (kvp.Value.leftNode != null)
                    {
                        Gizmos.DrawCube(new Vector2(kvp.Value.worldPosition.x - 1, kvp.Value.worldPosition.y), new Vector2(1, 0.5f));
                    }
                }
            }
        }

    }
}

public class EntryExitPointPair
{
    public Transform entryPoint;
    public Transform exitPoint;
    /// <summary>
    /// Starts at DateTime.MinValue, so a new pair passes the cooldown check at once.
    /// </summary>
    public DateTime timeLastSpawned;

    public EntryExitPointPair(Transform entryPoint, Transform exitPoint)
    {
        this.entryPoint = entryPoint;
        this.exitPoint = exitPoint;
    }
}

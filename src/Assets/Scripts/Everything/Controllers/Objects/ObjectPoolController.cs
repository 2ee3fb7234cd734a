/*
 * Keeps reusable, inactive copies of people, luggage, vehicles, structures and sprite objects in
 * per-type queues, with each copy parented under a named child transform of this object.
 * InitializePool must run first: it builds the queues, finds the pool transforms and starts a
 * coroutine that pre-spawns fixed batches and then starts a validation loop running once per
 * frame. That loop grows or shrinks several pools by one object per frame, based on the share of
 * each pool's children that are idle. Callers take objects with GetObject and hand them back with
 * RestoreObjectToPool. Three switch methods map a pool type to its prefab, queue and parent
 * transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adding a pool type needs a queue field, a parent transform found in InitializePool, and matching
/// cases in DetermineGameObject, DetermineQueue and DetermineTransform, because InstantiateObject
/// reads all three for the same type.
/// </summary>
public class ObjectPoolController : MonoBehaviour {
    #region BEFOREHAND
    /// <summary>
    /// Set in Awake with no check for an existing instance, so if several controllers exist, the
    /// last one to wake becomes the shared instance.
    /// </summary>
    public static ObjectPoolController Instance;

    private IPoolableObject poolableObject;

    [Header("ObjectPool Enabling")]
    public bool enableSimulateObjectPooling;
    public bool enableTileObjectPooling;

    /// <summary>
    /// Every spawned object is moved to this point's position and rotation before it is
    /// deactivated. StartUpPool overwrites any value assigned in the Inspector.
    /// </summary>
    public Transform genericSpawnPoint;

    [Space]
    [Header("Person Prefabs")]
    public GameObject person;
    /// <summary>
    /// Instantiated as a child of about one in twenty spawned people, to give them a looping
    /// terminal sound.
    /// </summary>
    public GameObject terminalAmbiance;

    [Header("Asset Prefabs")]
    public GameObject bag;
    public GameObject tool;

    [Header("Commodity Prefabs")]
    public GameObject goods;

    [Header("Other")]
    public GameObject genericSpriteObject;

    /// <summary>
    /// Each queue holds only the idle objects of one type. Dequeuing hands an object out, and
    /// RestoreObjectToPool enqueues it again.
    /// </summary>
    private Queue<GameObject> passengers;
    private Queue<GameObject> employees;
    private Queue<GameObject> contractors;

    private Queue<GameObject> bags;
    private Queue<GameObject> tools;

    private Queue<GameObject> commodities;

    private Queue<GameObject> cars;
    private Queue<GameObject> busses;
    private Queue<GameObject> deliveryTrucks;

    private Queue<GameObject> baggageCarts;

    private Queue<GameObject> terminalFoundations;
    private Queue<GameObject> terminalWalls;
    private Queue<GameObject> zoneTiles;
    private Queue<GameObject> baggageBelts;
    private Queue<GameObject> queuePoints;

    private Queue<GameObject> sidewalks;
    private Queue<GameObject> tarmacs;
    private Queue<GameObject> genericRoads;
    private Queue<GameObject> serviceRoads;
    private Queue<GameObject> smallTaxiways;
    private Queue<GameObject> largeTaxiways;

    private Queue<GameObject> genericSpriteObjects;

    /// <summary>
    /// Parent of the structure and item pools. It is looked up before them because their transforms
    /// are found beneath it.
    /// </summary>
    private Transform placeablePool;

    /// <summary>
    /// Each pool transform parents both idle objects and any handed-out objects that stay parented
    /// under it, so its childCount is the denominator of the availability ratio.
    /// </summary>
    private Transform passengerPool;
    private Transform employeePool;
    private Transform contractorPool;

    private Transform bagPool;
    private Transform toolPool;

    private Transform goodsPool;

    private Transform carPool;
    private Transform busPool;
    private Transform deliveryTruckPool;

    private Transform baggageCartPool;

    private Transform terminalFoundationPool;
    private Transform terminalWallPool;
    private Transform zoneTilePool;
    private Transform baggageBeltPool;
    private Transform queuePointPool;

    private Transform sidewalkPool;
    private Transform tarmacPool;
    private Transform genericRoadPool;
    private Transform serviceRoadPool;
    private Transform smallTaxiwayPool;
    private Transform largeTaxiwayPool;

    private Transform genericSpriteObjectPool;

    private GameObject referenceObject;
    /// <summary>
    /// Scratch fields shared across calls. They are overwritten on every lookup, so their values
    /// only mean something within the call that set them.
    /// </summary>
    private Transform tmpTransform;
    private GameObject tmpObject;
    private GameObject tmpReturnObject;
    private Queue<GameObject> tempRemovalQueue;

    /// <summary>
    /// Inspector mirrors of the queue sizes, rewritten every frame by ValidateObjectPools. Editing
    /// them changes no pool.
    /// </summary>
    [Space]
    [Header("Pool Variables")]
    public int pooledPassengers;
    public int pooledEmployees;
    public int pooledContractors;

    [Space]
    public int pooledBags;
    public int pooledTools;

    [Space]
    public int pooledCommodities;

    [Space]
    public int pooledCars;
    public int pooledBusses;
    public int pooledDeliveryTrucks;

    [Space]
    public int pooledBaggageCarts;

    [Space]
    public int pooledTerminalFoundations;
    public int pooledTerminalWalls;
    public int pooledZoneTiles;

    [Space]
    public int pooledBaggageBelts;
    public int pooledQueuePoints;

    [Space]
    public int pooledSidewalks;
    public int pooledTarmacs;
    public int pooledGenericRoads;
    public int pooledServiceRoads;
    public int pooledSmallTaxiways;
    public int pooledLargeTaxiways;

    [Space]
    public int pooledGenericSpriteObjects;

    /// <summary>
    /// Counts person spawns, so that every twentieth increment attaches an ambiance audio child.
    /// </summary>
    private int personCounter;

    /// <summary>
    /// Shared by InstantiateObject and the structure overload of GetObject. That overload reuses
    /// whatever queue this holds when neither of its type checks matches.
    /// </summary>
    private Queue<GameObject> tmpQueue = new Queue<GameObject>();
    #endregion

    #region UNITY LOOP

    /// <summary>
    /// Only registers the singleton. Pools stay null until InitializePool is called, so GetObject
    /// must not be used before then.
    /// </summary>
    public void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Must run before any GetObject or RestoreObjectToPool call, because every queue is null until
    /// it is created here. The child names below must exist exactly in the hierarchy.
    /// </summary>
    public void InitializePool() {

        // Create important lists
        passengers = new Queue<GameObject>();
        employees = new Queue<GameObject>();
        contractors = new Queue<GameObject>();

        bags = new Queue<GameObject>();
        tools = new Queue<GameObject>();

        commodities = new Queue<GameObject>();

        genericSpriteObjects = new Queue<GameObject>();

        cars = new Queue<GameObject>();
        busses = new Queue<GameObject>();
        deliveryTrucks = new Queue<GameObject>();

        baggageCarts = new Queue<GameObject>();

        terminalFoundations = new Queue<GameObject>();
        terminalWalls = new Queue<GameObject>();
        zoneTiles = new Queue<GameObject>();
        baggageBelts = new Queue<GameObject>();
        queuePoints = new Queue<GameObject>();

        sidewalks = new Queue<GameObject>();
        tarmacs = new Queue<GameObject>();
        genericRoads = new Queue<GameObject>();
        serviceRoads = new Queue<GameObject>();
        smallTaxiways = new Queue<GameObject>();
        largeTaxiways = new Queue<GameObject>();

        // Transform.Find returns null when no child has that name. The later Find calls on
        // placeablePool would then throw a NullReferenceException.
        placeablePool = this.transform.Find("PlaceablePool");

        Transform personPoolTransform = this.transform.Find("PersonPool");

        // Calling .transform on a missing child throws, so a renamed child under PersonPool stops
        // initialization here.
        passengerPool = personPoolTransform.Find("Passengers").transform;
        employeePool = personPoolTransform.Find("Employees").transform;
        contractorPool = personPoolTransform.Find("Contractors").transform;

        // Bags, tools and commodities are found under PersonPool, not under PlaceablePool.
        bagPool = personPoolTransform.Find("Bags").transform;
        toolPool = personPoolTransform.Find("Tools").transform;

        goodsPool = personPoolTransform.Find("Commodities").transform;

        Transform vehiclePoolTransform = this.transform.Find("VehiclePool");
        carPool = vehiclePoolTransform.Find("Cars").transform;
        busPool = vehiclePoolTransform.Find("Busses").transform;
        deliveryTruckPool = vehiclePoolTransform.Find("DeliveryTrucks").transform;

        // The search goes two levels deep, through Trailers, to reach the baggage cart parent.
        baggageCartPool = vehiclePoolTransform.Find("Trailers").Find("BaggageCarts").transform;

        Transform structurePoolTransform = placeablePool.Find("StructuresPool");

        terminalFoundationPool = structurePoolTransform.transform.Find("TerminalFoundations");
        terminalWallPool = structurePoolTransform.transform.Find("TerminalWalls");
        zoneTilePool = structurePoolTransform.transform.Find("ZoneTiles");

        sidewalkPool = structurePoolTransform.transform.Find("Sidewalks");
        tarmacPool = structurePoolTransform.transform.Find("Tarmacs");
        genericRoadPool = structurePoolTransform.transform.Find("GenericRoads");
        serviceRoadPool = structurePoolTransform.transform.Find("ServiceRoads");
        smallTaxiwayPool = structurePoolTransform.transform.Find("SmallTaxiways");
        largeTaxiwayPool = structurePoolTransform.transform.Find("LargeTaxiways");

        // Items
        Transform itemPoolTransform = placeablePool.Find("ItemsPool");
        // The child named ConveyorBelts backs the baggageBelts queue and the ConveyorBelt pool
        // type.
        baggageBeltPool = itemPoolTransform.Find("ConveyorBelts");
        queuePointPool = itemPoolTransform.Find("QueuePoints");

        Transform otherPoolTransform = this.transform.Find("OtherPool").transform;
        genericSpriteObjectPool = otherPoolTransform.Find("GenericSpriteObjects").transform;

        // Pre-spawning runs as a coroutine, so the batches spread over the following frames
        // instead of all arriving in this call.
        StartCoroutine(StartUpPool());
    }

    /// <summary>
    /// Fills ten pools in fixed batches. Each yield waits for one InstantiateObjects call, which
    /// spawns its whole batch and then yields once, so each batch costs about one frame. Validation
    /// begins only after every batch, when each of these pools starts at a ratio of 1.0.
    /// </summary>
    public IEnumerator StartUpPool() {
        // Requires FolderController.Instance and its locationPointsFolder to exist with a
        // GenericSpawnPoint child, and it must run before any object is spawned, since
        // InstantiateObject reads the point's position.
        this.genericSpawnPoint = FolderController.Instance.locationPointsFolder.Find("GenericSpawnPoint").transform;

        // For example, this batch gives 50 idle passengers under 50 children, an availability
        // ratio of 50 / 50 = 1.0.
        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.Passenger, 50));
        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.Employee, 25));
        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.Contractor, 15));

        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.Bag, 75));
        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.Tool, 10));

        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.PersonCar, 5));
        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.Bus, 5));
        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.DeliveryTruck, 5));

        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.Goods, 30));

        yield return StartCoroutine(InstantiateObjects(Enums.ObjectPoolType.GenericSpriteObject, 30));

        // Started without a yield, so the endless loop runs on its own, and this coroutine ends
        // here.
        StartCoroutine(ValidateObjectPools());
    }

    /// <summary>
    /// Never exits. Each frame, for each checked type, at most one object is added or one is
    /// destroyed, which keeps the idle share of the pool between the low threshold and 1.1. Goods
    /// and baggage carts are not checked, so they change only through GetObject and
    /// RestoreObjectToPool.
    /// </summary>
    private IEnumerator ValidateObjectPools() {

        while (true) {
            // For example, with 50 children and 10 idle passengers, the ratio is 10 / 50 = 0.2,
            // below 0.25, so one passenger is added. The next frame gives 11 / 51, about 0.216, so
            // the pool keeps growing by one per frame until the ratio reaches 0.25.
            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Passenger) < 0.25f) {
                InstantiateObject(Enums.ObjectPoolType.Passenger);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Passenger) > 1.1f) {
                // Any ratio above 1.1 means the queue holds at least one object, so dequeuing one
                // here cannot hit an empty queue.
                RemoveObjectsFromPool(Enums.ObjectPoolType.Passenger, 1);
            }

            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Employee) < 0.25f) {
                InstantiateObject(Enums.ObjectPoolType.Employee);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Employee) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.Employee, 1);
            }

            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Contractor) < 0.25f) {
                InstantiateObject(Enums.ObjectPoolType.Contractor);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Contractor) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.Contractor, 1);
            }

            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Bag) < 0.25f) {
                InstantiateObject(Enums.ObjectPoolType.Bag);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Bag) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.Bag, 1);
            }

            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Tool) < 0.25f) {
                InstantiateObject(Enums.ObjectPoolType.Tool);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Tool) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.Tool, 1);
            }

            // Vehicles use a lower floor of 0.15, so fewer idle cars, buses and trucks are kept
            // before the pool grows.
            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.PersonCar) < 0.15f) {
                InstantiateObject(Enums.ObjectPoolType.PersonCar);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.PersonCar) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.PersonCar, 1);
            }

            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Bus) < 0.15f) {
                InstantiateObject(Enums.ObjectPoolType.Bus);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.Bus) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.Bus, 1);
            }

            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.DeliveryTruck) < 0.15f) {
                InstantiateObject(Enums.ObjectPoolType.DeliveryTruck);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.DeliveryTruck) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.DeliveryTruck, 1);
            }

            if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.GenericSpriteObject) < 0.25f) {
                InstantiateObject(Enums.ObjectPoolType.GenericSpriteObject);
            } else if (GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType.GenericSpriteObject) > 1.1f) {
                RemoveObjectsFromPool(Enums.ObjectPoolType.GenericSpriteObject, 1);
            }

            // These counts are refreshed after the adjustments so the Inspector shows sizes for
            // this frame, including the structure pools that the loop never resizes.
            pooledPassengers = passengers.Count;
            pooledEmployees = employees.Count;
            pooledContractors = contractors.Count;

            pooledBags = bags.Count;
            pooledTools = tools.Count;

            pooledCommodities = commodities.Count;

            pooledCars = cars.Count;
            pooledBusses = busses.Count;
            pooledDeliveryTrucks = deliveryTrucks.Count;

            pooledBaggageCarts = baggageCarts.Count;

            pooledTerminalFoundations = terminalFoundations.Count;
            pooledTerminalWalls = terminalWalls.Count;
            pooledZoneTiles = zoneTiles.Count;

            pooledBaggageBelts = baggageBelts.Count;
            pooledQueuePoints = queuePoints.Count;

            pooledSidewalks = sidewalks.Count;
            pooledTarmacs = tarmacs.Count;
            pooledGenericRoads = genericRoads.Count;
            pooledServiceRoads = serviceRoads.Count;
            pooledSmallTaxiways = smallTaxiways.Count;
            pooledLargeTaxiways = largeTaxiways.Count;

            pooledGenericSpriteObjects = genericSpriteObjects.Count;
            // Yielding null spreads growth and shrinking to at most one object per type per frame.
            yield return null;
        }
    }

    /// <summary>
    /// Returns idle objects divided by all children of the pool transform. If both are zero, 0 / 0
    /// gives NaN under float rules, and every comparison with NaN is false, so the loop neither
    /// adds nor removes. If the queue holds objects but the transform has no children, the result
    /// is positive infinity, which exceeds 1.1.
    /// </summary>
    private float GetObjectPoolAvailabilityPercentage(Enums.ObjectPoolType objectPoolType) {
        switch (objectPoolType) {
            case Enums.ObjectPoolType.Passenger:
                return (float)passengers.Count / (float)this.passengerPool.childCount;
            case Enums.ObjectPoolType.Employee:
                return (float)employees.Count / (float)this.employeePool.childCount;
            case Enums.ObjectPoolType.Contractor:
                return (float)contractors.Count / (float)this.contractorPool.childCount;

            case Enums.ObjectPoolType.Bag:
                return (float)bags.Count / (float)this.bagPool.childCount;
            case Enums.ObjectPoolType.Tool:
                return (float)tools.Count / (float)this.toolPool.childCount;

            case Enums.ObjectPoolType.Goods:
                return (float)commodities.Count / (float)this.goodsPool.childCount;

            case Enums.ObjectPoolType.PersonCar:
                return (float)cars.Count / (float)this.carPool.childCount;

            case Enums.ObjectPoolType.Bus:
                return (float)busses.Count / (float)this.busPool.childCount;

            case Enums.ObjectPoolType.DeliveryTruck:
                return (float)deliveryTrucks.Count / (float)this.deliveryTruckPool.childCount;

            case Enums.ObjectPoolType.BaggageCart:
                return (float)baggageCarts.Count / (float)this.baggageCartPool.childCount;

            case Enums.ObjectPoolType.GenericSpriteObject:
                return (float)genericSpriteObjects.Count / (float)genericSpriteObjectPool.childCount;

            // Types without a case report 0, which would always read as below a growth threshold
            // if such a type were added to the validation loop.
            default:
                return 0f;
        }
    }
    #endregion

    #region GET OR RESTORE

    /// <summary>
    /// Spawns the whole amount in one frame and then yields once, so StartUpPool advances only one
    /// frame per batch.
    /// </summary>
    private IEnumerator InstantiateObjects(Enums.ObjectPoolType objectType, int amount) {
        for (int i = 0; i < amount; i++) {
            InstantiateObject(objectType);
        }

        yield return null;
    }

    /// <summary>
    /// Looks up the prefab, queue and parent for the type, storing them in the shared scratch
    /// fields, then creates one idle object and enqueues it. Here genericSpawnPoint must already be
    /// set.
    /// </summary>
    private void InstantiateObject(Enums.ObjectPoolType objectType) {
        referenceObject = DetermineGameObject(objectType);
        tmpQueue = DetermineQueue(objectType);
        tmpTransform = DetermineTransform(objectType);

        // One prefab can back several types, so the type-specific behavior is added below after
        // instantiation.
        GameObject spawnedObject = Instantiate(referenceObject);

        // The three person types share the person prefab and become distinct only through the
        // model and controller components and the name given here.
        if (objectType == Enums.ObjectPoolType.Passenger) {
            spawnedObject.AddComponent<PassengerModel>();
            spawnedObject.AddComponent<PassengerController>();
            spawnedObject.name = "Passenger";
            AttemptInstantiateAudioSource(spawnedObject);
        }

        else if (objectType == Enums.ObjectPoolType.Employee) {
            spawnedObject.AddComponent<EmployeeModel>();
            spawnedObject.AddComponent<EmployeeController>();
            spawnedObject.name = "Employee";
            // The counter is also incremented inside AttemptInstantiateAudioSource, so each
            // employee or contractor advances it by two while a passenger advances it by one.
            personCounter++;

            AttemptInstantiateAudioSource(spawnedObject);
        }

        else if (objectType == Enums.ObjectPoolType.Contractor) {
            spawnedObject.AddComponent<EmployeeModel>();
            spawnedObject.AddComponent<ContractorController>();
            spawnedObject.name = "Contractor";
            personCounter++;

            AttemptInstantiateAudioSource(spawnedObject);
        }

        // The object is queued before it is deactivated and moved, so the steps that follow act on
        // an object already held by the pool.
        tmpQueue.Enqueue(spawnedObject);
        spawnedObject.transform.SetParent(tmpTransform);
        // The object is deactivated before it is positioned, so it is moved while inactive.
        spawnedObject.SetActive(false);
        spawnedObject.transform.position = genericSpawnPoint.position;
        spawnedObject.transform.eulerAngles = genericSpawnPoint.eulerAngles;

        // Keeps newly pooled objects at the end of the parent's child list.
        spawnedObject.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Increments the shared counter and attaches audio only when the counter becomes a multiple of
    /// 20. For example, 19 becomes 20, 20 % 20 is 0, and an ambiance child is added.
    /// </summary>
    void AttemptInstantiateAudioSource(GameObject tempObject) {
        personCounter++;
        if (personCounter % 20 == 0) {
            GameObject newObject = Instantiate(terminalAmbiance, tempObject.transform);
            newObject.name = "TerminalAudio";

            AudioSource tmpAudioSource = newObject.GetComponent<AudioSource>();
            tmpAudioSource.clip = Singleton<DataPlaceholderAudio>.Instance.GetRandomTerminalAudioClip();
            // A random start point within the clip makes people that share a clip play out of
            // step.
            tmpAudioSource.time = Utils.RandomRangeF(0f, tmpAudioSource.clip.length);
        }
    }

    /// <summary>
    /// Destroys the named audio child if present. Nothing in this class adds one back when the
    /// object is reused, so a recycled person carries no ambiance.
    /// </summary>
    void AttemptRemoveAudioSource(GameObject tempObject) {
        if (tempObject.transform.Find("TerminalAudio") != null) {
            Destroy(tempObject.transform.Find("TerminalAudio").gameObject);
        }
    }

    /// <summary>
    /// Grows the pool on demand: an empty queue gets one new object first, so this overload always
    /// has something to return for a mapped type. The returned object stays parented under its pool
    /// transform.
    /// </summary>
    public GameObject GetObject(Enums.ObjectPoolType objectType, bool activate) {
        tmpReturnObject = null;

        // DetermineQueue is called again rather than cached, because InstantiateObject overwrites
        // the shared scratch fields.
        if (DetermineQueue(objectType).Count < 1) {
            InstantiateObject(objectType);
        }

        // Without activation the caller gets an inactive object and must call SetActive itself.
        tmpReturnObject = DetermineQueue(objectType).Dequeue();

        if (activate) {
            tmpReturnObject.SetActive(true);
        }

        return tmpReturnObject;
    }

    /// <summary>
    /// Chooses a road or taxiway queue from roadType and foundationType. Callers must pass a road
    /// type or foundation type that one of the checks below matches.
    /// </summary>
    public GameObject GetObject(Enums.StructureType objectType, Enums.RoadType roadType, Enums.FoundationType foundationType, bool activate) {
        tmpReturnObject = null;

        if (roadType == Enums.RoadType.NormalRoad) {
            tmpQueue = DetermineQueue(Enums.ObjectPoolType.GenericRoad);
        } else if (roadType == Enums.RoadType.ServiceRoad) {
            tmpQueue = DetermineQueue(Enums.ObjectPoolType.ServiceRoad);
        }

        // Checked after the road type, so a matching foundation type replaces any road queue
        // chosen above.
        if (foundationType == Enums.FoundationType.Grass) {
            tmpQueue = DetermineQueue(Enums.ObjectPoolType.SmallTaxiway);
        } else if (foundationType == Enums.FoundationType.Asphalt) {
            tmpQueue = DetermineQueue(Enums.ObjectPoolType.LargeTaxiway);
        }

        // This overload does not spawn on empty, so Dequeue on an empty queue throws
        // InvalidOperationException.
        tmpReturnObject = tmpQueue.Dequeue();

        if (activate) {
            tmpReturnObject.SetActive(true);
        }

        return tmpReturnObject;
    }

    /// <summary>
    /// Returns an object to its pool, or destroys it when its type is Unspecified. The object must
    /// carry an IPoolableObject component, because that component's type chooses the queue and
    /// parent.
    /// </summary>
    public void RestoreObjectToPool(GameObject returnObject) {

        // A null argument is ignored, so handing back an already destroyed object does nothing.
        if (returnObject != null) {
            returnObject.transform.position = new Vector2(0f, 0f);

            // Clickable objects are removed from the selection list first, so an idle pooled
            // object is not registered as clickable.
            if(returnObject.GetComponent<IGameWorldClickHandler>() != null) {
                
                SelectionController.Instance.RemoveClickableObjectFromList(returnObject.GetComponent<IGameWorldClickHandler>());
            }

            // Unspecified has no queue in DetermineQueue, so such objects are destroyed instead of
            // pooled.
            if(returnObject.GetComponent<IPoolableObject>().ObjectPoolType == Enums.ObjectPoolType.Unspecified) {
                Destroy(returnObject);
            } else {
                // The object is enqueued and reparented under the pool for its type, so it counts
                // toward both parts of the availability ratio again.
                DetermineQueue(returnObject.GetComponent<IPoolableObject>().ObjectPoolType).Enqueue(returnObject);
                returnObject.transform.SetParent(DetermineTransform(returnObject.GetComponent<IPoolableObject>().ObjectPoolType));

                // Reset runs while the object is still active, before it is deactivated below.
                returnObject.GetComponent<IPoolableObject>().Reset();

                // Any ambiance child is removed before deactivation, so reused people start
                // without audio.
                AttemptRemoveAudioSource(returnObject);
                returnObject.SetActive(false);
                returnObject.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Dequeues and destroys the given number of idle objects. The queue must hold at least that
    /// many, or Dequeue throws InvalidOperationException.
    /// </summary>
    void RemoveObjectsFromPool(Enums.ObjectPoolType objectType, int amount) {
        tempRemovalQueue = DetermineQueue(objectType);

        for (int i = 0; i < amount; i++) {
            // Unity's Destroy is deferred to the end of the frame, so the destroyed object still
            // counts in its parent's childCount until then.
            Destroy(tempRemovalQueue.Dequeue());
        }
    }

    /// <summary>
    /// Maps a pool type to the prefab to instantiate. Vehicle prefabs come from the
    /// TrafficController singleton, and structure and item prefabs come from the BuildingController
    /// singleton.
    /// </summary>
    GameObject DetermineGameObject(Enums.ObjectPoolType objectType) {
        switch (objectType) {
            case Enums.ObjectPoolType.Passenger:
            // The shared person prefab is specialized in InstantiateObject by the components it
            // adds.
            case Enums.ObjectPoolType.Employee:
            case Enums.ObjectPoolType.Contractor:
                return person;

            case Enums.ObjectPoolType.Bag:
                return bag;
            case Enums.ObjectPoolType.Tool:
                return tool;

            case Enums.ObjectPoolType.Goods:
                return goods;

            case Enums.ObjectPoolType.PersonCar:
                return Singleton<TrafficController>.Instance.personCarPrefab;

            case Enums.ObjectPoolType.Bus:
            // ContractorShuttle shares the bus prefab, queue and parent, so shuttles and buses
            // draw from the same pool.
            case Enums.ObjectPoolType.ContractorShuttle:
                return Singleton<TrafficController>.Instance.busPrefab;

            case Enums.ObjectPoolType.DeliveryTruck:
                return Singleton<TrafficController>.Instance.deliveryTruckPrefab;

            case Enums.ObjectPoolType.BaggageCart:
                return Singleton<TrafficController>.Instance.baggageCart;

            case Enums.ObjectPoolType.TerminalFoundation:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.TerminalFoundation);
            case Enums.ObjectPoolType.TerminalWall:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.TerminalWall);

            case Enums.ObjectPoolType.ConveyorBelt:
                return Singleton<BuildingController>.Instance.GetItemGameObject(Enums.ItemType.ConveyorBelt);
            case Enums.ObjectPoolType.QueuePoint:
                return Singleton<BuildingController>.Instance.GetItemGameObject(Enums.ItemType.QueuePoint);

            case Enums.ObjectPoolType.Sidewalk:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.SideWalk);
            case Enums.ObjectPoolType.Tarmac:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.Tarmac);

            case Enums.ObjectPoolType.GenericRoad:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.Road, Enums.RoadType.NormalRoad);
            case Enums.ObjectPoolType.ServiceRoad:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.Road, Enums.RoadType.ServiceRoad);

            case Enums.ObjectPoolType.SmallTaxiway:
            // Small and large taxiways use the same taxiway structure prefab, but DetermineQueue
            // and DetermineTransform keep them in separate queues and parents.
            case Enums.ObjectPoolType.Taxiway:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.Taxiway);
            case Enums.ObjectPoolType.LargeTaxiway:
                return Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.Taxiway);

            case Enums.ObjectPoolType.GenericSpriteObject:
                return genericSpriteObject;

            // Types without a prefab case get null, which InstantiateObject then passes to
            // Instantiate.
            default:
                print("WARNING: Object Pooler returned a null object!");
                return null;
        }
    }

    /// <summary>
    /// Maps a pool type to its idle queue. It must stay in step with DetermineTransform, so that
    /// objects queued for a type are parented under that type's pool.
    /// </summary>
    Queue<GameObject> DetermineQueue(Enums.ObjectPoolType objectType) {
        switch (objectType) {
            case Enums.ObjectPoolType.Passenger:
                return passengers;
            case Enums.ObjectPoolType.Employee:
                return employees;
            case Enums.ObjectPoolType.Contractor:
                return contractors;

            case Enums.ObjectPoolType.Bag:
                return bags;
            case Enums.ObjectPoolType.Tool:
                return tools;

            case Enums.ObjectPoolType.Goods:
                return commodities;

            case Enums.ObjectPoolType.PersonCar:
                return cars;

            case Enums.ObjectPoolType.Bus:
            case Enums.ObjectPoolType.ContractorShuttle:
                return busses;

            case Enums.ObjectPoolType.DeliveryTruck:
                return deliveryTrucks;

            case Enums.ObjectPoolType.BaggageCart:
                return baggageCarts;

            case Enums.ObjectPoolType.TerminalFoundation:
                return terminalFoundations;
            case Enums.ObjectPoolType.TerminalWall:
                return terminalWalls;

            case Enums.ObjectPoolType.Zone:
                return zoneTiles;

            case Enums.ObjectPoolType.ConveyorBelt:
                return baggageBelts;
            case Enums.ObjectPoolType.QueuePoint:
                return queuePoints;

            case Enums.ObjectPoolType.Sidewalk:
                return sidewalks;
            case Enums.ObjectPoolType.Tarmac:
                return tarmacs;
            case Enums.ObjectPoolType.GenericRoad:
                return genericRoads;
            case Enums.ObjectPoolType.ServiceRoad:
                return serviceRoads;

            case Enums.ObjectPoolType.SmallTaxiway:
            case Enums.ObjectPoolType.Taxiway:
                return smallTaxiways;
            case Enums.ObjectPoolType.LargeTaxiway:
                return largeTaxiways;

            case Enums.ObjectPoolType.GenericSpriteObject:
                return genericSpriteObjects;

            // Types without a queue case, such as Unspecified, get null. This is why
            // RestoreObjectToPool destroys Unspecified objects instead.
            default:
                print("WARNING: Object Pooler returned a null list!");
                return null;
        }
    }

    /// <summary>
    /// Maps a pool type to the transform that parents its objects, which is the denominator of the
    /// availability ratio.
    /// </summary>
    Transform DetermineTransform(Enums.ObjectPoolType objectType) {
        switch (objectType) {
            case Enums.ObjectPoolType.Passenger:
                return passengerPool;
            case Enums.ObjectPoolType.Employee:
                return employeePool;
            case Enums.ObjectPoolType.Contractor:
                return contractorPool;

            case Enums.ObjectPoolType.Bag:
                return bagPool;
            case Enums.ObjectPoolType.Tool:
                return toolPool;

            case Enums.ObjectPoolType.Goods:
                return goodsPool;

            case Enums.ObjectPoolType.PersonCar:
                return carPool;

            case Enums.ObjectPoolType.Bus:
            case Enums.ObjectPoolType.ContractorShuttle:
                return busPool;

            case Enums.ObjectPoolType.DeliveryTruck:
                return deliveryTruckPool;

            case Enums.ObjectPoolType.BaggageCart:
                return baggageCartPool;

            case Enums.ObjectPoolType.TerminalFoundation:
                return terminalFoundationPool;
            case Enums.ObjectPoolType.TerminalWall:
                return terminalWallPool;

            case Enums.ObjectPoolType.Zone:
                return zoneTilePool;

            case Enums.ObjectPoolType.ConveyorBelt:
                return baggageBeltPool;
            case Enums.ObjectPoolType.QueuePoint:
                return queuePointPool;

            case Enums.ObjectPoolType.Sidewalk:
                return sidewalkPool;
            case Enums.ObjectPoolType.Tarmac:
                return tarmacPool;
            case Enums.ObjectPoolType.GenericRoad:
                return genericRoadPool;
            case Enums.ObjectPoolType.ServiceRoad:
                return serviceRoadPool;

            // Taxiway is handled as SmallTaxiway here, as in DetermineQueue.
            case Enums.ObjectPoolType.SmallTaxiway:
            case Enums.ObjectPoolType.Taxiway:
                return smallTaxiwayPool;
            case Enums.ObjectPoolType.LargeTaxiway:
                return largeTaxiwayPool;

            case Enums.ObjectPoolType.GenericSpriteObject:
                return genericSpriteObjectPool;

            default:
                print("WARNING: Object Pooler returned a null transform!");
                return null;
        }
    }
    #endregion
}

/// <summary>
/// Pairs a pool type with a count, the same pair of values that InstantiateObjects takes.
/// </summary>
public class ObjectPoolOrder {
    public Enums.ObjectPoolType objectType;
    public int amount;

    public ObjectPoolOrder(Enums.ObjectPoolType objectType, int amount) {
        this.objectType = objectType;
        this.amount = amount;
    }
}

/*
 * Runs a fuel depot that stores fuel in its own main tanks and in linked attachable tanks, which
 * it keeps as reference IDs and looks up through BuildingController each time it needs them. Awake
 * sizes the main tanks from the structure type. NotifyOnPlaced then collects the vehicle paths and
 * parking spaces from child transforms. A truck takes a parking space, and StartFuelTransitProcess
 * then runs one of two coroutines that move fuel in fixed chunks per step, switch tanks as each
 * one fills or empties, and set the truck's progress flags at the end. FuelDepotSerializable
 * copies the saved fields out and back in, and FuelTankModel holds each tank's liters and converts
 * them for display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FuelDepotController : PlaceableStructure, IObserverOnPlaced, IVariation {
    [Space]
    [Header("--- Fuel Depot Controller ---")]
    public Enums.FuelType housedFuelType;
    /// <summary>
    /// Set from saved data and cleared at the end of LoadFuel, whether that transfer succeeded or
    /// not.
    /// </summary>
    public bool fuelDeliveryInProgress;
    /// <summary>
    /// True while the UnloadFuel coroutine runs; every exit of that coroutine resets it.
    /// </summary>
    public bool isOffloadingFuel;
    /// <summary>
    /// True while the LoadFuel coroutine runs; every exit of that coroutine resets it.
    /// </summary>
    public bool isLoadingFuel;
    public int nbrOfMainFuelTanks;
    public List<FuelTankModel> mainFuelTanks;
    /// <summary>
    /// Cap on attached tanks, 4 for a basic depot and 8 for an advanced one, as checked by
    /// CanAttatchTank.
    /// </summary>
    public int maxAttachedFuelTanks;
    /// <summary>
    /// Attached tanks are kept as reference IDs and resolved through BuildingController on each
    /// use; list order is the order in which tanks are drawn from and filled.
    /// </summary>
    public List<string> attachedFuelTanksReferenceIDs;
    /// <summary>
    /// LoadFuel sets this to 1000 when it starts and UnloadFuel sets it to 100, so it holds the
    /// chunk size of the last transfer started.
    /// </summary>
    public float fuelTransitChunkSize;
    private SpriteRenderer fuelSignSprite;
    private SpriteRenderer fuelTypeSignSprite;
    private Transform vehicleEntryPoint;
    private Transform vehicleExitPoint;
    private Transform parkingSpacesTransform;
    private List<Transform> vehicleEntryPath0;
    private List<Transform> vehicleEntryPath1;
    private List<Transform> vehicleExitPath0;
    private List<Transform> vehicleExitPath1;
    /// <summary>
    /// Filled in NotifyOnPlaced with one entry per child of ParkingSpaces, each using the child
    /// index as its number.
    /// </summary>
    public List<ParkingSpaceModel> parkingSpaces;
    private ParticleSystem fuelLine0;
    private ParticleSystem fuelLine1;
    /// <summary>
    /// Scratch slot that many methods reuse for their reference ID lookups; it carries no meaning
    /// between calls.
    /// </summary>
    private AttachableFuelTankController tempAttachedFuelTank;

    private void Awake() {
        base.Awake();
        // Registers the depot as its own placement observer, so NotifyOnPlaced runs once it is
        // placed.
        this.SubscribeToPlaced(this);
        this.mainFuelTanks = new List<FuelTankModel>();
        this.attachedFuelTanksReferenceIDs = new List<string>();
        if (this.structureType == Enums.StructureType.BasicFuelDepot) {
            // The number is one more than the count the lookup returns: if it returns 2, the name
            // ends in 3.
            this.ObjectName = "Basic Fuel Depot " + (BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.BasicFuelDepot).Count + 1);
            this.nbrOfMainFuelTanks = 1;
            for (int i = 0; i < this.nbrOfMainFuelTanks; i++) {
                // The FuelTankModel constructor sets 40000 L, which the loop below overwrites.
                this.mainFuelTanks.Add(new FuelTankModel());
            }
            for (int j = 0; j < this.mainFuelTanks.Count; j++) {
                this.mainFuelTanks[j].tankCapacityLiters = 200000f;
                this.mainFuelTanks[j].currentFuelLevelLiters = 0f;
            }
            // One 200,000 L main tank with up to 4 attached tanks; any structure type not handled
            // here gets no main tanks and a cap of 0.
            this.maxAttachedFuelTanks = 4;
        }
        else if (this.structureType == Enums.StructureType.AdvancedFuelDepot) {
            this.nbrOfMainFuelTanks = 2;
            for (int i = 0; i < this.nbrOfMainFuelTanks; i++) {
                this.mainFuelTanks.Add(new FuelTankModel());
            }
            for (int j = 0; j < this.mainFuelTanks.Count; j++) {
                this.mainFuelTanks[j].tankCapacityLiters = 500000f;
                this.mainFuelTanks[j].currentFuelLevelLiters = 0f;
            }
            // Two 500,000 L main tanks with up to 8 attached tanks.
            this.maxAttachedFuelTanks = 8;
        }
        this.fuelSignSprite = this.spriteTransform.Find("Signs").Find("FuelSign").GetComponent<SpriteRenderer>();
        this.fuelTypeSignSprite = this.spriteTransform.Find("Signs").Find("FuelTypeSign").GetComponent<SpriteRenderer>();
        this.vehicleEntryPoint = transform.Find("VehicleEntryPoint");
        this.vehicleExitPoint = transform.Find("VehicleExitPoint");
        this.vehicleEntryPath0 = new List<Transform>();
        this.vehicleEntryPath1 = new List<Transform>();
        this.vehicleExitPath0 = new List<Transform>();
        this.vehicleExitPath1 = new List<Transform>();
        this.parkingSpacesTransform = transform.Find("ParkingSpaces");
        this.parkingSpaces = new List<ParkingSpaceModel>();
        this.fuelLine0 = transform.Find("FuelLines").Find("FuelLine0").GetComponent<ParticleSystem>();
        this.fuelLine1 = transform.Find("FuelLines").Find("FuelLine1").GetComponent<ParticleSystem>();
        // Both fuel line particle systems start silent and are switched on only while UnloadFuel
        // runs.
        this.fuelLine0.EnableEmission(false);
        this.fuelLine1.EnableEmission(false);
    }

    public void NotifyOnPlaced() {
        // Waypoints are added in the sibling order of each path object's children, and
        // GetVehicleEntryPath and GetVehicleExitPath return them by index 0 or 1.
        foreach (Transform t in transform.Find("VehiclePaths").Find("EntryPath0")) {
            this.vehicleEntryPath0.Add(t);
        }
        foreach (Transform t in transform.Find("VehiclePaths").Find("EntryPath1")) {
            this.vehicleEntryPath1.Add(t);
        }
        foreach (Transform t in transform.Find("VehiclePaths").Find("ExitPath0")) {
            this.vehicleExitPath0.Add(t);
        }
        foreach (Transform t in transform.Find("VehiclePaths").Find("ExitPath1")) {
            this.vehicleExitPath1.Add(t);
        }
        for (int i = 0; i < parkingSpacesTransform.childCount; i++) {
            // The space number is the child index and the stored position is the child's world
            // position.
            this.parkingSpaces.Add(new ParkingSpaceModel(i, parkingSpacesTransform.GetChild(i).transform.position));
        }
        // Attached tanks that are built take on this depot's activation state; missing IDs and
        // unbuilt tanks are skipped.
        for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
            this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(attachedFuelTanksReferenceIDs[i]);
            if (this.tempAttachedFuelTank != null && this.tempAttachedFuelTank.isBuilt) {
                this.tempAttachedFuelTank.ToggleActivation(this.isActivated);
            }
        }
    }

    /// <summary>
    /// Passes the new state on to every attached tank that resolves and is built.
    /// </summary>
    public override void ToggleActivation (bool status) {
        base.ToggleActivation(status);
        for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
            this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(attachedFuelTanksReferenceIDs[i]);
            if (this.tempAttachedFuelTank != null && this.tempAttachedFuelTank.isBuilt) {
                this.tempAttachedFuelTank.ToggleActivation(status);
            }
        }
    }

    /// <summary>
    /// The indices match the ids used in Variations; any other index changes nothing.
    /// </summary>
    public void SetVariation (int index) {
        switch (index) {
            case 0:
                this.SetDepotFuelType(Enums.FuelType.Avgas100LL);
                break;

            case 1:
                this.SetDepotFuelType(Enums.FuelType.JetA1);
                break;
        }
    }

    public Variation[] Variations {
        get {
            List<Variation> variations = new List<Variation>();
            // Only fuel types whose service upgrade the airport owns are offered, so the array can
            // hold zero, one or two entries.
            if (AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade))
                variations.Add(new Variation(0, DataPlaceholderUI.Instance.avgasIcon, "Avgas 100ll"));
            if (AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade))
                variations.Add(new Variation(1, DataPlaceholderUI.Instance.jetA1Icon, "Jet-A1"));
            return variations.ToArray();
        }
    }

    //########################################################################################################################################################################
    //####################################################################### ATTACHABLE FUEL TANK ###########################################################################
    //########################################################################################################################################################################
    public void AttachFuelTank(AttachableFuelTankController fuelTank) {
        // A tank already listed is ignored. The attachment cap is not checked here; CanAttatchTank
        // reports it separately.
        if (!this.attachedFuelTanksReferenceIDs.Contains(fuelTank.GetReferenceID())) {
            this.attachedFuelTanksReferenceIDs.Add(fuelTank.GetReferenceID());
        }
    }

    public void DetachFuelTank(AttachableFuelTankController fuelTank) {
        // Does nothing if the tank's ID is not listed.
        this.attachedFuelTanksReferenceIDs.Remove(fuelTank.GetReferenceID());
    }

    public bool CanAttatchTank() {
        return this.attachedFuelTanksReferenceIDs.Count < this.maxAttachedFuelTanks;
    }

    //########################################################################################################################################################################
    //############################################################################ FUEL TRANSIT PROCESS ##################################################################
    //######################################################################################################################################################################## 
    public void StartFuelTransitProcess (Enums.TransitDirection requestedDirection, FuelTruckModel fuelTruck, Enums.FuelType inputFuelType, int parkingSpaceNbr) {
        // The flag is set before the coroutine starts, and every path through either coroutine
        // clears it.
        fuelTruck.fuelTransitInProgress = true;
        // Loading means the depot gives fuel to the truck through UnloadFuel, with the parking
        // space number choosing the fuel line. Unloading means the truck fills the depot through
        // LoadFuel, and no fuel line is shown.
        if (requestedDirection == Enums.TransitDirection.Loading) {
            this.StartCoroutine(UnloadFuel(fuelTruck, inputFuelType, parkingSpaceNbr));
        } else if (requestedDirection == Enums.TransitDirection.Unloading) {
            this.StartCoroutine(LoadFuel(fuelTruck, inputFuelType)); //Inverted to match with aircraft delivery methods.
        }
    }

    // Filling the fuel tank with a tanker.
    public IEnumerator LoadFuel (FuelTruckModel fuelTruck, Enums.FuelType inputFuelType) {
        float transferedFuel = 0f;
        this.fuelTransitChunkSize = 1000f;
        // Main tanks are picked before attached ones; see GetAvailalbleLoadingFuelTank.
        FuelTankModel currentLoadingTank = GetAvailalbleLoadingFuelTank();
        isLoadingFuel = true;
        // If every tank is already full at the start, nothing moves and the truck is marked
        // unsuccessful.
        if (currentLoadingTank != null) {
            // The loop ends when the truck reports 0 percent or when no tank has room left.
            while (fuelTruck.GetFuelPercentage() > 0f) {
                transferedFuel = fuelTruck.UnloadFuel(fuelTransitChunkSize);
                // The truck's returned amount is added straight to the tank level, without going
                // through FuelTankModel.LoadFuel.
                currentLoadingTank.currentFuelLevelLiters += transferedFuel;
                // Payment is made per chunk, using the amount the truck actually returned.
                BusinessController.Instance.PayForFuel(inputFuelType, transferedFuel);

                // GetFuelPercentage is clamped to at most 1, so this fires once the tank reaches
                // capacity; its line animation is then reset and the next tank with room is taken.
                if (currentLoadingTank.GetFuelPercentage() >= 1f) {
                    this.ResetAttachableFuelTankLines(currentLoadingTank);
                    currentLoadingTank = GetAvailalbleLoadingFuelTank();
                }

                // No more fuel tanks available to be filled.
                if (currentLoadingTank == null) {
                    fuelTruck.fuelTransitInProgress = false;
                    fuelTruck.fuelTransitSuccessful = true;
                    isLoadingFuel = false;
                    // Breaking out still runs the code after the loop, which clears
                    // fuelDeliveryInProgress.
                    break;
                }

                // One chunk per Utils.veryShortWait.
                yield return Utils.veryShortWait;
            }
            // The tank still in use when the truck runs empty gets its line animation reset.
            if (currentLoadingTank != null) {
                this.ResetAttachableFuelTankLines(currentLoadingTank);
            }
            fuelTruck.fuelTransitInProgress = false;
            fuelTruck.fuelTransitSuccessful = true;
            isLoadingFuel = false;
        } else {
            isLoadingFuel = false;
            fuelTruck.fuelTransitInProgress = false;
            fuelTruck.fuelTransitSuccessful = false;
        }
        this.fuelDeliveryInProgress = false;
    }

    public IEnumerator UnloadFuel (FuelTruckModel fuelTruck, Enums.FuelType requestedFuelType, int parkingSpaceNbr) {
        float transferedFuel = 0f;
        this.fuelTransitChunkSize = 100f;
        FuelTankModel currentUnloadingTank = GetAvailalbleUnloadingFuelTank();
        isOffloadingFuel = true;
        // The fuel line is turned on before the tank check, and every exit below turns it off
        // again.
        this.EnableDisableFuelLine(parkingSpaceNbr, true);

        if (currentUnloadingTank != null) {
            // Fills until the truck reports 100 percent or the depot runs dry.
            while (fuelTruck.GetFuelPercentage() < 1f) {
                // FuelTankModel.UnloadFuel returns less than the chunk only when the tank runs out
                // during this step: a tank holding 250 L gives 100, 100, then 50.
                transferedFuel = currentUnloadingTank.UnloadFuel(fuelTransitChunkSize);
                fuelTruck.currentQuantityDelivered = fuelTruck.currentQuantityDelivered + transferedFuel;
            
                // With exactly 100 L left, the tank returns the full 100 and drops to 0, so no
                // switch happens yet; the next step returns 0, which triggers the switch.
                if (transferedFuel < fuelTransitChunkSize) {
                    this.ResetAttachableFuelTankLines(currentUnloadingTank);
                    currentUnloadingTank = GetAvailalbleUnloadingFuelTank();
                }

                // No more fuel tanks available to unload.
                if (currentUnloadingTank == null) {
                    fuelTruck.fuelTransitInProgress = false;
                    fuelTruck.fuelTransitSuccessful = true;
                    isOffloadingFuel = false;
                    this.EnableDisableFuelLine(parkingSpaceNbr, false);
                    // yield break skips the code after the loop. Unlike LoadFuel, this coroutine
                    // leaves fuelDeliveryInProgress untouched on every path.
                    yield break;
                }

                // Moves 100 L per 0.1 s of scaled game time.
                yield return new WaitForSeconds(0.1f);
            }
            if (currentUnloadingTank != null) {
                this.ResetAttachableFuelTankLines(currentUnloadingTank);
            }
            fuelTruck.fuelTransitInProgress = false;
            fuelTruck.fuelTransitSuccessful = true;
            isOffloadingFuel = false;
    
            this.EnableDisableFuelLine(parkingSpaceNbr, false);
        } else {
            fuelTruck.fuelTransitInProgress = false;
            fuelTruck.fuelTransitSuccessful = false;
            isOffloadingFuel = false;
            this.EnableDisableFuelLine(parkingSpaceNbr, false);
            yield break;
        }
    }

    //########################################################################################################################################################################
    //######################################################################## FUEL DEPOT GETTERS AND SETTERS ################################################################
    //######################################################################################################################################################################## 
    public Enums.FuelType GetDepotFuelType() {
        return this.housedFuelType;
    }

    //finds the first avaliable fueld tank (regardless of fuel type) with more than 0 fuel
    public FuelTankModel GetAvailalbleUnloadingFuelTank() {
        //fetch amount by order of first connected tank, first built main tank
        for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
            // Attached tanks are drained first, in attach order, and main tanks only once all of
            // those are empty.
            this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(this.attachedFuelTanksReferenceIDs[i]);
            if (this.tempAttachedFuelTank.fuelTank.currentFuelLevelLiters > 0f) {
                // Choosing an attached tank also starts its unloading line animation;
                // ResetAttachableFuelTankLines stops it later.
                this.tempAttachedFuelTank.SetFuelLineAnimation(Enums.TransitDirection.Unloading);
                return this.tempAttachedFuelTank.fuelTank;
            }
        }
        for (int i = 0; i < this.mainFuelTanks.Count; i++) {
            if (this.mainFuelTanks[i].currentFuelLevelLiters > 0f) {
                return this.mainFuelTanks[i];
            }
        }
        return null; //If no tank has fuel dont return anything
    }

    //finds the first avaliable fueld tank (regardless of fuel type) that is not full (ie current < maximum)
    public FuelTankModel GetAvailalbleLoadingFuelTank() {
        // Main tanks are filled first, and attached tanks only once all main tanks are full, which
        // is the reverse of the draining order.
        for (int i = 0; i < this.mainFuelTanks.Count; i++) {
            if (this.mainFuelTanks[i].currentFuelLevelLiters < this.mainFuelTanks[i].tankCapacityLiters) {
                return this.mainFuelTanks[i];
            }
        }
        for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
            this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(this.attachedFuelTanksReferenceIDs[i]);
            if (this.tempAttachedFuelTank.fuelTank.currentFuelLevelLiters < this.tempAttachedFuelTank.fuelTank.tankCapacityLiters) {
                // Choosing an attached tank also starts its loading line animation.
                this.tempAttachedFuelTank.SetFuelLineAnimation(Enums.TransitDirection.Loading);
                return this.tempAttachedFuelTank.fuelTank;
            }
        }
        return null; //If every tank is full dont return anything
    }

    public void SetDepotFuelType(Enums.FuelType fuelType) {
        this.housedFuelType = fuelType;
        // Only main tanks take the new type; the fuelType of attached tanks is left as it was.
        for (int i = 0; i < this.mainFuelTanks.Count; i++) {
            this.mainFuelTanks[i].fuelType = fuelType;
        }
        // Fuel types other than these two leave both signs unchanged.
        switch (fuelType) {
            case Enums.FuelType.Avgas100LL:
                this.fuelSignSprite.color = DataPlaceholderColors.Instance.Avgas100llColor;
                this.fuelTypeSignSprite.sprite = DataPlaceholder.Instance.AVGAS100LLIcon;
                break;
            case Enums.FuelType.JetA1:
                this.fuelSignSprite.color = DataPlaceholderColors.Instance.JetA1Color;
                this.fuelTypeSignSprite.sprite = DataPlaceholder.Instance.JetA1Icon;
                break;
        }
    }

    /// <summary>
    /// Adds up each tank's clamped fraction and passes the sum and the tank count to
    /// Utils.CalculatePercentage; tanks at 0.5 and 1.0 give 1.5 over 2.
    /// </summary>
    public float GetMainTankFuelLoadInPercent() {
        float totalLoad = 0f;
        for (int i = 0; i < this.mainFuelTanks.Count; i++) {
            totalLoad = totalLoad + this.mainFuelTanks[i].GetFuelPercentage();
        }
        return Utils.CalculatePercentage(totalLoad, this.mainFuelTanks.Count);
    }

    public float GetTotalFuelDepotLoadInPercent() {
        // With no tanks at all, load and capacity are both 0, so this early return keeps
        // CalculatePercentage from ever being called with a capacity of 0.
        if (GetTotalFuelDepotLoad() == 0f) { // if total fuel load is 0. return 0%
            return 0f;
        }
        return Utils.CalculatePercentage(GetTotalFuelDepotLoad(), GetTotalFuelDepotCapacity());
    }

    /// <summary>
    /// The total is in display units, gallons when the setting is not metric; attached IDs that no
    /// longer resolve are skipped.
    /// </summary>
    public float GetTotalFuelDepotLoad() {
        float fuelLevel = 0f;
        for (int i = 0; i < this.mainFuelTanks.Count; i++) {
            fuelLevel = fuelLevel + this.mainFuelTanks[i].CurrentFuelLevel;
        }
        for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
            this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(this.attachedFuelTanksReferenceIDs[i]);
            if (this.tempAttachedFuelTank != null) {
                fuelLevel += this.tempAttachedFuelTank.fuelTank.CurrentFuelLevel;
            }
        }
        return fuelLevel;
    }

    /// <summary>
    /// Main and attached capacities are summed in the same display units as GetTotalFuelDepotLoad,
    /// so the two can be compared directly.
    /// </summary>
    public float GetTotalFuelDepotCapacity() {
        float totalFuelCapacity = 0f;
        for (int i = 0; i < this.mainFuelTanks.Count; i++) {
            totalFuelCapacity = totalFuelCapacity + this.mainFuelTanks[i].TankCapacity;
        }
        if (this.attachedFuelTanksReferenceIDs.Count > 0) {
            for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
                this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(this.attachedFuelTanksReferenceIDs[i]);
                totalFuelCapacity = totalFuelCapacity + this.tempAttachedFuelTank.fuelTank.TankCapacity;
            }
        }
        return totalFuelCapacity;
    }

    public string TotalFuelDepotCapacityString {
        get {
            // The number and its unit label both come from the same setting; the value is not
            // rounded.
            if (GameController.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric) {
                return GetTotalFuelDepotCapacity() + " (L)";
            } else {
                return GetTotalFuelDepotCapacity() + " (gal)";
            }
        }
    }

    public Transform GetVehicleEntryPoint () {
        return this.vehicleEntryPoint;
    }
    public Transform GetVehicleExitPoint () {
        return this.vehicleExitPoint;
    }

    /// <summary>
    /// Only 0 and 1 are valid; any other index returns null.
    /// </summary>
    public List<Transform> GetVehicleEntryPath (int pathIndex) {
        if (pathIndex == 0) {
            return this.vehicleEntryPath0;
        } else if (pathIndex == 1) {
            return this.vehicleEntryPath1;
        } else {
            return null;
        }
    }
    public List<Transform> GetVehicleExitPath (int pathIndex) {
        if (pathIndex == 0) {
            return this.vehicleExitPath0;
        } else if (pathIndex == 1) {
            return this.vehicleExitPath1;
        } else {
            return null;
        }
    }

    //Parking space getter.
    public ParkingSpaceModel GetAvailableVehicleParkingSpace () {
        // Calling this reserves the space it returns, the first free one in number order; it
        // returns null when every space is taken.
        for (int i = 0; i < this.parkingSpaces.Count; i++) {
            if (!this.parkingSpaces[i].isOccupied) {
                this.parkingSpaces[i].isOccupied = true;
                return this.parkingSpaces[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Frees every space, whichever truck was using it.
    /// </summary>
    public void UnoccupyAllParkingSpaces() {
        for (int i = 0; i < this.parkingSpaces.Count; i++) {
            this.parkingSpaces[i].isOccupied = false;
        }
    }

    /// <summary>
    /// Matches the parking space number; any number other than 0 or 1 has no effect.
    /// </summary>
    private void EnableDisableFuelLine(int fuelLineIndex, bool status) {
        if (fuelLineIndex == 0) {
            this.fuelLine0.EnableEmission(status);
        } else if (fuelLineIndex == 1) {
            this.fuelLine1.EnableEmission(status);
        }
    }

    /// <summary>
    /// Matches tanks by reference, so passing a main tank finds no attached tank and does nothing.
    /// </summary>
    public void ResetAttachableFuelTankLines (FuelTankModel fuelTank) {
        for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
            this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(this.attachedFuelTanksReferenceIDs[i]);
            if (this.tempAttachedFuelTank.fuelTank == fuelTank) {
                this.tempAttachedFuelTank.ResetFuelLineAnimation();
            }
        }
    }

    public void RemoveOrphanedAttachableFuelTanks() {
        // Add to list missing refids, then remove at the end of the function.
        List<string> refIdsToRemove = new List<string>();
        // Removing entries inside this index loop would shift the next ID into the current slot
        // and skip it, which is why removal waits for a second pass.
        for (int i = 0; i < this.attachedFuelTanksReferenceIDs.Count; i++) {
            this.tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(this.attachedFuelTanksReferenceIDs[i]);
            if (this.tempAttachedFuelTank == null) {
                refIdsToRemove.Add(this.attachedFuelTanksReferenceIDs[i]);
            }
        }
        for (int i = 0; i < refIdsToRemove.Count; i++) {            
            this.attachedFuelTanksReferenceIDs.Remove(refIdsToRemove[i]);
        }
    }

    public void SetObjectFromSerializer (FuelDepotSerializable fuelDepotSerializable) {
        base.SetObjectFromSerializer(fuelDepotSerializable);
        // The type is applied to the tanks Awake created, and the assignment below then replaces
        // those tanks, so loaded tanks keep their saved fuelType.
        this.SetDepotFuelType(fuelDepotSerializable.housedFuelType);
        this.fuelDeliveryInProgress = fuelDepotSerializable.fuelDeliveryInProgress;
        this.isOffloadingFuel = fuelDepotSerializable.isOffloadingFuel;
        this.isLoadingFuel = fuelDepotSerializable.isLoadingFuel;
        this.nbrOfMainFuelTanks = fuelDepotSerializable.nbrOfMainFuelTanks;

        // The controller and the serialized object now share the same List instances.
        this.mainFuelTanks = fuelDepotSerializable.mainFuelTanks;

        this.maxAttachedFuelTanks = fuelDepotSerializable.maxAttachedFuelTanks;
        this.attachedFuelTanksReferenceIDs = fuelDepotSerializable.attachedFuelTanksReferenceIDs;
    
        this.fuelTransitChunkSize = fuelDepotSerializable.fuelTransitChunkSize;
    }
}

[System.Serializable]
public class FuelDepotSerializable : PlaceableStructureSerializable {
    public Enums.FuelType housedFuelType;
    public bool fuelDeliveryInProgress;
    public bool isOffloadingFuel;
    public bool isLoadingFuel;
    public int nbrOfMainFuelTanks;
    public List<FuelTankModel> mainFuelTanks;
    public int maxAttachedFuelTanks;
    public List<string> attachedFuelTanksReferenceIDs;
    public float fuelTransitChunkSize;

    /// <summary>
    /// Lists are assigned by reference, so the snapshot shares its tank list and ID list with the
    /// live controller.
    /// </summary>
    public void SetObjectForSerializer (FuelDepotController fuelDepot) {
        base.SetObjectForSerializer(fuelDepot);
        this.housedFuelType = fuelDepot.housedFuelType;
        this.fuelDeliveryInProgress = fuelDepot.fuelDeliveryInProgress;
        this.isOffloadingFuel = fuelDepot.isOffloadingFuel;
        this.isLoadingFuel = fuelDepot.isLoadingFuel;
        this.nbrOfMainFuelTanks = fuelDepot.nbrOfMainFuelTanks;

        this.mainFuelTanks = fuelDepot.mainFuelTanks;

        this.maxAttachedFuelTanks = fuelDepot.maxAttachedFuelTanks;
        this.attachedFuelTanksReferenceIDs = fuelDepot.attachedFuelTanksReferenceIDs;

        this.fuelTransitChunkSize = fuelDepot.fuelTransitChunkSize;
    }
}

[System.Serializable]
public class FuelTankModel  {
    public Enums.FuelType fuelType;
    public float tankCapacityLiters;
    public float currentFuelLevelLiters;

    /// <summary>
    /// Default 40000 L, empty; depots overwrite the capacity in Awake.
    /// </summary>
    public FuelTankModel () {
        this.tankCapacityLiters = 40000f;
        this.currentFuelLevelLiters = 0f;
    }

    /// <summary>
    /// Stored in liters; in non-metric mode it is multiplied by 0.264172052 to give US gallons.
    /// </summary>
    public float CurrentFuelLevel {
        get {
            if (GameController.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric) {
                return this.currentFuelLevelLiters;
            } else {
                return this.currentFuelLevelLiters * 0.264172052f;
            }
        }
    }

    public float TankCapacity {
        get {
            if (GameController.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric) {
                return this.tankCapacityLiters;
            } else {
                return this.tankCapacityLiters * 0.264172052f;
            }
        }
    }

    /// <summary>
    /// Truncates before dividing by 1000: 200,000 L shows as 200K, and in gallons becomes 52834 /
    /// 1000, so 52K.
    /// </summary>
    public string CurrentFuelLevelKString {
        get {
            if (GameController.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric) {
                return ((int)this.CurrentFuelLevel / 1000) + "K/" + ((int)this.TankCapacity / 1000) + "K (L)";
            } else {
                return ((int)this.CurrentFuelLevel / 1000) + "K/" + ((int)this.TankCapacity / 1000) + "K (gal)";
            }
        }
    }

    /// <summary>
    /// Clamped to 0..1, so callers can test it against 1 to mean full.
    /// </summary>
    public float GetFuelPercentage() {
        return Utils.Clamp<float>(Utils.CalculatePercentage(CurrentFuelLevel, TankCapacity), 0f, 1f);
    }

    /// <summary>
    /// Returns the amount actually added: with capacity 200,000, level 199,500 and 1000 requested,
    /// the tank fills and returns 500.
    /// </summary>
    public float LoadFuel (float attemptedLoadVolume) {
        if (this.currentFuelLevelLiters + attemptedLoadVolume < this.tankCapacityLiters) {
            this.currentFuelLevelLiters = this.currentFuelLevelLiters + attemptedLoadVolume;
        } else {
            attemptedLoadVolume = this.tankCapacityLiters - this.currentFuelLevelLiters;
            this.currentFuelLevelLiters = this.tankCapacityLiters;
        }
        return attemptedLoadVolume;
    }

    /// <summary>
    /// Returns the amount actually removed: with 50 L left and 100 requested, it returns 50 and
    /// leaves 0.
    /// </summary>
    public float UnloadFuel (float requestedFuelAmount) {
        if (this.currentFuelLevelLiters - requestedFuelAmount > 0f) {
            this.currentFuelLevelLiters -= requestedFuelAmount;
        } else {
            requestedFuelAmount = this.currentFuelLevelLiters;
            this.currentFuelLevelLiters = 0f;
        }
        return requestedFuelAmount;
    }
}

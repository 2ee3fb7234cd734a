/*
 * Runs in-game purchasing of vehicles, systems and upgrades. At startup it builds a catalogue of
 * product definitions. Orders are recorded against per-type entries in procurementData, funds are
 * charged, and game time is polled until each order's arrival moment has passed. On arrival the
 * entry is marked delivered and a coroutine takes over: it spawns vehicles one per unit or sets
 * airport, e-mail and upgrade flags, sends a notification for each unit, and ends with a receipt
 * e-mail. Catalogue definitions and saved order state are two separate lists, matched by product
 * type through linear lookups. InitializeProcurementSystem reconciles procured flags with the
 * airport's upgrade list before it starts the polling loop.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Other components reach this controller through the static Instance, which holds whichever
/// instance ran Awake most recently. The catalogue is rebuilt from the enum on every Awake.
/// procurementData starts as a freshly constructed ProcurementData, and every order, delivery and
/// availability check reads and writes its allProducts list.
/// </summary>
public class ProcurementController : MonoBehaviour {

	// Singleton instance
	public static ProcurementController Instance;

    /// <summary>
    /// Per-type order state: the ordered and procured flags, the ordered quantity, and the order
    /// and arrival times stored as strings. A type with no entry here cannot be procured, because
    /// CanBeProcured returns false. The getters and setters below that dereference a lookup result
    /// also need that entry to exist.
    /// </summary>
    public ProcurementData procurementData;
    /// <summary>
    /// Catalogue of definitions filled by GenerateStarterProcureableProducts. Each definition holds
    /// title, texts, costs, delivery time and prerequisite checks, but no order state. Types
    /// skipped while building the catalogue have no definition, so lookups for them return null.
    /// </summary>
    public List<ProcureableProduct> allAvailableProcureableProducts;

    /// <summary>
    /// Scratch fields shared by several methods. Each call overwrites them, so a value is only
    /// meaningful inside the method that just assigned it. For example, ProcureProduct sets
    /// tempProcureableProduct and then calls SetProcureableProductAsOrdered, which overwrites
    /// tempProcureableProductData.
    /// </summary>
    private ProcureableProduct tempProcureableProduct;
    private ProcureableProductData tempProcureableProductData;
    /// <summary>
    /// Time left until a pending order's arrival, recomputed for every ordered entry on each
    /// polling pass.
    /// </summary>
    private TimeSpan tempTimeSpan;

    /// <summary>
    /// Parameterless check used for product prerequisites. The catalogue builds these from method
    /// groups on AirportController.Instance. A delegate made from a method group keeps the object
    /// it was bound to, so a later change to the static Instance does not affect checks already
    /// stored in the catalogue.
    /// </summary>
    public delegate bool Prerequisite();



    /// <summary>
    /// Sets the singleton and builds the catalogue as soon as the component wakes. Building the
    /// catalogue reads GameController.Instance.disableBaggageSimulation and binds delegates to
    /// AirportController.Instance. Both singletons must therefore already be assigned when this
    /// Awake executes; otherwise evaluating them throws NullReferenceException.
    /// </summary>
    private void Awake() {
		Instance = this;
        procurementData = new ProcurementData();
        allAvailableProcureableProducts = new List<ProcureableProduct>();
        // The catalogue is complete once Awake returns, so
        // GetProcureableProductByProcureableProductType and ProcureProduct can be used by any
        // later Start or Update.
        GenerateStarterProcureableProducts();
    }

	/// <summary>
	/// Reconciles saved procured flags with the airport's upgrade list, then starts the order
	/// polling coroutine. The first block can clear isProcured on an entry whose matching upgrade
	/// category is absent from AirportData. The second block adds the matching upgrade category for
	/// each entry still marked procured. Each call starts a further polling coroutine alongside any
	/// already running, and every running loop would deliver the same arrived entry in its own
	/// pass.
	/// </summary>
	public void InitializeProcurementSystem() {

        for (int i = 0; i < procurementData.allProducts.Count; i++) {
            // Each branch pairs an upgrade category with the product type that grants it. Because
            // this is an else-if chain, for any one entry only the first branch whose upgrade is
            // missing is evaluated.
            if (!AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem)) {
                if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.BaggageHandling) {
                    procurementData.allProducts[i].isProcured = false;
                }
            } else if (!AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade)) {
                if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.Avgas100LLFuelService) {
                    procurementData.allProducts[i].isProcured = false;
                }
            } else if (!AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade)) {
                if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.JetA1FuelService) {
                    procurementData.allProducts[i].isProcured = false;
                }
            } else if (!AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade)) {
                if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.ShopUpgrade) {
                    procurementData.allProducts[i].isProcured = false;
                }
            } else if (!AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade)) {
                if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.FoodUpgrade) {
                    procurementData.allProducts[i].isProcured = false;
                }
            }

            // Covers the five product types whose delivery maps to an upgrade category. Entries of
            // other types, such as vehicles or the spam filter, add nothing here even when
            // procured. AddToUpgradeList is called once for every matching procured entry.
            if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.BaggageHandling) {
                AirportController.Instance.AirportData.AddToUpgradeList(Enums.UpgradeCategories.ConveyorBeltSystem);
            }
            if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.Avgas100LLFuelService) {
                AirportController.Instance.AirportData.AddToUpgradeList(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade);
            }
            if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.JetA1FuelService) {
                AirportController.Instance.AirportData.AddToUpgradeList(Enums.UpgradeCategories.JetA1FuelServiceUpgrade);
            }
            if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.ShopUpgrade) {
                AirportController.Instance.AirportData.AddToUpgradeList(Enums.UpgradeCategories.ShopUpgrade);
            }
            if (procurementData.allProducts[i].isProcured && procurementData.allProducts[i].type == Enums.ProcureableProductType.FoodUpgrade) {
                AirportController.Instance.AirportData.AddToUpgradeList(Enums.UpgradeCategories.FoodUpgrade);
            }


        }
        
        // StartCoroutine runs the loop's first pass immediately, before this method returns. Any
        // order whose arrival time has already passed is therefore activated during this call,
        // after the flags above have been adjusted.
        StartCoroutine(UpdateProcureableOrderProgression());
    }

    /// <summary>
    /// Builds one catalogue entry for each ProcureableProductType, in the order Enum.GetValues
    /// returns them. ServiceTruckTrailer and NightFlightsUpgrade are never added. When
    /// disableBaggageSimulation is set, the baggage handling, service truck and conveyor belt types
    /// are also left out. For all skipped types, GetProcureableProductByProcureableProductType
    /// returns null, and CanBeProcured and ProcureProduct cannot resolve a definition.
    /// </summary>
    private void GenerateStarterProcureableProducts() {
		// Starting from a new list means calling this again replaces the catalogue instead of
		// appending a second copy of each definition.
		allAvailableProcureableProducts = new List<ProcureableProduct>();

        // Enum.GetValues returns the values sorted by their underlying numeric value. Casting and
        // ToList turns that into an indexable list for the loop below.
        List<Enums.ProcureableProductType> allProcureableProductsEnums = Enum.GetValues(typeof(Enums.ProcureableProductType)).Cast<Enums.ProcureableProductType>().ToList();
        for (int i = 0; i < allProcureableProductsEnums.Count; i++) {
            if (allProcureableProductsEnums[i] == Enums.ProcureableProductType.ServiceTruckTrailer || allProcureableProductsEnums[i] == Enums.ProcureableProductType.NightFlightsUpgrade) {
                continue;
            }
            // This filter is evaluated for every enum value, but it only drops the listed
            // baggage-related types. All other types still reach GenerateProcureable.
            if (GameController.Instance.disableBaggageSimulation) {
                if (allProcureableProductsEnums[i] == Enums.ProcureableProductType.BaggageHandling ||
                    allProcureableProductsEnums[i] == Enums.ProcureableProductType.ServiceTruck ||
                    allProcureableProductsEnums[i] == Enums.ProcureableProductType.BaggageHandling ||
                    allProcureableProductsEnums[i] == Enums.ProcureableProductType.AdvancedConveyorBeltSystemPathsUpgrade ||
                    allProcureableProductsEnums[i] == Enums.ProcureableProductType.TierOneSecureConveyorBeltSystemUpgrade ||
                    allProcureableProductsEnums[i] == Enums.ProcureableProductType.TierTwoSecureConveyorBeltSystemUpgrade ||
                    allProcureableProductsEnums[i] == Enums.ProcureableProductType.TierThreeSecureConveyorBeltSystemUpgrade) {
                    continue;
                }
            }
            // Every value that survives both filters is handed to GenerateProcureable, which
            // appends exactly one definition per call.
            GenerateProcureable(allProcureableProductsEnums[i]);
        }
    }

	/// <summary>
	/// Places an order. It records order and arrival times on the type's data entry and charges
	/// fixedCost once per unit. Arrival is the current continuous time plus the catalogue
	/// deliveryTime. For example, a fuel truck with a 45-minute delivery ordered at 10:00 arrives
	/// at 10:45, and three units at 1500 each remove 4500 from funds in three separate
	/// subtractions. This method checks neither funds nor prerequisites; CanBeProcured and
	/// HasPrerequisite provide those checks separately.
	/// </summary>
	public void ProcureProduct(Enums.ProcureableProductType procureableProductType, int orderedQuantity){

		tempProcureableProduct = GetProcureableProductByProcureableProductType (procureableProductType);

        // Both times come from GetCurrentContinuousTime, the same clock the polling loop compares
        // against. They are stored as strings through Utils, and the loop parses the arrival back
        // with GetDateTimeFromString.
        SetProcureableProductAsOrdered(procureableProductType, orderedQuantity, Utils.GetStringFromDateTime(TimeController.Instance.GetCurrentContinuousTime()), Utils.GetStringFromDateTime(TimeController.Instance.GetCurrentContinuousTime() + tempProcureableProduct.deliveryTime));
        // A quantity of zero or less charges nothing, yet the entry above is still marked ordered
        // with that quantity. When it arrives, ActivateProcureable then spawns nothing and only
        // sends the receipt.
        for (int i = 0; i < orderedQuantity; i++) {
            EconomyController.Instance.SubtractDirectlyFromFunds(tempProcureableProduct.fixedCost);
        }

	}

    /// <summary>
    /// Runs for as long as Unity keeps the coroutine alive, for example until this component's
    /// object is disabled or destroyed. Each pass scans every data entry and delivers those whose
    /// arrival time has been reached. Between passes it yields Utils.oneSecondWait, so a delivery
    /// can trail its arrival time by up to one wait interval.
    /// </summary>
    private IEnumerator UpdateProcureableOrderProgression() {

        while (true) {

            for (int i = 0; i < procurementData.allProducts.Count; i++) {
                if (procurementData.allProducts[i].isOrdered) {
                    // The stored arrival string is parsed again on every pass. Arrival minus
                    // current time stays positive while the order is still in transit.
                    tempTimeSpan = Utils.GetDateTimeFromString(procurementData.allProducts[i].arrivalDateTimeString) - TimeController.Instance.GetCurrentContinuousTime();
                    // Zero or less means arrival has been reached or passed. With arrival at
                    // 10:45, a pass at 10:44:30 gives +0.5 minutes and keeps waiting; a pass at
                    // 10:45:10 gives about -0.17 minutes and delivers.
                    if (tempTimeSpan.TotalMinutes <= 0) {
                        // StartCoroutine runs the activation up to its first wait, so the first
                        // unit spawns before the entry is marked delivered. Marking it delivered
                        // next clears isOrdered, which stops the following pass from starting a
                        // second activation. orderedQuantity stays on the entry for the
                        // coroutine's later iterations.
                        StartCoroutine(ActivateProcureable(procurementData.allProducts[i]));
                        SetProcureableProductAsDelivered(procurementData.allProducts[i].type);
                    }
                }
            }

            yield return Utils.oneSecondWait;
        }

    }

    /// <summary>
    /// Fills one catalogue definition from hard-coded values for the given type and appends it.
    /// prerequisiteForDisplay holds bare checks. prerequisite pairs each check with the label shown
    /// for it, and HasPrerequisite evaluates only the paired checks.
    /// </summary>
    private void GenerateProcureable(Enums.ProcureableProductType productType) {
        ProcureableProduct procureableProduct = new ProcureableProduct();
        procureableProduct.type = productType;

        switch (productType) {
            case Enums.ProcureableProductType.AVGAS100LLFuelTruck:
                procureableProduct.title = "Fjord Fuel Truck (Avgas 100 LL)";
                procureableProduct.category = Enums.ProcureableProductCategory.Vehicles;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.ServiceVehicles;
                procureableProduct.description = "The Fjord Fuel Truck will assist your airport with refueling aircraft with Avgas 100 LL aviation fuel. While it may be slow and ineffective, it makes up for this with a charming humming noice that is sure to soothe your employees.\n\nHP; 80, Top speed; 80 km/h \nDurability: Low";
                // Referencing AirportController.Instance.HasAvgas100LLFuelServiceUpgrade here
                // binds the delegate to the current instance; the check itself only runs later,
                // when a caller invokes it.
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasAvgas100LLFuelServiceUpgrade };
                // All three checks must pass for HasPrerequisite to allow the order: the fuel
                // service upgrade, a road checkpoint and a vehicle depot.
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasAvgas100LLFuelServiceUpgrade, "Avgas 100LL Fuel Service Upgrade"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasRoadCheckpoint, "Road Checkpoint"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasVehicleDepot, "Vehicle Depot")};
                // fixedCost is charged once per unit in ProcureProduct and printed as the unit
                // cost on the receipt. Within this class, operatingCost only appears on the
                // receipt as the expected operating cost.
                procureableProduct.fixedCost = 1500f;
                procureableProduct.operatingCost = 50f;
                // TimeSpan(hours, minutes, seconds): 45 minutes of continuous game time between
                // the order and its arrival.
                procureableProduct.deliveryTime = new TimeSpan(0, 45, 0);
                // Quantifiable products stay orderable after a delivery, because CanBeProcured
                // only blocks procured products that are not quantifiable. ActivateProcureable
                // spawns one vehicle per ordered unit.
                procureableProduct.isQuantifiable = true;
                // Selects the "delivered to your facility" wording in SendReceipt instead of the
                // "has been procured" wording.
                procureableProduct.isPhysicalProduct = true;
                break;
            case Enums.ProcureableProductType.JetA1FuelTruck:
                procureableProduct.title = "Fjord Fuel Truck (Jet A1)";
                procureableProduct.category = Enums.ProcureableProductCategory.Vehicles;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.ServiceVehicles;
                procureableProduct.description = "The Fjord Fuel Truck will assist your airport with refueling aircraft with Jet A1 aviation fuel. While it may be slow and ineffective, it makes up for this with a charming humming noice that is sure to soothe your employees.\n\nHP; 80, Top speed; 80 km/h \nDurability: Low";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasJetA1FuelServiceUpgrade };
                // Same three-part gate as the Avgas truck, but keyed on the Jet A1 fuel service
                // upgrade.
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasJetA1FuelServiceUpgrade, "Jet A1 Fuel Service Upgrade"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasRoadCheckpoint, "Road Checkpoint"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasVehicleDepot, "Vehicle Depot")};
                procureableProduct.fixedCost = 1500f;
                procureableProduct.operatingCost = 50f;
                // Same 45-minute delivery and 1500 unit price as the Avgas truck; only the
                // fuel-related checks and the texts differ.
                procureableProduct.deliveryTime = new TimeSpan(0, 45, 0);
                procureableProduct.isQuantifiable = true;
                procureableProduct.isPhysicalProduct = true;
                break;
			case Enums.ProcureableProductType.ServiceTruck:
                procureableProduct.title = "Crafter Service Truck";
                procureableProduct.category = Enums.ProcureableProductCategory.Vehicles;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "The Crafter Service Truck is a work horse service truck and a solid must for any baggage and cargo hauling needs. With a narrow turn ratio and trailer hitch, the truck can handle up to seven trailers.\n\nHP; 22, Top speed: 50 km/h \nDurability: Low";
                // Display and ordering of the service truck both depend on
                // HasConveyorBeltSystemUpgrade, alongside the road checkpoint and vehicle depot.
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasConveyorBeltSystemUpgrade };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasConveyorBeltSystemUpgrade, "Conveyor Belt System"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasRoadCheckpoint, "Road Checkpoint"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasVehicleDepot, "Vehicle Depot")};
                procureableProduct.fixedCost = 1000f;
                procureableProduct.operatingCost = 25f;
                // One minute of continuous game time from order to arrival.
                procureableProduct.deliveryTime = new TimeSpan(0, 1, 0);
                procureableProduct.isQuantifiable = true;
                procureableProduct.isPhysicalProduct = true;
                break;
            case Enums.ProcureableProductType.ServiceTruckTrailer:
                procureableProduct.title = "MoveIt Service Truck Trailer";
                procureableProduct.category = Enums.ProcureableProductCategory.Vehicles;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Trailers;
                procureableProduct.description = "The MoveIt™ Service Truck Trailer is the key add-on to your Crafter Service Truck. It will hold any type of cargo such as boxes and baggage in a structured and orderly fashion and also supports additional attached trailers.\n\nTop operating speed: 50 km/h \nDurability: Low";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasConveyorBeltSystemUpgrade };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasConveyorBeltSystemUpgrade, "Conveyor Belt System"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasRoadCheckpoint, "Road Checkpoint"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasVehicleDepot, "Vehicle Depot")};
                // Priced per unit like the other vehicles; a single order of four units would be
                // charged 2000 in four subtractions.
                procureableProduct.fixedCost = 500f;
                procureableProduct.operatingCost = 5f;
                procureableProduct.deliveryTime = new TimeSpan(0, 1, 0);
                procureableProduct.isQuantifiable = true;
                procureableProduct.isPhysicalProduct = true;
                break;
            case Enums.ProcureableProductType.AntiSpam:
                procureableProduct.title = "Anti-spam Filter";
				procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "Are you tired of receiving pointless messages for new engagements you don't need? Are you ready to say goodbye to a cluttered inbox? Say hello to the Anti-spam filter, a revolutionary e-mail add-on ready to clean out those nasty messages!";
                // An empty prerequisiteForDisplay array has no checks to fail. Ordering still
                // depends on the CIO check below.
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasCIO, "CIO"), };
                procureableProduct.fixedCost = 150f;
                procureableProduct.operatingCost = 0f;
                // One hour from order to arrival.
                procureableProduct.deliveryTime = new TimeSpan(1, 0, 0);
                // Not quantifiable: once delivered, CanBeProcured returns false for this type, so
                // it can only be bought once.
                procureableProduct.isQuantifiable = false;
                // Non-physical, so SendReceipt uses the "has been procured" wording.
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.TrailScanner:
                procureableProduct.title = "Trail Scanner";
				procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Persons;
                procureableProduct.description = "Are you longing for more data and more insight? This system is for you! The Trail Scanner allows you to track and review, in real-time, where the targeted persons has been.\n\nTracking Duration: 2 minutes\n\nLethality: Not very lethal.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasCIO, "CIO"), };
                // Unit price 75000 with an expected operating cost of 2500, both shown on the
                // receipt.
                procureableProduct.fixedCost = 75000f;
                procureableProduct.operatingCost = 2500f;
                procureableProduct.deliveryTime = new TimeSpan(1, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.DocumentScanner:
                procureableProduct.title = "Travel Document Scanner";
				procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Persons;
                procureableProduct.description = "The Travel Document Scanner allows operators to review passengers' travel documents in real time, it uses an advanced induction technology to scan the content of bags and pockets in order to display passport and boarding card.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasCIO, "CIO"), };
                procureableProduct.fixedCost = 25000f;
                procureableProduct.operatingCost = 1500f;
                // One hour and thirty minutes from order to arrival.
                procureableProduct.deliveryTime = new TimeSpan(1, 30, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.MindReader:
                procureableProduct.title = "Mind Reader";
				procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Persons;
                procureableProduct.description = "We know what you're thinking: You want to know what your passengers and employees are thinking. Well, think no more and buy this mind reading system which will, in real time, derive the thoughts and feelings of your passengers!";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasCIO, "CIO"), };
                procureableProduct.fixedCost = 100000f;
                procureableProduct.operatingCost = 5000f;
                // Four hours from order to arrival, the longest here after the baggage and night
                // flight entries.
                procureableProduct.deliveryTime = new TimeSpan(4, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.BaggageHandling:
                procureableProduct.title = "Baggage Handling Service";
				procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.TurnaroundServices;
                procureableProduct.description = "By enabling baggage handling services you'll bring your airport to a new operational level. Purchase this system to enable to offering of baggage handling service and the construction of baggage belts, cargo bays and scanners.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                // Only the COO check gates ordering.
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasCOO, "COO"), };
                procureableProduct.fixedCost = 250000f;
                procureableProduct.operatingCost = 0f;
                // Twenty hours from order to arrival. On arrival SpawnProcureable adds the
                // ConveyorBeltSystem upgrade, the category InitializeProcurementSystem pairs with
                // this type.
                procureableProduct.deliveryTime = new TimeSpan(20, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.AdvancedConveyorBeltSystemPathsUpgrade:
                procureableProduct.title = "Conveyor Belt Tilt Tray";
                procureableProduct.category = Enums.ProcureableProductCategory.Items;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "Looking to build more complex conveyor belt system designs? Look no more! This upgrade will unlock The Conveyor Belt Tilt Tray which will enable you to divert baggage in various directions depending its predetermined path. Comes with multiple settings.";
                // The conveyor products are shown only once the conveyor belt upgrade check
                // passes, and ordering additionally needs the COO check.
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasConveyorBeltSystemUpgrade };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasConveyorBeltSystemUpgrade, "Conveyor Belt System"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasCOO, "COO"), };
                procureableProduct.fixedCost = 50000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.TierOneSecureConveyorBeltSystemUpgrade:
                procureableProduct.title = "Generic Baggage Scanner";
                procureableProduct.category = Enums.ProcureableProductCategory.Items;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "The Generic Baggage Scanner is your airport's first line of defence against baggage contraband. By unlocking the Generic Baggage Scanner you will be able to detect any kind of suspicious baggage and divert its path through a diversion belt. Accuracy may vary.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasConveyorBeltSystemUpgrade };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasConveyorBeltSystemUpgrade, "Conveyor Belt System"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasCOO, "COO"), };
                procureableProduct.fixedCost = 50000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.TierTwoSecureConveyorBeltSystemUpgrade:
                procureableProduct.title = "Specific Baggage Scanner";
                procureableProduct.category = Enums.ProcureableProductCategory.Items;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "The Specific Baggage Scanner is your airport's second line of defence against baggage contraband. This unlocks a more advance sacanner which can detect suspicious baggage with a specific content type, great for Government compliance, and will divert its path through a diversion belt. Accuracy may vary.";
                // Both display checks must pass: the conveyor belt upgrade and
                // HasProcuredSecureConveyorBeltSystem.
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasConveyorBeltSystemUpgrade, AirportController.Instance.HasProcuredSecureConveyorBeltSystem };
                // Three checks gate ordering; each label string is what accompanies its check in
                // the container.
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasConveyorBeltSystemUpgrade, "Conveyor Belt System"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasProcuredSecureConveyorBeltSystem, "Generic Baggage Scanner"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasCOO, "COO") };
                procureableProduct.fixedCost = 100000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.TierThreeSecureConveyorBeltSystemUpgrade:
                procureableProduct.title = "Baggage Scanning Station";
                procureableProduct.category = Enums.ProcureableProductCategory.Items;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "The Baggage Scanning Station is your airport's last line of defence against baggage contraband. This unlockable item is operate by a Security Staffer who will carefully screen any kind of bag for suspicious contraband. Accuracy may vary depending on operator skill.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { AirportController.Instance.HasConveyorBeltSystemUpgrade, AirportController.Instance.HasProcuredSecureConveyorBeltSystem };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasConveyorBeltSystemUpgrade, "Conveyor Belt System"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasProcuredSecureConveyorBeltSystem, "Specific Baggage Scanner"),
                                                                                new PrerequisiteContainer(AirportController.Instance.HasCOO, "COO") };
                // Unit price 250000, the same as the baggage handling service.
                procureableProduct.fixedCost = 250000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.Avgas100LLFuelService:
                procureableProduct.title = "Avgas 100 LL Fuel Service";
                procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.TurnaroundServices;
                procureableProduct.description = "Avgas 100 LL is an aviation fuel type used typically by GA aircraft. By purchasing this system, the airport will recieve technology enabling the construction of Avgas 100LL fuel depots.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                // Ordering needs HasStand. On arrival this product adds
                // Avgas100LLFuelServiceUpgrade, which the Avgas fuel truck's prerequisites check.
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasStand, "Aircraft Stand"), };
                procureableProduct.fixedCost = 50000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.JetA1FuelService:
                procureableProduct.title = "Jet A1 Fuel Service";
                procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.TurnaroundServices;
                procureableProduct.description = "Jet A1 is an aviation fuel type used typically by Commercial aircraft. By purchasing this system, the airport will recieve technology enabling the construction of Jet A1 fuel depots.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                // Same stand check as the Avgas service. On arrival this adds
                // JetA1FuelServiceUpgrade, which gates the Jet A1 fuel truck.
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasStand, "Aircraft Stand"), };
                procureableProduct.fixedCost = 100000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.FoodUpgrade:
                procureableProduct.title = "Food Franchises";
                procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "Looking to bring in some new business? Food franchises can greatly improve the revenue of your airport's operations. By purchasing this tehcnology the airport will be able to construct food framchise rooms and sign deals with food companies.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                // Food and shop systems are both gated only by the strategy director check.
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasStrategyDirector, "Strategy Director"), };
                procureableProduct.fixedCost = 50000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.ShopUpgrade:
                procureableProduct.title = "Shop Upgrade";
                procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.Unspecified;
                procureableProduct.description = "Partake in the wonders of capitalism and enable retail companies to sell stuff in your aiport. By purchasing this system the airport will be able to construct shop franchise room and sign deals with retail companies.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasStrategyDirector, "Strategy Director"), };
                procureableProduct.fixedCost = 50000f;
                procureableProduct.operatingCost = 0f;
                procureableProduct.deliveryTime = new TimeSpan(6, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;
            case Enums.ProcureableProductType.NightFlightsUpgrade:
                procureableProduct.title = "Night Flights";
                procureableProduct.category = Enums.ProcureableProductCategory.Systems;
                procureableProduct.subCategory = Enums.ProcureableProductSubCategory.TurnaroundServices;
                procureableProduct.description = "Tired of having to restrict your flight planning to day time only? By submitting this small one time fee the flight regulation agency will lift their ban on night time flights and enable you to schedule flights overnight.";
                procureableProduct.prerequisiteForDisplay = new Prerequisite[] { };
                procureableProduct.prerequisite = new PrerequisiteContainer[] { new PrerequisiteContainer(AirportController.Instance.HasCOO, "COO"), };
                procureableProduct.fixedCost = 150000f;
                procureableProduct.operatingCost = 0f;
                // Eight hours from order to arrival.
                procureableProduct.deliveryTime = new TimeSpan(8, 0, 0);
                procureableProduct.isQuantifiable = false;
                procureableProduct.isPhysicalProduct = false;
                break;

        }

        // Appended after the switch, so every type passed in is added, with only the fields its
        // case assigns filled in.
        allAvailableProcureableProducts.Add(procureableProduct);
    }

    /// <summary>
    /// Spawns one unit per ordered quantity, waiting Utils.fiveSecondWait after each, and then
    /// sends the receipt. With a quantity of 2 the sequence is spawn, wait, spawn, wait, receipt.
    /// With a quantity of 0 only the receipt is sent. orderedQuantity is read from the shared data
    /// entry on each iteration.
    /// </summary>
    private IEnumerator ActivateProcureable(ProcureableProductData product) {
        for (int i = 0; i < product.orderedQuantity; i++) {
            SpawnProcureable(product.type);
            yield return Utils.fiveSecondWait;
        }
        // The receipt follows the last wait, so it arrives one wait interval after the final unit
        // appears.
        SendReceipt(product);
    }

    /// <summary>
    /// Turns one delivered unit into its in-game effect. Vehicle types are instantiated from
    /// TrafficController prefabs under the "vehicle" folder, initialized and queued for spawning.
    /// System and upgrade types set a flag or add an airport upgrade. A notification follows in
    /// every case; for vehicles it carries the vehicle's ReferenceID.
    /// </summary>
    private void SpawnProcureable(Enums.ProcureableProductType productType) {
        // Stays empty for non-vehicle products, so the notification identifier for them is just
        // "NewProduct".
        string tempNotificationTitle = string.Empty;
        // Set only by the vehicle branches, and decides which notification overload is used below.
        bool hasNotificationPosition = false;

        if (productType == Enums.ProcureableProductType.AVGAS100LLFuelTruck) {
            GameObject newfuelTruckGameObject = Instantiate(TrafficController.Instance.fuelTruckPrefab, FolderController.Instance.GetFolder("vehicle"));
            // The truck is deactivated right after instantiation and handed to TrafficController's
            // spawn queue, not placed in the world here.
            newfuelTruckGameObject.gameObject.SetActive(false);
            FuelTruckController newFuelTruck = newfuelTruckGameObject.GetComponent<FuelTruckController>();
            // Initialize runs before the model is read, so GetModel below works on the initialized
            // truck.
            newFuelTruck.Initialize();
            // Both fuel trucks share one prefab; setting vehicleType and hauledFuelType on the
            // model is what distinguishes the Avgas truck from the Jet A1 truck.
            newFuelTruck.GetModel<FuelTruckModel>().vehicleType = Enums.VehicleType.FuelTruckAvgas100LL;
            newFuelTruck.GetModel<FuelTruckModel>().hauledFuelType = Enums.FuelType.Avgas100LL;
			// The queued controller's ReferenceID is then read for the notification.
			TrafficController.Instance.AddVehicleToSpawnQueue(newFuelTruck);
            tempNotificationTitle = newFuelTruck.ReferenceID;
            hasNotificationPosition = true;
        } else if (productType == Enums.ProcureableProductType.JetA1FuelTruck) {
            GameObject newfuelTruckGameObject = Instantiate(TrafficController.Instance.fuelTruckPrefab, FolderController.Instance.GetFolder("vehicle"));
            newfuelTruckGameObject.gameObject.SetActive(false);
            FuelTruckController newFuelTruck = newfuelTruckGameObject.GetComponent<FuelTruckController>();
            newFuelTruck.Initialize();
            newFuelTruck.GetModel<FuelTruckModel>().vehicleType = Enums.VehicleType.FuelTruckJetA1;
            newFuelTruck.GetModel<FuelTruckModel>().hauledFuelType = Enums.FuelType.JetA1;
			TrafficController.Instance.AddVehicleToSpawnQueue(newFuelTruck);
            tempNotificationTitle = newFuelTruck.ReferenceID;
            hasNotificationPosition = true;
        } else if (productType == Enums.ProcureableProductType.ServiceTruck) {
            // The service truck uses its own prefab and needs no model fields set after
            // Initialize.
            GameObject newServiceTruckGameObject = Instantiate(TrafficController.Instance.serviceTruckPrefab, FolderController.Instance.GetFolder("vehicle"));
            newServiceTruckGameObject.gameObject.SetActive(false);
            ServiceTruckController newServiceTruck = newServiceTruckGameObject.GetComponent<ServiceTruckController>();
            newServiceTruck.Initialize();
            TrafficController.Instance.AddVehicleToSpawnQueue(newServiceTruck);
            tempNotificationTitle = newServiceTruck.ReferenceID;
            hasNotificationPosition = true;
        } else if (productType == Enums.ProcureableProductType.AntiSpam) {
            // The spam filter is a flag on EmailController's data rather than an airport upgrade.
            EmailController.Instance.emailData.hasSpamFilter = true;
        } else if (productType == Enums.ProcureableProductType.TrailScanner) {
            // The trail and document scanners set boolean fields directly on AirportController.
            AirportController.Instance.hasTrailScanner = true;
        } else if (productType == Enums.ProcureableProductType.DocumentScanner) {
            AirportController.Instance.hasDocumentScanner = true;
        } else if (productType == Enums.ProcureableProductType.BaggageHandling) {
            // Arrival of the baggage service adds ConveyorBeltSystem, the same pairing
            // InitializeProcurementSystem uses when reconciling saved state.
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem);
        } else if (productType == Enums.ProcureableProductType.AdvancedConveyorBeltSystemPathsUpgrade) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.AdvancedConveyorBeltSystemPaths);
        } else if (productType == Enums.ProcureableProductType.TierOneSecureConveyorBeltSystemUpgrade) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.TierOneSecureConveyorBeltSystem);
        } else if (productType == Enums.ProcureableProductType.TierTwoSecureConveyorBeltSystemUpgrade) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.TierTwoSecureConveyorBeltSystem);
        } else if (productType == Enums.ProcureableProductType.TierThreeSecureConveyorBeltSystemUpgrade) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.TierThreeSecureConveyorBeltSystem);
        } else if (productType == Enums.ProcureableProductType.Avgas100LLFuelService) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade);
        } else if (productType == Enums.ProcureableProductType.JetA1FuelService) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade);
        } else if (productType == Enums.ProcureableProductType.ShopUpgrade) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.ShopUpgrade);
        } else if (productType == Enums.ProcureableProductType.FoodUpgrade) {
            AirportController.Instance.AddUpgrade(Enums.UpgradeCategories.FoodUpgrade);
        }

        // Vehicle arrivals use the overload that takes the camera's world centre, the vehicle
        // reference and a vehicle object type. Other arrivals use the overload without a position.
        // The identifier is the reference ID plus "NewProduct", so it is distinct per vehicle and
        // shared by all non-vehicle arrivals.
        if (hasNotificationPosition) {
            NotificationsController.Instance.AttemptSendNotification("A new product has arrived!", CameraController.Instance.GetWorldCenter(), Enums.NotificationType.Generic, Enums.MessageSeverity.Unspecified, tempNotificationTitle + "NewProduct", tempNotificationTitle, Enums.NotificationObjectType.Vehicle);
        } else {
            NotificationsController.Instance.AttemptSendNotification("A new product has arrived!", Enums.NotificationType.Generic, Enums.MessageSeverity.Unspecified, tempNotificationTitle + "NewProduct", false);
        }


	}

	/// <summary>
	/// Linear search of the catalogue that returns the first definition with this type, or null for
	/// a type skipped when the catalogue was built.
	/// </summary>
	public ProcureableProduct GetProcureableProductByProcureableProductType(Enums.ProcureableProductType type){

		for (int i = 0; i < allAvailableProcureableProducts.Count; i++) {
			if (allAvailableProcureableProducts [i].type == type) {
				return allAvailableProcureableProducts [i];
			}
		}
		return null;
	}

    /// <summary>
    /// The same search over procurementData's entries; it returns null when the type has no entry.
    /// IsOrdered, the date getters and the setters below dereference this result directly, so they
    /// need the entry to exist.
    /// </summary>
    public ProcureableProductData GetProcureableProductDataByProcureableProductType(Enums.ProcureableProductType procurementProductType) {

        for (int i = 0; i < procurementData.allProducts.Count; i++) {
            if (procurementData.allProducts[i].type == procurementProductType) {
                return procurementData.allProducts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when the type has a data entry and is either not yet procured or quantifiable.
    /// A procured spam filter (not quantifiable) gives false, a procured fuel truck gives true, and
    /// any type without a data entry gives false. A pending order is not checked here.
    /// </summary>
    public bool CanBeProcured(Enums.ProcureableProductType procurementProductType) {
        tempProcureableProduct = GetProcureableProductByProcureableProductType(procurementProductType);
        tempProcureableProductData = GetProcureableProductDataByProcureableProductType(procurementProductType);

        if (tempProcureableProductData != null) {
            if (tempProcureableProductData.isProcured) {
                if (!tempProcureableProduct.isQuantifiable) {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Evaluates the labelled prerequisite checks in array order and returns false at the first one
    /// that fails; an empty array yields true. prerequisiteForDisplay is not consulted.
    /// </summary>
    public bool HasPrerequisite(ProcureableProduct procureableProduct) {

        for (int i = 0; i < procureableProduct.prerequisite.Length; i++) {
            // Each check is invoked afresh, so the result reflects the airport state at the moment
            // of this call rather than when the catalogue was built.
            if (!procureableProduct.prerequisite[i].prerequisite.Invoke()) {
                return false;
            }
        }

        return true;
    }

	/// <summary>
	/// Reports whether an order is pending; delivery resets this to false.
	/// </summary>
	public bool IsOrdered(Enums.ProcureableProductType procurementProductType) {
        return GetProcureableProductDataByProcureableProductType(procurementProductType).isOrdered;
    }

    /// <summary>
    /// Parses the stored arrival string; meaningful only while an order is pending, because
    /// delivery clears the stored strings.
    /// </summary>
    public DateTime GetProcureableProductArrivalDate(Enums.ProcureableProductType procurementProductType) {
        return Utils.GetDateTimeFromString(GetProcureableProductDataByProcureableProductType(procurementProductType).arrivalDateTimeString);
    }

    /// <summary>
    /// Parses the stored order time; like the arrival time, meaningful only between ordering and
    /// delivery.
    /// </summary>
    public DateTime GetProcureableProductOrderDate(Enums.ProcureableProductType procurementProductType) {
        return Utils.GetDateTimeFromString(GetProcureableProductDataByProcureableProductType(procurementProductType).orderDateTimeString);
    }

    /// <summary>
    /// Marks the type procured without touching the order fields and without spawning, notifying or
    /// sending a receipt.
    /// </summary>
    public void SetProcureableProductAsProcured(Enums.ProcureableProductType procurementProductType) {
        GetProcureableProductDataByProcureableProductType(procurementProductType).isProcured = true;
    }

    /// <summary>
    /// Overwrites the entry's order fields. If an order for this type is already pending, its
    /// quantity and times are replaced rather than added to, and the polling loop then waits for
    /// the new arrival time.
    /// </summary>
    public void SetProcureableProductAsOrdered(Enums.ProcureableProductType procurementProductType, int orderedQuantity, string orderDateTimeString, string arrivalDateTimeString) {
        tempProcureableProductData = GetProcureableProductDataByProcureableProductType(procurementProductType);
        tempProcureableProductData.isOrdered = true;
        tempProcureableProductData.orderedQuantity = orderedQuantity;
        tempProcureableProductData.orderDateTimeString = orderDateTimeString;
        tempProcureableProductData.arrivalDateTimeString = arrivalDateTimeString;
    }

    /// <summary>
    /// Clears the pending order and marks the type procured. orderedQuantity is left untouched
    /// because ActivateProcureable, started just before this call, still reads it on later
    /// iterations.
    /// </summary>
    public void SetProcureableProductAsDelivered(Enums.ProcureableProductType procurementProductType) {
        tempProcureableProductData = GetProcureableProductDataByProcureableProductType(procurementProductType);
        tempProcureableProductData.isProcured = true;
        tempProcureableProductData.isOrdered = false;
        tempProcureableProductData.orderDateTimeString = string.Empty;
        tempProcureableProductData.arrivalDateTimeString = string.Empty;
    }

    /// <summary>
    /// Builds a receipt e-mail from the catalogue definition and the delivered entry. The total
    /// cost is fixedCost times orderedQuantity, so 2 units at 1500 show UNIT COST 1500 and TOTAL
    /// COST 3000, matching what ProcureProduct charged if fixedCost has not changed since. The
    /// delivery date is the world time when the receipt is built, because the stored arrival string
    /// was already cleared on delivery.
    /// </summary>
    private void SendReceipt(ProcureableProductData procureableProductData) {
        // Looked up again by type, so the receipt reflects the catalogue definition at sending
        // time.
        ProcureableProduct procureableProduct = GetProcureableProductByProcureableProductType(procureableProductData.type);

        EmailModel receiptDataModel = new EmailModel();
        receiptDataModel.subject = "Receipt for " + procureableProduct.title;
        // The player's full name comes from the current session profile returned by
        // GameDataController.
        receiptDataModel.message1 = "Dear " + GameDataController.Instance.GetUpdatedPlayerSessionProfileData().PlayerFullName + ", thank you for your purchase!";

        // Chooses between the physical-delivery wording and the procured wording, based on
        // isPhysicalProduct from the catalogue definition.
        if (procureableProduct.isPhysicalProduct) {
            receiptDataModel.message1 += "Your newely acquired " + procureableProduct.title + " has been delivered  to your facility. If you experience any issues assembling your product, please don't hesitate to contact our Customer Care Centre at customer@homewares.example.";
        } else {
            receiptDataModel.message1 += "Your newely acquired " + procureableProduct.title + " has been procured. If you experience any issues with your new product, please don't hesitate to contact our Customer Care Centre at customer@homewares.example.";
        }

        // Costs are floats concatenated with their default string formatting. The date comes from
        // GetCurrentWorldTime, not from the continuous time used for ordering and polling.
        receiptDataModel.message1 += "\n\nPRODUCT: " + procureableProduct.title + "\nQUANTITY: " + procureableProductData.orderedQuantity + "\nUNIT COST: " + procureableProduct.fixedCost + "\nOPERATING COST (expected): " + procureableProduct.operatingCost + "\nTOTAL COST: " + (procureableProduct.fixedCost * procureableProductData.orderedQuantity) + "\nDELIVERY DATE: " + TimeController.Instance.GetCurrentWorldTime().ToLongDateTimeString();

        // Handed to EmailController as a Receipt-type message.
        EmailController.Instance.GenerateMessage(Enums.EmailMessageType.Receipt, receiptDataModel);
    }

    /// <summary>
    /// Maps each type to a fixed index in DataPlaceholder.Instance.procureableProductSprites, so
    /// the array needs at least 14 entries to serve index 13. The baggage handling and the four
    /// conveyor-related types all share index 7. Types without a case return null.
    /// </summary>
    public Sprite GetProcureableProductSprite(Enums.ProcureableProductType procureableProductType) {
        switch (procureableProductType) {
            case Enums.ProcureableProductType.AVGAS100LLFuelTruck:
                return DataPlaceholder.Instance.procureableProductSprites[0];
            case Enums.ProcureableProductType.JetA1FuelTruck:
                return DataPlaceholder.Instance.procureableProductSprites[5];
            case Enums.ProcureableProductType.ServiceTruck:
                return DataPlaceholder.Instance.procureableProductSprites[6];
            case Enums.ProcureableProductType.ServiceTruckTrailer:
                return DataPlaceholder.Instance.procureableProductSprites[13];
            case Enums.ProcureableProductType.AntiSpam:
                return DataPlaceholder.Instance.procureableProductSprites[1];
            case Enums.ProcureableProductType.TrailScanner:
                return DataPlaceholder.Instance.procureableProductSprites[2];
            case Enums.ProcureableProductType.DocumentScanner:
                return DataPlaceholder.Instance.procureableProductSprites[3];
            case Enums.ProcureableProductType.MindReader:
                return DataPlaceholder.Instance.procureableProductSprites[4];
            case Enums.ProcureableProductType.BaggageHandling:
                return DataPlaceholder.Instance.procureableProductSprites[7];
            case Enums.ProcureableProductType.AdvancedConveyorBeltSystemPathsUpgrade:
                return DataPlaceholder.Instance.procureableProductSprites[7];
            case Enums.ProcureableProductType.TierOneSecureConveyorBeltSystemUpgrade:
                return DataPlaceholder.Instance.procureableProductSprites[7];
            case Enums.ProcureableProductType.TierTwoSecureConveyorBeltSystemUpgrade:
                return DataPlaceholder.Instance.procureableProductSprites[7];
            case Enums.ProcureableProductType.TierThreeSecureConveyorBeltSystemUpgrade:
                return DataPlaceholder.Instance.procureableProductSprites[7];
            case Enums.ProcureableProductType.ShopUpgrade:
                return DataPlaceholder.Instance.procureableProductSprites[9];
            case Enums.ProcureableProductType.FoodUpgrade:
                return DataPlaceholder.Instance.procureableProductSprites[8];
            case Enums.ProcureableProductType.Avgas100LLFuelService:
                return DataPlaceholder.Instance.procureableProductSprites[10];
            case Enums.ProcureableProductType.JetA1FuelService:
                return DataPlaceholder.Instance.procureableProductSprites[11];
            case Enums.ProcureableProductType.NightFlightsUpgrade:
                return DataPlaceholder.Instance.procureableProductSprites[12];
        }
        return null;
    }

}

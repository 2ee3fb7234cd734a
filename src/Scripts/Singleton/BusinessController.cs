/*
 * Keeps the game's registry of business contracts: contractors, airlines, aviation fuel suppliers,
 * banks and shop and food franchises. Business templates are read from JSON folders under the
 * game's data path, and products are loaded the same way. A coroutine then tries every five
 * seconds to propose new contracts, picking each business class from the airport approval rating.
 * Accepting, rejecting and cancelling a contract changes the shared dictionary of models keyed by
 * reference ID, and the current contractor and fuel supplier are tracked only by their IDs. Hourly
 * and minute ticks from TimeController check for expired franchise contracts and order fuel when
 * depots run low, while fuel debt and fuel sales build up until they are collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BusinessController : Singleton<BusinessController>, IObserverHoursTime, IObserverMinutesTime
{
    // cache list
    List<Airline> allAvailableAirlinesList = new List<Airline>();
    /// <summary>
    /// Template businesses read from the company JSON folders. GetRandomBusinessByClassAndType
    /// picks from this list.
    /// </summary>
    List<Business> allAvailableBusinessesList = new List<Business>();
    /// <summary>
    /// Live contract models keyed by referenceID. It holds proposed, accepted and cancelled models
    /// alike, and most other methods read or change it.
    /// </summary>
    private Dictionary<string, BusinessModel> allBusinessesList;
    /// <summary>
    /// Product catalogue keyed by productType. When two products share a type, only the first one
    /// loaded is kept.
    /// </summary>
    private Dictionary<string, Product> allProducts;
    /// <summary>
    /// Path relative to Application.dataPath. LoadBusinesses prepends dataPath to it, so it has to
    /// begin with a slash.
    /// </summary>
    private string companiesFolderPath;

    #region Various Settings

    /// <summary>
    /// Each curve below is sampled at x = 1 to 5, the number GetEvaluateValue gives for Cheap up to
    /// Exclusive. The sampled value is then multiplied by a random factor taken from
    /// maxPercentRandomizer.
    /// </summary>
    [Space]
    [Header("Curve for different business classes")]
    [Header("1 is Cheap, 2 Small, 3 Medium...")]
    public AnimationCurve franchiseCut;
    public AnimationCurve reqSqrMeterArea;
    public AnimationCurve reqFranchiseItems;
    public AnimationCurve completionBonus;
    public AnimationCurve offeredRentPerSqrMeter;
    public AnimationCurve expectedHourlySale;

    /// <summary>
    /// Given in whole percent. MaxPercentRandomizer divides it by 100, so 10 gives a factor between
    /// 0.9 and 1.1.
    /// </summary>
    public float maxPercentRandomizer;

    [Space]
    public AnimationCurve flightsPerContract;
    public AnimationCurve paymentPerFlight;

    #endregion

    /// <summary>
    /// Only the reference ID is stored. The CurrentContractor property looks the model up in
    /// allBusinessesList on every read.
    /// </summary>
    public string currentContractorRefID;
    /// <summary>
    /// The ID is resolved through CurrentAviationFuelSupplier. CancelBusiness resets it to
    /// string.Empty.
    /// </summary>
    public string currentAviationFuelSupplierRefID;

    /// <summary>
    /// Adds up supplier cost × litres through PayForFuel. CollectSupplierFuelDebt returns the total
    /// and sets it back to 0.
    /// </summary>
    public float supplierFuelDebtAmount;
    /// <summary>
    /// Adds up what airlines paid for fuel through ChargeForFuel. CollectAirlineFuelPurchase
    /// returns the total and sets it back to 0.
    /// </summary>
    public float airlineFuelPurchaseAmount;

    /// <summary>
    /// A scratch list that is cleared and refilled on each minute tick, so the list object is not
    /// allocated again every time.
    /// </summary>
    private List<PlaceableStructure> tempFuelDepotList;

    public bool generateOnlyOnceFlights;
    public bool generateAllContracts;

    /// <summary>
    /// Scratch list of the counters found by SpawnFranchiseStaff. It is replaced on every call.
    /// </summary>
    List<PlaceableItem> tempItemList;
    /// <summary>
    /// This list object is returned by SpawnFranchiseStaff and cleared at the start of the next
    /// call. A caller that needs the IDs later must copy them.
    /// </summary>
    List<string> tempEmployeeReferenceIDs;
    /// <summary>
    /// A field shared by both GetBusinessModelByReferenceID overloads, which set it to null before
    /// each lookup.
    /// </summary>
    BusinessModel model;

    /// <summary>
    /// Holds the class array last chosen by GetBusinessClassByRating. Each generator reads a random
    /// element from it right after setting it.
    /// </summary>
    Enums.BusinessClass[] businessClassToGenerate;
    /// <summary>
    /// When true, airlines and fuel suppliers are proposed even if the airport checks fail.
    /// </summary>
    public bool debugMode = false;

    /// <summary>
    /// These arrays grow by rating band, and each includes every lower class. Random picks
    /// therefore still cover cheaper classes as the rating rises.
    /// </summary>
    Enums.BusinessClass[] allBusinessClass = { Enums.BusinessClass.Cheap, Enums.BusinessClass.Small, Enums.BusinessClass.Medium, Enums.BusinessClass.Large, Enums.BusinessClass.Exclusive};
    Enums.BusinessClass[] cheapBusinessClass = { Enums.BusinessClass.Cheap};
    Enums.BusinessClass[] smallBusinessClass = { Enums.BusinessClass.Cheap, Enums.BusinessClass.Small};
    Enums.BusinessClass[] mediumBusinessClass = { Enums.BusinessClass.Cheap, Enums.BusinessClass.Small, Enums.BusinessClass.Medium};
    Enums.BusinessClass[] largeBusinessClass = { Enums.BusinessClass.Cheap, Enums.BusinessClass.Small, Enums.BusinessClass.Medium, Enums.BusinessClass.Large};

    #region Setup

    /// <summary>
    /// base.Awake runs first so the Singleton base can register this instance before the
    /// collections are built. The airline templates are built here, before InitializeBusinessess
    /// runs.
    /// </summary>
    private void Awake()
    {
        base.Awake();

        // Businesses and products use fixed folder paths under Application.dataPath. Products get
        // theirs in InitializeBusinessess.
        companiesFolderPath = "/DataFiles/Companies/";

        allBusinessesList = new Dictionary<string, BusinessModel>();
        allProducts = new Dictionary<string, Product>();

        currentContractorRefID = string.Empty;
        currentAviationFuelSupplierRefID = string.Empty;

        tempItemList = new List<PlaceableItem>();
        tempEmployeeReferenceIDs = new List<string>();
        tempFuelDepotList = new List<PlaceableStructure>();

        GenerateAirlines();
    }

    /// <summary>
    /// Order matters here. Templates and products must be loaded before the generation coroutine
    /// starts picking from them, and the time subscriptions come last so that ticks only arrive
    /// once the data is ready.
    /// </summary>
    public void InitializeBusinessess()
    {
        VerifyFolderStruture();
        LoadBusinesses();

        // Load products
        LoadProducts("/DataFiles/Products/");

        // Runs until this component stops or is destroyed. Each pass may propose one business of
        // each kind.
        StartCoroutine(GenerateBusinesses());

        // Subscribe to the time controller so this object is notified of hours and minutes change
        TimeController.Instance.Subscribe((IObserverHoursTime)this);
        // Both casts are needed because Subscribe has an overload for each observer interface. The
        // minute subscription drives fuel delivery checks, and the hour subscription drives
        // contract expiry.
        TimeController.Instance.Subscribe((IObserverMinutesTime)this);
    }

    /// <summary>
    /// Walks each company folder and its subfolders. The subfolder name picks the template type:
    /// fuel suppliers and contractors load as Business, while food, shop and bank folders load as
    /// Franchise.
    /// </summary>
    private void LoadBusinesses()
    {
        string aviationFuelSuppliersFolderName = "AviationFuelSuppliers";
        string contractorFolderName = "Contractors";
        string foodFranchisesFolderName = "FoodFranchises";
        string shopFranchisesFolderName = "ShopFranchises";
        string banksFolderName = "Banks";

        string path = Application.dataPath + companiesFolderPath;
        // Directory.GetDirectories returns full paths that begin with this path. The later
        // Substring on Application.dataPath.Length depends on that.
        string[] subDirectories = System.IO.Directory.GetDirectories(path);

        // The file must contain exactly "TRUE". Equals is case-sensitive and nothing is trimmed,
        // so any other content, even a trailing newline, disables the default folders.
        string usesDeafultString = System.IO.File.ReadAllText(path + "/use_default.txt");
        bool useDefault = usesDeafultString.Equals("TRUE");

        // Loop through all direcories in the company folder
        for (int x = 0; x < subDirectories.Length; x++)
        {
            // Looks at the last seven characters of the folder path. A company folder whose name
            // ends in "default" is skipped when the default data is turned off.
            if (!useDefault && Utils.SafeSubstring(subDirectories[x], subDirectories[x].Length - 7, 7).Equals("default"))
            {
                continue;
            }

            string[] companySubDirectories = System.IO.Directory.GetDirectories(subDirectories[x]);
            // Loop through all subdirectories (businesss, contractor)
            for (int i = 0; i < companySubDirectories.Length; i++)
            {
                // Each check compares the end of the path with a folder name. A folder is loaded
                // once for every name its path ends with.
                if (Utils.SafeSubstring(companySubDirectories[i], companySubDirectories[i].Length - aviationFuelSuppliersFolderName.Length, aviationFuelSuppliersFolderName.Length).Equals(aviationFuelSuppliersFolderName))
                {
                    LoadBusinessModels<Business>(companySubDirectories[i]);
                }

                if (Utils.SafeSubstring(companySubDirectories[i], companySubDirectories[i].Length - contractorFolderName.Length, contractorFolderName.Length).Equals(contractorFolderName))
                {
                    LoadBusinessModels<Business>(companySubDirectories[i]);
                }

                if (Utils.SafeSubstring(companySubDirectories[i], companySubDirectories[i].Length - foodFranchisesFolderName.Length, foodFranchisesFolderName.Length).Equals(foodFranchisesFolderName))
                {
                    LoadBusinessModels<Franchise>(companySubDirectories[i]);
                }

                if (Utils.SafeSubstring(companySubDirectories[i], companySubDirectories[i].Length - shopFranchisesFolderName.Length, shopFranchisesFolderName.Length).Equals(shopFranchisesFolderName))
                {
                    LoadBusinessModels<Franchise>(companySubDirectories[i]);
                }

                if (Utils.SafeSubstring(companySubDirectories[i], companySubDirectories[i].Length - banksFolderName.Length, banksFolderName.Length).Equals(banksFolderName))
                {
                    LoadBusinessModels<Franchise>(companySubDirectories[i]);
                }
            }
        }
    }

    // Loads business models from subdirectories
    private void LoadBusinessModels<T>(string folder) where T : Business
    {
        string[] businessFolders = System.IO.Directory.GetDirectories(folder);

        for (int i = 0; i < businessFolders.Length; i++)
        {
            string[] jsonFiles = System.IO.Directory.GetFiles(businessFolders[i], "*.json");

            if (jsonFiles.Length > 0)
            {
                string filePath = jsonFiles[0].Replace("\\", "/");

                try
                {
                    T business = Utils.CreateFromJSON<T>(Utils.ReadFileToJson(filePath));

                    // Modify image path
                    string imagePath = businessFolders[i] + "/" + business.logoPath;
                    // Removes the Application.dataPath prefix so the stored path is relative. For
                    // a folder ".../Assets/DataFiles/Companies/c/Banks/b" and a logo "logo.png",
                    // the result is "/DataFiles/Companies/c/Banks/b/logo.png".
                    business.logoPath = imagePath.Substring(Application.dataPath.Length, imagePath.Length - Application.dataPath.Length);

                    // Add to business list
                    allAvailableBusinessesList.Add(business);
                }
                catch (ArgumentException ex)
                {
                    Debug.LogError("Could not load a business from file. JSON not vaild! " + filePath);
                    Debug.LogException(ex);

                    DialogPanel.Instance.ShowMessagePanel("An error occurred while reading game data. JSON not valid. See console for more details." + ex + " File path: " + filePath);
                }
            }
        }
    }

    /// <summary>
    /// The infinite loop is safe because the coroutine yields at the end of each pass. Generators
    /// run in a fixed order, and each one rolls its own business class.
    /// </summary>
    private IEnumerator GenerateBusinesses()
    {
        while (true)
        {
            // Contractors
            GenerateContractorsThread();


            // Airlines
            GenerateAirlinesThread();

            // Aviation Fuel Suppliers
            GenerateFuelSuppliersThread();


            // Banks
            GenerateBanksThread();

            // Shops
            GenerateShopsThread();

            // Food
            GenerateFoodThread();

            // Utils.fiveSecondWait is a shared wait object reused on every pass.
            yield return Utils.fiveSecondWait;
        }
    }

    private void GenerateContractorsThread()
    {
        // Contractors
        businessClassToGenerate = GetBusinessClassByRating();
        // A random element of the rating-based class array becomes the class. GenerateBusiness
        // returns null when no template fits or the business already exists, and then no email is
        // prepared.
        BusinessModel cm1 = GenerateBusiness(Enums.BusinessType.Contractor, businessClassToGenerate[Utils.RandomRangeI(0, businessClassToGenerate.Length - 1)]);
        if (cm1 != null)
        { SendBusinessEmail(cm1); }
    }

    private void GenerateAirlinesThread()
    {
        // Airlines
        if (Singleton<AirportController>.Instance.CanAirportAcceptCommercialFlights() || debugMode)
        {
            businessClassToGenerate = GetBusinessClassByRating();
            BusinessModel cm2 = GenerateBusiness(Enums.BusinessType.Airline, businessClassToGenerate[Utils.RandomRangeI(0, businessClassToGenerate.Length - 1)]);
            if (cm2 != null)
            { SendBusinessEmail(cm2); }
        }
    }

    private void GenerateFuelSuppliersThread()
    {
        // Aviation Fuel Suppliers
        if (Singleton<AirportController>.Instance.hasFuelDepot || debugMode)
        {
            businessClassToGenerate = GetBusinessClassByRating();
            BusinessModel cm3 = GenerateBusiness(Enums.BusinessType.AviationFuelSupplier, businessClassToGenerate[Utils.RandomRangeI(0, businessClassToGenerate.Length - 1)]);
            if (cm3 != null)
            { SendBusinessEmail(cm3); }
        }
    }

    private void GenerateBanksThread()
    {
        // Banks
        businessClassToGenerate = GetBusinessClassByRating();
        // The bank model returned here is discarded, and no email is prepared.
        GenerateBusiness(Enums.BusinessType.Bank, businessClassToGenerate[Utils.RandomRangeI(0, businessClassToGenerate.Length - 1)]);
    }

    private void GenerateShopsThread()
    {
        if (Singleton<AirportController>.Instance.hasShopRoom)
        {
            businessClassToGenerate = GetBusinessClassByRating();
            // The string passed here goes through CustomEnums.FranchiseType, and GenerateBusiness
            // then compares it with CustomEnums.FranchiseType("shop").
            GenerateBusiness(Enums.BusinessType.Franchise, businessClassToGenerate[Utils.RandomRangeI(0, businessClassToGenerate.Length - 1)], CustomEnums.FranchiseType("Shop"));
        }
    }

    private void GenerateFoodThread()
    {
        // Food
        if (Singleton<AirportController>.Instance.hasFoodRoom)
        {
            businessClassToGenerate = GetBusinessClassByRating();
            // Splits food proposals evenly between cafes and restaurants: a roll of 0.5 or less
            // picks a cafe.
            if (Utils.RandomRangeF(0f, 1f) <= 0.5)
            {
                GenerateBusiness(Enums.BusinessType.Franchise, businessClassToGenerate[Utils.RandomRangeI(0, businessClassToGenerate.Length - 1)], CustomEnums.FranchiseType("Cafe"));
            }
            else
            {
                GenerateBusiness(Enums.BusinessType.Franchise, businessClassToGenerate[Utils.RandomRangeI(0, businessClassToGenerate.Length - 1)], CustomEnums.FranchiseType("restaurant"));
            }
        }
    }

    /// <summary>
    /// Returns a new model wrapping a random template, or null. A null result means no template
    /// matched the class and type, or a business with that name and an uncompleted contract already
    /// exists, or, for airlines, the airport lacks the needed stand.
    /// </summary>
    public BusinessModel GenerateBusiness(Enums.BusinessType businessType, Enums.BusinessClass businessClass)
    {
        BusinessModel generatedModel = null;

        switch (businessType)
        {
            case Enums.BusinessType.Contractor:
                {
                    // Contractors, banks and fuel suppliers all use the same pattern: pick a
                    // template by class and type, then skip it if its name is already in use.
                    Business b = GetRandomBusinessByClassAndType<Business>(businessClass, Enums.BusinessType.Contractor);

                    if (b != null && !BusinessAlreadyExists(b.name))
                    {
                        ContractorModel cmodel = new ContractorModel(b);
                        generatedModel = cmodel;
                    }
                }
                break;

            case Enums.BusinessType.Bank:
                {
                    Business b = GetRandomBusinessByClassAndType<Business>(businessClass, Enums.BusinessType.Bank);

                    if (b != null && !BusinessAlreadyExists(b.name))
                    {
                        BankModel bmodel = new BankModel(b);
                        generatedModel = bmodel;
                    }
                }
                break;

            case Enums.BusinessType.Airline:
                {
                    // The airline is picked before the stand checks. Each failed check below uses
                    // break, which leaves the whole switch and returns null.
                    Airline a = GetRandomAirline(businessClass);

                    // Stand rules by class: Cheap needs a small stand, Small needs both a small
                    // and a medium stand, and Medium and Large need a medium stand. Exclusive has
                    // no check here.
                    if (businessClass == Enums.BusinessClass.Cheap && !Singleton<AirportController>.Instance.hasSmallStand)
                    {
                        break;
                    }

                    if (businessClass == Enums.BusinessClass.Small && (!Singleton<AirportController>.Instance.hasSmallStand || !Singleton<AirportController>.Instance.hasMediumStand))
                    {
                        break;
                    }

                    if ((businessClass == Enums.BusinessClass.Medium) && !Singleton<AirportController>.Instance.hasMediumStand)
                    {
                        break;
                    }

                    if ((businessClass == Enums.BusinessClass.Large) && !Singleton<AirportController>.Instance.hasMediumStand)
                    {
                        break;
                    }

                    // The duplicate test for airlines also matches the class. The same airline can
                    // hold one open contract in each class.
                    if (a != null && !BusinessAlreadyExists(a.name, businessClass))
                    {
                        AirlineModel amodel = new AirlineModel(businessClass, a);
                        generatedModel = amodel;
                    }
                }
                break;

            case Enums.BusinessType.AviationFuelSupplier:
                {
                    Business b = GetRandomBusinessByClassAndType<Business>(businessClass, Enums.BusinessType.AviationFuelSupplier);

                    if (b != null && !BusinessAlreadyExists(b.name))
                    {
                        // Every generated fuel supplier is created with JetA1 as its fuel type.
                        AviationFuelSupplierModel fsmodel = new AviationFuelSupplierModel(b, Enums.FuelType.JetA1);
                        generatedModel = fsmodel;
                    }
                }
                break;
        }

        return generatedModel;
    }

    /// <summary>
    /// Franchise overload. The franchiseType string chooses the room type and the template filter.
    /// The "bar" and "priority" branches, and any type not listed, return null.
    /// </summary>
    public BusinessModel GenerateBusiness(Enums.BusinessType businessType, Enums.BusinessClass businessClass, string franchiseType)
    {
        BusinessModel generatedModel = null;

        switch (businessType)
        {
            case Enums.BusinessType.Franchise:
                if (franchiseType.Equals(CustomEnums.FranchiseType("shop")))
                {
                    Franchise f = GetRandomBusinessByClassAndType<Franchise>(businessClass, Enums.BusinessType.Franchise, CustomEnums.FranchiseType("shop"));

                    if (f != null && !BusinessAlreadyExists(f.name))
                    {
                        FranchiseModel fmodel = new FranchiseModel(f, Enums.RoomType.ShopRoom);
                        generatedModel = fmodel;
                    }
                }
                else if (franchiseType.Equals(CustomEnums.FranchiseType("bar")))
                {

                }
                else if (franchiseType.Equals(CustomEnums.FranchiseType("restaurant")))
                {
                    Franchise f = GetRandomBusinessByClassAndType<Franchise>(businessClass, Enums.BusinessType.Franchise, CustomEnums.FranchiseType("restaurant"));

                    if (f != null && !BusinessAlreadyExists(f.name))
                    {
                        FranchiseModel fmodel = new FranchiseModel(f, Enums.RoomType.FoodRoom);
                        // Halved with integer division and clamped to at least 1. For example, 5
                        // gives 2, and 1 gives 0, which is raised to 1.
                        fmodel.reqFranchiseItems = Utils.Clamp<int>(fmodel.reqFranchiseItems / 2, 1, 9999); // Halving the required franchise items, because all counters are used to create the surface area. 2 Counters = desk area = 2
                        generatedModel = fmodel;
                    }
                }
                else if (franchiseType.Equals(CustomEnums.FranchiseType("cafe")))
                {
                    Franchise f = GetRandomBusinessByClassAndType<Franchise>(businessClass, Enums.BusinessType.Franchise, CustomEnums.FranchiseType("cafe"));

                    if (f != null && !BusinessAlreadyExists(f.name))
                    {
                        FranchiseModel fmodel = new FranchiseModel(f, Enums.RoomType.FoodRoom);
                        fmodel.reqFranchiseItems = Utils.Clamp<int>(fmodel.reqFranchiseItems / 2, 1, 9999); // Halving the required franchise items, because all counters are used to create the surface area. 2 Counters = desk area = 2
                        generatedModel = fmodel;

                    }
                }
                else if (franchiseType.Equals(CustomEnums.FranchiseType("priority")))
                {
                }
                break;
        }

        return generatedModel;
    }

    /// <summary>
    /// Airlines and franchises are always acceptable. A contractor or fuel supplier is acceptable
    /// only while no current one of that kind resolves. An ID that is not found gives a null model,
    /// which fails every is test, so the result is false.
    /// </summary>
    public bool CanAcceptBusiness(string referenceID)
    {
        BusinessModel business = GetBusinessModelByReferenceID(referenceID);

        if (business is AirlineModel || business is FranchiseModel)
            return true;

        if (business is ContractorModel && CurrentContractor == null)
            return true;

        if (business is AviationFuelSupplierModel && CurrentAviationFuelSupplier == null)
            return true;

        return false;
    }

    /// <summary>
    /// Marks the contract accepted. For a contractor or fuel supplier it also becomes the current
    /// one, and every other model of that business type is removed from allBusinessesList, accepted
    /// or not.
    /// </summary>
    public void AcceptBusiness(BusinessModel bm)
    {
        if (bm != null)
        {
            bm.AcceptContract();

            if (bm is ContractorModel)
            {
                currentContractorRefID = bm.referenceID;

                // Clear the proposed list of all other proposed contracts
                for (int i = 0; i < allBusinessesList.Count; i++)
                {
                    // ElementAt walks the dictionary in enumeration order. After a Remove the
                    // later entries move down one index, so i-- makes sure the entry that moved
                    // into slot i is checked too.
                    if (allBusinessesList.ElementAt(i).Value.businessType == Enums.BusinessType.Contractor)
                    {
                        if (allBusinessesList.ElementAt(i).Value != bm)
                        {
                            allBusinessesList.Remove(allBusinessesList.ElementAt(i).Key);
                            i--;
                        }
                    }
                }
            }
            else if (bm is AviationFuelSupplierModel)
            {
                // The property setter stores only bm.referenceID in
                // currentAviationFuelSupplierRefID.
                CurrentAviationFuelSupplier = bm as AviationFuelSupplierModel;

                // Clear the proposed list of all other proposed contracts
                for (int i = 0; i < allBusinessesList.Count; i++)
                {
                    if (allBusinessesList.ElementAt(i).Value.businessType == Enums.BusinessType.AviationFuelSupplier)
                    {
                        if (allBusinessesList.ElementAt(i).Value != bm)
                        {
                            allBusinessesList.Remove(allBusinessesList.ElementAt(i).Key);
                            i--;
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log("A business model was passed as null! Cannot accept business.");
        }
    }

    /// <summary>
    /// Overload for franchises, which need a room. The room gets the business, its name and label,
    /// the job tasks and shelves filled with the franchise's products, in that order. A
    /// non-franchise model is only marked accepted.
    /// </summary>
    public void AcceptBusiness(BusinessModel bm, PlaceableRoom plr)
    {
        if (bm != null)
        {
            bm.AcceptContract();

            if (bm is FranchiseModel)
            {
                FranchiseModel f = (FranchiseModel)bm;

                f.assignedRoomReferenceID = plr.GetReferenceID();

                plr.CurrentBusiness = f;
                plr.ObjectName = f.businessName;

                plr.SetRoomText();

                // Create jobtasks in the room
                plr.CreateJobTasks(true);

                // Populate shop room
                plr.PopulateRoomShelves(f.Products);
            }
        }
        else
        {
            Debug.Log("A business model was passed as null! Cannot accept business.");
        }
    }

    /// <summary>
    /// Removes the model from the registry by ID. Nothing else about the model or the current IDs
    /// is changed.
    /// </summary>
    public void RejectBusiness(BusinessModel cm)
    {
        allBusinessesList.Remove(cm.referenceID);
    }

    /// <summary>
    /// Calls CancelContract on the model first, then undoes what depends on its type. Contractor
    /// and fuel supplier IDs are cleared, so CanAcceptBusiness allows a new one. Airline flights
    /// are cancelled along with their job tasks, and franchise job tasks are completed and the room
    /// is unlinked. A null model is ignored.
    /// </summary>
    public void CancelBusiness(BusinessModel business)
    {
        if (business == null)
            return;

        business.CancelContract();

        if (business is ContractorModel)
        {
            currentContractorRefID = string.Empty;
        }
        else if (business is AviationFuelSupplierModel)
        {
            currentAviationFuelSupplierRefID = string.Empty;
        }
        else if (business is AirlineModel)
        {
            List<CommercialFlightModel> flightList = (business as AirlineModel).flightList;

            // For each flight, the flight is removed from air traffic, the job tasks tied to its
            // ID are completed, and the flight model is marked cancelled.
            for (int i = 0; i < flightList.Count; i++)
            {
                Singleton<AirTrafficController>.Instance.CancelFlight(flightList[i]);
                Singleton<JobTaskController>.Instance.CompleteAllRelatedBusinessJobTasks(flightList[i].referenceID);
                flightList[i].CancelFlight();
            }
        }
        else if (business is FranchiseModel)
        {
            Singleton<JobTaskController>.Instance.CompleteAllRelatedBusinessJobTasks(business.referenceID);
            (business as FranchiseModel).AssignedRoom.businessReferenceID = string.Empty;
        }
    }

    /// <summary>
    /// For each counter in the room, creates one franchise employee for every employee interaction
    /// point on it. Each employee gets a continuous FranchiseStaffing job task at that point's
    /// position and rotation. For example, two counters with two points each give four employees
    /// and four tasks.
    /// </summary>
    public List<string> SpawnFranchiseStaff(PlaceableRoom franchiseRoom)
    {
        tempItemList = franchiseRoom.GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Counters).ToList<PlaceableItem>();

        tempEmployeeReferenceIDs.Clear();
        // The room's counter ID list is rebuilt from the counters found now, so counters that were
        // removed drop out.
        franchiseRoom.attachedCountersReferenceIDs.Clear();

        for (int i = 0; i < tempItemList.Count; i++)
        {
            franchiseRoom.attachedCountersReferenceIDs.Add(tempItemList[i].GetReferenceID());

            // Each counter is cast to DeskController. That interface gives the number of employee
            // interaction points and their transforms.
            for (int j = 0; j < (tempItemList[i] as DeskController).GetNbrOfInteractionPointsByPersonType(Enums.PersonType.Employee); j++)
            {
                // The employee comes from the object pool, and Initialize is called on the
                // controller before its model is configured.
                GameObject clonedPerson = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Employee, false);
                EmployeeController clonedPersonController = clonedPerson.GetComponent<EmployeeController>();
                clonedPersonController.Initialize();

                clonedPersonController.EmployeeModel.employeeType = Enums.EmployeeType.FranchiseStaff;
                clonedPersonController.EmployeeModel.shouldSerialize = true;
                clonedPersonController.EmployeeModel.Initialize(false);
                clonedPersonController.EmployeeModel.isHired = true;
                clonedPersonController.EmployeeModel.shouldSerialize = true;
                clonedPersonController.EmployeeModel.hiringDate = TimeController.Instance.GetCurrentWorldTime();
                clonedPersonController.EmployeeModel.currentActivity = Enums.EmployeeActivity.EnrouteToAirport;

                tempEmployeeReferenceIDs.Add(clonedPersonController.EmployeeModel.referenceID);

                Singleton<AirportController>.Instance.AddPersonToList(clonedPersonController);

                // Create a JobTask for this person
                JobTaskModelEmployee jte = Singleton<JobTaskController>.Instance.CreateGenericJobTask(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Continuous, franchiseRoom.businessReferenceID, Enums.EmployeeType.FranchiseStaff, Enums.EmployeeJobTaskType.FranchiseStaffing, new string[] { tempItemList[i].GetReferenceID(), franchiseRoom.GetReferenceID()}, (tempItemList[i] as DeskController).GetInteractionPointByIndexAndPersonType(j, Enums.PersonType.Employee).position, (tempItemList[i] as DeskController).GetInteractionPointByIndexAndPersonType(j, Enums.PersonType.Employee).eulerAngles, franchiseRoom.genericZoneType);

                // Marked as assigned straight away and linked both ways: the task knows the
                // operator's name, and the employee knows the task ID.
                jte.isAssigned = true;
                jte.jobTaskOperatorIdentifier = clonedPersonController.EmployeeModel.fullName;
                clonedPersonController.EmployeeModel.currentJobTaskReferenceID = jte.referenceID;
            }
        }

        return tempEmployeeReferenceIDs;
    }

    /// <summary>
    /// Removes only the employee ID from the franchise's assigned list. It does nothing when no
    /// franchise model exists under the business ID.
    /// </summary>
    public void RemoveStaffFromFranchise(string businessReferenceID, string employeeReferenceID)
    {
        FranchiseModel model = GetBusinessModelByReferenceID<FranchiseModel>(businessReferenceID);
        if (model != null)
        {
            model.assignedEmployeeReferenceIDs.Remove(employeeReferenceID);
        }
    }
    // END

    // Aviation Fuel Supplier methods
    private void CheckIfAviationFuelDeliveryShouldBeGenerated()
    {
        // Goes through the singleton instance even though this code runs on it.
        if (Singleton<BusinessController>.Instance.CheckIfBusinessTypeExists(Enums.BusinessType.AviationFuelSupplier, true))
        {
            tempFuelDepotList.Clear();

            tempFuelDepotList.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.BasicFuelDepot));
            tempFuelDepotList.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.AdvancedFuelDepot));

            for (int i = 0; i < tempFuelDepotList.Count; i++)
            {
                if (tempFuelDepotList[i] != null)
                {
                    // Should only generate fuel delivery if its built and activated
                    if (tempFuelDepotList[i].isBuilt && tempFuelDepotList[i].isActivated)
                    {
                        // Every structure from both depot lists is cast to FuelDepotController.
                        if (!(tempFuelDepotList[i] as FuelDepotController).fuelDeliveryInProgress)
                        {
                            if ((tempFuelDepotList[i] as FuelDepotController).GetTotalFuelDepotLoadInPercent() <= 0.10f)
                            {
                                (tempFuelDepotList[i] as FuelDepotController).fuelDeliveryInProgress = true;
                                GenerateFuelDelivery(tempFuelDepotList[i] as FuelDepotController, (tempFuelDepotList[i] as FuelDepotController).GetDepotFuelType());
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places several fuel-tank orders, each for the current supplier's fuelQuantityPerDelivery.
    /// The count is Utils.DivideRoundingUp of the depot's total capacity by that quantity. This
    /// needs a current fuel supplier.
    /// </summary>
    public void GenerateFuelDelivery(FuelDepotController fuelDepot, Enums.FuelType fuelType)
    {
        var tempNbrOfFuelDeliveries = Utils.DivideRoundingUp((int)fuelDepot.GetTotalFuelDepotCapacity(), CurrentAviationFuelSupplier.fuelQuantityPerDelivery);

        for (int i = 0; i < tempNbrOfFuelDeliveries; i++)
        {
            // The delivery content type is found by name from the fuel type's enum name. Every
            // FuelType used here must have a DeliveryContentType member with the same name, or
            // Enum.Parse throws.
            Singleton<AirportDeliveryController>.Instance.PlaceOrder(fuelDepot, fuelDepot, TimeController.Instance.GetCurrentContinuousTime(), GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName, Enums.DeliveryContainerType.FuelTank, (Enums.DeliveryContentType)Enum.Parse(typeof(Enums.DeliveryContentType), fuelType.ToString()), CurrentAviationFuelSupplier.fuelQuantityPerDelivery, CurrentAviationFuelSupplier.fuelWeightKG);
        }
    }

    /// <summary>
    /// Adds to what is owed to the supplier at the supplier's price for that fuel. It does nothing
    /// without a current supplier, and other fuel types add nothing.
    /// </summary>
    public void PayForFuel(Enums.FuelType fuelType, float fuelAmount)
    {
        if (CurrentAviationFuelSupplier == null)
            return;

        switch (fuelType)
        {
            case Enums.FuelType.Avgas100LL:
                supplierFuelDebtAmount += CurrentAviationFuelSupplier.costPerLiterAGAS100LL * fuelAmount;
                break;
            case Enums.FuelType.JetA1:
                supplierFuelDebtAmount += CurrentAviationFuelSupplier.costPerLiterJetA1 * fuelAmount;
                break;
        }
    }

    /// <summary>
    /// Bills an airline for fuel at the economy-wide price, sends the fee to EconomyController
    /// together with the truck transform, and adds the amount to the running total. Fuel types
    /// other than the two shown cost 0.
    /// </summary>
    public void ChargeForFuel(Enums.FuelType fuelType, float fuelAmount, Transform fueltruck)
    {
        float fuelAmountCost = 0f;

        if (fuelType == Enums.FuelType.Avgas100LL)
        {
            fuelAmountCost = EconomyController.Instance.GetEconomyData().avgas100LLFuelCost * fuelAmount;
        }
        else if (fuelType == Enums.FuelType.JetA1)
        {
            fuelAmountCost = EconomyController.Instance.GetEconomyData().jetA1FuelCost * fuelAmount;
        }

        EconomyController.Instance.CollectFuelFee(fuelAmountCost, fueltruck);
        airlineFuelPurchaseAmount += fuelAmountCost;
    }

    /// <summary>
    /// Read-and-reset: each unit of debt is returned only once, so the caller must book the value
    /// it gets back.
    /// </summary>
    public float CollectSupplierFuelDebt()
    {
        float tempSupplierFuelDebtAmount = supplierFuelDebtAmount;
        supplierFuelDebtAmount = 0;
        return tempSupplierFuelDebtAmount;
    }

    public float CollectAirlineFuelPurchase()
    {
        float tempAirlineFuelPurchaseAmount = airlineFuelPurchaseAmount;
        airlineFuelPurchaseAmount = 0;
        return tempAirlineFuelPurchaseAmount;
    }

    // END
    private void GenerateAirlines()
    {
        CreateNewAirline(
            "CLM",
            "CL",
            "CLM",
            string.Empty,
            new AirlineClass[] {

                new AirlineClass(
                    Enums.BusinessClass.Cheap,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CESSNA208),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6)
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Small,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CESSNA208),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.ATR72),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700)
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Medium,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.ATR72),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737600),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146)
                            }),
            });

        CreateNewAirline(
                 "StripeAir",
                 "SA",
                 string.Empty,
                 string.Empty,
                 new AirlineClass[] {

                 new AirlineClass(
                     Enums.BusinessClass.Cheap,
                     new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CESSNA208),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6)
                            }),

                 new AirlineClass(
                     Enums.BusinessClass.Small,
                     new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CESSNA208),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.ATR72),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700)
                            }),

                 new AirlineClass(
                     Enums.BusinessClass.Medium,
                     new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.ATR72),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737600),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146)
                            }),
                 });

        // Has only a Medium class, so it is offered for Medium contracts only.
        CreateNewAirline(
                 "NAS",
                 "NA",
                 string.Empty,
                 string.Empty,
                 new AirlineClass[] {

                 new AirlineClass(
                     Enums.BusinessClass.Medium,
                     new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737600),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146)
                            })
                 });



        CreateNewAirline(
            "AirStrada",
            "AS",
            "Air Strada is a fairly new bird in the airline industry, with a young and well maintained fleet Air Strada places itself at the very top of the food chain. Great service and happy passengers is all it's about at Strada!",
            "Erik Hallberg",
            new AirlineClass[] {


                new AirlineClass(
                    Enums.BusinessClass.Small,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146),
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Medium,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737600),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146)
                            }),
            });

        CreateNewAirline(
            "SkyLink",
            "SL",
            "SkyLink was founded in 2017 with the aim of being a luxurious airline that didn't break the banks. It would be a 'middle-class' airline that would fit in between budget airlines and premium airlines; whilst still offering premium and a luxurious experience. The company is still growing with plans for multiple orders of new modern jets and hopes to carry passengers all around the globe.",
            "Tom Fielding",
            new AirlineClass[] {

                new AirlineClass(
                    Enums.BusinessClass.Cheap,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CESSNA208)
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Small,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700)
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Medium,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737600),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146)
                            }),
            });

        CreateNewAirline(
            "Maple",
            "MP",
            "Northen world's premier choice of airlines. Maple embodies all the values of what defines it to be top class airline. We're a polite, caring airline that puts our guests first.",
            "Mark Denholm",
            new AirlineClass[] {

                new AirlineClass(
                    Enums.BusinessClass.Cheap,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CESSNA208)
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Small,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.DHC6),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146)
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Medium,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737600),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.BAE146),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737800)
                            }),
            });

        CreateNewAirline(
            "Swiftly",
            "SW",
            "Swiftly is a modern and sleek budget style airline. Founded in 2012 its on a mission to get students and business travellers from A to B with minimal hassle. Swiftly has its main Hub airport based in London, but is connects to all the major airports throughout Europe.",
            "Sam Porter",
            new AirlineClass[] {
                new AirlineClass(
                    Enums.BusinessClass.Small,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700)
                            }),

                new AirlineClass(
                    Enums.BusinessClass.Medium,
                    new AircraftModel[] {
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.CRJ700),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737600),
                            Singleton<AirTrafficController>.Instance.GetAircraftModel(Enums.AircraftType.B737800)
                            }),
            });

    }

    /// <summary>
    /// The Airline itself is always created with class Medium and type Airline. The real per-class
    /// availability comes from the fleet array.
    /// </summary>
    private void CreateNewAirline(string name, string flightPrefix, string airlineDescription, string CEOName, AirlineClass[] fleet)
    {
        Airline a = new Airline(flightPrefix, fleet, name, airlineDescription, string.Empty, Enums.BusinessClass.Medium, Enums.BusinessType.Airline, CEOName);
        allAvailableAirlinesList.Add(a);
    }
    #endregion

    #region Ticking and interface
    /// <summary>
    /// Both properties resolve through the dictionary on every read. They return null when no model
    /// of that type is stored under the current ID, which is how CanAcceptBusiness and the fuel
    /// methods tell whether one exists.
    /// </summary>
    public ContractorModel CurrentContractor { get { return GetBusinessModelByReferenceID<ContractorModel>(currentContractorRefID); } set { currentContractorRefID = value.referenceID; } }

    public AviationFuelSupplierModel CurrentAviationFuelSupplier { get { return GetBusinessModelByReferenceID<AviationFuelSupplierModel>(currentAviationFuelSupplierRefID); } set { currentAviationFuelSupplierRefID = value.referenceID; } }

    /// <summary>
    /// Turns the inspector percentage into a fraction. For example, 15 becomes 0.15.
    /// </summary>
    private float MaxPercentRandomizer { get { return maxPercentRandomizer / 100f; } }

    /// <summary>
    /// Runs every game hour and looks only at accepted franchises. An expired franchise whose
    /// contract is not completed costs FailurePenalty from funds and sends a notification, and
    /// every expired franchise is then cancelled.
    /// </summary>
    private void CheckIfContractsExpired()
    {
        List<BusinessModel> listOfAcceptedBusinesses = GetListOfAcceptedBusinesses();

        for (int i = 0; i < listOfAcceptedBusinesses.Count; i++)
        {
            if (listOfAcceptedBusinesses[i] is FranchiseModel)
            {
                if (listOfAcceptedBusinesses[i].IsBusinessExpired())
                {
                    if (!listOfAcceptedBusinesses[i].contract.isCompleted)
                    {
                        EconomyController.Instance.SubtractDirectlyFromFunds(listOfAcceptedBusinesses[i].FailurePenalty);
                        // The notification key is the reference ID plus a fixed suffix, so each
                        // business has its own key.
                        NotificationsController.Instance.AttemptSendNotification("A contract expired. Sales target were not met. Penality is $" + (listOfAcceptedBusinesses[i] as FranchiseModel).FailurePenalty.ToString("N0"), Enums.NotificationType.Contract, Enums.MessageSeverity.Medium, listOfAcceptedBusinesses[i].referenceID + "contractExpiredFailed", false);
                    }

                    CancelBusiness(listOfAcceptedBusinesses[i]);
                }
            }
        }
    }

    /// <summary>
    /// Every curve getter works the same way: sample the curve at the class value, then multiply by
    /// a random factor. For example, with maxPercentRandomizer 10 and a curve value of 20 at Medium
    /// (x = 3), the result lies between 18 and 22.
    /// </summary>
    public float GetFranchiseCut(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return franchiseCut.Evaluate(getEvaluateValue) * randomizer;
    }

    public float GetRequiredSquareMeter(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return reqSqrMeterArea.Evaluate(getEvaluateValue) * randomizer;
    }

    public float GetRequiredFranchiseItems(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return reqFranchiseItems.Evaluate(getEvaluateValue) * randomizer;
    }

    public float GetCompletionBonus(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return completionBonus.Evaluate(getEvaluateValue) * randomizer;
    }

    public float GetOfferedRentPerSqrMeter(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return offeredRentPerSqrMeter.Evaluate(getEvaluateValue) * randomizer;
    }

    public float GetExpectedHourlySale(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return expectedHourlySale.Evaluate(getEvaluateValue) * randomizer;
    }

    /// <summary>
    /// Determines how many flights a airline contract has
    /// </summary>
    /// <param name="businessClass"></param>
    /// <returns></returns>
    public float GetFlightsPerContract(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return flightsPerContract.Evaluate(getEvaluateValue) * randomizer;
    }

    /// <summary>
    /// Determines how much a airline should earn per completed flights
    /// </summary>
    /// <param name="businessClass"></param>
    /// <returns></returns>
    public float GetPaymentPerFlight(Enums.BusinessClass businessClass)
    {
        float getEvaluateValue = GetEvaluateValue(businessClass);
        float randomizer = Utils.RandomRangeF(1f - MaxPercentRandomizer, 1f + MaxPercentRandomizer);
        return paymentPerFlight.Evaluate(getEvaluateValue) * randomizer;
    }

    /// <summary>
    /// Maps each class to the x position used on every curve: Cheap 1 up to Exclusive 5. Unknown
    /// values fall back to 1.
    /// </summary>
    private float GetEvaluateValue(Enums.BusinessClass businessClass)
    {
        switch (businessClass)
        {
            case Enums.BusinessClass.Cheap:
                return 1f;

            case Enums.BusinessClass.Small:
                return 2f;

            case Enums.BusinessClass.Medium:
                return 3f;

            case Enums.BusinessClass.Large:
                return 4f;

            case Enums.BusinessClass.Exclusive:
                return 5f;

            default:
                return 1f;
        }
    }

    /// <summary>
    /// Adds up the HourlyCost of every active bank loan. Reading it does not change the loans.
    /// </summary>
    public float GetInterestCost()
    {
        List<BankModel> tempBankModelList = GetListOfActiveBusinessesByType<BankModel>();

        float interestAmount = 0f;

        for(int i = 0; i < tempBankModelList.Count; i++)
        {
            interestAmount += tempBankModelList[i].availableLoan.HourlyCost;
        }

        return interestAmount;
    }
    
    /// <summary>
    /// Adds up each active loan's hourlyPayment and calls Amortization on it. The payment is read
    /// before amortizing, and every call advances the loans, so it should run once per payment
    /// period.
    /// </summary>
    public float GetAndPayPaybackCost()
    {
        List<BankModel> tempBankModelList = GetListOfActiveBusinessesByType<BankModel>();

        float paybackAmount = 0f;

        for (int i = 0; i < tempBankModelList.Count; i++)
        {
            paybackAmount += tempBankModelList[i].availableLoan.hourlyPayment;
            tempBankModelList[i].availableLoan.Amortization();
        }

        return paybackAmount;
    }

    /// <summary>
    /// Hourly observer callback.
    /// </summary>
    public void NotifyHourHasPassed()
    {
        CheckIfContractsExpired();
    }

    /// <summary>
    /// Minute observer callback.
    /// </summary>
    public void NotifyMinuteHasPassed()
    {
        CheckIfAviationFuelDeliveryShouldBeGenerated();
    }
    #endregion

    #region Private Methods
    private void VerifyFolderStruture()
    {
    }

    /// <summary>
    /// Fills in the sender, subject and signature of a new EmailModel from the business name, with
    /// spaces removed and lower case used for the domain part.
    /// </summary>
    private void SendBusinessEmail(BusinessModel bm)
    {
        EmailModel email = new EmailModel();
        email.from = bm.businessName + " Legal Division <legal@" + bm.businessName.Replace(" ", string.Empty).ToLower() + ".com>";
        email.subject = "Contract Proposal from " + bm.businessName;
        email.signature = "Best Regards, \n \n" + bm.businessName + " Legal Division";
    }
    #endregion

    #region Getters & Setters
    /// <summary>
    /// Returns null when the ID is not a key. The shared field model is reset first so an earlier
    /// result cannot leak out.
    /// </summary>
    public BusinessModel GetBusinessModelByReferenceID(string id)
    {
        model = null;       
        allBusinessesList.TryGetValue(id, out model);
        return model;
    }

    /// <summary>
    /// Like the untyped lookup, but the as cast returns null when the stored model is not of type
    /// T.
    /// </summary>
    public T GetBusinessModelByReferenceID<T>(string referenceID) where T : BusinessModel
    {
        model = null;
        allBusinessesList.TryGetValue(referenceID, out model);
        return model as T;
    }

    /// <summary>
    /// Picks the set of classes allowed for the current approval rating. The bands are checked in
    /// order, so the boundary values 35, 65 and 85 go into the lower band. For example, a rating of
    /// 50 gives {Cheap, Small, Medium}.
    /// </summary>
    public Enums.BusinessClass[] GetBusinessClassByRating()
    {
        float approvalRating = Singleton<StatisticsRepository>.Instance.AirportApprovalRating;

        if (approvalRating < 15)
        {
            return cheapBusinessClass;
        }
        else if (approvalRating >= 15 && approvalRating <= 35)
        {
            return smallBusinessClass;
        }
        else if (approvalRating >= 35 && approvalRating <= 65)
        {
            return mediumBusinessClass;
        }
        else if (approvalRating >= 65 && approvalRating <= 85)
        {
            return largeBusinessClass;
        }
        else if (approvalRating >= 85 || generateAllContracts)
        {
            return allBusinessClass;
        }

        return cheapBusinessClass;
    }

    /// <summary>
    /// Collects the templates matching both type and class, then picks one at random. It returns
    /// null when nothing matches.
    /// </summary>
    private T GetRandomBusinessByClassAndType<T>(Enums.BusinessClass businessClass, Enums.BusinessType businessType) where T : Business
    {
        List<T> businessList = new List<T>();

        for (int i = 0; i < allAvailableBusinessesList.Count; i++)
        {
            if (allAvailableBusinessesList[i].businessType != businessType)
                continue;

            if (allAvailableBusinessesList[i].businessClass != businessClass)
                continue;

            businessList.Add(allAvailableBusinessesList[i] as T);
        }

        if (businessList.Count > 0)
            return businessList[Utils.RandomRangeI(0, businessList.Count - 1)];

        return null;
    }

    /// <summary>
    /// Franchise version: the template must also be of type T and have exactly the given
    /// franchiseType string, which is compared case-sensitively.
    /// </summary>
    private T GetRandomBusinessByClassAndType<T>(Enums.BusinessClass businessClass, Enums.BusinessType businessType, string franchiseType) where T : Franchise
    {
        List<T> businessList = new List<T>();

        for (int i = 0; i < allAvailableBusinessesList.Count; i++)
        {
            if (!(allAvailableBusinessesList[i] is T))
                continue;

            if (allAvailableBusinessesList[i].businessType != businessType)
                continue;

            if (allAvailableBusinessesList[i].businessClass != businessClass)
                continue;

            if ((allAvailableBusinessesList[i] as T).franchiseType.Equals(franchiseType))
                businessList.Add(allAvailableBusinessesList[i] as T);
        }

        if (businessList.Count > 0)
            return businessList[Utils.RandomRangeI(0, businessList.Count - 1)];

        return null;
    }

    /// <summary>
    /// Used for airlines. A name counts as taken only in the same class, and only while that
    /// contract is not completed.
    /// </summary>
    private bool BusinessAlreadyExists(string businessName, Enums.BusinessClass businessClass)
    {
        bool exists = false;
        foreach (var item in allBusinessesList.Values)
        {
            if (item.businessName == businessName && item.businessClass == businessClass && !item.contract.isCompleted)
            {
                exists = true;
                break;
            }
        }

        return exists;
    }

    /// <summary>
    /// A name is taken if any model with that name has a contract that is not completed, whatever
    /// its class or type.
    /// </summary>
    private bool BusinessAlreadyExists(string businessName)
    {
        bool exists = false;
        foreach (var item in allBusinessesList.Values)
        {
            if (item.businessName.Equals(businessName) && !item.contract.isCompleted)
            {
                exists = true;
                break;
            }
        }

        return exists;
    }

    /// <summary>
    /// With checkForAccepted set, only models of that type with an accepted contract count.
    /// Otherwise any model of that type counts.
    /// </summary>
    public bool CheckIfBusinessTypeExists(Enums.BusinessType businessType, bool checkForAccepted)
    {
        foreach (KeyValuePair<string, BusinessModel> item in allBusinessesList)
        {
            if (item.Value.businessType == businessType)
            {
                if (checkForAccepted)
                {
                    if (item.Value.contract.isAccepted)
                        return true;
                }
                else
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only airlines above Cheap are limited, and they need a medium stand. Every other combination
    /// returns true.
    /// </summary>
    public bool CanAcceptContract(Enums.BusinessClass businessClass, Enums.BusinessType businessType)
    {
        if (businessType == Enums.BusinessType.Airline && businessClass != Enums.BusinessClass.Cheap)
        {
            return Singleton<AirportController>.Instance.hasMediumStand;
        }

        return true;
    }

    /// <summary>
    /// Gathers every template airline whose fleet has an entry for the class, and picks one at
    /// random. It returns null when none does.
    /// </summary>
    public Airline GetRandomAirline(Enums.BusinessClass businessClass)
    {
        List<Airline> aList = new List<Airline>();

        for (int i = 0; i < allAvailableAirlinesList.Count; i++)
        {
            AirlineClass ac = allAvailableAirlinesList[i].GetAirlineClass(businessClass);

            if (ac != null)
            {
                aList.Add(allAvailableAirlinesList[i]);
            }
        }

        if (aList.Count > 0)
            return aList[Utils.RandomRangeI(0, aList.Count - 1)];

        return null;
    }

    /// <summary>
    /// Ignores completed contracts and IDs that are already stored, so adding the same model twice
    /// does no harm.
    /// </summary>
    public void AddToBusinessList(BusinessModel bm)
    {
        if (bm.contract.isCompleted)
            return;

        if (!allBusinessesList.ContainsKey(bm.referenceID))
        {
            allBusinessesList.Add(bm.referenceID, bm);
        }
    }

    public void ClearBusinessList()
    {
        allBusinessesList.Clear();
    }

    /// <summary>
    /// Returns the live dictionary itself, so changes made by the caller change this controller's
    /// state.
    /// </summary>
    public Dictionary<string, BusinessModel> GetDictionaryOfAllBusinesses()
    {
        return allBusinessesList;
    }

    public List<BusinessModel> GetListOfAcceptedBusinesses()
    {
        return allBusinessesList.Values.Where(bm => bm.contract.isAccepted == true).ToList();
    }

    /// <summary>
    /// Active means accepted, not completed, and of type T.
    /// </summary>
    public List<T> GetListOfActiveBusinessesByType<T>() where T : BusinessModel
    {
        return allBusinessesList.Values.Where(bm => bm.contract.isAccepted && bm is T && !bm.contract.isCompleted).Cast<T>().ToList();
    }

    public List<T> GetListOfAllBusinessesByType<T>() where T : BusinessModel
    {
        return allBusinessesList.Values.Where(bm => bm is T).Cast<T>().ToList();
    }

    public void RemoveFromBusinessList(BusinessModel bm)
    {
        if (bm != null)
            allBusinessesList.Remove(bm.referenceID);
    }

    /// <summary>
    /// The models are collected first and removed afterwards, because removing from a Dictionary
    /// while a foreach is running over it throws.
    /// </summary>
    public void ClearNonAcceptedBusinesses()
    {
        List<BusinessModel> bmList = new List<BusinessModel>();

        foreach (KeyValuePair<string, BusinessModel> item in allBusinessesList)
        {
            if (!item.Value.contract.isAccepted)
            {
                bmList.Add(item.Value);
            }
        }

        for (int i = 0; i < bmList.Count; i++)
        {
            RemoveFromBusinessList(bmList[i]);
        }
    }

    public bool HasAtleastOneFranchise()
    {
        return Singleton<BusinessController>.Instance.GetListOfActiveBusinessesByType<FranchiseModel>().Count > 0;
    }
    #endregion

    #region Products
    /// <summary>
    /// Same folder layout and default-folder rule as LoadBusinesses, but here every JSON file in
    /// each subfolder is read. Each file holds an array of products.
    /// </summary>
    private void LoadProducts(string path)
    {
        string fullPath = Application.dataPath + path;
        string[] subDirectories = System.IO.Directory.GetDirectories(fullPath);

        string usesDeafultString = System.IO.File.ReadAllText(fullPath + "/use_default.txt");
        bool useDefault = usesDeafultString.Equals("TRUE");

        // Loop through all direcories in the product folder
        for (int x = 0; x < subDirectories.Length; x++)
        {
            if (!useDefault && Utils.SafeSubstring(subDirectories[x], subDirectories[x].Length - 7, 7).Equals("default"))
            {
                continue;
            }

            string[] subSubDirectories = System.IO.Directory.GetDirectories(subDirectories[x]);

            for (int i = 0; i < subSubDirectories.Length; i++)
            {
                string[] jsonFiles = System.IO.Directory.GetFiles(subSubDirectories[i], "*.json");

                for (int j = 0; j < jsonFiles.Length; j++)
                {
                    string filePath = jsonFiles[j].Replace("\\", "/");

                    try
                    {
                        Wrapper<Product> products = Wrapper<Product>.CreateFromJSON(Utils.ReadFileToJson(filePath));
                        
                        for (int k = 0; k < products.array.Length; k++)
                        {
                            // Modify image path
                            string imagePath = subSubDirectories[i] + "/" + products.array[k].imagePath;
                            // Removes the Application.dataPath prefix as for business logos.
                            // GetSpritesColorablesFromProducts adds it back when it loads the
                            // image.
                            products.array[k].imagePath = imagePath.Substring(Application.dataPath.Length, imagePath.Length - Application.dataPath.Length);

                            // Add to product list
                            AddToProductList(products.array[k]);
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Debug.LogError("Could not load products. JSON not valid!");
                        Debug.LogException(ex);
                        DialogPanel.Instance.ShowMessagePanel("An error occurred while reading game data. JSON not valid. See console for more details.");
                    }
                }
            }
        }
    }

    public void AddToProductList(Product prod)
    {
        if (!allProducts.ContainsKey(prod.productType))
        {
            allProducts.Add(prod.productType, prod);
        }
    }

    /// <summary>
    /// When the type is unknown, returns a newly built placeholder product (name "No Product
    /// Found", 0f, empty string, white) instead of null.
    /// </summary>
    public Product GetProduct(string productType)
    {
        Product p = null;
        allProducts.TryGetValue(productType, out p);
        return p != null ? p : new Product("No Product Found", 0f, string.Empty, new Color32[] { Color.white });
    }

    public float GetProductPrice(string productType)
    {
        Product p = GetProduct(productType);
        return p != null ? p.pricePerUnit : 0f;
    }

    /// <summary>
    /// Gives one sprite and colour set per requested product, in the same order. Unknown types use
    /// the placeholder product, whose image path is the empty string.
    /// </summary>
    public List<SpriteColorables> GetSpritesColorablesFromProducts(string[] products)
    {
        List<SpriteColorables> spritesList = new List<SpriteColorables>();

        for (int i = 0; i < products.Length; i++)
        {
            Product p = GetProduct(products[i]);
            if (p != null)
            {
                spritesList.Add(new SpriteColorables(Utils.LoadImage(Application.dataPath + p.imagePath), p.availableColors));
            }
        }

        return spritesList;
    }

    /// <summary>
    /// Refills the shelves of every cached room in BuildingController, using the overload that
    /// takes no product list.
    /// </summary>
    public void PopulateRoomsWithProducts()
    {
        foreach (KeyValuePair<string, PlaceableRoom> room in Singleton<BuildingController>.Instance.cachedRooms)
        {
            room.Value.PopulateRoomShelves();
        }
    }
    #endregion
}

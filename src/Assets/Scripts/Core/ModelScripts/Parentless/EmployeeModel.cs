/*
 * Holds the data of an airport employee on top of the shared person model: job type, four
 * personality traits and stress, activity and job-task state, location flags, appearance indexes
 * and a generated résumé. Initialize runs the person-level setup first. Only for a model not
 * restored from a save does it then create the activity lists and call GenerateEmployeeData, which
 * sets permissions, traits, salary and résumé sources by employee type and ends by calling
 * GenerateResume to build the text. ResetEmployeeModel returns every employee field to a blank
 * state before resetting the person part. EmployeeModelSerializable copies these fields into a
 * save object, and EmployeeActivityRecord stores an activity with a timestamp string that it
 * parses on demand.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inherits from PersonModel; members such as permissions, wealthClass, personType, age, fullName,
/// referenceID and spawnedFromSerializer are read and written here without being declared in this
/// class.
/// </summary>
public class EmployeeModel : PersonModel {
    // properties
    [Space]
    [Header("Employee Model Variables")]
    public Enums.EmployeeType employeeType;
    /// <summary>
    /// Kept between 0 and 1 when written through the Stress property; GenerateEmployeeData never
    /// sets it, and ResetEmployeeModel writes zero straight to the field.
    /// </summary>
    public float stress;
    /// <summary>
    /// The four trait fields are hidden from the Inspector and written directly by
    /// GenerateEmployeeData; every range drawn there lies within 0 to 1, the same range the
    /// property setters below enforce.
    /// </summary>
    [HideInInspector]
    public float logicTrait;
    [HideInInspector]
    public float pleasantTrait;
    [HideInInspector]
    public float technicalTrait;
    [HideInInspector]
    public float stressManagementTrait;

    // These are [HideInInspector] variables.
    [HideInInspector]
    public int headWearIndex;
    /// <summary>
    /// GenerateEmployeeIndexes fills the clothes index by employee type and sets the headwear index
    /// only for ramp agents; both go back to zero on reset.
    /// </summary>
    [HideInInspector]
    public int employeeClothesIndex;
    /// <summary>
    /// GenerateResume derives the title from the employee type name and IDNbr from referenceID, so
    /// both are overwritten whenever the résumé is rebuilt.
    /// </summary>
    [HideInInspector]
    public string title;
    [HideInInspector]
    public string IDNbr;

    // resume properties
    [HideInInspector]
    public float salary;
    [HideInInspector]
    public string education;
    [HideInInspector]
    public string degree;
    /// <summary>
    /// Set in GenerateResume to the plain sum of the four traits, so it lies between 0 and 4;
    /// traits of 0.9, 0.7, 0.5 and 0.8 give 2.9.
    /// </summary>
    [HideInInspector]
    public float GPA;
    [HideInInspector]
    public string workExperience;
    /// <summary>
    /// Computed from the inherited age in GenerateResume rather than drawn from a table.
    /// </summary>
    [HideInInspector]
    public int yearsOfExperience;
    [HideInInspector]
    public string additionalInformation;
    /// <summary>
    /// The full résumé sentence is built once from the other résumé fields; changing education,
    /// degree or workExperience later leaves it stale until GenerateResume runs again.
    /// </summary>
    [HideInInspector]
    public string resumeText;
    /// <summary>
    /// Not set during generation; ResetEmployeeModel clears it to null.
    /// </summary>
    [HideInInspector]
    public WorldTime hiringDate;

    [Space]
    [Header("Employee Activities Variables")]
    public Enums.EmployeeActivity currentActivity;
    public Enums.EmployeeActivity justNowFailedActivity;
    /// <summary>
    /// Created empty by Initialize for a new model and cleared by reset; each entry carries its own
    /// timestamp string.
    /// </summary>
    public List<EmployeeActivityRecord> recentlyFailedActivities;
    /// <summary>
    /// The action list follows the same rules: created empty in Initialize, cleared on reset and
    /// shared by reference with the serializable copy.
    /// </summary>
    [Space]
    public List<Enums.EmployeeAction> currentActionDescriptionList;

    // Job Task variables
    public Enums.DistanceType jobTaskDistanceRetrievalPreference;
    /// <summary>
    /// An empty string means no job task; Initialize and ResetEmployeeModel both write the empty
    /// string rather than null.
    /// </summary>
    [Space]
    [Header("Employee Job Task Variables")]
    public string currentJobTaskReferenceID = string.Empty;

    /// <summary>
    /// GenerateEmployeeData sets only isWorking, to true, and ResetEmployeeModel clears all six
    /// flags.
    /// </summary>
    [Space]
    [Header("Employee Positioning And States")]
    public bool hasApplied;
    public bool isHired;
    public bool isWorking;
    public bool isPerformingJobTask;
    public bool isAtStaffRoom;
    public bool isAtJobTaskLocation;

    /// <summary>
    /// University pools for the education field: the low pool serves staff, security, janitors,
    /// technicians, ramp agents, mechanics, franchise staff and contractors; the engineering pool
    /// serves aircraft maintenance technicians; the prestige pool serves every director type.
    /// </summary>
    private string[] lowUniversities = { "Hampson Community College", "Ruff Community College", "Misurra State College", "Dump & Hack High", "John Bauwer School" };
    private string[] normalUniversities = { "Schueil University", "Cantoa High", "Caloba School of Education", "Entire University", "Alohi High" };
    private string[] engineeringUniversities = { "LTG School of Engineering", "Messa Tech High", "NIT", "Redfurd MechEng", "Kuala Engineering University" };
    private string[] prestigeUniversities = { "Hurvurd University", "Stenfård University", "Uxfurd University", "Proncetun University", "Borkley University" };

    /// <summary>
    /// Company pools for workExperience: low for most staff, engineering for aircraft maintenance
    /// technicians and mechanics, and prestige for directors. Some entries appear twice in a pool,
    /// so a random index can land on them at two positions.
    /// </summary>
    private string[] lowCompanies = { "Wullmart", "Folesom Foods", "PAP", "a competing airport", "D&P", "ProLasp", "Sloppy Moe's", "EIN OIL", "a competing airport", "Crude Oil Industries", "McLondahls", "H&N" };
    private string[] mediumCompanies = { "IQEA", "Apoapsis Ubdustries", "a competing airport", "Böeing Engineering", "General Merch", "IKA", "a competing airport", "Cööp", "Subster Inc.", "BMI" };
    private string[] engineeringCompanies = { "Apoapsis Flight Engineering", "a competing airport", "Böeing Engineering", "Airboss", "Dromedardier", "a competing airport", "SpaceQ", "NYSA", "United Lunch Alliance" };
    private string[] prestigeCompanies = { "Hooli AB", "Apoapsis Consulting", "Gaagle", "Mocrisoft", "a competing airport", "McKonsey Consulting", "PVC", "Amasons", "Pructer & Gnarble" };

    /// <summary>
    /// Degree phrases go straight into the résumé sentence. Non-director types pass an upper bound
    /// of Length - 2 (1) to RandomRangeI, while directors pass Length - 1 (2).
    /// </summary>
    private string[] availableDegrees = { "a Bachelor's degree", "a Master's degree", "a PhD" };

    /// <summary>
    /// Hobby phrases that GenerateResume inserts after "In my freetime".
    /// </summary>
    private string[] availInformation = { "I enjoy dancing", "I like to cook", "I enjoy styduing informatics", "I am a DJ", "I write poetry", "I work at the shelter", "I help out at the kernel", "I help the homeless", "I code games", "I am a privat pilot" };

    /// <summary>
    /// Does no setup; Initialize must run before the activity lists are used.
    /// </summary>
    public EmployeeModel() {
    }

    public float Stress {
        get { return stress; }
        // Each write subtracts one thousandth of the stress-management trait before clamping to
        // 0..1. With a trait of 0.8, setting 0.5 stores 0.4992 and setting 0 stores 0. The trait
        // is read at the moment of assignment, so a later trait change does not adjust stored
        // stress.
        set { stress = Mathf.Clamp(value - StressManagementTrait / 1000, 0, 1); }
    }

    public float LogicTrait {
        get { return logicTrait; }
        // The trait setters clamp to 0..1, so 1.3 is stored as 1 and -0.2 as 0;
        // GenerateEmployeeData and ResetEmployeeModel write the backing fields directly instead.
        set { logicTrait = Mathf.Clamp(value, 0, 1); }
    }

    public float PleasantTrait {
        get { return pleasantTrait; }
        set { pleasantTrait = Mathf.Clamp(value, 0, 1); }
    }

    public float TechnicalTrait {
        get { return technicalTrait; }
        set { technicalTrait = Mathf.Clamp(value, 0, 1); }
    }

    public float StressManagementTrait {
        get { return stressManagementTrait; }
        set { stressManagementTrait = Mathf.Clamp(value, 0, 1); }
    }

    /// <summary>
    /// True for the five types listed in the case group and false for every other type, including
    /// staff, security, ramp, franchise and all director types.
    /// </summary>
    public bool HasTool {
        get {
            switch (employeeType) {
                case Enums.EmployeeType.Contractor:
                case Enums.EmployeeType.Janitor:
                case Enums.EmployeeType.ServiceTechnician:
                case Enums.EmployeeType.AircraftMaintenanceTechnician:
                case Enums.EmployeeType.Mechanic:
                    return true;
                default:
                    return false;
            }
        }
    }

    public float SkillMultiplier {
        // Averages the four traits, subtracts stress, then clamps to 0..1. Traits 0.8, 0.6, 0.4
        // and 0.6 average 0.6, and with stress 0.2 the multiplier is 0.4; a stress at or above the
        // average gives 0.
        get { return Mathf.Clamp((LogicTrait + PleasantTrait + TechnicalTrait + StressManagementTrait) / 4 - Stress, 0f, 1f); }
    }

    #region Initalizers

    public void Initialize(bool isAtAirport) {
        // The person-level setup runs before any employee-specific setup.
        base.Initialize(isAtAirport);

        // A model restored from a save keeps its loaded lists, job task ID, traits and résumé.
        // Only a newly spawned model gets fresh lists, an empty job task ID and generated data.
        if (spawnedFromSerializer == false) {
            recentlyFailedActivities = new List<EmployeeActivityRecord>();
            currentActionDescriptionList = new List<Enums.EmployeeAction>();
            currentJobTaskReferenceID = string.Empty;
            // Passes the current employeeType field, so the caller must set the type before
            // Initialize; whatever value the field holds decides the branch.
            GenerateEmployeeData(employeeType);
        }
    }

    /// <summary>
    /// Puts every employee field back to its blank value, with the type set to AirportStaff, and
    /// resets the person part last.
    /// </summary>
    public void ResetEmployeeModel() {
        // remove recorded model states
        currentActivity = Enums.EmployeeActivity.Empty;
        // Clear keeps the existing list instances, so the lists must already exist; Initialize
        // creates them for a new model.
        recentlyFailedActivities.Clear();
        currentActionDescriptionList.Clear();

        // reset properties
        employeeType = Enums.EmployeeType.AirportStaff;

        // reset traits properties
        stress = 0f;
        // Traits are zeroed through the backing fields, which skips the property setters and their
        // clamping.
        logicTrait = 0f;
        pleasantTrait = 0f;
        technicalTrait = 0f;
        stressManagementTrait = 0f;

        // reset job properties
        currentJobTaskReferenceID = string.Empty;
        jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

        // reset states properties
        hasApplied = false;
        isHired = false;
        isWorking = false;
        isPerformingJobTask = false;
        isAtStaffRoom = false;
        isAtJobTaskLocation = false;

        // reset spawnable indexes
        headWearIndex = 0;
        employeeClothesIndex = 0;

        // reset specific properties
        title = string.Empty;
        IDNbr = string.Empty;

        // reset resume properties
        salary = 0f;
        education = string.Empty;
        degree = string.Empty;
        GPA = 0f;
        workExperience = string.Empty;
        yearsOfExperience = 0;
        additionalInformation = string.Empty;
        resumeText = string.Empty;
        // The text fields above become empty strings, but the hiring date is cleared to null.
        hiringDate = null;

        // Called after the employee fields, so the person-level reset comes last.
        ResetPersonModel();
    }

    /// <summary>
    /// Fills a new employee in three stages. First it applies the settings every type shares. Then
    /// a per-type branch sets wealth class, extra permissions, the task distance preference, trait
    /// ranges, salary, education, degree and previous company. Finally it post-processes the salary
    /// and builds the résumé. A type with no case gets only the shared settings and keeps whatever
    /// trait and résumé values the fields already hold.
    /// </summary>
    private void GenerateEmployeeData(Enums.EmployeeType employeeType) {
        personType = Enums.PersonType.Employee;

        // The parameter shadows the field, so the explicit this. is needed to store it on the
        // model.
        this.employeeType = employeeType;
        // Every employee gets open-zone and staff-zone access, may pass security and starts
        // working, whatever the type.
        permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
        permissions.AddToAllowedSpecificZoneType(Enums.SpecificZoneType.StaffZone);
        isAllowedToPassSecurity = true;
        isWorking = true;

        switch (employeeType) {
            // contractor stuff
            case Enums.EmployeeType.Contractor:
                // Contractors get fixed traits with full technical skill, restricted-zone access
                // plus the global access flag, no salary, and the current contractor's business
                // name as previous work.
                wealthClass = Enums.PersonWealthClass.Low;
                permissions.globalAccess = true;
                permissions.AddToAllowedSpecificZoneType(Enums.SpecificZoneType.RestrictedZone);
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = 0.5f;
                pleasantTrait = 0.5f;
                technicalTrait = 1f;
                stressManagementTrait = 0.5f;

                salary = 0f;
                education = lowUniversities[Utils.RandomRangeI(0, normalUniversities.Length - 1)];
                degree = "a Professional Degree";
                // Reads BusinessController's current contractor, so that contractor must be set
                // whenever a contractor employee is generated.
                workExperience = Singleton<BusinessController>.Instance.CurrentContractor.businessName;

                break;
            case Enums.EmployeeType.AirportStaff:
                wealthClass = Enums.PersonWealthClass.Low;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                // Traits for random types are drawn independently within per-type bounds, and
                // every bound stays within 0..1.
                logicTrait = Utils.RandomRangeF(0, 1);
                pleasantTrait = Utils.RandomRangeF(0, 1);
                technicalTrait = Utils.RandomRangeF(0, 0.6f);
                stressManagementTrait = Utils.RandomRangeF(0, 1);

                // Salary is five times the trait sum plus a type-specific offset. Traits 0.5, 0.5,
                // 0.3 and 0.7 sum to 2.0, which gives 10 here, 12.5 for security, 7.5 for janitors
                // and 15 for aircraft maintenance technicians.
                salary = (logicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5;
                education = lowUniversities[Utils.RandomRangeI(0, lowUniversities.Length - 1)];
                // Non-director degrees pass an upper bound one lower than the bound the directors
                // use.
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 2)];
                workExperience = lowCompanies[Utils.RandomRangeI(0, lowCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.Security:
                wealthClass = Enums.PersonWealthClass.Low;
                // Security is the only type that adds the secure generic zone and the unrestricted
                // access flag.
                permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);
                permissions.unrestrictedAccess = true;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0, 1);
                pleasantTrait = Utils.RandomRangeF(0, 1);
                technicalTrait = Utils.RandomRangeF(0, 0.8f);
                stressManagementTrait = Utils.RandomRangeF(0, 1);

                salary = (logicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + 2.5f;
                education = lowUniversities[Utils.RandomRangeI(0, lowUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 2)];
                workExperience = lowCompanies[Utils.RandomRangeI(0, lowCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.Janitor:
                wealthClass = Enums.PersonWealthClass.Low;
                // Janitors are the only type whose job task preference is Nearest.
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.Nearest;

                logicTrait = Utils.RandomRangeF(0, 1);
                pleasantTrait = Utils.RandomRangeF(0, 0.75f);
                technicalTrait = Utils.RandomRangeF(0, 0.5f);
                stressManagementTrait = Utils.RandomRangeF(0, 1);

                // Janitor pay subtracts 2.5 from the trait-based amount; traits summing to 1 give
                // 2.5 before the final salary step.
                salary = (logicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 - 2.5f;
                education = lowUniversities[Utils.RandomRangeI(0, lowUniversities.Length - 1)];
                // GenerateResume checks for this exact literal to switch to the no-qualifications
                // wording; franchise staff use it too.
                degree = "no degree";
                workExperience = lowCompanies[Utils.RandomRangeI(0, lowCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.ServiceTechnician:
                wealthClass = Enums.PersonWealthClass.Low;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                // Service technicians draw logic from at least 0.2 and technical skill from at
                // least 0.4.
                logicTrait = Utils.RandomRangeF(0.2f, 1);
                pleasantTrait = Utils.RandomRangeF(0, 1);
                technicalTrait = Utils.RandomRangeF(0.4f, 1);
                stressManagementTrait = Utils.RandomRangeF(0, 1);

                salary = (logicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + 2.5f;
                education = lowUniversities[Utils.RandomRangeI(0, lowUniversities.Length - 1)];
                degree = "a Professional Degree";
                workExperience = lowCompanies[Utils.RandomRangeI(0, lowCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.RampAgent:
                wealthClass = Enums.PersonWealthClass.Low;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0, 1);
                pleasantTrait = Utils.RandomRangeF(0, 0.75f);
                // Ramp agents have technical skill capped at 0.1 and a flat pay offset of 3.5.
                technicalTrait = Utils.RandomRangeF(0, 0.1f);
                stressManagementTrait = Utils.RandomRangeF(0, 1);

                salary = (logicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + 3.5f;
                education = lowUniversities[Utils.RandomRangeI(0, lowUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 2)];
                workExperience = lowCompanies[Utils.RandomRangeI(0, lowCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.AircraftMaintenanceTechnician:
                wealthClass = Enums.PersonWealthClass.Low;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0, 1);
                pleasantTrait = Utils.RandomRangeF(0, 1);
                technicalTrait = Utils.RandomRangeF(0, 0.1f);
                stressManagementTrait = Utils.RandomRangeF(0, 1);

                // Aircraft maintenance technicians have the largest fixed offset of the
                // non-director types, 5, and draw education and previous work from the engineering
                // pools.
                salary = (logicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + 5;
                education = engineeringUniversities[Utils.RandomRangeI(0, engineeringUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 2)];
                workExperience = engineeringCompanies[Utils.RandomRangeI(0, engineeringCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.Mechanic:
                wealthClass = Enums.PersonWealthClass.Low;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0, 1);
                pleasantTrait = Utils.RandomRangeF(0, 1);
                technicalTrait = Utils.RandomRangeF(0, 1);
                stressManagementTrait = Utils.RandomRangeF(0, 1);

                // LogicTrait reads the same field through its getter, so the sum matches what the
                // other branches compute.
                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + 2.5f;
                education = lowUniversities[Utils.RandomRangeI(0, lowUniversities.Length - 1)];
                degree = "a Professional Degree";
                workExperience = engineeringCompanies[Utils.RandomRangeI(0, engineeringCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.FranchiseStaff:
                wealthClass = Enums.PersonWealthClass.Low;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                // Franchise staff get fixed mid-level traits and no salary, as contractors do.
                logicTrait = 0.5f;
                pleasantTrait = 0.5f;
                technicalTrait = 0.5f;
                stressManagementTrait = 0.5f;

                salary = 0f;
                education = lowUniversities[Utils.RandomRangeI(0, lowUniversities.Length - 1)];
                degree = "no degree";
                workExperience = lowCompanies[Utils.RandomRangeI(0, lowCompanies.Length - 1)];

                break;

            // directors
            case Enums.EmployeeType.CEO:
                // Director types share the High wealth class, prestige universities and companies
                // and the wider degree bound, with raised lower bounds on their traits.
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.5f, 1);
                pleasantTrait = Utils.RandomRangeF(0.5f, 1);
                technicalTrait = Utils.RandomRangeF(0.5f, 1);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                // The CEO's salary is zero, while the other directors get trait-based pay plus a
                // random bonus.
                salary = 0f;
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.CFO:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.5f, 1);
                pleasantTrait = Utils.RandomRangeF(0.35f, 1);
                technicalTrait = Utils.RandomRangeF(0.5f, 0.9f);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                // Director pay adds a random whole-number bonus from RandomRangeI to five times
                // the trait sum. The bounds are 50 to 100 here and for the CIO, COO, strategy and
                // corporate affairs directors, 25 to 75 for HR, 10 to 20 for procurement and 100
                // to 200 for general counsel.
                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + Utils.RandomRangeI(50, 100);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.CIO:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.75f, 1);
                pleasantTrait = Utils.RandomRangeF(0.25f, 1);
                technicalTrait = Utils.RandomRangeF(0.5f, 1);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5f + Utils.RandomRangeI(50, 100);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.COO:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.5f, 1);
                pleasantTrait = Utils.RandomRangeF(0.35f, 1);
                technicalTrait = Utils.RandomRangeF(0.5f, 1);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + Utils.RandomRangeI(50, 100);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.HRDirector:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.25f, 1);
                pleasantTrait = Utils.RandomRangeF(0.75f, 1);
                technicalTrait = Utils.RandomRangeF(0.25f, 0.75f);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + Utils.RandomRangeI(25, 75);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.ProcurementDirector:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.5f, 1);
                pleasantTrait = Utils.RandomRangeF(0.25f, 1);
                technicalTrait = Utils.RandomRangeF(0.25f, 0.75f);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + Utils.RandomRangeI(10, 20);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.StrategyDirector:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.6f, 1);
                pleasantTrait = Utils.RandomRangeF(0.25f, 1);
                technicalTrait = Utils.RandomRangeF(0.25f, 0.75f);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + Utils.RandomRangeI(50, 100);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.CorporateAffairsDirector:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.75f, 1);
                pleasantTrait = Utils.RandomRangeF(0.45f, 1);
                technicalTrait = Utils.RandomRangeF(0.25f, 0.75f);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + Utils.RandomRangeI(50, 100);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
            case Enums.EmployeeType.GeneralCounsel:
                wealthClass = Enums.PersonWealthClass.High;
                jobTaskDistanceRetrievalPreference = Enums.DistanceType.None;

                logicTrait = Utils.RandomRangeF(0.75f, 1);
                pleasantTrait = Utils.RandomRangeF(0.45f, 1);
                technicalTrait = Utils.RandomRangeF(0.15f, 0.75f);
                stressManagementTrait = Utils.RandomRangeF(0.5f, 1);

                salary = (LogicTrait + pleasantTrait + technicalTrait + stressManagementTrait) * 5 + Utils.RandomRangeI(100, 200);
                education = prestigeUniversities[Utils.RandomRangeI(0, prestigeUniversities.Length - 1)];
                degree = availableDegrees[Utils.RandomRangeI(0, availableDegrees.Length - 1)];
                workExperience = prestigeCompanies[Utils.RandomRangeI(0, prestigeCompanies.Length - 1)];

                break;
        }

        // Every branch's salary, including the zero salaries and the janitor's reduced pay, passes
        // through Utils.ClampInfMax with 5.5 before the résumé is built.
        salary = Utils.ClampInfMax(salary, 5.5f);
        // Runs last because it reads the traits, degree, education and workExperience chosen
        // above.
        GenerateResume();
    }

    /// <summary>
    /// Each call overwrites title, IDNbr, GPA, additionalInformation, yearsOfExperience and
    /// resumeText, and draws a new hobby and a new experience offset.
    /// </summary>
    public void GenerateResume() {
        title = Utils.ConvertEnumStringToReadableString(this.employeeType.ToString());
        // Applies SafeSubstring to the inherited referenceID with start 0 and length 6 to get the
        // short ID shown on the résumé.
        IDNbr = referenceID.SafeSubstring(0, 6);
        GPA = logicTrait + pleasantTrait + technicalTrait + stressManagementTrait;
        additionalInformation = availInformation[Utils.RandomRangeI(0, availInformation.Length - 1)];
        // Experience starts at a quarter of age plus a random offset with bounds -2 and 2,
        // combined with age - 18 through Utils.ClampInfMin. For age 40, the base is 10 plus the
        // offset and the second argument is 22.
        yearsOfExperience = Utils.ClampInfMin(age / 4 + Utils.RandomRangeI(-2, 2), age - 18);

        string edu = string.Empty;
        // The null check guards the Equals call; a null degree takes the else branch, and the
        // phrase becomes just " from ".
        if (degree != null && degree.Equals("no degree"))
            edu = "no formal qualifications but I went to ";
        else
            edu = degree + " from ";

        resumeText = $"Hi! My name is {fullName} and I have {edu}{education} and have worked for {yearsOfExperience} years. The most previous company I worked for was {workExperience}. In my freetime {additionalInformation}. I'd love to work at your airport.";

        return;
    }

    /// <summary>
    /// Sets appearance indexes by type. Contractors get 0, ramp agents 1 and every director 10.
    /// Security, staff, janitors and service technicians get a random index with bounds 0 and the
    /// Length of their clothes array in DataPlaceholderPerson, and ramp agents also get a random
    /// headwear index. Types without a case keep their current indexes.
    /// </summary>
    private void GenerateEmployeeIndexes() {
        switch (employeeType) {
            case Enums.EmployeeType.Contractor:
                employeeClothesIndex = 0;
                break;
            case Enums.EmployeeType.AirportStaff:
                employeeClothesIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.personTopDownClothesNonColorable.Length);
                break;
            case Enums.EmployeeType.Security:
                employeeClothesIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.securityEmployeeClothes.Length);
                break;
            case Enums.EmployeeType.Janitor:
            case Enums.EmployeeType.ServiceTechnician:
                employeeClothesIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.personTopDownClothesColorable.Length);
                break;
            case Enums.EmployeeType.RampAgent:
                employeeClothesIndex = 1;
                headWearIndex = Utils.RandomRangeI(0, Singleton<DataPlaceholderPerson>.Instance.rampEmployeeHeadWear.Length);
                break;
            case Enums.EmployeeType.CEO:
            case Enums.EmployeeType.CFO:
            case Enums.EmployeeType.CIO:
            case Enums.EmployeeType.COO:
            case Enums.EmployeeType.HRDirector:
            case Enums.EmployeeType.ProcurementDirector:
            case Enums.EmployeeType.StrategyDirector:
            case Enums.EmployeeType.CorporateAffairsDirector:
            case Enums.EmployeeType.GeneralCounsel:
                employeeClothesIndex = 10;
                break;
        }
    }

    #endregion
}

/// <summary>
/// Save-file form of EmployeeModel. It holds the employee fields as plain public members, filled by
/// SetEmployeeModelForSerializer on top of the person fields from the base serializable class.
/// </summary>
[System.Serializable]
public class EmployeeModelSerializable : PersonModelSerializable {
    public Enums.EmployeeType employeeType;

    public float stress;
    public float logicTrait;
    public float pleasantTrait;
    public float technicalTrait;
    public float stressManagementTrait;

    public Enums.EmployeeActivity currentActivity;
    public List<EmployeeActivityRecord> recentlyFailedActivities;
    public List<Enums.EmployeeAction> currentActionDescriptionList;
    public string currentJobTaskReferenceID;
    public Enums.DistanceType jobTaskDistanceRetrievalPreference;

    public bool hasApplied;
    public bool isHired;
    public bool isWorking;
    public bool isPerformingJobTask;
    public bool isAtStaffRoom;
    public bool isAtJobTaskLocation;

    // spawnable indexes
    public int headWearIndex;
    public int employeeClothesIndex;

    // resume
    public string title;
    public string IDNbr;
    public float salary;
    public string education;
    public string degree;
    public float GPA;
    public string workExperience;
    public int yearsOfExperience;
    public string additionalInformation;
    public string resumeText;
    public WorldTime hiringDate;

    public void SetEmployeeModelForSerializer(EmployeeModel em) {
        // Copies the person part first, then each employee field below by plain assignment.
        SetPersonModelForSerializer(em);

        // properties
        employeeType = em.employeeType;

        // traits properties
        stress = em.stress;
        // Backing fields are read directly, so the saved traits are the raw stored values.
        logicTrait = em.logicTrait;
        pleasantTrait = em.pleasantTrait;
        technicalTrait = em.technicalTrait;
        stressManagementTrait = em.stressManagementTrait;

        // job properties
        currentActivity = em.currentActivity;
        // The list fields are assigned by reference, so this object and the model share the same
        // List instances, and later changes to the model's lists appear here too.
        recentlyFailedActivities = em.recentlyFailedActivities;
        currentActionDescriptionList = em.currentActionDescriptionList;
        currentJobTaskReferenceID = em.currentJobTaskReferenceID;
        jobTaskDistanceRetrievalPreference = em.jobTaskDistanceRetrievalPreference;

        // state properties
        hasApplied = em.hasApplied;
        isHired = em.isHired;
        isWorking = em.isWorking;
        isPerformingJobTask = em.isPerformingJobTask;
        isAtStaffRoom = em.isAtStaffRoom;
        isAtJobTaskLocation = em.isAtJobTaskLocation;

        // spawnable indexes
        headWearIndex = em.headWearIndex;
        employeeClothesIndex = em.employeeClothesIndex;

        // specific properties
        title = em.title;
        IDNbr = em.IDNbr;

        // resume properties
        salary = em.salary;
        education = em.education;
        degree = em.degree;
        GPA = em.GPA;
        workExperience = em.workExperience;
        yearsOfExperience = em.yearsOfExperience;
        additionalInformation = em.additionalInformation;
        resumeText = em.resumeText;
        hiringDate = em.hiringDate;
    }
}

/// <summary>
/// Records one employee activity with the in-game time it happened. The time is kept in a public
/// string field, and the private DateTime is rebuilt from that string when first requested.
/// </summary>
[System.Serializable]
public class EmployeeActivityRecord {
    public Enums.EmployeeActivity employeeActivity;
    public string dateTimeStringOfActivityOccurance;
    private System.DateTime dateTimeOfActivityOccurance;

    public EmployeeActivityRecord(Enums.EmployeeActivity employeeActivity) {
        this.employeeActivity = employeeActivity;
        // Reads TimeController's current continuous time at construction, so the controller must
        // exist whenever a record is created; Utils converts that time to the stored string.
        dateTimeStringOfActivityOccurance = Utils.GetStringFromDateTime(Singleton<TimeController>.Instance.GetCurrentContinuousTime());
    }

    public System.DateTime GetTimeOfActivityOccurance() {
        // The default DateTime means "not parsed yet". A record created or loaded in this session
        // parses its string on the first call and returns the cached value afterwards. A string
        // that parses to the default value is parsed again on every call.
        if (dateTimeOfActivityOccurance == default(System.DateTime)) {
            dateTimeOfActivityOccurance = Utils.GetDateTimeFromString(dateTimeStringOfActivityOccurance);
        }

        return dateTimeOfActivityOccurance;
    }
}

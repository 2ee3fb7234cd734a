/*
 * Keeps the game's reference data and the player's session profile in one scene singleton.
 * LoadExternalData appends airport, continent, country and person-name records parsed from JSON
 * text assets, and GetRandomPersonByGender draws names from those records. A new game hands
 * NewPlayerSessionProfileData to SetPlayerSessionProfileData, which builds the profile and creates
 * or updates the CEO employee standing for the player. A loaded game passes a stored profile, and
 * its world time is applied instead. GetUpdatedPlayerSessionProfileData stamps the current world
 * time into the profile it returns, falling back to a fixed default profile when none is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameDataController : MonoBehaviour
{
    public static GameDataController Instance;

    /// <summary>
    /// Null until one of the SetPlayerSessionProfileData overloads runs.
    /// </summary>
    PlayerSessionProfileData playerSessionProfileData;

    private List<AirportDataObject> loadedAirportDataObjects = new List<AirportDataObject>();
    private List<ContinentDataObject> continentDataObjects = new List<ContinentDataObject>();
    private List<CountryDataObject> countryDataObjects = new List<CountryDataObject>();
    private List<PersonName> listOfPersons = new List<PersonName>();

    private string gameDataSearchPath;

    void Awake()
    {
        Instance = this;
        // Only returned by GetGameDataSearchPath; LoadExternalData reads Resources paths instead.
        gameDataSearchPath = "/DataFiles/GameData/JSON";
        // Franchise types are read from a folder under Application.dataPath in Awake, before any
        // Start method runs.
        CustomEnums.LoadFranchiseTypes(Application.dataPath + "/DataFiles/CustomEnums/FranchiseTypes/");
    }

    /// <summary>
    /// Each list is appended to, not replaced, so a second call duplicates every record. Only
    /// ArgumentException is handled: it is logged and shown in a dialog, and lists filled before
    /// the failure keep their entries.
    /// </summary>
    public void LoadExternalData()
    {
        try
        {
            TextAsset airportData = Resources.Load("GameData/JSON/AirportData", typeof(TextAsset)) as TextAsset;
            Wrapper<AirportDataObject> airportDataOjbects = Wrapper<AirportDataObject>.CreateFromJSON(airportData.text);
            loadedAirportDataObjects.AddRange(airportDataOjbects.array);

            TextAsset continentJson = Resources.Load("GameData/JSON/ContinentData", typeof(TextAsset)) as TextAsset;
            Wrapper<ContinentDataObject> continentDataOjbects = Wrapper<ContinentDataObject>.CreateFromJSON(continentJson.text);
            continentDataObjects.AddRange(continentDataOjbects.array);

            TextAsset countryJson = Resources.Load("GameData/JSON/CountryData", typeof(TextAsset)) as TextAsset;
            Wrapper<CountryDataObject> countryDataOjbects = Wrapper<CountryDataObject>.CreateFromJSON(countryJson.text);
            countryDataObjects.AddRange(countryDataOjbects.array);

            TextAsset nameData = Resources.Load("GameData/JSON/PersonNames", typeof(TextAsset)) as TextAsset;
            Wrapper<PersonName> personName = Wrapper<PersonName>.CreateFromJSON(nameData.text);
            listOfPersons.AddRange(personName.array);
        }
        catch(System.ArgumentException e)
        {
            Debug.LogError("Could not load game data. JSON not vaild!");
            Debug.LogException(e);
            DialogPanel.Instance.ShowMessagePanel("An error occurred while reading game data. JSON not valid. See console for more details.");
        }
    }

    public void GenerateLoadedData()
    {
        TravelController.Instance.GenerateTravelData();
    }

    /// <summary>
    /// Takes a random record's country code and gathers all records of that country. It then draws
    /// surnames until a non-empty one turns up. Last, it picks a first name among that country's
    /// records whose gender equals the first letter of the enum name, so Female becomes "F". With
    /// no records loaded, a fixed fallback name is returned.
    /// </summary>
    public PersonName GetRandomPersonByGender(Enums.Gender gender)
    {
        PersonName personName = new PersonName();
        List<PersonName> tempPersonNames = new List<PersonName>();
        List<string> tempFirstNames = new List<string>();

        if(listOfPersons.Count > 0)
        {
            personName.gender = Utils.SafeSubstring(gender.ToString().ToUpper(),0,1);
            personName.countryCode = listOfPersons[Utils.RandomRangeI(0, listOfPersons.Count-1)].countryCode;

            for(int i = 0; i < listOfPersons.Count; i++)
            {
                if(listOfPersons[i].countryCode.Equals(personName.countryCode))
                {
                    tempPersonNames.Add(listOfPersons[i]);
                }
            }

            while(personName.lastName.Equals(string.Empty))
            {
                personName.lastName = tempPersonNames[Utils.RandomRangeI(0, tempPersonNames.Count - 1)].lastName;
            }

            for(int i = 0; i < tempPersonNames.Count; i++)
            {
                if(tempPersonNames[i].gender.Equals(personName.gender))
                {
                    tempFirstNames.Add(tempPersonNames[i].firstName);
                }            
            }

            personName.firstName = tempFirstNames[Utils.RandomRangeI(0, tempFirstNames.Count - 1)];
        }
        else
        {
            return new PersonName("John", "Doe", "M", "USA");
        }
        
        return personName;
    }

    /// <summary>
    /// Fixed default profile with easy difficulty and no sandbox. Its null appearance makes the
    /// constructor fill in the default appearance.
    /// </summary>
    public PlayerSessionProfileData GetTemporaryTestPlayerSessionProfileData()
    {
        return new PlayerSessionProfileData("Elin", "Musk", null, 0, new Vector2(13.25883F,  55.71592F), "Lund International", "LUX", Enums.DifficultySetting.Easy, false);
    }

    /// <summary>
    /// Reuses the existing CEO if there is one; otherwise it takes a pooled employee object and
    /// initializes it as a newly hired CEO heading to the airport. In both cases the profile's
    /// name, appearance and airport city are copied over, but only a new CEO is registered with the
    /// airport. The employee's age is written back into the profile, which the profile constructor
    /// leaves unset.
    /// </summary>
    public void UpdateInGamePlayerAvatar()
    {
        if (playerSessionProfileData == null)
        {
            return;
        }

        bool personAlreadyExists = false;

        GameObject playerObject = null;

        EmployeeController ply = AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.CEO);
        if (ply == null)
        {
             playerObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Employee, false);
             ply = playerObject.GetComponent<EmployeeController>();
             ply.Initialize();
        }
        else
        {
            personAlreadyExists = true;
        }

        if (!personAlreadyExists)
        {
            ply.EmployeeModel.Initialize(false);
            ply.EmployeeModel.employeeType = Enums.EmployeeType.CEO;
            ply.EmployeeModel.hiringDate = TimeController.Instance.GetCurrentWorldTime();
            ply.EmployeeModel.GenerateResume();
            ply.EmployeeModel.currentActivity = Enums.EmployeeActivity.EnrouteToAirport;
        }
      
        ply.EmployeeModel.personApperance = playerSessionProfileData.playerAppearance;
        ply.EmployeeModel.firstName = playerSessionProfileData.playerFirstName;
        ply.EmployeeModel.lastName = playerSessionProfileData.playerLastName;
        ply.EmployeeModel.fullName = playerSessionProfileData.playerFirstName + " " + playerSessionProfileData.playerLastName;
        ply.EmployeeModel.origin = playerSessionProfileData.playerAirport.city;
        ply.EmployeeModel.isHired = true;
        ply.EmployeeModel.shouldSerialize = true;

        if (!personAlreadyExists)
        {
            AirportController.Instance.SetExecutiveByType(Enums.EmployeeType.CEO, ply.GetPersonReferenceID());
            AirportController.Instance.AddPersonToList(ply);
        }

        playerSessionProfileData.playerAge = ply.EmployeeModel.age;
    }

    /// <summary>
    /// Used for a new game. It copies the form data into a full profile, folding location, name and
    /// IATA code into an Airport, then updates the player avatar.
    /// </summary>
    public void SetPlayerSessionProfileData(NewPlayerSessionProfileData newPlayerSessionProfileData)
    {
        this.playerSessionProfileData = new PlayerSessionProfileData( newPlayerSessionProfileData.playerFirstName,
                                                                      newPlayerSessionProfileData.playerLastName,
                                                                      newPlayerSessionProfileData.playerAppearance,
                                                                      newPlayerSessionProfileData.playerAirportLogoIndex,
                                                                      newPlayerSessionProfileData.playerAirportLocation,
                                                                      newPlayerSessionProfileData.playerAirportName,
                                                                      newPlayerSessionProfileData.playerAirportIATACode,
                                                                      newPlayerSessionProfileData.playerDifficultySetting,
                                                                      newPlayerSessionProfileData.sandbox
                                                                    );

        UpdateInGamePlayerAvatar();

    }
        
    /// <summary>
    /// Used for a loaded profile. It applies the stored world time and leaves the avatar untouched.
    /// </summary>
    public void SetPlayerSessionProfileData(PlayerSessionProfileData playerSessionProfileData)
    {
        this.playerSessionProfileData = playerSessionProfileData;
        TimeController.Instance.SetWorldTimeData(playerSessionProfileData.playerWorldTimeData);
    }

    public string GetGameDataSearchPath()
    {
       return gameDataSearchPath;
    }

    /// <summary>
    /// Returns the live list, so changes made by callers show up here.
    /// </summary>
    public List<AirportDataObject> GetLoadedAirportDataObjects()
    {
        return loadedAirportDataObjects;
    }

    public List<ContinentDataObject> GetLoadedContinentDataObjects()
    {
        return continentDataObjects;
    }

    public List<CountryDataObject> GetLoadedCountryDataObjects()
    {
        return countryDataObjects;
    }
    
    public PlayerSessionProfileData GetUpdatedPlayerSessionProfileData()
    {
        // Without a profile, a new default profile is built on each call and is not stored.
        if(playerSessionProfileData == null)
        {
            PlayerSessionProfileData testPlayerSessionProfileData = GameDataController.Instance.GetTemporaryTestPlayerSessionProfileData();
            testPlayerSessionProfileData.playerWorldTimeData = TimeController.Instance.GetWorldTimeData();
            return testPlayerSessionProfileData;
        }

        playerSessionProfileData.playerWorldTimeData = TimeController.Instance.GetWorldTimeData();
        return playerSessionProfileData;
    }
}

[System.Serializable]
public class PersonName
{
    public string firstName;
    public string gender;
    public string lastName;
    public string countryCode;

    /// <summary>
    /// Empty strings rather than null let GetRandomPersonByGender's surname loop test
    /// Equals(string.Empty) on a fresh instance.
    /// </summary>
    public PersonName()
    {
        this.firstName = string.Empty;
        this.gender = string.Empty;
        this.lastName = string.Empty;
        this.countryCode = string.Empty;
    }

    public PersonName(string firstName, string gender, string lastName, string countryCode)
    {
        this.firstName = firstName;
        this.gender = gender;
        this.lastName = lastName;
        this.countryCode = countryCode;
    }
}

/// <summary>
/// Serializable carrier for new-game form values; PlayerSessionProfileData later turns the airport
/// location, name and code into an Airport.
/// </summary>
[System.Serializable]
public class NewPlayerSessionProfileData
{
    public string playerFirstName;
    public string playerLastName;
    public PersonAppearance playerAppearance;
    public int playerAirportLogoIndex;
    public Vector2 playerAirportLocation;
    public string playerAirportName;
    public string playerAirportIATACode;
    public bool sandbox;
    public Enums.DifficultySetting playerDifficultySetting;

    public NewPlayerSessionProfileData()
    {

    }   
}

[System.Serializable]
public class PlayerSessionProfileData
{
    public string playerFirstName;
    public string playerLastName;
    public int playerAge;
    public PersonAppearance playerAppearance;
    public int playerAirportLogoIndex;
    public Airport playerAirport;
    public WorldTimeData playerWorldTimeData;
    public Enums.DifficultySetting playerDifficultySetting;
    public bool sandbox;

    /// <summary>
    /// playerAge and playerWorldTimeData are not set here; UpdateInGamePlayerAvatar and
    /// GetUpdatedPlayerSessionProfileData fill them. A null appearance becomes a female default
    /// with fixed palette entries and zero photo indices, which needs
    /// DataPlaceholderPerson.Instance to exist. The airport gets a null first argument, type
    /// "large_airport", and the location's x then y.
    /// </summary>
    public PlayerSessionProfileData(string playerFirstName, string playerLastName, PersonAppearance playerAppearance, int playerAirportLogoIndex, Vector2 playerAirportLocation, string playerAirportName, string playerAirportIATACode, Enums.DifficultySetting playerDifficultySetting, bool sandbox)
    {
        this.playerFirstName = playerFirstName;
        this.playerLastName = playerLastName;

        if(playerAppearance == null)
        {
            this.playerAppearance = new PersonAppearance();
            this.playerAppearance.genderType = Enums.Gender.Female;
            this.playerAppearance.personHairColor = DataPlaceholderPerson.Instance.hairColors[15];
            this.playerAppearance.personSkinColor = DataPlaceholderPerson.Instance.personSkinColor[3];
            this.playerAppearance.photoHairIndex = 0;
            this.playerAppearance.photoFaceIndex = 0;
            this.playerAppearance.photoEyeIndex = 0;
            this.playerAppearance.photoNoseIndex = 0;
            this.playerAppearance.photoMouthIndex = 0;
            this.playerAppearance.photoClothesIndex = 0;
        }
        else
        {
            this.playerAppearance = playerAppearance;
        }

        this.playerAirportLogoIndex = playerAirportLogoIndex;

        this.playerAirport = new Airport(null, playerAirportIATACode, playerAirportName, "large_airport", playerAirportLocation.x, playerAirportLocation.y);
        this.playerDifficultySetting = playerDifficultySetting;
        this.sandbox = sandbox;
    }

    public string PlayerFullName
    {
        get { return this.playerFirstName + " " + this.playerLastName;  }
    }
}

[System.Serializable]
public class GameSetting
{
    public bool autoSave;
    public bool amPM;
    public bool edgeScroll;
    public Enums.UnitSystem unitSystem;
    public float passengerModifierValue;
    public bool mute;
    public float volume;

    /// <summary>
    /// Edge scrolling is on, units are metric, and the passenger modifier and volume are 1;
    /// autoSave, amPM and mute keep their false default.
    /// </summary>
    public GameSetting()
    {
        edgeScroll = true;
        unitSystem = Enums.UnitSystem.Metric;
        passengerModifierValue = 1f;
        volume = 1;
    }
}

/*
 * Boots a game session. Awake hooks up logging, finds the main camera and canvas, and reads
 * GameSetting.json into gameSettings. Start then sets the cursor and runs LaunchGame, which
 * initializes the other singleton controllers one after another in a fixed order. gameLaunched
 * stays false until that sequence returns. After that, sandbox mode, the baggage switch and the
 * stored audio settings are applied. SaveGameSettings writes gameSettings back to the same file
 * that Awake reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GameController : Singleton<GameController>
{
	/// <summary>
	/// Static, so the count belongs to the class rather than to this instance and keeps its value
	/// when QuitGameToMenu loads another scene.
	/// </summary>
	[HideInInspector]
	public static int nbrOfShownSpeechBubbles = 0;
	[HeaderAttribute("UI & Canvas Variables")][Space]
	public bool enableFullSandbox;
	public bool enableUnlimitedFunds;	
	[Space]
	public bool disableBaggageSimulation;
	[Space]
	public bool disablePersonAnimations;

	[Space]
	public bool showUI;
	[HideInInspector]
	public bool gameLaunched;
	[HideInInspector]
	public float canvasSize;
	[HideInInspector]
	public GameObject selectionCanvas;

	public GameSetting gameSettings;

	[HideInInspector]
	public Camera mainCamera;

	public Enums.UnitSystem CurrentUnitSystem
	{
		get
		{
			return gameSettings.unitSystem;
		}
	}

	//Unity Lifecycle
	void Awake()
    {
		base.Awake();

		Application.runInBackground = false;
		// Registered before the rest of startup so that messages logged by later initialization
		// reach the development console; DevelopmentConsoleController.Instance must already exist
		// at this point.
		Application.logMessageReceived += DevelopmentConsoleController.Instance.RecordLogEntry;

		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		canvasSize = GameObject.Find("Canvas").transform.lossyScale.x;
		showUI = true;

		// Replaces whatever gameSettings held from the Inspector with the file contents.
		// CurrentUnitSystem and the audio lines below read from this object afterwards.
		gameSettings = JsonUtility.FromJson<GameSetting>(Utils.ReadFileToJson(Application.dataPath + "/DataFiles/GameSetting.json"));

		AudioListener.volume = gameSettings.volume;
	}
	void Start()
    {		
		Cursor.SetCursor(DataPlaceholder.Instance.normalCursor, Vector2.zero, CursorMode.Auto);

        StartCoroutine(LaunchGame());
    }
	private void OnApplicationFocus(bool hasFocus)
	{
		CameraController.Instance.canMoveCamera = hasFocus;
	}
	public IEnumerator LaunchGame()
	{
		gameLaunched = false;

        // Waiting one frame lets every object run its Awake and Start before any of the
        // controllers below are initialized.
        yield return null;

        TimeController.Instance.InitializeTime();
		UIController.Instance.InitializeUI();
		FolderController.Instance.InitializeFolderController();
		// Data is loaded and generated here, ahead of the pool, the airport and the simulations
		// started after it.
		GameDataController.Instance.LoadExternalData(); //Load and assign all downloaded data
		GameDataController.Instance.GenerateLoadedData(); //Generate loaded data
		ObjectPoolController.Instance.InitializePool();
        JobTaskController.Instance.InitializeJobTaskController();
        NotificationsController.Instance.InitializeNotificationsSystem();
        LightController.Instance.ActivateLightMonitor();
		StatisticsRepository.Instance.InitializeStatisticsSystem();
        AirportController.Instance.InitializeAirportController(); //Initialize the airport controller
		PlayerInputController.Instance.InitializePlayerInput();
		EmailController.Instance.InitializeEmailSystem();
		BusinessController.Instance.InitializeBusinessess();
		AirportDeliveryController.Instance.InitializeOrderDeliveries();
		CandidateController.Instance.InitializeCandidateSystem();
		SaveLoadGameDataController.Instance.InitializeGameSession(); //Initialize a game session
		CameraController.Instance.InitializeCamera();
        WeatherController.Instance.InitializeWeather();
		TutorialController.Instance.InitializeTutorials();		
		EconomyController.Instance.StartEconomySimulationCoroutines();
		UIController.Instance.LoadUI();		
		TrafficController.Instance.InitializeTrafficController();
        AirTrafficController.Instance.StartAirTrafficSimulationCoroutines();
		ConstructionController.Instance.StartConstructionSimulationCoroutines();
		ProcurementController.Instance.InitializeProcurementSystem();
		UpgradeButtonController.Instance.SetUpgrades();
		PathRequestManagerPerson.Instance.TestPathFinding();

        
		// Set only after every initializer above has returned.
		gameLaunched = true;

		// Sandbox mode comes from the saved player profile, so it can only be applied once the
		// data above has been loaded.
		EnableFullSandbox(GameDataController.Instance.GetUpdatedPlayerSessionProfileData().sandbox);
		CheckIfShouldDisableBaggageSimulation();

		ExecuteGenericTest();

        AudioListener.pause = GameController.Instance.gameSettings.mute;
        AudioListener.volume = GameController.Instance.gameSettings.volume;
		TimeController.Instance.NormalTime();
    }
	public void QuitGameToMenu()
    {
		SceneManager.LoadScene("MainMenuWorld");
    }
	public void QuitGameToDesktop()
    {
		Utils.QuitGame();
	}
	public void SaveGameSettings()
    {
		string data = JsonUtility.ToJson(GameController.Instance.gameSettings);

		Utils.WriteFileAsJson(data, Application.dataPath + "/DataFiles/GameSetting.json");
    }
	/// <summary>
	/// Only true has an effect: it unlocks all upgrades, turns on the business debug mode and
	/// grants unlimited funds. Passing false leaves these flags as they are.
	/// </summary>
	public void EnableFullSandbox(bool value)
	{
		if (value == true)
		{
			AirportController.Instance.AddAllUpgrades();
			enableFullSandbox = value;
			BusinessController.Instance.debugMode = value;
			GameController.Instance.enableUnlimitedFunds = true;
		}
	}
	//Misc
	void CheckIfShouldDisableBaggageSimulation()
    {
		if (disableBaggageSimulation == true)
        {
			AirportController.Instance.AirportData.baggageHandlingSystemEnabled = false;
        }
    }
	private void ExecuteGenericTest()
	{

	}

	private IEnumerator DebugCoroutineForDataChecking()
	{
		int delay = 1;

		while(true)
        {
			yield return delay;
				
		}
	}

    /// <summary>
    /// Runs amountToRun trials, each drawing groupSize random numbers, and prints how many trials
    /// held at least one repeated number.
    /// </summary>
    public void DeployEasterEggs()
    {
		int groupSize = 23;//How many numbers will be picked out of the TotalNumbersToPickFrom?
		int amountToRun = 10000; //how many times to run the loop
		int totalMatches = 0; //increment every time at least one number is speciefied to be picked twice
		int totalNumbersToPickFrom = 365;  //from 1 to n many numbers?

		for (int a = 1; a <= amountToRun; a++)
		{
			
			var duplicates = 0;
			var dateList = new int[groupSize];

			for (int i = 0; i < groupSize; i++)
			{
				dateList[i] = Utils.RandomRangeI(1, totalNumbersToPickFrom);
			}

			// Every pair is compared, including each element with itself, so a list with no
			// repeats gives duplicates equal to groupSize. One repeated pair adds 2 more: 23 draws
			// with one repeat give 25, and 25 - 23 = 2 counts as a match, while 23 - 23 = 0 does
			// not.
			for (int i = 0; i < dateList.Length; i++)
			{
				for (int j = 0; j < dateList.Length; j++)
				{
					if (dateList[i] == dateList[j])
					{
						duplicates++;
					}
				}
			}
			if (duplicates - groupSize > 0)
			{
				totalMatches++;
			}
		}
		print("Matches: " + totalMatches + " of " + amountToRun + " tries");
	}
}

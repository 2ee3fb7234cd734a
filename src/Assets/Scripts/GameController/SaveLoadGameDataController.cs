/*
 * Coordinates session start, saving and loading for the airport scene. On Awake it picks the saves
 * root for the operating system and registers for the time notifications that drive autosave.
 * InitializeGameSession chooses between building a new world and loading a save, based on a menu
 * handoff object, a LoadData object that survived a scene reload, or inspector settings. Saving
 * writes each data file through the static serializers, gated by the serialize flags. Loading runs
 * as a coroutine that deserializes in a fixed order across several frames, rebuilds grid and
 * building caches between steps, and then restores input, time and UI.
 */
#region

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Serializers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

#endregion

public class SaveLoadGameDataController : Singleton<SaveLoadGameDataController>, IObserverHoursTime
{
    [Header("Load Control")]
    public bool autoLoad;
    public bool pauseOnLoad;
    /// <summary>
    /// sw times a whole save or load; sw2 is reused with Start, Stop and Reset to time each step,
    /// so timed steps must not overlap.
    /// </summary>
    private readonly Stopwatch sw = new Stopwatch();
    private readonly Stopwatch sw2 = new Stopwatch();
    private bool useLocalSaves;
    [HideInInspector]
    public bool loadComplete;
    [HideInInspector]
    public Enums.GameLoadSetting inputGameLoadSetting;

    [Header("Enter name of save (folder), like \" Save1\"")]
    public string saveName;

    /// <summary>
    /// Folder name of the save to load, appended to userSavedDataSearchPath; the SaveGameData
    /// parameter of the same name does not change it.
    /// </summary>
    private string savePath;
    /// <summary>
    /// Root folder for all saves, ending in a slash because the serializers append the save name
    /// straight onto it.
    /// </summary>
    private string userSavedDataSearchPath;
    private MainMenuWorldLoadHandler tempGameControlWorldLoadHandler;
    private NewPlayerSessionProfileData tempNewPlayerSessionProfileData;
    [Space(2)]
    [Header("Serialize")]
    public bool serializeGameData;
    public bool serializeStructures;
    public bool serializeZones;
    public bool serializeItems;
    public bool serializeAircraft;
    public bool serializeVehicles;
    public bool serializePersons;
    public bool serializeAssets;

    [Space(2)]
    [Header("Deserialize")]
    public bool deserializeGameData;
    public bool deserializeStructures;
    public bool deserializeZones;
    public bool deserializeItems;
    public bool deserializeAircraft;
    public bool deserializeVehicles;
    public bool deserializePersons;
    public bool deserializeAssets;
    [Space]
    public bool debugPrints;

    #region public methods

    private void Awake()
    {
        base.Awake();

        var savesFolderPath = Application.persistentDataPath + "/Saves";
        // Windows uses the roaming application data folder; macOS and any other system use the
        // persistent data path plus /Saves.
        if (SystemInfo.operatingSystem.ToLower().Contains("windows"))
            savesFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Zalreno Studios/Airport CEO/Saves";
        else if (SystemInfo.operatingSystem.ToLower().Contains("mac"))
            savesFolderPath = Application.persistentDataPath + "/Saves";
        // CreateDirectory does nothing if the folder already exists, so it can run on every start.
        Directory.CreateDirectory(savesFolderPath);

        // With useLocalSaves set true, the search path below is the saves folder plus a slash, so
        // a save named Save1 lives in Saves/Save1.
        useLocalSaves = true;

        // base path of save, point folder path at the same location you want to find your save folder
        if (useLocalSaves)
            userSavedDataSearchPath = savesFolderPath + "/";
        else if (SystemInfo.operatingSystem.ToLower().Contains("windows"))
            userSavedDataSearchPath = "D:/DropBox/Dropbox/Airport_CEO/UserSavedData/";
        else if (SystemInfo.operatingSystem.ToLower().Contains("mac"))
            userSavedDataSearchPath = "/Users/MacBookPro/Dropbox/Airport_CEO/UserSavedData/";

        // Subscribing to TimeController is what makes NotifyHourHasPassed get called.
        TimeController.Instance.Subscribe(this);
    }


    /// <summary>
    ///     Autosave, which will be called HOURLY IF SETTING IS ON
    /// </summary>
    public void NotifyHourHasPassed()
    {
        // Every autosave targets the same AutoSave folder name.
        if (GameController.Instance.gameSettings.autoSave)
            SaveGameData("AutoSave");
    }

    /// <summary>
    ///     Init game session and choose settings
    /// </summary>
    public void InitializeGameSession()
    {
        loadComplete = false;
        // The checks run in order: a menu handoff object, then a LoadData object left by
        // LoadGameData(string), then the autoLoad flag, and otherwise a fresh editor world.
        if (GameObject.Find("PlayerSessionProfileDataObject") != null)
        {
            tempGameControlWorldLoadHandler = GameObject.Find("PlayerSessionProfileDataObject")
                .GetComponent<MainMenuWorldLoadHandler>();
            if (tempGameControlWorldLoadHandler.gameLoadSetting == Enums.GameLoadSetting.NewGame)
            {
                inputGameLoadSetting = Enums.GameLoadSetting.NewGame;
                GameDataController.Instance.SetPlayerSessionProfileData(
                    tempGameControlWorldLoadHandler.GetNewGamePlayerProfileData());
                // Passing false builds a fresh world before play starts.
                StartNewGame(false);
            }
            else if (tempGameControlWorldLoadHandler.gameLoadSetting == Enums.GameLoadSetting.ContinueGame)
            {
                inputGameLoadSetting = Enums.GameLoadSetting.ContinueGame;
                savePath = tempGameControlWorldLoadHandler.GetSaveName();
                LoadGameData();
            }

            // The handoff object is destroyed after being read, even when its setting matches
            // neither branch.
            Destroy(tempGameControlWorldLoadHandler.gameObject);
        }
        else if (GameObject.Find("LoadData"))
        {
            // this else if is a failsafe in the event the scene is reloaded mid game
            // (So when reload scene button is pressed in-game, the save will be preserved.)
            // only the singleton persists
            var loadDataObject = GameObject.Find("LoadData");
            var loadData = loadDataObject.GetComponent<LoadData>();
            // Loads the save named by LoadGameData(string) before the scene was reloaded.
            savePath = loadData.path;
            LoadGameData();

            // Destroyed so that the next InitializeGameSession does not find it and load the same
            // save again.
            Destroy(loadDataObject);
        }
        else if (autoLoad)
        {
            inputGameLoadSetting = Enums.GameLoadSetting.EditorContinueGame;
            // while autosave takes care of the name. you need this, as it contains other unique properties, while the autosave does not
            savePath = saveName;
            LoadGameData();
        }
        else
        {
            inputGameLoadSetting = Enums.GameLoadSetting.EditorNewGame;

            StartNewGame(false);
        }
    }

    #endregion

    #region private methods

    /// <param name="isLoading">Checks if is not loading save</param>
    private void StartNewGame(bool isLoading)
    {
        // Captured first and written back near the end, so changes to simulateConstruction made by
        // the steps in between do not last.
        var tempSimulateConstruction = ConstructionController.Instance.simulateConstruction;

        if (!isLoading)
        {
            // New worlds are 1500 by 1000; the size is set before the grid is initialized, and the
            // environment is built after the grid.
            AirportController.Instance.AirportData.worldSize = new Vector2(1500, 1000);
            sw2.Start();
            GridController.Instance.Initialize();
            sw2.Stop();
            if (debugPrints) QuickLog("InitializeGrid: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();

            sw2.Start();
            EnvironmentController.Instance.InitializeEnvironment();
            sw2.Stop();
            if (debugPrints) QuickLog("InitializeEnvironment: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();

            GridController.Instance.UpdateFullGrid();

            StatisticsRepository.Instance.ResetStatistics();
            EnvironmentController.Instance.BuildRemainingRoads();
        }

        PlayerInputController.Instance.allowPlayerKeyboardInput = true;
        PlayerInputController.Instance.allowPlayerMouseInput = true;

        ConstructionController.Instance.simulateConstruction = tempSimulateConstruction;

        // When loading, loadComplete is left for the load coroutine to set once every step has
        // run.
        if (!isLoading) loadComplete = true;

        // Runs on both paths, including when called as the first step of loading.
        TutorialController.Instance.CreateNewTutorials();
    }

    /// <summary>
    ///     Call this to save game, will default to using the saveName variable in editor.
    /// </summary>
    public void SaveGameData()
    {
        SaveGameData(saveName);
    }

    /// <summary>
    ///     Call this to save game, will allow you to specify the save save path.
    /// </summary>
    /// <param name="savePath"></param>
    public void SaveGameData(string savePath)
    {
        // The parameter hides the savePath field, so saving leaves the load path unchanged;
        // slashes are stripped so the name is a single folder under the saves root, for example
        // My/Save becomes MySave.
        savePath = savePath.Replace("\\", string.Empty);
        savePath = savePath.Replace("/", string.Empty);
        sw.Start();

        var saveFolderPath = Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath;
        Directory.CreateDirectory(saveFolderPath);
        // OpenOrCreate followed by Close creates any missing file empty and leaves existing
        // content as it is, so every expected file exists even when its serializer flag is off.
        File.Open(saveFolderPath + "/AircraftData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/AssetData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/GameData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/ItemData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/PersonData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/RoomData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/StructureData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/VehicleData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/ZoneData.json", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/save.txt", FileMode.OpenOrCreate).Close();
        File.Open(saveFolderPath + "/WARNING! CHANGE OF DATA HERE MIGHT BREAK SAVES.txt", FileMode.OpenOrCreate)
            .Close();
        // WriteAllText replaces the contents with the current time, formatted by
        // Utils.GetStringFromDateTime.
        File.WriteAllText(saveFolderPath + "/save.txt", Utils.GetStringFromDateTime(DateTime.Now));

        // Serializers run in this order, each only if its flag is set, and each receives the
        // stripped folder name.
        if (serializeStructures) StructureSerializer.StartStructureSerializer(debugPrints, savePath);
        if (serializeZones)
        {
            ZoneSerializer.StartZoneSerializer(debugPrints, savePath);
            RoomSerializer.StartRoomSerializer(debugPrints, savePath);
        }
        if (serializeItems) ItemSerializer.StartItemSeralizer(debugPrints, savePath);
        if (serializeAircraft) AircraftSerializer.StartAircraftSerializer(debugPrints, savePath);
        if (serializeVehicles) VehicleSerializer.StartVehicleSerializer(debugPrints, savePath);
        if (serializePersons) PersonSerializer.StartPersonSerializer(debugPrints, savePath);
        if (serializeAssets) AssetSerializer.StartAssetSerializer(debugPrints, savePath);
        if (serializeGameData) GameDataSerializer.StartGameDataSerializer(debugPrints, savePath);

        // sw is read while still running and then reset; this line logs even when debugPrints is
        // off.
        Debug.Log("Game Saved in " + sw.ElapsedMilliseconds + "ms");
        sw.Reset();
    }

    /// <summary>
    ///     Call this to load game from the currently set save path.
    /// </summary>
    public void LoadGameData()
    {
        // Every load started through this method is reported as ContinueGame, whichever branch of
        // InitializeGameSession called it.
        inputGameLoadSetting = Enums.GameLoadSetting.ContinueGame;
        // Uses the savePath field, so that field must be set before this call.
        StartCoroutine(LoadGameDataCoroutine());
    }

    /// <summary>
    ///     Call this to load game, will allow you to specify the load save path.
    /// </summary>
    /// <param name="loadPath"></param>
    public void LoadGameData(string loadPath)
    {
        // The object must keep the name LoadData, since InitializeGameSession finds it by that
        // name after the reload.
        var loadDataObject = new GameObject();
        var loadData = loadDataObject.AddComponent<LoadData>();
        loadDataObject.name = "LoadData";

        // set data, reload scene clean.
        loadData.path = loadPath;
        // DontDestroyOnLoad keeps the path alive through the SandboxWorld scene load, after which
        // the new scene's InitializeGameSession reads it and destroys the object.
        DontDestroyOnLoad(loadDataObject);
        SceneManager.LoadScene("SandboxWorld");
    }

    /// <summary>
    ///     Coroutine for loading a save game
    /// </summary>
    /// <returns>Coroutine</returns>
    private IEnumerator LoadGameDataCoroutine()
    {
        // Time stays stopped for the whole load and is resumed with NormalTime near the end.
        TimeController.Instance.StopTime();
        SceneMessagePanelUI.Instance.ShowBackgroundImage();

        // With isLoading true, this skips world generation and only re-enables input, restores
        // simulateConstruction and creates tutorials; the world comes from the deserializers
        // below.
        StartNewGame(true);
        CameraController.Instance.canMoveCamera = false;
        sw.Start();

        if (debugPrints)
        {
            QuickLog("---------Start Loading---------");
            QuickLog("-------------------------------");
        }
        // Captured before any deserializer runs and written back after the overlays are hidden.
        var tempSimulateConstruction = ConstructionController.Instance.simulateConstruction;
        // yield return cannot appear inside a try block that has a catch clause, so the frame
        // yields sit between the try blocks; an exception here is logged and skips the rest of
        // this block, but loading continues with the later steps.
        try
        {
            // Game data is read before the grid is initialized, matching the new-game path where
            // the world size is set first.
            if (deserializeGameData)
            {
                sw2.Start();
                GameDataSerializer.StartGameDataDeserializer(debugPrints, savePath);
                sw2.Stop();
                if (debugPrints) QuickLog("DataDeserialize: " + sw2.ElapsedMilliseconds + "ms");
                sw2.Reset();
            }
            sw2.Start();
            GridController.Instance.Initialize();
            sw2.Stop();
            if (debugPrints) QuickLog("InitializeGrid: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();

            sw2.Start();
            EnvironmentController.Instance.InitializeEnvironment();
            sw2.Stop();
            if (debugPrints) QuickLog("InitializeEnvironment: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();

            // Structures load first, then zones, rooms and items; rooms reuse the deserializeZones
            // flag.
            if (deserializeStructures)
            {
                sw2.Start();
                StructureSerializer.StartStructuresDeserializer(debugPrints, savePath);
                sw2.Stop();
                if (debugPrints) QuickLog("StructuresDeserialize: " + sw2.ElapsedMilliseconds + "ms");
                sw2.Reset();
            }

            if (deserializeZones)
            {
                sw2.Start();
                ZoneSerializer.StartZoneDeserializer(debugPrints, savePath);
                sw2.Stop();
                if (debugPrints) QuickLog("ZoneDeserialize: " + sw2.ElapsedMilliseconds + "ms");
                sw2.Reset();
            }

            if (deserializeZones)
            {
                sw2.Start();
                RoomSerializer.StartRoomDeserializer(debugPrints, savePath);
                sw2.Stop();
                if (debugPrints) QuickLog("RoomDeserialize: " + sw2.ElapsedMilliseconds + "ms");
                sw2.Reset();
            }

            if (deserializeItems)
            {
                sw2.Start();
                ItemSerializer.StartItemDeserializer(debugPrints, savePath);
                sw2.Stop();
                if (debugPrints) QuickLog("ItemDeserialize: " + sw2.ElapsedMilliseconds + "ms");
                sw2.Reset();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Something went wrong when deserializing! Error: " + e);
        }
        // Each yield return null resumes on the next frame, spreading the load over several
        // frames.
        yield return null;


        sw2.Start();
        BuildingController.Instance.UpdateAllPlaceableObjectCaches();
        sw2.Stop();
        if (debugPrints) QuickLog("UpdateAllPlaceableObjectCaches: " + sw2.ElapsedMilliseconds + "ms");
        sw2.Reset();

        sw2.Start();
        GridController.Instance.UpdateFullGrid();
        sw2.Stop();
        if (debugPrints) QuickLog("UpdateFullGrid: " + sw2.ElapsedMilliseconds + "ms");
        sw2.Reset();
        yield return null;

        sw2.Start();
        BuildingController.Instance.UpdateAllChangable();
        BuildingController.Instance.AttemptReopenAllRooms();
        sw2.Stop();
        if (debugPrints) QuickLog("UpdateAllChangable: " + sw2.ElapsedMilliseconds + "ms");
        sw2.Reset();
        // In this second guarded block, an exception in one step skips every step after it; a
        // failing vehicle load, for example, also leaves persons and assets unloaded.
        try
        {
            sw2.Start();
            if (deserializeAircraft)
                AircraftSerializer.StartAircraftDeserializer(debugPrints, savePath);
            else
                BuildingController.Instance.ResetAllAircraftInteractionObjects();
            sw2.Stop();
            if (debugPrints) QuickLog("AircraftDeserialize: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();

            sw2.Start();
            if (deserializeVehicles)
                VehicleSerializer.StartVehicleDeserializer(debugPrints, savePath);
            else
            {
                BuildingController.Instance.ResetAllVehicleInteractionObjects();
                AirportDeliveryController.Instance.ReleaseAllUndeliveredDeliveries();
            }
            sw2.Stop();
            if (debugPrints) QuickLog("VehicleDeserialize: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();

            sw2.Start();
            if (deserializePersons)
                PersonSerializer.StartPersonDeserializer(debugPrints, savePath);
            else
                BuildingController.Instance.ResetAllPersonInteractionItems();
            sw2.Stop();
            if (debugPrints) QuickLog("PersonDeserialize: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();

            sw2.Start();
            // Assets come after persons because AssetSerializer returns bags to the pool when
            // their owner cannot be found by reference ID.
            if (deserializeAssets) AssetSerializer.StartAssetDeserializer(debugPrints, savePath);
            sw2.Stop();
            if (debugPrints) QuickLog("AssetDeserializ: " + sw2.ElapsedMilliseconds + "ms");
            sw2.Reset();
        }
        catch (Exception e)
        {
            QuickLogError("Something went wrong when deserializing! Error: " + e);
        }
        // Logs the sw time so far; sw keeps running until the final log below.
        if (debugPrints) QuickLog("Save Loaded in " + sw.ElapsedMilliseconds + "ms");
        yield return null;


        // Hides the zone, room, queue and belt overlays, so the loaded world opens without them.
        UIController.Instance.ShowHideZones(false);
        UIController.Instance.ShowHideRooms(false);
        UIController.Instance.ShowHideQueueOverlays(false);
        UIController.Instance.ShowHideConveyorBelts(false);

        PlayerInputController.Instance.allowPlayerKeyboardInput = true;
        PlayerInputController.Instance.allowPlayerMouseInput = true;

        ConstructionController.Instance.simulateConstruction = tempSimulateConstruction;

        PlacementController.Instance.performedBuild = false;

        BusinessController.Instance.PopulateRoomsWithProducts();
        GameDataController.Instance.UpdateInGamePlayerAvatar();

        if (debugPrints)
        {
            QuickLog("------------------------------------");
        }
        sw.Stop();
        QuickLog("Game loaded in " + sw.ElapsedMilliseconds + " ms.");
        sw.Reset();

        // Resumes the time that was stopped at the start of the coroutine.
        TimeController.Instance.NormalTime();

        JobTaskController.Instance.RegenerateFloorCleaningJobTasksFilthTiles();

        // done loading
        loadComplete = true;

        // The toggle runs only after NormalTime, so it acts on the resumed time state.
        if (pauseOnLoad)
            TimeController.Instance.TogglePauseTime();

        // Started as a separate coroutine, so the fade runs without holding up this one.
        StartCoroutine(SceneMessagePanelUI.Instance.FadeHideMessageDisplay());
    }

    /// <summary>
    /// Returns the root set in Awake, with a trailing slash; the value is null until Awake has run.
    /// </summary>
    public string GetUserSavedDataSearchPath()
    {
        return userSavedDataSearchPath;
    }
    #endregion

    #region helpers

    private void QuickLog(string log)
    {
        Debug.Log(log);
    }

    private void QuickLogError(string log)
    {
        Debug.LogError(log);
    }

    #endregion
}

/// <summary>
///     Load Data
/// </summary>
public class LoadData : MonoBehaviour
{
    /// <summary>
    /// Save folder name carried across the scene reload; LoadGameData(string) sets it and
    /// InitializeGameSession reads it.
    /// </summary>
    public string path;
}

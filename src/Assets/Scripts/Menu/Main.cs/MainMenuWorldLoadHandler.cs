/*
 * Holds the choice made in the main menu about how the next scene should load: either new-game
 * profile data or the path of a continued save. It also works out and creates the save directory.
 * The main menu controller keeps its object alive across scene loads so the chosen state is still
 * available afterwards. The most recently set state wins.
 */
using System;
using System.IO;
using UnityEngine;

public class MainMenuWorldLoadHandler : MonoBehaviour
{
    public static MainMenuWorldLoadHandler Instance;

    // Load Status
    public Enums.GameLoadSetting gameLoadSetting;

    NewPlayerSessionProfileData newPlayerSessionProfileData;

    public string savedName;

    public string userSavedDataSearchPath;

    private void Awake()
    {
        Instance = this;



        // Allows for users to save their saves in folders for future updates.
        string directoryPath = Application.persistentDataPath + "/Saves";
        // Windows saves go under the roaming application data folder. All other systems keep the
        // persistent data path default.
        if (SystemInfo.operatingSystem.ToLower().Contains("windows"))
        {
            directoryPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Contoso Games/Airport CEO/Saves";
        }
        else if (SystemInfo.operatingSystem.ToLower().Contains("mac"))
        {
            directoryPath = Application.persistentDataPath + "/Saves";
        }
        // Creates the directory if it is missing and does nothing when it already exists.
        Directory.CreateDirectory(directoryPath);

        // The trailing slash lets callers append a file name directly.
        this.userSavedDataSearchPath = directoryPath + "/";
    }

    void Start()
    {
        // Sets the normal cursor with its hotspot at the top-left corner of the image.
        Cursor.SetCursor(Singleton<DataPlaceholder>.Instance.normalCursor, Vector2.zero, CursorMode.Auto);
    }

    public string GetSaveName()
    {
        return savedName;
    }

    public void SetLoadStateAsNewGame(NewPlayerSessionProfileData newPlayerSessionProfileData)
    {
        gameLoadSetting = Enums.GameLoadSetting.NewGame;
        this.newPlayerSessionProfileData = newPlayerSessionProfileData;
    }

    public void SetLoadStateAsContinuedGame(string savedPath)
    {
        gameLoadSetting = Enums.GameLoadSetting.ContinueGame;
        // Stores the full save path passed in, which GetSaveName later returns.
        this.savedName = savedPath;
    }

    public NewPlayerSessionProfileData GetNewGamePlayerProfileData()
    {
        return newPlayerSessionProfileData;
    }
}

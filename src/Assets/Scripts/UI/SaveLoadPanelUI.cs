/*
 * Runs the save and load dialogs, which share one selected save folder name. LoadSavePanel and
 * LoadLoadPanel clear that name, show one dialog, rebuild its list of existing saves through
 * LoadHandler and route list clicks to SetSelected. In the save dialog, typing in the name field
 * also sets the name. The buttons then load or save under that name through
 * SaveLoadGameDataController, and the player is asked before an existing folder is overwritten.
 * After a save, an action stored by LoadSavePanel runs if one was given; otherwise all panels are
 * hidden.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using static Enums;
using UnityEngine.Events;
using System.IO;
using UnityEngine.EventSystems;

public class SaveLoadPanelUI : MonoBehaviour
{
    #region Fields
    private Button loadButton;
    private Button saveButton;
    public GameObject loadContainer;
    private Transform loadPanelContent;
    private Transform savePanelContent;
    private Transform saveTransform;
    private Transform loadTransform;
    private InputField saveInputField;

    /// <summary>
    /// Empty means nothing is chosen, and both the load and the save button refuse to act on it.
    /// </summary>
    private string selectedSaveFolder = string.Empty;
    /// <summary>
    /// Set in Awake, so it refers to the last instance to wake.
    /// </summary>
    public static SaveLoadPanelUI Instance;

    /// <summary>
    /// Replaced by each LoadSavePanel call and used after both new saves and confirmed overwrites;
    /// null means all panels are hidden instead.
    /// </summary>
    private Action onSaveAction;

    #endregion

    #region Startup
    void Awake()
    {
        Instance = this;
        Initialize();
        // Starts with both dialogs hidden and player keyboard input turned back on.
        HidePanel();
    }

    private void Initialize()
    {
        saveTransform = transform.Find("SaveGamePanel");
        loadTransform = transform.Find("LoadGamePanel");

        saveTransform.localPosition = Vector3.zero;
        loadTransform.localPosition = Vector3.zero;

        loadPanelContent = loadTransform.Find("Scroll View").Find("Viewport").Find("Content");
        savePanelContent = saveTransform.Find("Scroll View").Find("Viewport").Find("Content");

        loadButton = loadTransform.Find("LoadButton").GetComponent<Button>();
        saveButton = saveTransform.Find("SaveButton").GetComponent<Button>();
        saveInputField = saveTransform.Find("SaveNameInputField").GetComponent<InputField>();

        // Each edit makes the typed text the selected folder name, replacing any entry picked from
        // the list.
        saveInputField.onValueChanged.AddListener((a) => { SetSavePath(saveInputField.text); });

        loadButton.onClick.AddListener(() => { LoadSelectedGame(); });
        saveButton.onClick.AddListener(() => { SaveSelectedGame(); });

        // Both dialogs are placed at the centre of the screen, overriding the zero local position
        // set above.
        saveTransform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        loadTransform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
    }
    #endregion

    #region Public Methods
    public void SetSavePath(string path)
    {
        selectedSaveFolder = path;
        SetSaveInputField(selectedSaveFolder);
    }

    public void SetSaveInputField(string path)
    {
        saveInputField.text = path;
    }

    public void LoadSavePanel(Action onSaveAction)
    {
        // The name is cleared before the list is rebuilt, so Save does nothing until a name is
        // typed or an entry is picked.
        SetSavePath(string.Empty);
        saveTransform.gameObject.SetActive(true);
        loadTransform.gameObject.SetActive(false);

        // Player keyboard input stays off while the save dialog is open; only HidePanel turns it
        // back on.
        Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = false;
        ResetContainers();
        // Each generated entry calls SetSelected with its save, which sets the folder name without
        // writing it into the input field.
        LoadHandler.GenerateLoads(savePanelContent, loadContainer, 
            Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath(), SetSelected);

        // Stored last and replaced on every call, so a null here means a plain save ends by hiding
        // all panels.
        this.onSaveAction = onSaveAction;
    }

    // Preparing the load panel for loading a game
    public void LoadLoadPanel()
    {
        SetSavePath(string.Empty);
        saveTransform.gameObject.SetActive(false);
        loadTransform.gameObject.SetActive(true);

        ResetContainers();
        LoadHandler.GenerateLoads(loadPanelContent, loadContainer, 
            Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath(), SetSelected);
    }

    public void HidePanel()
    {
        SetSavePath(string.Empty);
        Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = true;
        saveTransform.gameObject.SetActive(false);
        loadTransform.gameObject.SetActive(false);
    }
    #endregion

    #region Helper Methods
    // Resets the load container
    private void ResetContainers()
    {
        // Both lists are emptied whichever dialog is opening, so entries do not build up across
        // openings.
        foreach (Transform child in loadPanelContent)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in savePanelContent)
        {
            Destroy(child.gameObject);
        }
    }

    // Loads the selected game
    private void LoadSelectedGame()
    {
        // An empty name shows a message instead of calling LoadGameData.
        if (!selectedSaveFolder.Equals(string.Empty))
        {
            Singleton<SaveLoadGameDataController>.Instance.LoadGameData(selectedSaveFolder);
            UIController.Instance.HideAllPanels();
        }
        else
        {
            DialogPanel.Instance.ShowMessagePanel("No valid load path found.");
        }
    }

    // Saves the selected game
    private void SaveSelectedGame()
    {
        if (!selectedSaveFolder.Equals(string.Empty))
        {
            // An existing folder sends the choice to OverwriteSave through a yes/no question, so
            // the save only happens if the player answers yes.
            if (SaveExists(selectedSaveFolder))
            {
                DialogPanel.Instance.ShowQuestionPanel(OverwriteSave, "Are you sure you want to overwrite this save?", true);
            }
            else
            {
                Singleton<SaveLoadGameDataController>.Instance.SaveGameData(selectedSaveFolder);

                // When the panel was opened with an action, that action runs in place of hiding
                // the panels.
                if (onSaveAction != null)
                {
                    onSaveAction();
                }
                else
                {
                    UIController.Instance.HideAllPanels();
                }
            }
        }
        else
        {
            DialogPanel.Instance.ShowMessagePanel("No valid save path found.");
        }
    }

    private void OverwriteSave(bool value)
    {
        // A no answer does nothing, which leaves the save dialog open with the same name.
        if (value)
        {
            Singleton<SaveLoadGameDataController>.Instance.SaveGameData(selectedSaveFolder);
            if(onSaveAction != null)
            {
                onSaveAction();
            }
            else
            {
                UIController.Instance.HideAllPanels();
            }
        }
    }

    /// <summary> Checks if a save path has been taken </summary>
    /// <returns> True if exists </returns>
    private bool SaveExists(string savePath)
    {
        // Directory.GetDirectories throws if this folder does not exist.
        string savesFolder = Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath();
        string[] directories = Directory.GetDirectories(savesFolder);

        for (int i = 0; i < directories.Length; i++)
        {
            // A match needs exact string equality between the returned path and the search path
            // joined with the name, so a different letter case or separator counts as no match.
            if (directories[i].Equals(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath))
            {
                return true;
            }
        }

        return false;
    }

    private void SetSelected(string selectedSave)
    {
        // Called from list entries. It does not touch the input field, so the field can still show
        // a name typed earlier.
        selectedSaveFolder = selectedSave;
    }
    #endregion
}

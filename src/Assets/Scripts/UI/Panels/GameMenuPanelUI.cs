/*
 * Connects the game menu's seven buttons to saving, loading, settings and quitting. The save,
 * load, gameplay and audio buttons open the matching UIController panels, and the graphics button
 * only shows a message. Both quit buttons ask a save question through DialogPanel, and the answer
 * comes back as a bool to QuitGameToMenu or QuitGameToDesktop. Those methods either quit through
 * GameController at once or open the save panel with the quit method as the action to run after
 * saving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static Enums;

/// <summary> A drop down panel with the game menu: saving, loading, settings and quitting. </summary>
public class GameMenuPanelUI : TopPanelDropDownUI, IDropDownPanel
{
    #region Fields
    private Button saveGameButton;
    private Button loadGameButton;
    private Button gameplaySettingsButton;
    private Button graphicsSettingsButton;
    private Button audioSettingsButton;
    private Button quitToMenuButton;
    private Button quitGameButton;
    #endregion

    #region Startup
    public void InitializePanel()
    {
        base.InitializePanel();

        // Connect gameobject components
        saveGameButton = transform.Find("SaveGameButton").GetComponent<Button>();
        loadGameButton = transform.Find("LoadGameButton").GetComponent<Button>();
        gameplaySettingsButton = transform.Find("GameplaySettingsButton").GetComponent<Button>();
        graphicsSettingsButton = transform.Find("GraphicsSettingsButton").GetComponent<Button>();
        audioSettingsButton = transform.Find("AudioSettingsButton").GetComponent<Button>();
        quitToMenuButton = transform.Find("QuitToMenuButton").GetComponent<Button>();
        quitGameButton = transform.Find("QuitGameButton").GetComponent<Button>();

        // Logs when any lookup returned no component; it does not stop the method.
        if (saveGameButton == null || loadGameButton == null || gameplaySettingsButton == null || graphicsSettingsButton == null
            || audioSettingsButton == null || quitToMenuButton == null || quitGameButton == null)
        {
            Debug.Log("Check connections in GameMenuPanelUI");
        }

        // Add listeners
        saveGameButton.onClick.AddListener(() => { SaveGame(); });
        loadGameButton.onClick.AddListener(() => { LoadGame(); });
        gameplaySettingsButton.onClick.AddListener(() => { GameplaySettings(); });
        graphicsSettingsButton.onClick.AddListener(() => { DialogPanel.Instance.ShowMessagePanel("Graphics settings not yet implemented."); });
        audioSettingsButton.onClick.AddListener(() => { AudioSettings(); });
        // DialogPanel later calls QuitGameToMenu with the player's answer as its bool.
        quitToMenuButton.onClick.AddListener(() => { DialogPanel.Instance.ShowQuestionPanel(QuitGameToMenu, "Do you want to save before you quit?", true, true); });
        quitGameButton.onClick.AddListener(() => { DialogPanel.Instance.ShowQuestionPanel(QuitGameToDesktop, "Do you want to save before you quit?", true, true); });
        
        gameObject.SetActive(false);
    }
    #endregion

    #region Display Methods
    public override void ShowHidePanel(bool status)
    {
        // Show 
        if (status && !isDisplayed)
        {
            // The object is activated before the coroutine starts, since coroutines cannot run on
            // an inactive object. Both calls pass the same clip names, and the first argument
            // chooses show or hide.
            gameObject.SetActive(true);
            StartCoroutine(AnimatePanel(true, "ShowGameMenuPanel", "HideGameMenuPanel", false));
        }
        // Hide
        else if (!status && isDisplayed)
        {
            StartCoroutine(AnimatePanel(false, "ShowGameMenuPanel", "HideGameMenuPanel", false));
        }
    }
    #endregion

    #region Helper Methods

    public void SaveGame()
    {
        // Passes no after-save action, unlike the quit paths, which pass a GameController quit
        // method.
        UIController.Instance.ShowSavePanel(null);
    }

    public void LoadGame()
    {
        UIController.Instance.ShowLoadPanel();
    }

    public void GameplaySettings()
    {
        UIController.Instance.ShowGameplaySettingsPanel();
    }

    public void AudioSettings()
    {
        UIController.Instance.ShowAudioSettingsPanel();
    }

    /// <summary>
    /// Called by DialogPanel with the player's answer. True defers the quit until the save panel
    /// runs it as its after-save action; false quits to the menu without saving.
    /// </summary>
    public void QuitGameToMenu(bool shouldSave)
    {
        if(shouldSave)
        {
            UIController.Instance.ShowSavePanel(Singleton<GameController>.Instance.QuitGameToMenu);
        }
        else
        {
            Singleton<GameController>.Instance.QuitGameToMenu();
        }
    }

    /// <summary>
    /// Same flow as QuitGameToMenu, ending in GameController.QuitGameToDesktop.
    /// </summary>
    public void QuitGameToDesktop(bool shouldSave)
    {
        if (shouldSave)
        {
            UIController.Instance.ShowSavePanel(Singleton<GameController>.Instance.QuitGameToDesktop);
        }
        else
        {
            Singleton<GameController>.Instance.QuitGameToDesktop();
        }
    }
    #endregion
}

/*
 * Runs the main menu scene. It locates its UI panels, reads game settings from a JSON file and
 * keeps the load handler object alive across scene loads. It then slides in the main menu panel
 * after a short delay. Buttons call into it to show the save and delete panels, to step through
 * airport creation one verified stage per call, and to launch a game. Launching records the
 * new-or-continued load state on the load handler, hides the panels, fades out audio, waits for
 * the loading screen fade and loads the "SandboxWorld" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MainMenuWorldController : Singleton<MainMenuWorldController>
{
    MainMenuUI mainMenuPanel;
    Transform mainMenuSubPanel;
    Animator mainMenuPanelAnimator;
    bool mainMenuPanelDisplayed;


    AirportCreationMenuUI airportCreationMenuPanel;
    Animator airportCreationMenuPanelAnimator;
    bool airportCreationMenuPanelDisplayed;

    Transform loadingText;

    public NewPlayerSessionProfileData newPlayerSessionProfileData;
    MainMenuWorldLoadHandler playerSessionProfileDataObject;

    public GameSetting gameSettings;

    private void Awake()
    {
        // Runs the Singleton lookup so that Instance resolves to this object.
        base.Awake();

        mainMenuPanel = base.transform.Find("MainMenuPanel").GetComponent<MainMenuUI>();
        mainMenuSubPanel = mainMenuPanel.transform.Find("MainMenuSubPanels").transform;
        mainMenuPanelAnimator = mainMenuPanel.GetComponent<Animator>();

        airportCreationMenuPanel = base.transform.Find("AirportCreationMenuPanel").GetComponent<AirportCreationMenuUI>();
        airportCreationMenuPanelAnimator = airportCreationMenuPanel.GetComponent<Animator>();

        loadingText = base.transform.Find("Background").Find("LoadingText").transform;

        newPlayerSessionProfileData = new NewPlayerSessionProfileData();
        playerSessionProfileDataObject = GameObject.Find("PlayerSessionProfileDataObject").GetComponent<MainMenuWorldLoadHandler>();

        // Reads GameSetting.json from the DataFiles folder under the application data path and
        // deserializes it with JsonUtility.
        gameSettings = JsonUtility.FromJson<GameSetting>(Utils.ReadFileToJson(Application.dataPath + "/DataFiles/GameSetting.json"));
    }

    void Start()
    {
        DialogPanel.Instance.HidePanel();

        loadingText.gameObject.SetActive(false);

        // Keeps the load handler through the scene change so the next scene can read the chosen
        // load state and save path.
        DontDestroyOnLoad(playerSessionProfileDataObject.gameObject);

        // WaitForSeconds uses scaled time, so the delays below only advance with a non-zero time
        // scale.
        Time.timeScale = 1.0f;

        base.StartCoroutine(LoadGameControlWorldScene());
    }

    IEnumerator LoadGameControlWorldScene()
    {
        yield return new WaitForSeconds(1f);
        ShowHideGameControlMenuPanel(true);

        yield return new WaitForSeconds(0.5f);
        base.StartCoroutine(MainMenuUI.Instance.ResetFlipRowButtonTexts());
    }

    /// <summary>
    /// The sub-panel is hidden on every call. The animation plays only when the requested state
    /// differs from the tracked flag, so repeated calls do not replay it.
    /// </summary>
    void ShowHideGameControlMenuPanel(bool status)
    {
        mainMenuSubPanel.transform.gameObject.SetActive(false);

        if (status != mainMenuPanelDisplayed)
        {
            mainMenuPanelDisplayed = status;
            if (status)
            {
                mainMenuPanelAnimator.Play("ShowMenuPanel");
            }
            else
            {
                mainMenuPanelAnimator.Play("HideMenuPanel");
            }
        }
    }

    void ShowHideAirportCreationMenuPanel(bool status)
    {
        mainMenuSubPanel.transform.gameObject.SetActive(false);

        if (status != airportCreationMenuPanelDisplayed)
        {
            airportCreationMenuPanelDisplayed = status;
            if (status)
            {
                airportCreationMenuPanelAnimator.Play("ShowSelectionPanel");
            }
            else
            {
                airportCreationMenuPanelAnimator.Play("HideSelectionPanel");
            }
        }
    }


    /// <summary>
    /// Hides the creation panels and shows the sub-panels, swapping the delete panel out for the
    /// continue panel.
    /// </summary>
    public void ShowSavesPanel()
    {
        AirportCreationMenuUI.Instance.createCEOPanel.gameObject.SetActive(false);
        AirportCreationMenuUI.Instance.createAirportPanel.gameObject.SetActive(false);

        mainMenuSubPanel.transform.gameObject.SetActive(true);

        DeleteGamePanel.Instance.HidePanelOnlyPanel();
        ContinueGamePanel.Instance.ShowPanel();
    }

    public void ShowDeletePanel()
    {
        AirportCreationMenuUI.Instance.createCEOPanel.gameObject.SetActive(false);
        AirportCreationMenuUI.Instance.createAirportPanel.gameObject.SetActive(false);

        mainMenuSubPanel.transform.gameObject.SetActive(true);

        ContinueGamePanel.Instance.HidePanelOnlyPanel();
        DeleteGamePanel.Instance.ShowPanel();
    }

    /// <summary>
    /// Each call advances airport creation by at most one step. The first call opens the creation
    /// panel on the CEO step. Later calls check the completion flags and move to the next panel
    /// only when the current step verifies. Any other combination of flags does nothing.
    /// </summary>
    public void LaunchAirportSequence()
    {
        if (!airportCreationMenuPanelDisplayed)
        {
            AirportCreationMenuUI.Instance.createCEOPanel.gameObject.SetActive(true);
            AirportCreationMenuUI.Instance.setAirportLocationPanel.gameObject.SetActive(false);
            AirportCreationMenuUI.Instance.createAirportPanel.gameObject.SetActive(false);

            ShowHideAirportCreationMenuPanel(true);
        }
        else if (!AirportCreationMenuUI.Instance.createCEOCompleted &&
            !AirportCreationMenuUI.Instance.setAirportLocationCompleted &&
            !AirportCreationMenuUI.Instance.createAirportCompleted)
        {
            if (AirportCreationMenuUI.Instance.VerifyCreateCEOCompletion())
            {
                AirportCreationMenuUI.Instance.createCEOPanel.gameObject.SetActive(false);
                AirportCreationMenuUI.Instance.setAirportLocationPanel.gameObject.SetActive(true);

                // Loads the map in airport-location mode for the location step.
                AirportCreationMenuUI.Instance.mapController.LoadMap(Enums.MapDisplayType.SetAirportLocation, null);
            }
        }
        else if (AirportCreationMenuUI.Instance.createCEOCompleted &&
            !AirportCreationMenuUI.Instance.setAirportLocationCompleted &&
            !AirportCreationMenuUI.Instance.createAirportCompleted)
        {
            if (AirportCreationMenuUI.Instance.VerifySetAirportLocationCompletion())
            {
                AirportCreationMenuUI.Instance.setAirportLocationPanel.gameObject.SetActive(false);
                AirportCreationMenuUI.Instance.createAirportPanel.gameObject.SetActive(true);
            }
        }
        else if (AirportCreationMenuUI.Instance.createCEOCompleted &&
            AirportCreationMenuUI.Instance.setAirportLocationCompleted &&
            !AirportCreationMenuUI.Instance.createAirportCompleted)
        {
            if (AirportCreationMenuUI.Instance.VerifyCreateAirportCompletion())
            {
                // A new game passes an empty path, because its data goes through
                // newPlayerSessionProfileData instead.
                base.StartCoroutine(LaunchAirportCoroutine(Enums.GameLoadSetting.NewGame,""));
            }
        }
    }

    public void CancelLaunchSequence()
    {
        if (airportCreationMenuPanelDisplayed)
        {
            ShowHideAirportCreationMenuPanel(false);
        }

        // Resets the sequence even when the creation panel is not displayed.
        AirportCreationMenuUI.Instance.ResetLaunchSequence();
    }

    public void LaunchAirport(Enums.GameLoadSetting gameLoadSetting, string path)
    {
        base.StartCoroutine(LaunchAirportCoroutine(gameLoadSetting, path));
    }

    /// <summary>
    /// Load state is recorded first so it is already in place when the scene loads. A setting that
    /// is neither NewGame nor ContinueGame leaves the handler's previous state unchanged.
    /// </summary>
    IEnumerator LaunchAirportCoroutine(Enums.GameLoadSetting gameLoadSetting, string path)
    {
        // Update save state (new save v continued save)
        if (gameLoadSetting == Enums.GameLoadSetting.NewGame)
        {
            playerSessionProfileDataObject.SetLoadStateAsNewGame(newPlayerSessionProfileData);
        }
        else if (gameLoadSetting == Enums.GameLoadSetting.ContinueGame)
        {
            playerSessionProfileDataObject.SetLoadStateAsContinuedGame(path);
        }

        // Show a loading screen.
        loadingText.gameObject.SetActive(true);

        ShowHideAirportCreationMenuPanel(false);

        // This coroutine and the audio fade below run in parallel and are not awaited. Only the
        // loading screen fade delays the scene load.
        base.StartCoroutine(MainMenuUI.Instance.SetSceneChangeButtonTexts());

        ShowHideGameControlMenuPanel(false);

        // Stop all audios sounds.
        base.StartCoroutine(MainMenuWorldAudioController.Instance.FadeOutAllAudioSources());

        // Wait for the loading screen to have format.
        yield return StartCoroutine(MainMenuWorldEnvironmentController.Instance.EnableLoadingScreen());

        // Load the 'new' scene.
        SceneManager.LoadScene("SandboxWorld");
    }
}

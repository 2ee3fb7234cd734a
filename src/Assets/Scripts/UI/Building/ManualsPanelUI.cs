/*
 * Shows a tutorial browser: a list of tutorial branches and, for a chosen branch, its numbered
 * steps. InitializePanel must run first, since it finds the header, return button and both
 * displays by child name and then leaves the panel inactive. LoadPanel builds the branch list on
 * its first call and afterwards only rebuilds the open branch's steps. DisplayTutorialBranch
 * switches to the step view, and the return button goes back and rebuilds the branch list.
 * currentDisplayedTutorialBranchType records which view is open, with None meaning the branch
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class ManualsPanelUI : ManagementPanelUI {

    [Header("--- Manuals Panel UI ---")]

    private Enums.TutorialBranchType currentDisplayedTutorialBranchType;
    private Text headerText;
    private Button returnButton;
    private Transform tutorialBranchesDisplay;
    private Transform tutorialStepsDisplay;
    private Transform tutorialStepsList;

    public GameObject tutorialBranchContainerPrefab;
    public GameObject tutorialStepContainerPrefab;
    private TutorialBranchContainerUI tempTutorialBranchContainerUI;
    private TutorialStepContainerUI tempTutorialStepContainerUI;


    public static ManualsPanelUI Instance;

    /// <summary>
    /// This method initializes the panel.
    /// Note: This method cannot use other initialization methods in other controllers.
    /// </summary>
    public void InitializePanel () {

        Instance = this;

        gameObject.SetActive(true);
        currentDisplayedTutorialBranchType = Enums.TutorialBranchType.None;
        // Child names must match the hierarchy: after a rename, Find returns null and the
        // GetComponent call throws.
        headerText = transform.Find("HeaderText").GetComponent<Text>();
        returnButton = transform.Find("ReturnButton").GetComponent<Button>();
        tutorialBranchesDisplay = transform.Find("TutorialBranchesDisplay").transform;
        tutorialStepsDisplay = transform.Find("TutorialStepsDisplay").transform;
        // Step rows go into a list nested two levels below the steps display.
        tutorialStepsList = tutorialStepsDisplay.Find("TutorialStepsViewport").Find("TutorialStepsList").transform;

        returnButton.onClick.AddListener(() => { DisplayTutorialBranchPanel(); });

        gameObject.SetActive(false);

        // Clears any children already under the branch display, so the first LoadPanel starts from
        // an empty list.
        DestroyTutorialBranchContainers();

    }

    /// <summary>
    /// This method loads the panel's values.
    /// </summary>
    public void LoadPanel () {

        // Only the first load builds the branch list. Later loads keep that list and regenerate
        // the open branch's steps so completion changes show up, then show the panel.
        if (!initialLoadPerformed) {

            gameObject.SetActive(true);

            initialLoadPerformed = true;
            DisplayTutorialBranchPanel();

        }
        else {
            if (currentDisplayedTutorialBranchType != Enums.TutorialBranchType.None) {
                GenerateTutorialBranchSteps(currentDisplayedTutorialBranchType);
            }

            gameObject.SetActive(true);

        }

    }

    /// <summary>
    /// This method updates the panel's values.
    /// </summary>
    public void UpdatePanel () {

    }

    private void DisplayTutorialBranchPanel () {

        // None tells later LoadPanel calls that no step list needs rebuilding.
        currentDisplayedTutorialBranchType = Enums.TutorialBranchType.None;
        headerText.alignment = TextAnchor.MiddleCenter;
        headerText.text = "CE-Online Learning Platform™";
        tutorialStepsDisplay.gameObject.SetActive(false);
        returnButton.gameObject.SetActive(false);

        GenerateTutorialBranchContainers();

    }

    public void DisplayTutorialBranch (Enums.TutorialBranchType tutorialBranchType) {

        headerText.alignment = TextAnchor.MiddleLeft;
        headerText.text = "Current Course: " + Utils.ConvertEnumStringToReadableString(tutorialBranchType.ToString());
        tutorialStepsDisplay.gameObject.SetActive(true);
        returnButton.gameObject.SetActive(true);

        GenerateTutorialBranchSteps(tutorialBranchType);

    }

    private void GenerateTutorialBranchContainers () {

        DestroyTutorialBranchContainers();

        List<Enums.TutorialBranchType> tutorialBranchesList = System.Enum.GetValues(typeof(Enums.TutorialBranchType)).Cast<Enums.TutorialBranchType>().ToList();

        for (int i = 0; i < tutorialBranchesList.Count; i++) {

            // None is not a real branch, and the conveyor belt branch is left out while baggage
            // simulation is disabled.
            if (tutorialBranchesList[i] == Enums.TutorialBranchType.None || 
               (tutorialBranchesList[i] == Enums.TutorialBranchType.ConveyorBeltSystem && GameController.Instance.disableBaggageSimulation)) {
                continue;
            }

            GameObject tempGameObject = Instantiate(tutorialBranchContainerPrefab, tutorialBranchesDisplay) ;
            tempGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            tempTutorialBranchContainerUI = tempGameObject.GetComponent<TutorialBranchContainerUI>();
            tempTutorialBranchContainerUI.InitializeContainer();
            // Each branch must have at least one step, because index 0 and Count - 1 are both
            // read. The second value passed is true when the first step is not completed, and the
            // third when the last step is completed.
            var firstTutorialStep = TutorialController.Instance.GetTutorialBranch(tutorialBranchesList[i])[0];
            var lastTutorialStep = TutorialController.Instance.GetTutorialBranch(tutorialBranchesList[i])[TutorialController.Instance.GetTutorialBranch(tutorialBranchesList[i]).Count - 1];
            tempTutorialBranchContainerUI.SetContainerValues(tutorialBranchesList[i], !firstTutorialStep.isCompleted, lastTutorialStep.isCompleted);

        }

        // Runs once all rows are added so the alternating colours cover them.
        tutorialBranchesDisplay.GetComponent<ListColorAlternater>().ColorList();

    }

    public void GenerateTutorialBranchSteps (Enums.TutorialBranchType tutorialBranchType) {

        currentDisplayedTutorialBranchType = tutorialBranchType;

        DestroyTutorialStepsContainers();

        List<Tutorial> tutorialBranch = TutorialController.Instance.GetTutorialBranch(tutorialBranchType);

        for (int i = 0; i < tutorialBranch.Count; i++ ) {

            GameObject tempGameObject = Instantiate(tutorialStepContainerPrefab, tutorialStepsList);
            tempGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            tempTutorialStepContainerUI = tempGameObject.GetComponent<TutorialStepContainerUI>();
            tempTutorialStepContainerUI.InitializeContainer();
            // Steps are numbered from 1, so the first step shows as 1.
            tempTutorialStepContainerUI.SetContainerValues(i + 1, tutorialBranch[i]);

        }

        tutorialStepsList.GetComponent<ListColorAlternater>().ColorList();

    }

    private void DestroyTutorialBranchContainers () {

        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // fixed during the loop and every child is visited.
        for (int i = 0; i < tutorialBranchesDisplay.childCount; i++) {

            Destroy(tutorialBranchesDisplay.GetChild(i).gameObject);

        }

    }

    private void DestroyTutorialStepsContainers () {

        for (int i = 0; i < tutorialStepsList.childCount; i++) {

            Destroy(tutorialStepsList.GetChild(i).gameObject);

        }

    }

}

/*
 * Shows the state of construction work and of the current contractor, and lets the player pick how
 * many contractors to deploy or dismiss. InitializePanel wires the buttons and sets Instance.
 * LoadPanel then refreshes the texts, recomputes the deploy and dismiss limits, and enables or
 * hides controls; UpdatePanel can also be called alone to refresh only the texts. The more/less
 * buttons move a selected count between zero and its limit. The deploy and dismiss actions pass
 * that count to ConstructionController, recompute both limits from its deployed count and reset
 * the selections. SetButtons turns the counts and limits into button labels and interactable
 * states, so it runs after every change to them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstructionPanelUI : MonoBehaviour {

    /// <summary>
    /// Set only in InitializePanel, so it stays null until that has run.
    /// </summary>
    public static ConstructionPanelUI Instance;
    public bool isDisplayed;

    /// <summary>
    /// Count chosen with the more/less deploy buttons. SetNewNbrToDeploy keeps it between 0 and
    /// maxNbrOfContractorsToDeploy, and either action resets it to 0.
    /// </summary>
    private int nbrOfContractorsToDeploy;
    /// <summary>
    /// Free slots in the contract: maxContractors minus nbrOfDeployedContractors. It is set to 0
    /// when there is no contractor, and a value of 0 makes SetButtons disable every deploy control.
    /// </summary>
    private int maxNbrOfContractorsToDeploy;
    /// <summary>
    /// Count chosen with the more/less dismiss buttons. It is kept between 0 and
    /// maxNbrOfContractorsToDismiss and reset to 0 after either action.
    /// </summary>
    private int nbrOfContractorsToDismiss;
    /// <summary>
    /// Upper bound for a dismissal, equal to the deployed contractor count. It is 0 when there is
    /// no contractor, and 0 makes SetButtons disable all dismiss controls.
    /// </summary>
    private int maxNbrOfContractorsToDismiss;

    public Button deployContractorsButton;
    public Button deployMoreContractorsButton;
    public Button deployLessContractorsButton;
    public Text deployContractorsButtonText;
    public Button deployAllContractorsButton;

    public Button dismissContractorsButton;
    public Button dismissMoreContractorsButton;
    public Button dismissLessContractorsButton;
    public Text dismissContractorsButtonText;
    public Button dismissAllContractorsButton;

    public Text currentConstructionDemandText;
    public Text contractorDeploymentStatusText;

    public Text totalObjectsToConstructText;
    public Text totalStructuresToConstructText;
    public Text totalItemToConstructText;

    public Text deployedContractorsText;
    public Text deployableContractorsText;

    public Text totalAirportHandymenText;

    public Text contractorBusinessName;
    public Text contractorBusinessSize;
    public Text maxDeployableContractosText;
    public Text hourlyCostPerContractorText;
    public Text businessContactText;
    public Image contractorBusinessLogo;
    /// <summary>
    /// Hidden by SetPanelInteractionStatus when there is no current contractor.
    /// </summary>
    public Button reviewContractButton;

    public Text contractorContractStatusText;

    public AudioClip dialContractorsSound;
    /// <summary>
    /// This method initializes the panel.
    /// Note: This method cannot use other initialization methods in other controllers.
    /// </summary>
    public void InitializePanel () {

        Instance = this;

        nbrOfContractorsToDeploy = 0;
        nbrOfContractorsToDismiss = 0;

        // Must run only once per panel and before LoadPanel: AddListener appends, so a second call
        // would make each click run its action twice.
        deployContractorsButton.onClick.AddListener(() => { DeployContractors(); });
        // The more/less listeners call SetButtons right after changing the count, so the label
        // shows the new number at once.
        deployMoreContractorsButton.onClick.AddListener(() => {SetNewNbrToDeploy(true); SetButtons(); });
        deployLessContractorsButton.onClick.AddListener(() => { SetNewNbrToDeploy(false); SetButtons(); });
        deployAllContractorsButton.onClick.AddListener(() => { DeployAllContractors(); });

        dismissContractorsButton.onClick.AddListener(() => { DismissContractos(); });
        dismissMoreContractorsButton.onClick.AddListener(() => { SetNewNbrToDismiss(true); SetButtons(); });
        dismissLessContractorsButton.onClick.AddListener(() => { SetNewNbrToDismiss(false); SetButtons(); });
        dismissAllContractorsButton.onClick.AddListener(() => { DismissAllContractors(); });

        reviewContractButton.onClick.AddListener(() => { ReviewContract(); });

    }

    /// <summary>
    /// This method loads the panel's values.
    /// </summary>
    public void LoadPanel () {

        UpdatePanel();

        // Without a contractor both limits are forced to 0. This keeps the count buttons disabled,
        // and their handlers read CurrentContractor without a null check.
        if (BusinessController.Instance.CurrentContractor != null) {

            // Example: maxContractors 20 with 8 deployed gives 12 to deploy and 8 to dismiss. The
            // selected counts are not reset or reclamped here, so counts picked before the panel
            // was reopened are kept.
            maxNbrOfContractorsToDeploy = BusinessController.Instance.CurrentContractor.maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;
            maxNbrOfContractorsToDismiss = ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        } else {

            maxNbrOfContractorsToDeploy = 0;
            maxNbrOfContractorsToDismiss = 0;

        }

        SetPanelInteractionStatus();

        // Runs after SetPanelInteractionStatus so its limit-based interactable values override the
        // ones set there. With no contractor both limits are 0, so every deploy and dismiss button
        // ends up disabled.
        SetButtons();

    }

    /// <summary>
    /// This method updates the panel's values.
    /// </summary>
    public void UpdatePanel () {

        // Orders queued with no contractor counted by AirportController read as unmet demand.
        // Orders queued with contractors reported by both ConstructionController and
        // AirportController read as in progress. Every other case, including an empty queue, reads
        // as no construction.
        if (ConstructionController.Instance.constructionSimulationData.orderQueue.Count > 0 && AirportController.Instance.GetNumberOfContractorsInWorld() == 0) {

            currentConstructionDemandText.text = "Construction demand exists";
            currentConstructionDemandText.color = DataPlaceholder.Instance.orangeColor;

        } else if (ConstructionController.Instance.constructionSimulationData.orderQueue.Count > 0 && ConstructionController.Instance.ContractorsExistInWorld() && AirportController.Instance.GetNumberOfContractorsInWorld() > 0) {

            currentConstructionDemandText.text = "Construction is in progress";
            currentConstructionDemandText.color = DataPlaceholder.Instance.lightGreenColor;

        } else {

            currentConstructionDemandText.text = "No construction in progress";
            currentConstructionDemandText.color = DataPlaceholder.Instance.whiteColor;

        }

        // A missing ContractorDeliverySite structure overrides every other deployment status.
        if (!BuildingController.Instance.CheckIfStructureTypeExistInWorld(Enums.StructureType.ContractorDeliverySite)) {

            contractorDeploymentStatusText.text = "WARNING: No contractor loading site exists";
            contractorDeploymentStatusText.color = DataPlaceholder.Instance.lightRedColor;

        }
        else if (ConstructionController.Instance.ContractorsExistInWorld()) {

            // When ConstructionController reports contractors, the AirportController count decides
            // between on site (above zero) and en route (zero).
            if (AirportController.Instance.GetNumberOfContractorsInWorld() > 0) {

                contractorDeploymentStatusText.text = "Contractors are on site";
                contractorDeploymentStatusText.color = DataPlaceholder.Instance.lightGreenColor;

            } else {

                contractorDeploymentStatusText.text = "Contractors enroute to site";
                contractorDeploymentStatusText.color = DataPlaceholder.Instance.lightGreenColor;

            }

        } else if (AirportController.Instance.GetNumberOfContractorsInWorld() > 0) {

            // ConstructionController reports no contractors while AirportController still counts
            // some; this is shown as leaving.
            contractorDeploymentStatusText.text = "Contractors are leaving site";
            contractorDeploymentStatusText.color = DataPlaceholder.Instance.whiteColor;

        } else {

            contractorDeploymentStatusText.text = "No working contractors on site";
            contractorDeploymentStatusText.color = DataPlaceholder.Instance.whiteColor;

        }

        // Totals are read straight from StatisticsRepository; this panel does not compute them.
        totalObjectsToConstructText.text = StatisticsRepository.Instance.nbrOfObjectsToBuild.ToString();
        totalStructuresToConstructText.text = StatisticsRepository.Instance.nbrOfStructuresToBuild.ToString();
        totalItemToConstructText.text = StatisticsRepository.Instance.nbrOfItemsToBuild.ToString();

        // This is AirportController's in-world count. The limits use nbrOfDeployedContractors
        // instead.
        deployedContractorsText.text = AirportController.Instance.GetNumberOfContractorsInWorld().ToString();

        if (BusinessController.Instance.CurrentContractor != null) {
            deployableContractorsText.text = BusinessController.Instance.CurrentContractor.GetNbrOfDeployableContractors.ToString();
        } else {
            deployableContractorsText.text = "N/A";
        }

        // Always shows N/A; no handyman count is read here.
        totalAirportHandymenText.text = "N/A";

        // Contractor details are written only when a contractor exists. Otherwise the previous
        // values stay, but SetPanelInteractionStatus hides those elements.
        if (BusinessController.Instance.CurrentContractor != null) {

            contractorBusinessName.text = BusinessController.Instance.CurrentContractor.businessName;
            contractorBusinessSize.text = "SIZE: " + BusinessController.Instance.CurrentContractor.businessClass;
            maxDeployableContractosText.text = "Max Deployable Contractors: " + BusinessController.Instance.CurrentContractor.maxContractors;
            // "f2" formats with two decimals, so 12.5 is shown as $12.50.
            hourlyCostPerContractorText.text = "Hourly Cost per Contractor: $" + BusinessController.Instance.CurrentContractor.hourlyCostPerContractor.ToString("f2");
            businessContactText.text = "Key Account Manager (contact): " + BusinessController.Instance.CurrentContractor.businessContactName;
            contractorBusinessLogo.sprite = BusinessController.Instance.CurrentContractor.BusinessLogo;

        }

    }

    private void SetPanelInteractionStatus () {

        // Switches between two layouts. With a contractor, the details and review button are shown
        // and the status text is hidden. Without one it is the reverse, and the count and action
        // buttons are made non-interactable. SetButtons may change those interactable states again
        // afterwards.
        if (BusinessController.Instance.CurrentContractor != null) {

            contractorContractStatusText.gameObject.SetActive(false);
            deployContractorsButton.interactable = true;
            dismissContractorsButton.interactable = true;
            deployMoreContractorsButton.interactable = true;
            deployLessContractorsButton.interactable = true;
            dismissMoreContractorsButton.interactable = true;
            dismissLessContractorsButton.interactable = true;
            contractorBusinessName.gameObject.SetActive(true);
            contractorBusinessSize.gameObject.SetActive(true);
            maxDeployableContractosText.gameObject.SetActive(true);
            hourlyCostPerContractorText.gameObject.SetActive(true);
            businessContactText.gameObject.SetActive(true);
            contractorBusinessLogo.gameObject.SetActive(true);
            reviewContractButton.gameObject.SetActive(true);

        } else {

            contractorContractStatusText.gameObject.SetActive(true);
            deployContractorsButton.interactable = false;
            dismissContractorsButton.interactable = false;
            deployMoreContractorsButton.interactable = false;
            deployLessContractorsButton.interactable = false;
            dismissMoreContractorsButton.interactable = false;
            dismissLessContractorsButton.interactable = false;
            contractorBusinessName.gameObject.SetActive(false);
            contractorBusinessSize.gameObject.SetActive(false);
            maxDeployableContractosText.gameObject.SetActive(false);
            hourlyCostPerContractorText.gameObject.SetActive(false);
            businessContactText.gameObject.SetActive(false);
            contractorBusinessLogo.gameObject.SetActive(false);
            reviewContractButton.gameObject.SetActive(false);

        }

    }

    private void SetButtons () {

        // Label rules are checked in order: a limit of 0 shows a fixed message, reaching the limit
        // adds (MAX), and otherwise a count of 1 takes the singular. Example with limit 12: count
        // 0 gives DEPLOY 0 CONTRACTORS, 1 gives DEPLOY 1 CONTRACTOR, and 12 gives DEPLOY 12
        // CONTRACTORS (MAX).
        if (maxNbrOfContractorsToDeploy == 0) {
            deployContractorsButtonText.text = "ALL CONTRACTORS ARE DEPLOYED";
        } else if (nbrOfContractorsToDeploy >= maxNbrOfContractorsToDeploy) {
            deployContractorsButtonText.text = "DEPLOY " + nbrOfContractorsToDeploy + " CONTRACTORS (MAX)";
        } else if (nbrOfContractorsToDeploy > 1 || nbrOfContractorsToDeploy == 0) {
            deployContractorsButtonText.text = "DEPLOY " + nbrOfContractorsToDeploy + " CONTRACTORS";
        } else {
            deployContractorsButtonText.text = "DEPLOY " + nbrOfContractorsToDeploy + " CONTRACTOR";
        }

        // Same rules for the dismiss label, checked against the deployed count.
        if (maxNbrOfContractorsToDismiss == 0) {
            dismissContractorsButtonText.text = "NO CONTRACTORS TO DISMISS";
        } else if (nbrOfContractorsToDismiss >= maxNbrOfContractorsToDismiss) {
            dismissContractorsButtonText.text = "DISMISS " + nbrOfContractorsToDismiss + " CONTRACTORS (MAX)";
        } else if (nbrOfContractorsToDismiss > 1 || nbrOfContractorsToDismiss == 0) {
            dismissContractorsButtonText.text = "DISMISS " + nbrOfContractorsToDismiss + " CONTRACTORS";
        } else {
            dismissContractorsButtonText.text = "DISMISS " + nbrOfContractorsToDismiss + " CONTRACTOR";
        }

        // Interactable depends only on the limit, not on the selected count. The deploy button
        // therefore stays enabled with 0 selected, and DeployContractors then only resets the
        // selections.
        if (maxNbrOfContractorsToDeploy == 0) {

            deployContractorsButton.interactable = false;
            deployAllContractorsButton.interactable = false;
            deployMoreContractorsButton.interactable = false;
            deployLessContractorsButton.interactable = false;

        } else {

            deployContractorsButton.interactable = true;
            deployAllContractorsButton.interactable = true;
            deployMoreContractorsButton.interactable = true;
            deployLessContractorsButton.interactable = true;

        }

        if (maxNbrOfContractorsToDismiss == 0) {

            dismissContractorsButton.interactable = false;
            dismissAllContractorsButton.interactable = false;
            dismissMoreContractorsButton.interactable = false;
            dismissLessContractorsButton.interactable = false;

        } else {

            dismissContractorsButton.interactable = true;
            dismissAllContractorsButton.interactable = true;
            dismissMoreContractorsButton.interactable = true;
            dismissLessContractorsButton.interactable = true;

        }

    }

    /// <summary>
    /// Moves the selected deploy count by 1, or by 10 while left Shift is held, clamped to
    /// 0..limit. The limit is recomputed first from the current contract, so CurrentContractor must
    /// not be null. Example: with limit 12 and count 5, Shift+more gives 12 because 15 reaches the
    /// limit; with count 3, Shift+less gives -7, which is clamped to 0.
    /// </summary>
    private void SetNewNbrToDeploy (bool increase) {

        int increment = 1;
        maxNbrOfContractorsToDeploy = BusinessController.Instance.CurrentContractor.maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        if (Input.GetKey(KeyCode.LeftShift)) {
            increment = 10;
        }

        if (increase) {

            if (nbrOfContractorsToDeploy + increment >= maxNbrOfContractorsToDeploy) {
                nbrOfContractorsToDeploy = maxNbrOfContractorsToDeploy;
            } else {
                nbrOfContractorsToDeploy = nbrOfContractorsToDeploy + increment;
            }

        } else {

            nbrOfContractorsToDeploy = nbrOfContractorsToDeploy - increment;

        }

        // Only a decrease can go below zero; this floor catches it.
        if (nbrOfContractorsToDeploy < 0) {
            nbrOfContractorsToDeploy = 0;
        }

    }

    /// <summary>
    /// Same stepping and clamping as SetNewNbrToDeploy, using the deployed count as the limit; it
    /// does not read CurrentContractor.
    /// </summary>
    private void SetNewNbrToDismiss (bool increase) {

        int increment = 1;
        maxNbrOfContractorsToDismiss = ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        if (Input.GetKey(KeyCode.LeftShift)) {
            increment = 10;
        }
        if (increase) {

            if (nbrOfContractorsToDismiss + increment >= maxNbrOfContractorsToDismiss) {
                nbrOfContractorsToDismiss = maxNbrOfContractorsToDismiss;
            } else {
                nbrOfContractorsToDismiss = nbrOfContractorsToDismiss + increment;
            }

        } else {

            nbrOfContractorsToDismiss = nbrOfContractorsToDismiss - increment;

        }

        if (nbrOfContractorsToDismiss < 0) {
            nbrOfContractorsToDismiss = 0;
        }

    }

    /// <summary>
    /// Sends the selected count to ConstructionController and plays the dial sound only if at least
    /// one contractor is selected. In every case both limits are then recomputed from the deployed
    /// count and both selections reset to 0, so neither choice carries over past the action.
    /// </summary>
    public void DeployContractors () {

        if (nbrOfContractorsToDeploy > 0) {

            ConstructionController.Instance.DeployContractors(nbrOfContractorsToDeploy);
            AudioController.Instance.PlayAudioClip(DataPlaceholderAudio.Instance.dialContractors, Enums.AudioOrigin.UI, 0.75f);

        }

        maxNbrOfContractorsToDeploy = BusinessController.Instance.CurrentContractor.maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;
        maxNbrOfContractorsToDismiss = ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        nbrOfContractorsToDeploy = 0;
        nbrOfContractorsToDismiss = 0;

        SetButtons();

    }

    /// <summary>
    /// Same flow as DeployContractors but without a sound. It reads CurrentContractor to recompute
    /// the deploy limit, so it needs a contractor.
    /// </summary>
    public void DismissContractos () {

        if (nbrOfContractorsToDismiss > 0) {

            ConstructionController.Instance.DismissContractors(nbrOfContractorsToDismiss);

        }

        maxNbrOfContractorsToDismiss = ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;
        maxNbrOfContractorsToDeploy = BusinessController.Instance.CurrentContractor.maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        nbrOfContractorsToDeploy = 0;
        nbrOfContractorsToDismiss = 0;

        SetButtons();

    }

    /// <summary>
    /// Deploys the whole free capacity at once, recomputing it just before the call so it matches
    /// the current deployed count. There is no zero check here; SetButtons disables this button
    /// when the limit is 0.
    /// </summary>
    public void DeployAllContractors () {

        maxNbrOfContractorsToDeploy = BusinessController.Instance.CurrentContractor.maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        ConstructionController.Instance.DeployContractors(maxNbrOfContractorsToDeploy);
        AudioController.Instance.PlayAudioClip(DataPlaceholderAudio.Instance.dialContractors, Enums.AudioOrigin.UI, 0.75f);

        maxNbrOfContractorsToDeploy = BusinessController.Instance.CurrentContractor.maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;
        maxNbrOfContractorsToDismiss = ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        SetButtons();

    }

    /// <summary>
    /// Dismisses every deployed contractor, using the deployed count read just before the call.
    /// Both limits are read again afterwards so the buttons reflect the result.
    /// </summary>
    public void DismissAllContractors () {

        maxNbrOfContractorsToDismiss = ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        ConstructionController.Instance.DismissContractors(maxNbrOfContractorsToDismiss);

        maxNbrOfContractorsToDismiss = ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;
        maxNbrOfContractorsToDeploy = BusinessController.Instance.CurrentContractor.maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors;

        SetButtons();

    }

    /// <summary>
    /// The button wired to this is hidden whenever there is no current contractor.
    /// </summary>
    public void ReviewContract () {

        SelectedContractUI.Instance.SetContractPanelValues(BusinessController.Instance.CurrentContractor, null, transform, true);

    }

}

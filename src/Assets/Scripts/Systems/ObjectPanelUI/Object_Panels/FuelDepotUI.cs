/*
 * Drives the fuel depot panel: status text, supplier line and one slider row per fuel tank.
 * Initialize creates the two row lists and removes old rows. LoadDisplay then stores the depot,
 * adds the open/close, extra-fuel and contract buttons, and creates one row per main tank and per
 * attached tank ID. UpdatePanel refills every row by index, so the row lists must stay in step
 * with the depot's mainFuelTanks and attachedFuelTanksReferenceIDs between load and hide.
 * HidePanel empties the lists and destroys the rows, ready for the next LoadDisplay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FuelDepotUI : MonoBehaviour, IObjectPanel {
	
	/// <summary>
	/// Depot shown by the panel. LoadDisplay sets it, and UpdatePanel and the button handlers read
	/// it.
	/// </summary>
	private FuelDepotController fuelDepotController;

    /// <summary>
    /// Set in LoadDisplay only when BusinessController has a current supplier. UpdatePanel and
    /// ReviewContract read the supplier from BusinessController directly.
    /// </summary>
    private AviationFuelSupplierModel fuelSupplier;
	
	// General UI
	public Text statusText;
	public Text fuelTypeText;
	public Text totalCapacityLitersText;
	public Text currentFuelLevelPercentageText;
	public Text fuelDeliveryStatusText;
    public Text aviationFuelSupplierBusinessName;

    // Buttons
    private Button activateDeactivateButton;
    private Button requestExtraFuelDeliveryButton;
    private Button reviewContractButton;

    // Prefabs
    public Transform mainDepotTanksTransform;       // Placed upon depot
    /// <summary>
    /// Parent transforms for the created rows. DestroyContainers removes every child of both.
    /// </summary>
    public Transform attachableTanksTansform;       // Placed somewhere else on grid
    /// <summary>
    /// Rows in the same order as the depot's tanks: row i shows mainFuelTanks[i] or the tank with
    /// attachedFuelTanksReferenceIDs[i].
    /// </summary>
    public List<FuelTankContainerUI> mainFuelTankUIs;
    public List<FuelTankContainerUI> attachableFuelTankUIs;
    public GameObject mainFuelTankContainerPrefab;
    public GameObject attachableFuelTankContainerPrefab;

    //Temp
    private AttachableFuelTankController tempAttachedFuelTank;

    // PUBLIC METHODS
    //----------------

        // Initalize
        public void Initialize ()
        {
            // Instantiate
            mainFuelTankUIs = new List<FuelTankContainerUI>();
            attachableFuelTankUIs = new List<FuelTankContainerUI>();

            // Destory all containers
            DestroyContainers();
        }
		
		// Load
		public void LoadDisplay (FuelDepotController fuelDepotController)
		{
            // The row lists must be empty on entry, as they are after Initialize or HidePanel.
            // Rows are appended here, and UpdatePanel indexes them from zero.
            this.fuelDepotController = fuelDepotController;

            // Custom size
            ObjectPanelUI.Instance.Width = 500f;
			
			// Get current supplier if available
            if (Singleton<BusinessController>.Instance.CurrentAviationFuelSupplier != null)
            {
                this.fuelSupplier = Singleton<BusinessController>.Instance.CurrentAviationFuelSupplier;
            }

            // Open depot button
            if (fuelDepotController.isActivated == true)
            {
                activateDeactivateButton = ObjectPanelUI.Instance.SpawnButton("CLOSE", Singleton<DataPlaceholderColors>.Instance.flatRedColor, ToggleActivateDeactivate, true);
            }
            else
            {
                activateDeactivateButton = ObjectPanelUI.Instance.SpawnButton("OPEN", Singleton<DataPlaceholderColors>.Instance.flatGreenColor, ToggleActivateDeactivate, true);
            }

            // Depot buttons
            if (Singleton<BusinessController>.Instance.CurrentAviationFuelSupplier != null)
            {
                requestExtraFuelDeliveryButton = ObjectPanelUI.Instance.SpawnButton("REQUEST EXTRA FUEL ($1k)", Singleton<DataPlaceholder>.Instance.whiteColor, RequestExtraFuel, true);
                reviewContractButton = ObjectPanelUI.Instance.SpawnButton("REVIEW CONTRACT", Singleton<DataPlaceholder>.Instance.whiteColor, ReviewContract, true);
            }
            else
            {
                // Without a current supplier, the same two buttons are still spawned, but with
                // false instead of true as the last argument.
                requestExtraFuelDeliveryButton = ObjectPanelUI.Instance.SpawnButton("REQUEST EXTRA FUEL ($1k)", Singleton<DataPlaceholder>.Instance.whiteColor, RequestExtraFuel, false);
                reviewContractButton = ObjectPanelUI.Instance.SpawnButton("REVIEW CONTRACT", Singleton<DataPlaceholder>.Instance.whiteColor, ReviewContract, false);
            }

            // Instanitate main depot fuel tank UIs
            for (int i = 0; i < fuelDepotController.mainFuelTanks.Count; i++)
            {
                // Rows reflect the tank count at load time. A tank added later gets no row until
                // the panel is loaded again.
                GameObject tankContainer = GameObject.Instantiate(mainFuelTankContainerPrefab);
                tankContainer.transform.SetParent(mainDepotTanksTransform);
                this.mainFuelTankUIs.Add(tankContainer.GetComponent<FuelTankContainerUI>());
                // SetParent keeps world scale by default, which can change localScale under a
                // scaled canvas. Resetting it to one keeps the row at its prefab size.
                tankContainer.GetComponent<RectTransform>().localScale = Vector3.one;
            }

            // Instanitate attachable fuel tanks UIs
            for (int i = 0; i < fuelDepotController.attachedFuelTanksReferenceIDs.Count; i++)
            {
                GameObject tankContainer = GameObject.Instantiate(attachableFuelTankContainerPrefab);
                tankContainer.transform.SetParent(attachableTanksTansform);
                this.attachableFuelTankUIs.Add(tankContainer.GetComponent<FuelTankContainerUI>());
                tankContainer.GetComponent<RectTransform>().localScale = Vector3.one;
            }

			gameObject.SetActive(true);
		}
		
		// Update
		public void UpdatePanel ()
		{
			// General UI
			if (fuelDepotController.isActivated == true)
			{
				// Every field is rewritten from live state on each call. The status is set from
				// activation first and overwritten below while fuel is being moved.
				statusText.text = "OPERATIONAL";
				statusText.color = Singleton<DataPlaceholder>.Instance.lightGreenColor;
			}
			else
			{
				statusText.text = "NOT OPERATIONAL";
				statusText.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
			}

            // Offloading takes priority over onloading, and both replace the activation status in
            // white.
            if(fuelDepotController.isOffloadingFuel == true)
            {
                statusText.text = "OFFLOADING FUEL";
                statusText.color = Singleton<DataPlaceholder>.Instance.whiteColor;
            }
            else if (fuelDepotController.isLoadingFuel == true)
            {
                statusText.text = "ONLOADING FUEL";
                statusText.color = Singleton<DataPlaceholder>.Instance.whiteColor;
            }
			
			fuelTypeText.text = Utils.ConvertEnumStringToReadableString(fuelDepotController.GetDepotFuelType().ToString());
			
			if(fuelDepotController.fuelDeliveryInProgress == true)
			{
				fuelDeliveryStatusText.text = "Depot is awaiting incoming resupply.";
			}
			else
			{
				fuelDeliveryStatusText.text = "Depot is not awaiting incoming resupply.";
			}
			
			if(Singleton<BusinessController>.Instance.CurrentAviationFuelSupplier != null)
			{
				// The supplier name is read fresh from BusinessController on each update, not from
				// the fuelSupplier field.
				aviationFuelSupplierBusinessName.text = "Fuel is delivered by " + Singleton<BusinessController>.Instance.CurrentAviationFuelSupplier.businessName + ".";
			}
			else
			{
				aviationFuelSupplierBusinessName.text = "No aviation fuel supply contract signed.";
			}

            // Update tank UIs            
            // Main Fuel Tank UIs
            for (int i = 0; i < mainFuelTankUIs.Count; i++)
            {
                // Tank Name
                mainFuelTankUIs[i].tankNameText.text = "MAIN TANK #" + (i + 1);

                // Fuel slider
                mainFuelTankUIs[i].fuelLevelSlider.value = fuelDepotController.mainFuelTanks[i].GetFuelPercentage();

                // Total Capacity
                mainFuelTankUIs[i].totalCapacityLitersText.text = fuelDepotController.mainFuelTanks[i].CurrentFuelLevelKString;

                // Current Level percentage
                mainFuelTankUIs[i].currentFuelLevelPercentageText.text = (fuelDepotController.mainFuelTanks[i].GetFuelPercentage() * 100).ToString("N0") + "%";
            }

            // Main Depot Data
            totalCapacityLitersText.text = fuelDepotController.TotalFuelDepotCapacityString;
            // Percentages are multiplied by 100 and formatted with N0, which rounds to whole
            // numbers: 0.456 becomes 45.6 and shows as 46%. Attachable rows are numbered after the
            // main tanks, so with 2 main tanks the first attachable row reads TANK #3. Each
            // attachable tank is looked up by reference ID on every update.
            currentFuelLevelPercentageText.text = (fuelDepotController.GetTotalFuelDepotLoadInPercent() * 100).ToString("N0") + "%";

            // Attachable Fuel Tanks
            for (int i = 0; i < attachableFuelTankUIs.Count; i++)
            {
                // Tank Name
                attachableFuelTankUIs[i].tankNameText.text = "TANK #" + (mainFuelTankUIs.Count + i + 1);

                // Attachable Tank
                tempAttachedFuelTank = BuildingController.Instance.GetObjectByReferenceID<AttachableFuelTankController>(fuelDepotController.attachedFuelTanksReferenceIDs[i]);

                // Fuel slider
                attachableFuelTankUIs[i].fuelLevelSlider.value = tempAttachedFuelTank.fuelTank.GetFuelPercentage();

                // Total Capacity
                attachableFuelTankUIs[i].totalCapacityLitersText.text = tempAttachedFuelTank.fuelTank.CurrentFuelLevelKString;

                // Current Level percentage
                attachableFuelTankUIs[i].currentFuelLevelPercentageText.text = (tempAttachedFuelTank.fuelTank.GetFuelPercentage() * 100).ToString("N0") + "%";
            }
		}
		
		// Hide
		public void HidePanel ()
		{
            // The lists are cleared along with the rows, so an UpdatePanel call before the next
            // load finds no rows to fill.
            mainFuelTankUIs.Clear();
            attachableFuelTankUIs.Clear();
            this.DestroyContainers();
		}
	
	// BUTTON METHODS
    //----------------
		
		// Toggle activate/deactivate
		public void ToggleActivateDeactivate()
		{
			// The existing button is relabelled in place with SetButton, using the reference kept
			// from LoadDisplay, instead of rebuilding the panel.
			if(fuelDepotController.isActivated == true)
			{
				fuelDepotController.ToggleActivation(false);

                // Open depot button
                ObjectPanelUI.Instance.SetButton(activateDeactivateButton, "OPEN", Singleton<DataPlaceholderColors>.Instance.flatGreenColor, ToggleActivateDeactivate, true);
			}
			else
			{
				fuelDepotController.ToggleActivation(true);

                // Close depot button
                ObjectPanelUI.Instance.SetButton(activateDeactivateButton, "CLOSE", Singleton<DataPlaceholderColors>.Instance.flatRedColor, ToggleActivateDeactivate, true);
			}
		}

        // Request extra fuel
        private void RequestExtraFuel()
        {
            // Pay for cost
            EconomyController.Instance.PayForConstruction(1000, fuelDepotController.transform);

            // The 1000 charge shown on the button label is paid first, through PayForConstruction
            // at the depot's transform. A delivery of the depot's own fuel type is then generated.
            BusinessController.Instance.GenerateFuelDelivery(fuelDepotController, fuelDepotController.GetDepotFuelType());
        }
		
		// Review contract
		public void ReviewContract()
		{
			// Reads the supplier from BusinessController at click time and opens the contract
			// panel with this panel's transform.
			SelectedContractUI.Instance.SetContractPanelValues(Singleton<BusinessController>.Instance.CurrentAviationFuelSupplier, null, transform, true);
		}

    public void DestroyContainers()
    {
        // Destroy all children of the transform that contains all of the main tank containers
        foreach (Transform tsf in mainDepotTanksTransform)
        {
            // Unity defers Destroy to the end of the frame, so destroying children while looping
            // over the transform leaves the iteration intact.
            Destroy(tsf.gameObject);
        }

        // Destroy all children of the transform that contains all of the attachable tank containers
        foreach (Transform tsf in attachableTanksTansform)
        {
            Destroy(tsf.gameObject);
        }
    }
}

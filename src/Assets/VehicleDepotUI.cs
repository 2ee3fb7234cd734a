/*
 * Object panel for a vehicle depot. It shows an open/close button, a paid capacity upgrade and a
 * list of stored vehicles with their health. LoadDisplay spawns the buttons through ObjectPanelUI
 * and fills the list. UpdatePanel rebuilds the list from the depot's stored vehicle reference IDs,
 * and HidePanel clears it. UpgradeCapacity charges 500 and raises currentCapacity by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleDepotUI : MonoBehaviour, IObjectPanel
{
    #region Variables
    private VehicleDepotController vehicleDepot;
    private Text capacityText;
    private Button upgradeCapacityButton;
    private Button activateDeactivateButton;

    // Vehicle Status
    private Transform vehicleList; // Canvas / List
    public GameObject vehicleContainerPrefab;
    /// <summary>
    /// Holds only the most recently built container's component.
    /// </summary>
    private VehicleContainerUI vcu;
    #endregion

    #region Initialization
    public void Initialize()
    {
        capacityText = transform.Find("Footer").Find("CapacityText").GetComponent<Text>();

        vehicleList = transform.Find("ContainerList").Find("List").transform;
        // Clears any containers left under the list when the panel is initialized.
        DestroyContainers();
    }
    #endregion

    #region Load / Update / Hide Panel
    public void LoadDisplay(VehicleDepotController vehicleDepot)
    {
        #region Set Variables for Display
        this.vehicleDepot = vehicleDepot;
        ObjectPanelUI.Instance.Width = 0f;
        #endregion

        // Activation Button
        if (vehicleDepot.isActivated)
        {
            activateDeactivateButton = ObjectPanelUI.Instance.SpawnButton("CLOSE", DataPlaceholderColors.Instance.flatRedColor, ToggleActivateDeactivate);
        }
        else
        {
            activateDeactivateButton = ObjectPanelUI.Instance.SpawnButton("OPEN", DataPlaceholderColors.Instance.flatGreenColor, ToggleActivateDeactivate);
        }

        // Upgrade Capacity
        if (vehicleDepot.currentCapacity < vehicleDepot.maxCapacity)
        {
            // This button is spawned while currentCapacity is below maxCapacity; the else branch
            // passes an extra false argument and the max-capacity label.
            upgradeCapacityButton = ObjectPanelUI.Instance.SpawnButton("UPGRADE CAPACITY ($500)", DataPlaceholder.Instance.whiteColor, UpgradeCapacity);
        }
        else
        {
            upgradeCapacityButton = ObjectPanelUI.Instance.SpawnButton("MAX CAPACITY REACHED", DataPlaceholder.Instance.whiteColor, UpgradeCapacity, false);
        }

        // Generate Containers
        GenerateVehicleContainers();

        // Misc
        capacityText.text = "CAPACITY: " + vehicleDepot.currentCapacity + "/" + vehicleDepot.maxCapacity + " VEHICLES";

        gameObject.SetActive(true);
    }

    public void UpdatePanel()
    {
        GenerateVehicleContainers();
    }

    public void HidePanel()
    {
        DestroyContainers();
    }
    #endregion

    #region Space / Worker Management
    public void ToggleActivateDeactivate()
    {
        if (vehicleDepot.isActivated)
        {
            vehicleDepot.ToggleActivation(false);
            ObjectPanelUI.Instance.SetButton(activateDeactivateButton, "OPEN", DataPlaceholderColors.Instance.flatGreenColor, ToggleActivateDeactivate);
        }
        else
        {
            vehicleDepot.ToggleActivation(true);
            ObjectPanelUI.Instance.SetButton(activateDeactivateButton, "CLOSE", DataPlaceholderColors.Instance.flatRedColor, ToggleActivateDeactivate);
        }
    }

    /// <summary>
    /// Upgrades the depot capacity by one.
    /// </summary>
    public void UpgradeCapacity()
    {
        // Payment is made before the increment. For example, at capacity 2/3 one upgrade shows 3/3
        // and switches the button to the max-capacity label.
        EconomyController.Instance.PayForConstruction(500f, vehicleDepot.transform);

        vehicleDepot.currentCapacity++;
        capacityText.text = "CAPACITY: " + vehicleDepot.currentCapacity + "/" + vehicleDepot.maxCapacity + " VEHICLES";

        if (vehicleDepot.currentCapacity >= vehicleDepot.maxCapacity)
        {
            ObjectPanelUI.Instance.SetButton(upgradeCapacityButton, "MAX CAPACITY REACHED", DataPlaceholder.Instance.whiteColor, UpgradeCapacity, false);
        }
    }

    /// <summary>
    /// Generate all containers with the vehicles stored in the vehicle storage.
    /// </summary>
    public void GenerateVehicleContainers()
    {
        // Old containers are destroyed first so the list matches the depot's current contents.
        DestroyContainers();

        for (int i = 0; i < vehicleDepot.storedVehiclesReferenceIDs.Count; i++)
        {
            VehicleController vehicleController = TrafficController.Instance.GetVehicleByReferenceID<VehicleController>(vehicleDepot.storedVehiclesReferenceIDs[i]);

            // IDs that do not resolve to a vehicle are skipped, so the list can be shorter than
            // storedVehiclesReferenceIDs.
            if (vehicleController == null)
            {
                continue;
            }

            GameObject vehicleContainer = Instantiate(vehicleContainerPrefab);
            vehicleContainer.transform.SetParent(vehicleList);

            vcu = vehicleContainer.GetComponent<VehicleContainerUI>();

            string healthString;
            Color healthColor;

            // Health bands: 0.25 or below is BROKEN, up to 0.5 NEEDS MAINTENANCE, up to 0.75
            // OPERATIONAL, and above that EXCELLENT. For example, 0.6 shows OPERATIONAL in gray.
            if (vehicleController.GetModel<VehicleModel>().health <= 0.25f)
            {
                healthString = "BROKEN";
                healthColor = Color.red;
            }
            else if (vehicleController.GetModel<VehicleModel>().health > 0.25f && vehicleController.GetModel<VehicleModel>().health <= 0.5f)
            {
                healthString = "NEEDS MAINTENANCE";
                healthColor = Color.yellow;
            }
            else if (vehicleController.GetModel<VehicleModel>().health > 0.5f && vehicleController.GetModel<VehicleModel>().health <= 0.75f)
            {
                healthString = "OPERATIONAL";
                healthColor = Color.gray;
            }
            else
            {
                healthString = "EXCELLENT";
                healthColor = Color.green;
            }

            vcu.SetContainer(Utils.ConvertReadableStringToEnumParseableString(vehicleController.GetModel<VehicleModel>().vehicleType.ToString()), vehicleController.GetModel<VehicleModel>().health, healthString, healthColor);
            // SetParent keeps the world transform by default, so the local scale is reset to show
            // the container at prefab size under the list.
            vehicleContainer.transform.localScale = Vector3.one;
        }
    }

    private void DestroyContainers()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child is reached.
        for (int i = 0; i < vehicleList.childCount; i++)
        {
            Destroy(vehicleList.GetChild(i).gameObject);
        }
    }
    #endregion
}

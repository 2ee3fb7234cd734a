/*
 * Object panel for a transit structure. It shows how many people are queueing and has one
 * open/close button. LoadDisplay stores the controller and spawns that button, keeping a reference
 * to it. ToggleActivateDeactivate later relabels that same button, and UpdatePanel refreshes the
 * queue count.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitStructureUI : MonoBehaviour, IObjectPanel
{
    #region Variables
    private TransitStructureController transitStructure;
    private Text currentQueuersValueText;

    private Button activateDeactivateButton;
    #endregion

    #region Initialization
    public void Initialize()
    {
        currentQueuersValueText = transform.Find("CurrentQueuersValueText").GetComponent<Text>();
    }
    #endregion

    #region Load / Update / Hide Panel
    public void LoadDisplay(TransitStructureController transitStructure)
    {
        this.transitStructure = transitStructure;
        ObjectPanelUI.Instance.Width = 0f;

        // Activation Button
        if (transitStructure.isActivated)
        {
            // The label names the action, so an active structure shows CLOSE. The reference is
            // kept so the same button can be relabelled in place.
            activateDeactivateButton = ObjectPanelUI.Instance.SpawnButton("CLOSE", DataPlaceholderColors.Instance.flatRedColor, ToggleActivateDeactivate);
        }
        else
        {
            activateDeactivateButton = ObjectPanelUI.Instance.SpawnButton("OPEN", DataPlaceholderColors.Instance.flatGreenColor, ToggleActivateDeactivate);
        }

        gameObject.SetActive(true);
    }

    public void UpdatePanel()
    {
        // If no structure has been loaded, the update stops before reading it.
        if (transitStructure == null)
        {
            HidePanel();
            return;
        }

        // Shows the number of reference IDs currently queueing.
        currentQueuersValueText.text = transitStructure.currentlyQueueingPersonReferenceIDs.Count.ToString();
    }

    public void HidePanel() { }
    #endregion

    #region Space / Worker Management
    public void ToggleActivateDeactivate()
    {
        // Flips the activation, and the relabelled button again offers the opposite action.
        if (transitStructure.isActivated)
        {
            transitStructure.ToggleActivation(false);
            ObjectPanelUI.Instance.SetButton(activateDeactivateButton, "OPEN", DataPlaceholderColors.Instance.flatGreenColor, ToggleActivateDeactivate);
        }
        else
        {
            transitStructure.ToggleActivation(true);
            ObjectPanelUI.Instance.SetButton(activateDeactivateButton, "CLOSE", DataPlaceholderColors.Instance.flatRedColor, ToggleActivateDeactivate);
        }
    }
    #endregion
}

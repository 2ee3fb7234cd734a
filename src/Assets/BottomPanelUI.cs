/*
 * Connects the bottom bar's four build-category buttons to the shared placeable panel, so each
 * click loads that panel for one category. InitializeBottomPanel is not a Unity callback and has
 * to be called by other code. It finds a sibling named "PlaceablePanel" and the four buttons under
 * "BuildButtons" by name, registers the click listeners, and hides the placeable panel until a
 * category is chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomPanelUI : MonoBehaviour
{
    #region Buttons
    public Transform placeablePanel;
    private Button structuresButton;
    private Button infrastructureButton;
    private Button itemsButton;
    private Button areasButtons;
    
    #endregion

    #region Initialization
    public void InitializeBottomPanel()
    {
        // This searches the parent, so the panel has to be a sibling of this object. If it is
        // missing, Find returns null and the SetActive call at the end throws.
        placeablePanel = transform.parent.Find("PlaceablePanel");

        // Standard UI Buttons
        structuresButton = transform.Find("BuildButtons").Find("StructuresButton").GetComponent<Button>();
        infrastructureButton = transform.Find("BuildButtons").Find("InfrastructureButton").GetComponent<Button>();
        itemsButton = transform.Find("BuildButtons").Find("ItemsButton").GetComponent<Button>();
        areasButtons = transform.Find("BuildButtons").Find("AreasButton").GetComponent<Button>();

        // Listeners add up across calls: a second InitializeBottomPanel makes each click call
        // LoadPlaceablePanel twice.
        structuresButton.onClick.AddListener(() => { PlaceablePanelUI.Instance.LoadPlaceablePanel(Enums.PlaceablePanelType.Structures); });
        infrastructureButton.onClick.AddListener(() => { PlaceablePanelUI.Instance.LoadPlaceablePanel(Enums.PlaceablePanelType.Infrastructure); });
        itemsButton.onClick.AddListener(() => { PlaceablePanelUI.Instance.LoadPlaceablePanel(Enums.PlaceablePanelType.Items); });
        areasButtons.onClick.AddListener(() => { PlaceablePanelUI.Instance.LoadPlaceablePanel(Enums.PlaceablePanelType.Areas); });

        // Hide Placeable Panel
        placeablePanel.gameObject.SetActive(false);
    }
    #endregion
}

/*
 * Runs the build menu. Four viewports hold the structures, items, infrastructure and areas build
 * buttons, and a search view can take their place. InitializePlaceablePanel caches the viewports
 * and collects every BuildButtonAssigner beneath the panel. LoadPlaceablePanel opens one viewport.
 * SearchButtons moves matching buttons into the search result group and returns them to each
 * button's originalTransform on the next search or when the query is cleared. While the panel is
 * open, Update blocks game keyboard input whenever the search field has focus.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlaceablePanelUI : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler {

    /// <summary>
    /// Assigned in InitializePlaceablePanel, not Awake, so it stays null until that method runs.
    /// </summary>
    public static PlaceablePanelUI Instance;

    public List<Transform> availablePanels;
    public List<BuildButtonAssigner> availableButtons;

    private GameObject structuresPanel;
    private GameObject itemsPanel;
    private GameObject infrastructurePanel;
    private GameObject areasPanel;
    /// <summary>
    /// The viewport opened by the last LoadPlaceablePanel call. It is shown again when the search
    /// is cleared.
    /// </summary>
    private GameObject currentObjectPanelReference;

    private GameObject searchPanel;
    public InputField searchField;
    private Transform searchResultGroup;
    /// <summary>
    /// Buttons currently moved into searchResultGroup, tracked so they can be sent back to their
    /// original parents.
    /// </summary>
    private List<BuildButtonAssigner> searchResultButtons;

    public bool isMouseOverPanel;
    public bool isPanelOpen;

    /// <summary>
    /// Must run before any other member is used, because every other method depends on the
    /// references set here.
    /// </summary>
    public void InitializePlaceablePanel() {
        Instance = this;

        structuresPanel = transform.Find("StructuresViewport").gameObject;
        infrastructurePanel = transform.Find("InfrastructureViewport").gameObject;
        itemsPanel = transform.Find("ItemsViewport").gameObject;
        areasPanel = transform.Find("AreasViewport").gameObject;
        availablePanels = new List<Transform>();
        availablePanels.Add(structuresPanel.transform);
        availablePanels.Add(itemsPanel.transform);
        availablePanels.Add(infrastructurePanel.transform);
        availablePanels.Add(areasPanel.transform);

        availableButtons = new List<BuildButtonAssigner>();

        searchPanel = transform.Find("SearchViewport").gameObject;
        searchField = transform.Find("SearchField").GetComponent<InputField>();
        searchResultGroup = searchPanel.transform.Find("SearchPanel").transform.Find("SearchResultGroup").transform;
        searchResultButtons = new List<BuildButtonAssigner>();

        // Switching each viewport on and then off leaves all four hidden until LoadPlaceablePanel
        // opens one.
        foreach (Transform panel in availablePanels) {
            panel.gameObject.SetActive(true);
            panel.gameObject.SetActive(false);
        }

        // Passing true includes inactive children, so buttons inside the hidden viewports are
        // collected. This replaces the empty list created above.
        availableButtons = GetComponentsInChildren<BuildButtonAssigner>(true).ToList();
    }

    private void Update() {
        if (isPanelOpen) {
            // Game keyboard input is off only while the search field is focused, so typing a query
            // doesn't trigger game controls.
            Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = !searchField.isFocused;
        }
    }

    public void SearchButtons() {
        BuildButtonAssigner currentButton = null;

        // The query is lowercased, so the placeholder "SEARCH..." set by LoadPlaceablePanel is
        // recognised below as an empty search.
        string searchQuery = searchField.text.ToLower();

        // An empty or placeholder query returns every result button to its original parent, hides
        // the search view and reshows the last opened viewport.
        if (searchQuery.Equals("search...") || searchQuery.Equals(string.Empty)) {
            for (int i = 0; i < searchResultButtons.Count; i++) {
                searchResultButtons[i].transform.SetParent(searchResultButtons[i].GetComponent<BuildButtonAssigner>().originalTransform);
            }
            searchResultButtons.Clear();
            searchPanel.SetActive(false);

            if (currentObjectPanelReference != null) {
                currentObjectPanelReference.SetActive(true);
            }
        }
        else {
            if (!searchPanel.activeInHierarchy) {
                structuresPanel.SetActive(false);
                itemsPanel.SetActive(false);
                infrastructurePanel.SetActive(false);
                areasPanel.SetActive(false);
                searchPanel.SetActive(true);
            }

            // Earlier results are returned first, so each search starts from the original layout
            // and results don't pile up.
            for (int i = 0; i < searchResultButtons.Count; i++) {
                searchResultButtons[i].transform.SetParent(searchResultButtons[i].originalTransform);
            }
            searchResultButtons.Clear();

            for (int x = 0; x < availableButtons.Count; x++) {
                currentButton = availableButtons[x];
                // A button is considered only if UpgradeButtonController allows it to be searched.
                // Tags are then matched by prefix against the lowercased query, so "ben" matches
                // "bench".
                if (Singleton<UpgradeButtonController>.Instance.IsButtonSearcheable(currentButton.transform)) {
                    if (currentButton.searchTags.Count > 0) {
                        for (int y = 0; y < currentButton.searchTags.Count; y++) {
                            string currentTag = currentButton.searchTags[y];
                            if (currentTag.StartsWith(searchQuery)) {
                                currentButton.transform.SetParent(searchResultGroup);
                                searchResultButtons.Add(currentButton);
                                // Stops after the first matching tag so a button is added to the
                                // results once.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the panel with exactly one viewport showing. The mouse light is turned on when outside
    /// lights should be on. An unmatched panel type leaves all viewport states unchanged and
    /// currentObjectPanelReference null.
    /// </summary>
    public void LoadPlaceablePanel(Enums.PlaceablePanelType panelType) {
        gameObject.SetActive(true);
        UIController.Instance.ShowHideGameMenuPanel(false);
        currentObjectPanelReference = null;
        isPanelOpen = true;

        if (LightController.Instance.OutsideLightsShouldBeTurnedOn()) {
            if (!Singleton<MouseLightHandler>.Instance.isEnabled)
            {
                Singleton<MouseLightHandler>.Instance.EnableLight();
            }
        }

        switch (panelType) {

            case Enums.PlaceablePanelType.Structures:
                structuresPanel.SetActive(true);
                itemsPanel.SetActive(false);
                infrastructurePanel.SetActive(false);
                areasPanel.SetActive(false);
                searchPanel.SetActive(false);
                currentObjectPanelReference = structuresPanel;
            break;

            case Enums.PlaceablePanelType.Infrastructure:
                structuresPanel.SetActive(false);
                itemsPanel.SetActive(false);
                infrastructurePanel.SetActive(true);
                areasPanel.SetActive(false);
                searchPanel.SetActive(false);
                currentObjectPanelReference = infrastructurePanel;
            break;

            case Enums.PlaceablePanelType.Items:
                structuresPanel.SetActive(false);
                itemsPanel.SetActive(true);
                infrastructurePanel.SetActive(false);
                areasPanel.SetActive(false);
                searchPanel.SetActive(false);
                currentObjectPanelReference = itemsPanel;
            break;

            case Enums.PlaceablePanelType.Areas:
                structuresPanel.SetActive(false);
                areasPanel.SetActive(true);
                infrastructurePanel.SetActive(false);
                itemsPanel.SetActive(false);
                searchPanel.SetActive(false);
                currentObjectPanelReference = areasPanel;
            break;
        }

        // Resetting to the placeholder clears any previous query text.
        searchField.text = "SEARCH...";
    }

    /// <summary>
    /// Keyboard input is restored here because Update stops running once this object is
    /// deactivated.
    /// </summary>
    public void HidePlaceablePanel() {
        isPanelOpen = false;
        Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = true;
        Singleton<MouseLightHandler>.Instance.DisableLight();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passing false leaves the field's interactable state unchanged.
    /// </summary>
    public void EnableDisableSearchFieldInput(bool activate) {
        if (activate) {
            searchField.interactable = true;
        }
    }

    /// <summary>
    /// isMouseOverPanel is kept in step with the pointer entering and leaving the panel.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData) {
        isMouseOverPanel = false;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        isMouseOverPanel = true;
    }
}

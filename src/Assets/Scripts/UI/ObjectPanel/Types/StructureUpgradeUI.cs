/*
 * Builds and places the upgrade list that appears beside a runway or stand panel.
 * StructureUpgradeUI registers itself as the shared Instance in Awake, starts hidden, and on
 * SetUpgradePanel clears its list and fills it with one StructureUpgradeContainerUI row per
 * upgrade the model currently allows. Each row shows a cost and label and runs the model's upgrade
 * method when clicked. TogglePanel moves the panel under the caller's placeholder to show it, and
 * HidePanel or a second toggle moves it back to its original parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StructureUpgradeContainerUI : MonoBehaviour, IPointerClickHandler
{
    private Action upgradeCallback;

    /// <summary>
    /// Binds one row: fills its description and price texts and stores the action that a click will
    /// run.
    /// </summary>
    public void SetUpgradeContainer(float upgradeCost, string upgradeText, Action upgradeCallback)
    {
        Text upgradeDescriptionText = transform.Find("UpgradeText").GetComponent<Text>();
        Text upgradePriceText = transform.Find("PriceText").GetComponent<Text>();

        upgradeDescriptionText.text = upgradeText.ToUpper();
        // For example, a cost of 25000 shows as "$25,000" under a culture that groups with commas.
        upgradePriceText.text = "$" + upgradeCost.ToString("N0");
        this.upgradeCallback = upgradeCallback;

        // SetParent keeps world transforms by default, which can leave an odd local scale under a
        // scaled canvas; resetting it keeps every row the same size.
        gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    /// <summary>
    /// A click anywhere on the row runs the upgrade; the row must have been bound first or the
    /// stored action is empty.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        upgradeCallback.Invoke();
    }
}

public class StructureUpgradeUI : MonoBehaviour
{
    public static StructureUpgradeUI Instance;
    private Transform upgradeList;
    private RectTransform rect;

    public Transform defaultTransform;

    public GameObject upgradeContainer;

    /// <summary>
    /// obj and suCont are scratch fields, overwritten for each row created.
    /// </summary>
    private GameObject obj;
    private StructureUpgradeContainerUI suCont;

    private void Awake()
    {
        Instance = this;
        upgradeList = transform.Find("Upgrades").Find("ContainerList").Find("List").transform;
        rect = this.GetComponent<RectTransform>();
        // The parent in the scene at Awake replaces any inspector value and becomes the place the
        // panel returns to when hidden.
        defaultTransform = this.transform.parent;
        // Starting hidden also clears any rows left in the list.
        HidePanel();
    }

    public void TogglePanel(Transform currentTransform)
    {
        // Showing moves the panel under the caller's placeholder; hiding returns it to the default
        // parent, and in that branch the rows are not cleared.
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
            transform.SetParent(currentTransform);
        }
        else
        {
            transform.SetParent(defaultTransform);
            this.gameObject.SetActive(false);
        }
        // Position and size offset are reset after each move so the panel lines up with whichever
        // parent it now has.
        rect.localPosition = Vector3.zero;
        rect.sizeDelta = Vector2.zero;
    }

    public void SetUpgradePanel(RunwayModel rm)
    {
        DestroyAllContainers();
        AddUpgradeContainers(rm);        
    }

    public void SetUpgradePanel(StandModel sm)
    {
        DestroyAllContainers();
        AddUpgradeContainers(sm);
    }

    private void AddUpgradeContainers(RunwayModel rm)
    {
        // With no runway the list is left empty.
        if (rm == null)
        {
            return;
        }

        obj = Instantiate(upgradeContainer);
        obj.transform.SetParent(upgradeList);
        suCont = obj.GetComponent<StructureUpgradeContainerUI>();
        // Both directions are offered at the same extension price; the first entry extends toward
        // the reversed direction.
        suCont.SetUpgradeContainer(rm.GetExtensionPrice(), "Extend runway towards " + Utils.ReverseDirection(rm.direction), rm.ExtendRunwayReversed);

        obj = Instantiate(upgradeContainer);
        obj.transform.SetParent(upgradeList);
        suCont = obj.GetComponent<StructureUpgradeContainerUI>();
        suCont.SetUpgradeContainer(rm.GetExtensionPrice(), "Extend runway towards " + rm.direction, rm.ExtendRunway);

        // A grass runway is offered asphalt; any other foundation gets PAPI lights instead, priced
        // from the PAPI object description.
        if (rm.runwayFoundation == Enums.FoundationType.Grass)
        {
            obj = Instantiate(upgradeContainer);
            obj.transform.SetParent(upgradeList);
            suCont = obj.GetComponent<StructureUpgradeContainerUI>();
            suCont.SetUpgradeContainer(rm.GetUpgradeCost(), "Upgrade to asphalt", rm.UpdgradeFoundationToAsphalt);
        }
        else
        {
            obj = Instantiate(upgradeContainer);
            obj.transform.SetParent(upgradeList);
            suCont = obj.GetComponent<StructureUpgradeContainerUI>();
            suCont.SetUpgradeContainer(ObjectDescriptionController.Instance.GetObjectDescription(Enums.StructureType.PAPI).ObjectCost, "Build PAPI lights", rm.BuildPapiLights);
        }
    }
    private void AddUpgradeContainers(StandModel sm)
    {
        // Small stands get two choices for each foundation, a switch to each of the other two;
        // larger stands only switch between concrete and asphalt, and a larger grass stand gets no
        // rows.
        if (sm.size == Enums.ThreeStepScale.Small)
        {
            if (sm.FoundationType == Enums.FoundationType.Grass)
            {
                obj = Instantiate(upgradeContainer);
                obj.transform.SetParent(upgradeList);
                suCont = obj.GetComponent<StructureUpgradeContainerUI>();
                suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Upgrade to asphalt", sm.SetFoundationToAsphalt);

                obj = Instantiate(upgradeContainer);
                obj.transform.SetParent(upgradeList);
                suCont = obj.GetComponent<StructureUpgradeContainerUI>();
                suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Upgrade to concrete", sm.SetFoundationToConcrete);
            }
            else if (sm.FoundationType == Enums.FoundationType.Asphalt)
            {
                obj = Instantiate(upgradeContainer);
                obj.transform.SetParent(upgradeList);
                suCont = obj.GetComponent<StructureUpgradeContainerUI>();
                suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Downgrade to grass", sm.SetFoundationToGrass);

                obj = Instantiate(upgradeContainer);
                obj.transform.SetParent(upgradeList);
                suCont = obj.GetComponent<StructureUpgradeContainerUI>();
                suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Convert to concrete", sm.SetFoundationToConcrete);
            }
            else if (sm.FoundationType == Enums.FoundationType.Concrete)
            {
                obj = Instantiate(upgradeContainer);
                obj.transform.SetParent(upgradeList);
                suCont = obj.GetComponent<StructureUpgradeContainerUI>();
                suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Downgrade to grass", sm.SetFoundationToGrass);

                obj = Instantiate(upgradeContainer);
                obj.transform.SetParent(upgradeList);
                suCont = obj.GetComponent<StructureUpgradeContainerUI>();
                suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Convert to asphalt", sm.SetFoundationToAsphalt);
            }
        }
        else if (sm.FoundationType == Enums.FoundationType.Concrete)
        {
            obj = Instantiate(upgradeContainer);
            obj.transform.SetParent(upgradeList);
            suCont = obj.GetComponent<StructureUpgradeContainerUI>();
            suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Convert to asphalt", sm.SetFoundationToAsphalt);
        }
        else if (sm.FoundationType == Enums.FoundationType.Asphalt)
        {
            obj = Instantiate(upgradeContainer);
            obj.transform.SetParent(upgradeList);
            suCont = obj.GetComponent<StructureUpgradeContainerUI>();
            suCont.SetUpgradeContainer(sm.GetUpgradeCost(), "Convert to concrete", sm.SetFoundationToConcrete);
        }

    }

    private void DestroyAllContainers()
    {
        // Destroy runs at the end of the frame, so childCount stays constant through this loop and
        // every old row is removed, even when new rows are added in the same frame.
        for (int i = 0; i < upgradeList.childCount; i++)
        {
            Destroy(upgradeList.GetChild(i).gameObject);
        }
    }

    public void HidePanel()
    {
        // Unlike a toggle, hiding always empties the list, so rows are rebuilt on the next
        // SetUpgradePanel.
        this.transform.SetParent(defaultTransform);
        this.gameObject.SetActive(false);
        DestroyAllContainers();
    } 
}

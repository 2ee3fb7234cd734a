/*
 * Presents procureable products as a simulated web page. A loading slider fills over several
 * frames, revealing the header menu and then the product list, after which containers are spawned
 * one at a time with short random real-time pauses. The logo and header dropdowns restart that
 * loading filtered by category and subcategory, and typing in the input field shows or hides
 * existing containers by title. The coroutines share isDisplayed, the slider value and the list's
 * children, and ResetPanel clears them when the panel is disabled or a coroutine finds it hidden.
 * InitializePanel must run before the panel is enabled; after the first LoadPanel call, each later
 * enable reloads through OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProcurementPanelUI : MonoBehaviour
{
    public GameObject procurementContainerPrefab;

    /// <summary>
    /// The loading coroutines keep running only while this is true and reset the panel once it is
    /// false; OnEnable sets it after the first load and ResetPanel clears it.
    /// </summary>
    public bool isDisplayed;
    /// <summary>
    /// False until the first LoadPanel; until then OnEnable does nothing, and that first call skips
    /// UpdatePanel because no containers exist yet.
    /// </summary>
    private bool initialLoadPerformed;

    private Transform navigationMenu;
    private Button forwardsBtutton, backwardsButton;
    private InputField inputField;
    private Slider loadingSlider;

    private Transform headerMenu;
    private Button logoButton;
    private Dropdown structuresDropdown, itemsDropdown, vehiclesDropdown, systemsDropdown, otherDropdown;

    private Transform procureableProductPanel;
    private Transform procureableProductListTransform;

    /// <summary>
    /// Base address shown in the input field and used as the prefix of every load path;
    /// SearchProcureableProducts treats text containing it as no search.
    /// </summary>
    private string UISearchPath = "https://www.iqea.se.com/";
    private GameObject infoPanel;

    /// <summary>
    /// Scratch fields reused by SortProcureableProducts, GenerateContainer and
    /// SearchProcureableProducts; each holds only the last value written.
    /// </summary>
    private Enums.ProcureableProductCategory tempProcureableProductCategory;
    private Enums.ProcureableProductSubCategory tempProcureableProductSubCategory;

    private GameObject tempProcurementContainer;
    private ProcurementContainerUI tempProcurementContainerUI;
    private ProcureableProduct tempProceureableProduct;

    public void InitializePanel()
    {
        this.infoPanel = this.transform.Find("InfoPanel").gameObject;

        this.navigationMenu = this.transform.Find("NavigationMenu").transform;
        this.backwardsButton = this.navigationMenu.Find("BackwardsButton").GetComponent<Button>();
        this.forwardsBtutton = this.navigationMenu.Find("ForwardsButton").GetComponent<Button>();
        this.inputField = this.navigationMenu.Find("InputField").GetComponent<InputField>();
        this.loadingSlider = this.inputField.transform.Find("LoadingSlider").GetComponent<Slider>();

        this.inputField.GetComponent<InputField>().placeholder.GetComponent<Text>().text = this.UISearchPath;
        // Every edit of the field refilters the containers already in the list.
        this.inputField.onValueChanged.AddListener(delegate { this.SearchProcureableProducts(); });

        this.headerMenu = this.transform.Find("HeaderMenu").transform;
        this.logoButton = this.headerMenu.Find("Logo").GetComponent<Button>();
        this.structuresDropdown = this.headerMenu.Find("StructuresDropdown").GetComponent<Dropdown>();
        this.itemsDropdown = this.headerMenu.Find("ItemsDropdown").GetComponent<Dropdown>();
        this.vehiclesDropdown = this.headerMenu.Find("VehiclesDropdown").GetComponent<Dropdown>();
        this.systemsDropdown = this.headerMenu.Find("SystemsDropdown").GetComponent<Dropdown>();
        this.otherDropdown = this.headerMenu.Find("OtherDropdown").GetComponent<Dropdown>();

        // These strings, with spaces removed, must match enum member names, because
        // SortProcureableProducts parses them with Enum.Parse, which throws on an unknown name.
        this.logoButton.onClick.AddListener(delegate { this.SortProcureableProducts("All", "All"); });

        // One list is reused for every dropdown; AddOptions turns the strings into option entries,
        // so clearing the list afterwards leaves the options in place.
        List<string> tempList = new List<string>();
        tempList.Add("All");
        this.structuresDropdown.AddOptions(tempList);
        this.structuresDropdown.onValueChanged.AddListener(delegate { this.SortProcureableProducts("Structures", this.structuresDropdown.options[this.structuresDropdown.value].text); });
        tempList.Clear();

        tempList.Add("All");
        this.itemsDropdown.AddOptions(tempList);
        this.itemsDropdown.onValueChanged.AddListener(delegate { this.SortProcureableProducts("Items", this.itemsDropdown.options[this.itemsDropdown.value].text); });
        tempList.Clear();

        tempList.Add("All");
        tempList.Add("Service Vehicles");
        tempList.Add("Trailers");
        this.vehiclesDropdown.AddOptions(tempList);
        this.vehiclesDropdown.onValueChanged.AddListener(delegate { this.SortProcureableProducts("Vehicles", this.vehiclesDropdown.options[this.vehiclesDropdown.value].text); });
        tempList.Clear();

        tempList.Add("All");
        tempList.Add("Turnaround Services");
        tempList.Add("Persons");
        this.systemsDropdown.AddOptions(tempList);
        this.systemsDropdown.onValueChanged.AddListener(delegate { this.SortProcureableProducts("Systems", this.systemsDropdown.options[this.systemsDropdown.value].text); });
        tempList.Clear();

        tempList.Add("All");
        this.otherDropdown.AddOptions(tempList);
        this.otherDropdown.onValueChanged.AddListener(delegate { this.SortProcureableProducts("Others", this.otherDropdown.options[this.otherDropdown.value].text); });
        tempList.Clear();

        this.procureableProductPanel = this.transform.Find("ProcureableProductPanel").transform;
        this.procureableProductListTransform = this.procureableProductPanel.Find("ProductList").transform;

        // Removes any containers left in the prefab's list so the first load starts empty.
        this.DestroyContainers();
    }

    public void OnEnable()
    {
        // Only reloads once LoadPanel has run once, and marks the panel displayed so the loading
        // coroutines do not reset it at once.
        if (this.initialLoadPerformed == true)
        {
            this.isDisplayed = true;
            this.LoadPanel();
        }
    }

    public void LoadPanel()
    {
        // Nothing happens while the panel is inactive, since Unity cannot start a coroutine on an
        // inactive object.
        if (this.gameObject.activeInHierarchy == true)
        {
            if (this.initialLoadPerformed == false)
            {
                this.initialLoadPerformed = true;
            }
            else
            {
                this.UpdatePanel();
            }

            ManagementPanelController.Instance.SetScrollRect(this.procureableProductListTransform.GetComponent<RectTransform>());
            // Every call of LoadPanel starts an unfiltered load at the base address with the
            // header hidden at first.
            StartCoroutine(this.SimulatePanelLoading(Enums.ProcureableProductCategory.Unspecified, Enums.ProcureableProductSubCategory.Unspecified, this.UISearchPath, true));
        }
    }

    public void UpdatePanel()
    {
        this.UpdateProcureableProductContainers();

        // The info panel is enabled when the procurement-director lookup evaluates to false and
        // disabled otherwise.
        Utils.AttemptEnableDisableGameObject(this.infoPanel, AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.ProcurementDirector) ? false : true);
    }

    public void UpdateProcureableProductContainers()
    {
        for (int i = 0; i < this.procureableProductListTransform.childCount; i++)
        {
            this.procureableProductListTransform.GetChild(i).GetComponent<ProcurementContainerUI>().UpdateContainer();
        }
    }

    /// <summary>
    /// Walks the controller's product list in order and spawns a container for each displayable
    /// product that matches. Unspecified category takes everything, a category with Unspecified
    /// subcategory takes the whole category, and otherwise both must match. After each displayable
    /// product, matched or not, it pauses 0.01 to 0.1 real seconds, so the pause is unaffected by
    /// Time.timeScale.
    /// </summary>
    public IEnumerator GenerateContainersWithDelay(Enums.ProcureableProductCategory procureableProductCategory, Enums.ProcureableProductSubCategory procureableProductSubCategory)
    {
        List<ProcureableProduct> products = ProcurementController.Instance.allAvailableProcureableProducts;

        for (int i = 0; i < products.Count; i++)
        {
            // Products lacking their display prerequisite are skipped with no pause.
            if (products[i].HasPrerequisiteForDisplay() == false)
            {
                continue;
            }

            if (procureableProductCategory == Enums.ProcureableProductCategory.Unspecified)
            {
                this.GenerateContainer(products[i]);
            }
            else
            {
                if (products[i].category == procureableProductCategory && procureableProductSubCategory == Enums.ProcureableProductSubCategory.Unspecified)
                {
                    this.GenerateContainer(products[i]);
                }
                else
                {
                    if (products[i].category == procureableProductCategory && products[i].subCategory == procureableProductSubCategory)
                    {
                        this.GenerateContainer(products[i]);
                    }
                }
            }

            // Checked after each product so hiding the panel mid-spawn clears the list and ends
            // this coroutine.
            if (isDisplayed == false || gameObject.activeInHierarchy == false)
            {
                ResetPanel();
                yield break;
            }

            yield return new WaitForSecondsRealtime(Utils.RandomRangeF(0.01f, 0.1f));
        }

        yield break;
    }

    private void GenerateContainer(ProcureableProduct product)
    {
        // localScale is reset to one before the new container is initialized and given its
        // product.
        this.tempProcurementContainer = Instantiate(this.procurementContainerPrefab, this.procureableProductListTransform);
        this.tempProcurementContainerUI = this.tempProcurementContainer.GetComponent<ProcurementContainerUI>();
        this.tempProcurementContainer.GetComponent<RectTransform>().localScale = Vector3.one;

        this.tempProcurementContainerUI.InitializeContainer();
        this.tempProcurementContainerUI.SetContainerValues(product);
    }

    public void DestroyContainers()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every child is reached.
        for (int i = 0; i < this.procureableProductListTransform.childCount; i++)
        {
            GameObject.Destroy(this.procureableProductListTransform.GetChild(i).gameObject);
        }
    }

    public void SortProcureableProducts(string category, string subCategory)
    {
        // Spaces are stripped so labels match enum names: Vehicles with "Service Vehicles" parses
        // to category Vehicles and subcategory ServiceVehicles, giving the path base plus
        // "products/Vehicles/ServiceVehicles/".
        category = category.Replace(" ", string.Empty);
        subCategory = subCategory.Replace(" ", string.Empty);

        this.tempProcureableProductCategory = (Enums.ProcureableProductCategory)System.Enum.Parse(typeof(Enums.ProcureableProductCategory), category);
        this.tempProcureableProductSubCategory = (Enums.ProcureableProductSubCategory)System.Enum.Parse(typeof(Enums.ProcureableProductSubCategory), subCategory);

        // Stops any running load or spawn first, so an older load does not keep adding containers
        // to the new list.
        StopAllCoroutines();
        StartCoroutine(this.SimulatePanelLoading(this.tempProcureableProductCategory, this.tempProcureableProductSubCategory, (this.UISearchPath + "products/" + this.tempProcureableProductCategory.ToString() + "/" + this.tempProcureableProductSubCategory.ToString() + "/"), false));
    }

    public void SearchProcureableProducts()
    {
        // Lowercased to ignore case, as titles are lowercased too; a search for "gate" shows a
        // container titled "Boarding Gate".
        string searchString = this.inputField.text.ToLower();

        // Empty text or text containing the base address shows every container that holds a
        // product; containers without one stay hidden in both branches.
        if (searchString.Contains(this.UISearchPath) == true || searchString.Equals(string.Empty) == true)
        {
            for (int i = 0; i < this.procureableProductListTransform.childCount; i++)
            {
                this.tempProceureableProduct = this.procureableProductListTransform.GetChild(i).GetComponent<ProcurementContainerUI>().procurement;

                if (this.tempProceureableProduct != null)
                {
                    this.procureableProductListTransform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    this.procureableProductListTransform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < this.procureableProductListTransform.childCount; i++)
            {
                this.tempProceureableProduct = this.procureableProductListTransform.GetChild(i).GetComponent<ProcurementContainerUI>().procurement;

                if (this.tempProceureableProduct != null && this.tempProceureableProduct.title.ToLower().Contains(searchString) == true)
                {
                    this.procureableProductListTransform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    this.procureableProductListTransform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Simulates the loading of a website
    /// </summary>
    /// <param name="procureableProductCategory">The category of the procureable products shown on the panel</param>
    /// <param name="procureableProductSubCategory">The sub category of the procureable products shown on the panel</param>
    /// <param name="UISearchPath">The string of websearch on the panels input field</param>
    private IEnumerator SimulatePanelLoading(Enums.ProcureableProductCategory procureableProductCategory, Enums.ProcureableProductSubCategory procureableProductSubCategory, string UISearchPath, bool isInitialLoad)
    {
        this.DestroyContainers();
        // The placeholder shows the lowercased path of this load.
        this.inputField.GetComponent<InputField>().placeholder.GetComponent<Text>().text = UISearchPath.ToLower();

        // The loading chunk is the value added to the slider value until it reaches 100
        float loadingChunk = 0;

        // An initial load hides the header so it appears partway through, while a filtered load
        // shows it at once; both start with a step of 6 to 8 per frame.
        if (isInitialLoad == true)
        {
            this.headerMenu.gameObject.SetActive(false);
            loadingChunk = Utils.RandomRangeF(6, 8);
        }
        else
        {
            this.headerMenu.gameObject.SetActive(true);
            loadingChunk = Utils.RandomRangeF(6, 8);
        }

        this.procureableProductPanel.gameObject.SetActive(false);
        this.loadingSlider.gameObject.SetActive(true);
        this.loadingSlider.value = 0;

        // Thresholds are redrawn on each load. For an initial load with step 7, header threshold
        // 50 and list threshold 90, the header appears at 56 on the eighth frame and the step
        // drops to 3.5. The list appears at 91 on the eighteenth frame. A filtered load already
        // has the header active, so only the list threshold applies.
        int randomLoadingHeaderThereshold = Utils.RandomRangeI(25, 75);
        int randomLoadingPanelThereshold = Utils.RandomRangeI(80, 95);

        while (this.loadingSlider.value < 100)
        {
            this.loadingSlider.value += loadingChunk;

            if (this.loadingSlider.value > randomLoadingHeaderThereshold && this.headerMenu.gameObject.activeInHierarchy == false)
            {
                this.headerMenu.gameObject.SetActive(true);
                loadingChunk = Utils.RandomRangeF(3, 4);
            }

            if (this.loadingSlider.value > randomLoadingPanelThereshold && this.procureableProductPanel.gameObject.activeInHierarchy == false)
            {
                this.procureableProductPanel.gameObject.SetActive(true);
                loadingChunk = Utils.RandomRangeF(6, 8);
                // Runs as a separate coroutine so containers spawn while the slider finishes its
                // last steps.
                StartCoroutine(this.GenerateContainersWithDelay(procureableProductCategory, procureableProductSubCategory));
            }

            // Checked every frame, so hiding or deactivating the panel mid-load clears it and ends
            // the loading.
            if (isDisplayed == false || gameObject.activeInHierarchy == false)
            {
                this.ResetPanel();
                yield break;
            }

            yield return null;
        }

        // This is so that the default value of the slider isnt shown when reloading panel
        this.loadingSlider.gameObject.SetActive(false);
        yield break;
    }
    #region Administrative Methods

    public void OnDisable()
    {
        // Disabling the panel clears it, so the next enable rebuilds it from scratch through
        // OnEnable and LoadPanel.
        this.ResetPanel();
    }

    private void ResetPanel()
    {
        // Besides stopping the coroutines, this empties the list, marks the panel not displayed,
        // zeroes the slider and turns player keyboard input back on.
        StopCoroutine("GenerateContainersWithDelay");
        StopCoroutine("SimulatePanelLoading");

        this.DestroyContainers();
        this.isDisplayed = false;
        this.loadingSlider.value = 0;
        PlayerInputController.Instance.allowPlayerKeyboardInput = true;
    }

    #endregion
}

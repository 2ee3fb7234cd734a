/*
 * Fills an airline row in the flight planner with the airline's logo, its name and a count of
 * unallocated flights over total flights. Clicking the row asks FlightPlannerPanelUI to list that
 * airline's flights.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirlineContainerUI : MonoBehaviour {

    private Image airlineLogo;
    private Text airlineNameText;
    private Text allocationRatioText;
    private Button button;
    public RectTransform rectTransform;

    private void Awake() {
        airlineLogo = transform.Find("AirlineLogo").GetComponent<Image>();
        airlineNameText = transform.Find("AirlineNameText").GetComponent<Text>();
        allocationRatioText = transform.Find("AllocationRatioText").GetComponent<Text>();
        rectTransform = GetComponent<RectTransform>();
        button = transform.GetComponent<Button>();
    }

    public void SetContainerValues(AirlineModel airline) {
        airlineLogo.sprite = DataPlaceholder.GetAirlineLogo(airline.businessName);
        airlineNameText.text = airline.businessName;
        // Shown as "unallocated/total". For example, 3 unallocated out of 10 flights reads "3/10".
        allocationRatioText.text = airline.GetUnAllocatedFlights().ToString() + "/" + airline.flightList.Count.ToString();

        // Old listeners are removed so a reused row loads only the airline passed in last.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => LoadFlights(airline));
    }

    private void LoadFlights(AirlineModel airline) {
        FlightPlannerPanelUI.Instance.GenerateFlightContainersInAllocationDisplayList(airline);
    }
}

/*
 * Shows a floating panel describing a franchise's offer for a room: rent, airport cut, bonus sales
 * and contract length. It adds a checklist comparing the room's validation results with the
 * franchise's requirements. LoadPanel activates and positions the panel and fills its texts, and
 * HidePanel deactivates it. Start hides it after Awake has registered the singleton.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class HoveredContractUI : MonoBehaviour
{
    public static HoveredContractUI Instance;

    public Text headerText, offerText, reqText, expectedRentText;
    
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        HidePanel();
    }

    void SetText(FranchiseModel fm, PlaceableRoom currentRoom, Validations val)
    {
        headerText.text = fm.businessName;
        StringBuilder sb = new StringBuilder();

        sb.AppendLine($"Rent/Day: {(int)fm.offeredRentPerSqrMeter}$/M2");
        sb.AppendLine($"Airport Cut: {(int)fm.passengerSalesPercentage}%");
        sb.AppendLine($"Sales for bonus: {fm.expectedSales}");
        sb.AppendLine(GetContractLengthText(fm.contract.contractLength));
       
        offerText.text = sb.ToString();
        StringBuilder sb2 = new StringBuilder();

        string ok = "X";
        // Each label is left-aligned in 22 characters and followed by a one-character mark: "√"
        // when that requirement is met, "X" otherwise. The leading "\n" in each label counts
        // toward the 22.
        string formatter = "{0,-22} {1,1}";

        if(val.sizeValid)
        {
            ok = "√";
        }

        sb2.AppendFormat(formatter, $"\nSize: {val.size}m2/{fm.reqSqrMeterArea}m2", ok);

        ok = "X";
        if(val.franchiseItemsValid)
        {
            ok = "√";
        }

        string itemTypeText = "Cafe fridge: ";
        string counterText = "Cafe counter: ";

        // The "Shop" franchise type gets shelf and cashier labels; every other type keeps the cafe
        // labels.
        if(fm.franchiseType == CustomEnums.FranchiseType("Shop"))
        {
            itemTypeText = "Shop shelves: ";
            counterText = "Cashier desk: ";
        }

        sb2.AppendFormat(formatter, $"\n{itemTypeText}{val.franchiseItems}/{fm.reqFranchiseItems}", ok);

        ok = "X";
        if(val.counterValid)
        {
            ok = "√";
        }

        sb2.AppendFormat(formatter, $"\n{counterText}", ok);

        // Area times rent per square meter, truncated to an integer: 40 m2 at 12.5 gives 500.
        expectedRentText.text = $"\nRent Per Hour: ${(int)(fm.reqSqrMeterArea * fm.offeredRentPerSqrMeter)}";
        reqText.text = sb2.ToString();
    }

    public void HidePanel()
    {
        this.gameObject.SetActive(false);
    }

    public void LoadPanel(Vector3 position, FranchiseModel fm, PlaceableRoom currentRoom, Validations val)
    {
        this.gameObject.SetActive(true);
        // Places the panel left of the given point, by one and a half times the panel rect's yMax.
        this.transform.position = new Vector2(position.x - this.transform.GetComponent<RectTransform>().rect.yMax * 1.5f, position.y);
        SetText(fm, currentRoom, val);
    }

    /// <summary>
    /// 2 days 5 hours gives "Days: 2 Hours: 5", and 5 hours alone gives "Hours: 5". Minutes are not
    /// shown, and a length under one hour gives an empty string.
    /// </summary>
    string GetContractLengthText(System.TimeSpan contractLength)
    {
        string buildString = string.Empty;
        bool isAdd = false;

        if(contractLength.Days > 0)
        {
            buildString += "Days: " + contractLength.Days;
            isAdd = true;
        }

        if(contractLength.Hours > 0)
        {
            if(isAdd)
            {
                buildString += " ";
            }

            buildString += "Hours: " + contractLength.Hours;
        }

        return buildString;
    }
}

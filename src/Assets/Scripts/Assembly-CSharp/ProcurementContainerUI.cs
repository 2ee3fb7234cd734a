/*
 * Displays one procureable product as a card and lets the player order or unlock it.
 * InitializeContainer binds the child controls by name and must run before SetContainerValues.
 * SetContainerValues fills the fixed text for a ProcureableProduct and then calls UpdateContainer
 * to show the order state. UpdateContainer asks ProcurementController whether the product can
 * still be procured and whether it is ordered, then sets the button, status text and completion
 * slider to match; it is public so it can be called again as time passes. Pointer enter and exit
 * drive the highlight color and, through Update, whether keyboard input goes to the game or to the
 * quantity field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ProcurementContainerUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ProcureableProduct procurement;
    public Image container;
    /// <summary>
    /// Background color captured at initialization; ResetContainer restores it after a highlight.
    /// </summary>
    private Color containerColor;
    public Color containerHighlightColor;
    public Text titleText;
    public Image procurementImage;
    public InputField quantityInputField;
    public Text quantityText;
    public Button orderButton;
    public Text orderButtonText;
    public Text infoText;
    public Text costValueText;
    public Text deliveryTimeLengthValueText;
    public Text requirementsValueText;
    public Slider completionSlider;
    public Text statusText;
    /// <summary>
    /// True while the pointer is over the card; Update changes keyboard handling only during this
    /// time.
    /// </summary>
    private bool isHighlighted;
    private float completionPercentage;
    /// <summary>
    /// Time left until arrival, recomputed each time UpdateContainer runs for an ordered product.
    /// </summary>
    TimeSpan tempTimeSpan;

    public void InitializeContainer()
    {
        titleText = transform.Find("TitleText").GetComponent<Text>();
        procurementImage = transform.Find("ProductImage").GetComponent<Image>();
        quantityInputField = transform.Find("QuantityInputField").GetComponent<InputField>();
        quantityText = transform.Find("QuantityText").GetComponent<Text>();
        orderButton = transform.Find("OrderButton").GetComponent<Button>();
        orderButtonText = transform.Find("OrderButton").Find("Text").GetComponent<Text>();
        infoText = transform.Find("InfoText").GetComponent<Text>();
        costValueText = transform.Find("CostValueText").GetComponent<Text>();
        deliveryTimeLengthValueText = transform.Find("DeliveryTimeLengthValueText").GetComponent<Text>();
        requirementsValueText = transform.Find("RequirementsValueText").GetComponent<Text>();
        completionSlider = transform.Find("CompletionSlider").GetComponent<Slider>();
        statusText = completionSlider.transform.Find("StatusText").GetComponent<Text>();

        container = GetComponent<Image>();
        // Read here, before any pointer event, so the stored value is the card's unhighlighted
        // color.
        containerColor = container.color;

        orderButton.onClick.AddListener(() =>
        {
            OrderProduct();
        });
    }

    public void SetContainerValues(ProcureableProduct procurement)
    {        
        this.procurement = procurement;
        
        titleText.text = procurement.title;
        procurementImage.sprite = ProcurementController.Instance.GetProcureableProductSprite(procurement.type);
        infoText.text = procurement.description;
        // Shows the cost for one unit; UpdatePrice later rewrites this text using the entered
        // quantity.
        costValueText.text = procurement.fixedCost.ToString() + "$ + " + procurement.operatingCost.ToString() + "$/H";
        deliveryTimeLengthValueText.text = procurement.deliveryTime.ToString();

        // Requirements
        StringBuilder sb = new StringBuilder();

        if (procurement.prerequisite.Length > 0)
        {
            for (int i = 0; i < procurement.prerequisite.Length; i++)
            {
                sb.Append(Utils.ConvertEnumStringToReadableString(procurement.prerequisite[i].name) + ", ");
            }
            // Drops the trailing separator. For names A and B the builder holds "A, B, " (6
            // characters), and removing 2 characters from index 4 leaves "A, B". The clamps keep
            // the range inside the builder.
            sb.Remove(Utils.Clamp((sb.Length - 2), 0, sb.Length), Utils.Clamp(2, 0, sb.Length));
        }
        else
        {
            sb.Append("None");
        }

        requirementsValueText.text = sb.ToString();

        // Requirement text over 40 characters switches the Text to best fit so that Unity resizes
        // it to fit the box.
        if (requirementsValueText.text.Length > 40)
        {
            requirementsValueText.resizeTextForBestFit = true;
        }
        else
        {
            requirementsValueText.resizeTextForBestFit = false;
        }

        if (procurement.isQuantifiable)
        {
            quantityInputField.interactable = true;
        }
        else
        {
            quantityInputField.interactable = false;
        }

        // The placeholder shows 1, the same quantity GetQuantity returns for an empty field.
        quantityInputField.placeholder.GetComponent<Text>().text = 1.ToString();

        UpdateContainer();
    }

    public void UpdateContainer()
    {
        // If product is a type of physical product display quantity and quantity input.
        if (procurement.isPhysicalProduct)
        {
            Utils.AttemptEnableDisableGameObject(quantityInputField.gameObject, true);
            quantityText.text = "QUANTITY:";
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(quantityInputField.gameObject, false);
            quantityText.text = string.Empty;
        }

        // Display order state of button based on whether or not it is yet to be purchased.
        if (ProcurementController.Instance.CanBeProcured(procurement.type))
        {
            if (ProcurementController.Instance.IsOrdered(procurement.type))
            {
                quantityInputField.interactable = false;
                orderButton.interactable = false;

                orderButtonText.text = "IN PROGRESS";
                orderButton.image.color = Color.gray;

                tempTimeSpan = ProcurementController.Instance.GetProcureableProductArrivalDate(procurement.type) - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
                // Percent of the delivery time that has passed since ordering. With a 4-hour
                // delivery ordered 1 hour ago, this is 3600 / 14400 * 100 = 25.
                completionPercentage = (float)(Singleton<TimeController>.Instance.GetCurrentContinuousTime() - ProcurementController.Instance.GetProcureableProductOrderDate(procurement.type)).TotalSeconds / (float)procurement.deliveryTime.TotalSeconds * 100.0f;

                completionSlider.value = completionPercentage;
                // Only the Hours and Minutes of the remaining span are shown, so 1 day, 2 hours
                // and 5 minutes left reads as 2 hour(s) and 5 minutes.
                statusText.text = "TIME LEFT: " + tempTimeSpan.Hours + " hour(s) and " + tempTimeSpan.Minutes + " minutes - " + completionPercentage.ToString("N0") + "% COMPLETE";

                ToggleFill(true);
            }
            else
            {
                quantityInputField.interactable = true;
                orderButton.interactable = true;
                orderButton.image.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                
                if (procurement.isPhysicalProduct)
                {
                    orderButtonText.text = "ORDER NOW!";
                    statusText.text = "AWAITING ORDER";
                }
                else
                {
                    orderButtonText.text = "UNLOCK NOW!";
                    statusText.text = "AWAITING UNLOCK";
                }
                ToggleFill(false);
                completionSlider.value = 0.0f;
            }
        }
        else
        {
            // A product that can no longer be procured is shown as done: controls disabled, slider
            // full, and fill shown.
            quantityInputField.interactable = false;
            orderButton.interactable = false;
            orderButton.image.color = Color.gray;
            
            if (procurement.isPhysicalProduct)
            {
                orderButtonText.text = "PROCURED";
                statusText.text = "PRODUCT PROCURED";
            }
            else
            {
                orderButtonText.text = "UNLOCKED";
                statusText.text = "PRODUCT UNLOCKED";
            }

            completionSlider.value = 100.0f;
            ToggleFill(true);
        }
        
        // Runs after the branches above and overrides their button state. An ordered product stays
        // locked, and an available one can be ordered only while a ProcurementDirector executive
        // exists.
        if (ProcurementController.Instance.IsOrdered(procurement.type))
        {
            orderButton.interactable = false;
        }
        else if (ProcurementController.Instance.CanBeProcured(procurement.type))
        {
            orderButton.interactable = (Singleton<AirportController>.Instance.GetExecutiveByType(Enums.EmployeeType.ProcurementDirector) != null);
        }
    }

    private void ToggleFill(bool value)
    {
        Utils.AttemptEnableDisableGameObject(completionSlider.fillRect.gameObject, value);
    }

    private void Update()
    {
        if (isHighlighted)
        {
            // While the card is hovered, game keyboard input is off whenever the quantity field
            // has focus, so typed digits go to the field.
            Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = !quantityInputField.isFocused;
        }
    }

    public void UpdatePrice()
    {
        // Both costs are multiplied by the parsed quantity. For example, quantity 3 with fixed
        // cost 100 and operating cost 5 shows COST: 300$ + 15$/H.
        costValueText.text = "COST: " + (procurement.fixedCost * GetQuantity()).ToString() + "$ + " + (procurement.operatingCost * GetQuantity()).ToString() + "$/H";
    }

    private int GetQuantity()
    {
        int quantity;
        // Empty or non-numeric text yields 1; zero and negative numbers parse and are returned as
        // entered.
        if (!int.TryParse(quantityInputField.text, out quantity))
        {
            quantity = 1;
        }
        return quantity;
    }

    private void OrderProduct()
    {
        bool canProcure = false;

        // Prerequisites are checked first, then whether fixedCost times quantity is affordable;
        // the first failure shows a message and stops.
        if (ProcurementController.Instance.HasPrerequisite(procurement))
        {
            canProcure = true;
        }
        else
        {
            DialogPanel.Instance.ShowMessagePanel("You do not have the requirements for this product!");
            return;
        }

        if (EconomyController.Instance.CanAffordObject(procurement.fixedCost * GetQuantity()))
        {
            canProcure = true;
        }
        else
        {
            DialogPanel.Instance.ShowMessagePanel("You cannot afford this product!");
            return;
        }

        if (canProcure)
        {
            // Controls are locked before the order is placed, then UpdateContainer redraws the
            // card from the controller's new state.
            orderButton.interactable = false;
            quantityInputField.interactable = false;
            ProcurementController.Instance.ProcureProduct(procurement.type, GetQuantity());
            UpdateContainer();
        }
    }

    public void HighlightContainer()
    {
        container.color = containerHighlightColor;
    }

    public void ResetContainer()
    {
        container.color = containerColor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HighlightContainer();
        isHighlighted = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ResetContainer();
        isHighlighted = false;
        // Restores keyboard input unconditionally, because Update stops adjusting it once
        // isHighlighted is false.
        Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = true;
    }
}

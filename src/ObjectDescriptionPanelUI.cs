/*
 * A tooltip-style panel that describes a hovered build button's object: its name, its description,
 * its construction and operating costs, and its variations. ShowPanel activates the panel, places
 * it at the button plus an offset, and starts a per-frame poll. When the cursor is over neither
 * this panel nor PlaceablePanelUI's panel, the poll calls HidePanel. HidePanel waits one frame and
 * then deactivates the panel, unless the pointer has entered it in the meantime. SetLength lets
 * the variations handler widen the panel in steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectDescriptionPanelUI : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
	/// <summary>
	/// Assigned in Awake; callers reach the panel through this static.
	/// </summary>
	public static ObjectDescriptionPanelUI Instance;

	public RectTransform 			rectTrans;

	public Text 					objectNameText;
	public Text 					objectDescriptionText;
	public Text 					contractorCostText;
	public Text 					operatingCostText;
	public Text 					helperText;

	/// <summary>
	/// Set only by the pointer enter and exit handlers; both the status poll and the hide coroutine
	/// keep the panel open while it is true.
	/// </summary>
	public bool isMouseOver;
	public VariationsHandler variationsHandler;

	/// <summary>
	/// Captured in Awake before any resize, so SetLength can always restore the default width and
	/// keep the original height.
	/// </summary>
	Vector2 originalSize;

	/// <summary>
	/// Added to the hovered button's world position to place the panel beside the button.
	/// </summary>
	public Vector2 offset;
	void Awake()
	{
		Instance = this;
		originalSize = rectTrans.sizeDelta;
	}

	void Start()
	{
		// HidePanel acts only while the panel is active, and then deactivates it a frame later
		// unless the pointer is over it.
		HidePanel();
	}

	public void ShowPanel(Transform buttonTransform, PlaceableObject ploDesc)
	{
		// Disabled buttons show nothing; the transform must carry a Button component for this
		// check.
		if (buttonTransform.GetComponent<Button>().IsInteractable())
		{
			if (!gameObject.activeInHierarchy)
			{
				gameObject.SetActive(true);

				// Runs only on activation: it clears any leftover coroutines, including a pending
				// hide, so that a single status poll runs.
				StopAllCoroutines();
				StartCoroutine(CheckPanelStatus());
			}

			if (ploDesc != null)
			{
				if (ploDesc.hasVariations)
				{
					// The as-cast passes null when the object does not implement IVariation.
					variationsHandler.SetVariations(ploDesc as IVariation);
					helperText.gameObject.SetActive(true);
				}
				else
				{
					variationsHandler.ClearVariations();
					helperText.gameObject.SetActive(false);
				}

				// The position is updated only for a non-null object; with null, the panel stays
				// where it was and SetText shows the N/A text.
				transform.position = new Vector2(buttonTransform.position.x + offset.x, buttonTransform.position.y + offset.y);
			}

			SetText(ploDesc);
		}
	}


	/// <summary>
	/// Unlike the object overload, this one does not check interactability or change the variations
	/// or helper text.
	/// </summary>
	public void ShowPanel(Transform buttonTransform, string header, string description)
	{
		if (!gameObject.activeInHierarchy)
		{
			gameObject.SetActive(true);

			StopAllCoroutines();
			StartCoroutine(CheckPanelStatus());
		}

		SetText(header, description);
		transform.position = new Vector2(buttonTransform.position.x + offset.x, buttonTransform.position.y + offset.y);
	}

	public void HidePanel()
	{
		if (gameObject.activeInHierarchy)
			StartCoroutine(HidePanelCoroutine());
	}

	IEnumerator HidePanelCoroutine()
	{
		// Waiting a frame lets OnPointerEnter set isMouseOver when the cursor moves from the
		// button onto the panel, so the panel stays open.
		yield return null;

		if (!isMouseOver)
		{
			if (gameObject.activeInHierarchy)
				gameObject.SetActive(false);
		}
	}

	void SetText(PlaceableObject ploDesc)
	{
		if (ploDesc != null)
		{
			// Zone and room types without a case below leave the previous name and description on
			// screen.
			if (ploDesc is PlaceableZone)
			{
				if (ploDesc is GenericZone)
				{
					switch ((ploDesc as GenericZone).genericZoneType)
					{
						case (Enums.GenericZoneType.SecureZone):
							objectNameText.text = "Secure Zone";
							objectDescriptionText.text = "Defines the terminals secure area. Access to and from this zone area must be via a security checkpoint or security exit.\n\nHold CTRL to remove.";
							break;
					}
				}
				else if (ploDesc is SpecificZone)
				{
					switch ((ploDesc as SpecificZone).specificZoneType)
					{
						case (Enums.SpecificZoneType.PriorityZone):
							objectNameText.text = "Priority Zone";
							objectDescriptionText.text = "Restricts access to priority passengers and staff only to various part of your airport.\n\nHold CTRL to remove.";
							break;

						case (Enums.SpecificZoneType.StaffZone):
							objectNameText.text = "Staff Zone";
							objectDescriptionText.text = "Restricts access to staff only to various part of your airport. Note that staff zone is not the same as a staff room, which is meant for your staff to relax in.\n\nHold CTRL to remove.";
							break;
					}
				}
			}
			else if (ploDesc is PlaceableRoom)
			{
				PlaceableRoom room = ploDesc as PlaceableRoom;
				switch (room.roomType)
				{
					case (Enums.RoomType.Bathroom):
						objectNameText.text = "Bathroom";
						objectDescriptionText.text = "Defines a room where passengers and staff can relieve themselves. Requires a toilet and a sink.";
						break;

					case (Enums.RoomType.FoodRoom):
						objectNameText.text = "Food Room";
						objectDescriptionText.text = "Defines a room where passengers can purchase food. Requires café counter and fridge display specific items.";
						break;

					case (Enums.RoomType.ShopRoom):
						objectNameText.text = "Shop Room";
						objectDescriptionText.text = "Defines a room where passengers can purchase products. Requires shop counter and shelves specific items.";
						break;
					case (Enums.RoomType.StaffRoom):
						objectNameText.text = "Staff Room";
						objectDescriptionText.text = "Defines a room where staff perform jobs or relax in when there is nothing to do.";
						break;
					case (Enums.RoomType.DomesticBaggageClaimArea):
						objectNameText.text = "Domestic Baggage Claim Area";
						objectDescriptionText.text = "Defines an area where passengers arriving on domestic flights can claim their baggage, must be built outside the secure zone and contain conveyor belts to operate.";
						break;
					case (Enums.RoomType.InternationalBaggageClaimArea):
						objectNameText.text = "International Baggage Claim Area";
						objectDescriptionText.text = "Defines an area where passengers arriving on international flights can claim their baggage, must contain conveyor belts to operate and built in secure zone.";
						break;
				}
			}
			else
			{
				objectNameText.text = ploDesc.ObjectName;
				objectDescriptionText.text = ploDesc.objectDescription;
			}


			// N0 adds group separators in the current culture, e.g. 12500 shows as "CONSTRUCTION
			// COST: $12,500" in English; zero or negative clears the line.
			if (ploDesc.ObjectCost > 0)
				contractorCostText.text = "CONSTRUCTION COST: " + "$" + ploDesc.ObjectCost.ToString("N0");
			else
				contractorCostText.text = string.Empty;

			if (ploDesc.operationsCost > 0)
				operatingCostText.text = "OPERATIONS COST: " + "$" + ploDesc.operationsCost.ToString("N0");
			else
				operatingCostText.text = string.Empty;
		}
		else
		{
			// The cost texts are not touched here, so they keep whatever the previous object set.
			objectNameText.text = "N/A";
			objectDescriptionText.text = "Description not found!";
		}
	}

	void SetText(string header, string description)
	{
		objectNameText.text = header;
		objectDescriptionText.text = description;
		// The header/description form has no costs, so both cost lines are cleared.
		contractorCostText.text = string.Empty;
		operatingCostText.text = string.Empty;
	}


	/// <summary>
	/// Width grows in steps of two variations while the height stays at its original value. 0, or
	/// more than 16, restores the original size; 1–4 gives 425, 5–6 gives 500, up to 950 for 15–16.
	/// For example, 7 variations gives 595.
	/// </summary>
	public void SetLength(int variationsCounter)
	{
		if (variationsCounter == 0)
			rectTrans.sizeDelta = originalSize;
		else if (variationsCounter <= 4)
			rectTrans.sizeDelta = new Vector2(425, originalSize.y);
		else if (variationsCounter > 4 && variationsCounter <= 6)
			rectTrans.sizeDelta = new Vector2(500, originalSize.y);
		else if (variationsCounter > 6 && variationsCounter <= 8)
			rectTrans.sizeDelta = new Vector2(595, originalSize.y);
		else if (variationsCounter > 8 && variationsCounter <= 10)
			rectTrans.sizeDelta = new Vector2(680, originalSize.y);
		else if (variationsCounter > 10 && variationsCounter <= 12)
			rectTrans.sizeDelta = new Vector2(770, originalSize.y);
		else if (variationsCounter > 12 && variationsCounter <= 14)
			rectTrans.sizeDelta = new Vector2(860, originalSize.y);
		else if (variationsCounter > 14 && variationsCounter <= 16)
			rectTrans.sizeDelta = new Vector2(950, originalSize.y);
		else
			rectTrans.sizeDelta = originalSize;
	}


	/// <summary>
	/// Polls every frame. Once the cursor is off both this panel and PlaceablePanelUI's panel, it
	/// requests a hide and ends. Deactivating the GameObject also stops this coroutine, which is
	/// why ShowPanel restarts it.
	/// </summary>
	IEnumerator CheckPanelStatus()
	{
		while (true)
		{
			if (!PlaceablePanelUI.Instance.isMouseOverPanel && !isMouseOver)
			{
				HidePanel();
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// These handlers fire only when an EventSystem is present and the panel has a raycast-target
	/// graphic.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		isMouseOver = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		isMouseOver = true;
	}
}

/*
 * Holds one serializable order. The destination and delivery site are captured as reference ID and
 * position when the order is created, and the delivery controller sets the claim and delivery
 * flags to track which vehicle has taken it.
 */
using System;
using UnityEngine;

[Serializable]
public class Order
{
	public string referenceID;

	public string finalDestinationObjectReferenceID;

	public Vector3 finalDestionationObjectPosition;

	public string deliverySiteReferenceID;

	public Vector3 deliverySitePosition;

	public string deliveryDateString;

	public string orderingCompanyName;

	public Enums.DeliveryContainerType containerType;

	public Enums.DeliveryContentType contentType;

	public int quantity;

	public float articleWeightKG;

	public string claimingDeliveringObjectReferenceID;

	public bool hasBeenClaimed;

	public bool hasBeenDelivered;

	public Order(PlaceableObject finalDestinationObject, PlaceableStructure deliverySite, string deliveryDateString, string orderingCompanyName, Enums.DeliveryContainerType containerType, Enums.DeliveryContentType contentType, int quantity, float articleWeightKG)
	{
		// A new GUID is created on each construction, so the dictionary key is unique per order.
		referenceID = Guid.NewGuid().ToString();
		finalDestinationObjectReferenceID = finalDestinationObject.GetReferenceID();
		finalDestionationObjectPosition = finalDestinationObject.transform.position;
		deliverySiteReferenceID = deliverySite.GetReferenceID();
		deliverySitePosition = deliverySite.transform.position;
		this.deliveryDateString = deliveryDateString;
		this.orderingCompanyName = orderingCompanyName;
		this.containerType = containerType;
		this.contentType = contentType;
		this.quantity = quantity;
		// Stores the total weight rather than the weight per article: 4 articles at 2.5 kg give
		// 10.
		this.articleWeightKG = quantity * articleWeightKG;
		claimingDeliveringObjectReferenceID = string.Empty;
	}

	/// <summary>
	/// Sets the same two fields the controller also writes directly.
	/// </summary>
	public void ClaimOrder(string claimingDeliveringObjectReferenceID)
	{
		this.claimingDeliveringObjectReferenceID = claimingDeliveringObjectReferenceID;
		hasBeenClaimed = true;
	}
}

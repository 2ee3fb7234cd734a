/*
 * Groups the orders bound for one delivery site into a single serializable delivery record. The
 * constructor looks up each order ID through the AirportDeliveryController singleton, adds up the
 * quantities and collects the distinct container types, so capacity checks need no further
 * lookups. Claiming the delivery or changing its site passes the same data down to each order that
 * can still be found, which keeps the orders and the delivery in step.
 */
using System;
using System.Linq;
using System.Security.AccessControl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Delivery {
	public string referenceID;
	public string deliverySiteReferenceID;
	public Vector3 deliverySitePosition;
	public List<string> orderReferenceIDs;
	public List<Enums.DeliveryContainerType> orderContainerTypes;
	public int totalOrderQuantity;
	public string deliveringCompanyName;
	public string claimingDeliveringObjectReferenceID;
	public bool hasBeenClaimed;
	public bool hasBeenDelivered;
	public bool hasBeenLost;

	// Temporary variables
	Order tempOrder;

	public Delivery (PlaceableStructure deliverySite, List<string> orderReferenceIDs) {
		// A new GUID string is made on every construction, so two deliveries built from the same
		// orders still get different IDs.
		referenceID = Guid.NewGuid().ToString();
		deliverySiteReferenceID = deliverySite.GetReferenceID();
		deliverySitePosition = deliverySite.position;
		this.orderReferenceIDs = orderReferenceIDs;

		// Derive information.
		orderContainerTypes = new List<Enums.DeliveryContainerType>();
		foreach (string orderReferenceID in orderReferenceIDs) {
			tempOrder = AirportDeliveryController.Instance.GetOrderByReferenceID<Order>(orderReferenceID);
			if (tempOrder != null) {
				// IDs whose lookup returns null are skipped, so found quantities of 3 and 5 give a
				// total of 8 even if a third ID cannot be found.
				totalOrderQuantity = (totalOrderQuantity + tempOrder.quantity);
				if (!orderContainerTypes.Contains(tempOrder.containerType)) {
					orderContainerTypes.Add(tempOrder.containerType);
				}
			}
		}

		// Both stay empty until ClaimDelivery fills them in.
		deliveringCompanyName = String.Empty;
		claimingDeliveringObjectReferenceID = String.Empty;
	}

	public void ClaimDelivery (string deliveringCompanyName, string claimingDeliveringObjectReferenceID) {
		this.deliveringCompanyName = deliveringCompanyName;
		this.claimingDeliveringObjectReferenceID = claimingDeliveringObjectReferenceID;
		// The delivery is marked as claimed before its orders are claimed, and orders that cannot
		// be found are left unclaimed.
		hasBeenClaimed = true;

		// Claim all orders.
		foreach (string orderReferenceID in orderReferenceIDs) {
			tempOrder = AirportDeliveryController.Instance.GetOrderByReferenceID<Order>(orderReferenceID);
			if (tempOrder != null) {
				tempOrder.ClaimOrder(claimingDeliveringObjectReferenceID);
			}
		}
	}

	public bool IsDeliveryPossible (float maxDeliveryCapacity, List<Enums.DeliveryContainerType> allowedContainerTypes) {
		// Check to see if delivery fits maximum carrying capacity.
		if (totalOrderQuantity > maxDeliveryCapacity) {
			// An int total is compared with a float capacity, so a total of 12 fails against 10.5,
			// while a total of 10 passes.
			return false;
		}

		// Check to see if delivery only contains allowed container types.
		foreach (Enums.DeliveryContainerType containerType in orderContainerTypes) {
			// Every container type in the delivery must be allowed, and an empty type list passes
			// this check.
			if (!allowedContainerTypes.Contains(containerType)) {
				return false;
			}
		}

		return true;
	}

	public void UpdateDeliverySite (PlaceableStructure newDeliverySite) {
		deliverySiteReferenceID = newDeliverySite.GetReferenceID();
		deliverySitePosition = newDeliverySite.position;
		// Update all orders.
		foreach (string orderReferenceID in orderReferenceIDs) {
			tempOrder = AirportDeliveryController.Instance.GetOrderByReferenceID<Order>(orderReferenceID);
			if (tempOrder != null) {
				// Each order's own site fields are updated too, so they match the delivery's site.
				tempOrder.deliverySiteReferenceID = newDeliverySite.GetReferenceID();
				tempOrder.deliverySitePosition = newDeliverySite.position;
			}
		}
	}

	public Enums.DeliveryContentType GetAverageOrderDeliveryContent () {
		// Only the first listed order's content type is read.
		return AirportDeliveryController.Instance.GetOrderByReferenceID<Order>(orderReferenceIDs[0]).contentType;
	}
}

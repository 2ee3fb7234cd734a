/*
 * Keeps every open order and every delivery in two dictionaries keyed by reference ID, and matches
 * them to delivery vehicles. Orders enter through PlaceOrder, which stores each one and tries to
 * add it to an already claimed delivery whose vehicle has spare capacity and serves the same site.
 * A vehicle calls NeedToDeliverOrdersToAirportExist and then GetDeliveryToDeliver. That call first
 * hands out an unclaimed existing delivery, and otherwise bundles due orders for the delivery site
 * with the most unclaimed orders into a new delivery. A coroutine started by
 * InitializeOrderDeliveries runs every five seconds: it spawns trucks when work is near and prunes
 * delivered deliveries together with their orders. Many methods share the temp fields, so a value
 * in them holds only until the next call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AirportDeliveryController : Singleton<AirportDeliveryController>
{
	/// <summary>
	/// A single WaitForSeconds is reused by the polling loop, so no pass allocates a new one.
	/// </summary>
	private WaitForSeconds waitFiveSeconds = new WaitForSeconds(5f);

	/// <summary>
	/// Keyed by Order.referenceID, with one entry per ID. An order leaves only when the polling
	/// loop prunes a delivered delivery that lists it.
	/// </summary>
	public Dictionary<string, Order> allOrdersList;

	/// <summary>
	/// Keyed by Delivery.referenceID. Delivered entries are removed by the polling loop.
	/// </summary>
	public Dictionary<string, Delivery> allDeliveriesList;

	/// <summary>
	/// The scratch fields from here on are overwritten by several methods, so none of them keeps a
	/// meaningful value between calls.
	/// </summary>
	private Order tempOrder;

	private List<string> tempOrderReferenceIDsList;

	private List<Order> tempOrderList;

	private GameObject tempOrderObject;

	private Delivery returnDelivery;

	private Delivery tempDelivery;

	private List<Delivery> tempDeliveriesList;

	private List<Delivery> deliveriesToRemove;

	/// <summary>
	/// GetPrioritizedDeliverySite sets this, and GetNewDelivery then reads it when it builds the
	/// Delivery. SetDeliveryAsUndelivered and AttemptAssignDeliveryNewDeliverySite also overwrite
	/// it.
	/// </summary>
	private PlaceableStructure tempDeliverySite;

	private VehicleController tempDeliveryVehicle;

	private TimeSpan tempTimeSpan;

	private int tempOrderQuantityCounter;

	private int tempOrderCounter;

	private int tempVehicleCounter;

	private DeliverySiteValidationData tempDeliverySiteValidationData;

	public List<Order> allOrdersReferenceList;

	public List<Delivery> allDeliveriesReferenceList;

	/// <summary>
	/// Until Awake runs, both dictionaries and the scratch lists are null, so every other method
	/// depends on it having run first.
	/// </summary>
	private void Awake()
	{
		allOrdersList = new Dictionary<string, Order>();
		allDeliveriesList = new Dictionary<string, Delivery>();
		deliveriesToRemove = new List<Delivery>();
		tempOrderReferenceIDsList = new List<string>();
		tempOrderList = new List<Order>();
		tempDeliveriesList = new List<Delivery>();
	}

	/// <summary>
	/// Each call starts another independent polling loop.
	/// </summary>
	public void InitializeOrderDeliveries()
	{
		StartCoroutine(AnalyzeOrderDeliveryNeed());
	}

	/// <summary>
	/// Loops forever, one pass every five seconds. Each of the three scans stops at its first
	/// qualifying entry, so a single scan spawns at most one vehicle per pass.
	/// </summary>
	private IEnumerator AnalyzeOrderDeliveryNeed()
	{
		while (true)
		{
			// An order due at 14:20, checked at 14:00, gives 20 minutes, which is within 30, so
			// the spawn check runs. Overdue orders give a negative span and also qualify. A truck
			// spawns only if none of that type is queued and fewer than five are in the world.
			foreach (KeyValuePair<string, Order> item in allOrdersList)
			{
				if (item.Value.containerType != Enums.DeliveryContainerType.FuelTank || item.Value.hasBeenClaimed)
				{
					continue;
				}
				tempTimeSpan = Utils.GetDateTimeFromString(item.Value.deliveryDateString) - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
				if (tempTimeSpan.TotalMinutes <= 30.0)
				{
					if (Singleton<TrafficController>.Instance.GetNbrOfVehiclesInQueueByType(Enums.VehicleType.AviationFuelSupplyTruck) == 0 && Singleton<TrafficController>.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.AviationFuelSupplyTruck) < 5)
					{
						Singleton<TrafficController>.Instance.SpawnVehicleInstantly(Enums.VehicleType.AviationFuelSupplyTruck);
					}
					break;
				}
			}
			// Cleared every pass, so only deliveries found in this pass are pruned.
			deliveriesToRemove.Clear();
			// Delivered entries are collected here and removed after enumeration, because removing
			// from a dictionary inside its foreach throws. The break at the first unclaimed box
			// delivery ends collection too, so later delivered entries wait for another pass.
			foreach (KeyValuePair<string, Delivery> delivery in allDeliveriesList)
			{
				if (delivery.Value.hasBeenDelivered)
				{
					deliveriesToRemove.Add(delivery.Value);
				}
				else if (delivery.Value.orderContainerTypes.Contains(Enums.DeliveryContainerType.DeliveryBox) && !delivery.Value.hasBeenClaimed && !delivery.Value.hasBeenLost)
				{
					if (Singleton<TrafficController>.Instance.GetNbrOfVehiclesInQueueByType(Enums.VehicleType.DeliveryTruck) == 0 && Singleton<TrafficController>.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.DeliveryTruck) < 5)
					{
						Singleton<TrafficController>.Instance.SpawnVehicleInstantly(Enums.VehicleType.DeliveryTruck);
					}
					break;
				}
			}
			// Uses the same 30-minute window as the fuel scan, but for box orders that are neither
			// claimed nor delivered yet.
			foreach (KeyValuePair<string, Order> order in allOrdersList)
			{
				if (order.Value.containerType != Enums.DeliveryContainerType.DeliveryBox || order.Value.hasBeenClaimed || order.Value.hasBeenDelivered)
				{
					continue;
				}
				tempTimeSpan = Utils.GetDateTimeFromString(order.Value.deliveryDateString) - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
				if (tempTimeSpan.TotalMinutes <= 30.0)
				{
					if (Singleton<TrafficController>.Instance.GetNbrOfVehiclesInQueueByType(Enums.VehicleType.DeliveryTruck) == 0 && Singleton<TrafficController>.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.DeliveryTruck) < 5)
					{
						Singleton<TrafficController>.Instance.SpawnVehicleInstantly(Enums.VehicleType.DeliveryTruck);
					}
					break;
				}
			}
			// Removes each order ID listed by a delivered delivery, then the delivery itself. An
			// ID that is already gone just makes Remove return false.
			for (int i = 0; i < deliveriesToRemove.Count; i++)
			{
				for (int j = 0; j < deliveriesToRemove[i].orderReferenceIDs.Count; j++)
				{
					allOrdersList.Remove(deliveriesToRemove[i].orderReferenceIDs[j]);
				}
				allDeliveriesList.Remove(deliveriesToRemove[i].referenceID);
			}
			yield return waitFiveSeconds;
		}
	}

	/// <summary>
	/// The date passed in is stored as the order's deliveryDateString, so it is the time that the
	/// 30-minute and 5-minute windows measure against.
	/// </summary>
	public void PlaceOrder(PlaceableObject finalDestinationObject, PlaceableStructure deliverySite, DateTime orderDate, string orderingCompanyName, Enums.DeliveryContainerType containerType, Enums.DeliveryContentType contentType, int quantityToDeliver, float articleWeightKG)
	{
		tempOrder = new Order(finalDestinationObject, deliverySite, Utils.GetStringFromDateTime(orderDate), orderingCompanyName, containerType, contentType, quantityToDeliver, articleWeightKG);
		AddToOrdersList(tempOrder);
		AttemptIntegrateOrderIntoExistingDelivery(tempOrder);
	}

	/// <summary>
	/// Answers true when an unclaimed delivery fits the capacity and container types. Otherwise it
	/// answers true when an unclaimed order of an allowed container type is due within five
	/// minutes.
	/// </summary>
	public bool NeedToDeliverOrdersToAirportExist(Enums.VehicleType vehicleType, float maxDeliveryCapacity, List<Enums.DeliveryContainerType> allowedContainerTypes)
	{
		foreach (KeyValuePair<string, Delivery> item in allDeliveriesList)
		{
			if (!item.Value.hasBeenClaimed && item.Value.IsDeliveryPossible(maxDeliveryCapacity, allowedContainerTypes))
			{
				return true;
			}
		}
		foreach (KeyValuePair<string, Order> order in allOrdersList)
		{
			if (!order.Value.hasBeenClaimed && (Utils.GetDateTimeFromString(order.Value.deliveryDateString) - Singleton<TimeController>.Instance.GetCurrentContinuousTime()).TotalMinutes <= 5.0 && allowedContainerTypes.Contains(order.Value.containerType))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reusing an existing delivery wins over building a new one. Either path claims the result for
	/// the calling vehicle, and null means there is no work.
	/// </summary>
	public Delivery GetDeliveryToDeliver(Enums.VehicleType vehicleType, float maxDeliveryCapacity, List<Enums.DeliveryContainerType> allowedContainerTypes, string claimingDeliveringObjectReferenceID)
	{
		returnDelivery = GetExistingDelivery(vehicleType, maxDeliveryCapacity, allowedContainerTypes, claimingDeliveringObjectReferenceID);
		if (returnDelivery == null)
		{
			returnDelivery = GetNewDelivery(vehicleType, maxDeliveryCapacity, allowedContainerTypes, claimingDeliveringObjectReferenceID);
		}
		return returnDelivery;
	}

	/// <summary>
	/// Takes the first fitting delivery in dictionary enumeration order and claims it under the
	/// calling vehicle's ID.
	/// </summary>
	private Delivery GetExistingDelivery(Enums.VehicleType vehicleType, float maxDeliveryCapacity, List<Enums.DeliveryContainerType> allowedContainerTypes, string claimingDeliveringObjectReferenceID)
	{
		foreach (KeyValuePair<string, Delivery> item in allDeliveriesList)
		{
			if (!item.Value.hasBeenClaimed && !item.Value.hasBeenLost && item.Value.IsDeliveryPossible(maxDeliveryCapacity, allowedContainerTypes))
			{
				item.Value.ClaimDelivery("Delivery Company", claimingDeliveringObjectReferenceID);
				return item.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Bundles orders for one site into a new delivery. The capacity check runs before each order
	/// is added, so the total can go over it. With capacity 10 and quantities 6 and 7, the first
	/// gives 6, which is under 10, so the second is taken for 13, and the loop then stops.
	/// </summary>
	private Delivery GetNewDelivery(Enums.VehicleType vehicleType, float maxDeliveryCapacity, List<Enums.DeliveryContainerType> allowedContainerTypes, string claimingDeliveringObjectReferenceID)
	{
		tempDelivery = null;
		tempOrderReferenceIDsList.Clear();
		tempOrderQuantityCounter = 0;
		using (Dictionary<string, Order>.Enumerator enumerator = allOrdersList.GetEnumerator())
		{
			tempDeliverySiteValidationData = GetPrioritizedDeliverySite(allowedContainerTypes);
			// An initial site ID equal to string.Empty makes the method return null without
			// claiming any order.
			if (tempDeliverySiteValidationData.initialDeliverySiteReferenceID.Equals(string.Empty))
			{
				return null;
			}
			while (enumerator.MoveNext())
			{
				if (tempOrderQuantityCounter >= maxDeliveryCapacity)
				{
					break;
				}
				if (enumerator.Current.Value.hasBeenClaimed)
				{
					continue;
				}
				// An order still pointing at the initial site is moved to the site that replaced
				// it. The move is kept even if the order then fails the time or container check.
				if (enumerator.Current.Value.deliverySiteReferenceID.Equals(tempDeliverySiteValidationData.initialDeliverySiteReferenceID) && !enumerator.Current.Value.deliverySiteReferenceID.Equals(tempDeliverySiteValidationData.actualDeliverySiteReferenceID))
				{
					enumerator.Current.Value.deliverySiteReferenceID = tempDeliverySiteValidationData.actualDeliverySiteReferenceID;
				}
				// An order is claimed only if it is at the actual site, due within five minutes
				// and of an allowed container type.
				if (!enumerator.Current.Value.deliverySiteReferenceID.Equals(tempDeliverySiteValidationData.actualDeliverySiteReferenceID) || !((Utils.GetDateTimeFromString(enumerator.Current.Value.deliveryDateString) - Singleton<TimeController>.Instance.GetCurrentContinuousTime()).TotalMinutes <= 5.0) || !allowedContainerTypes.Contains(enumerator.Current.Value.containerType))
				{
					continue;
				}
				enumerator.Current.Value.hasBeenClaimed = true;
				enumerator.Current.Value.claimingDeliveringObjectReferenceID = claimingDeliveringObjectReferenceID;
				tempOrderQuantityCounter += enumerator.Current.Value.quantity;
				tempOrderReferenceIDsList.Add(enumerator.Current.Value.referenceID);
			}
		}
		if (tempOrderReferenceIDsList.Count > 0)
		{
			// The ID list is copied because tempOrderReferenceIDsList is cleared on the next call.
			// The site is whatever GetPrioritizedDeliverySite last stored.
			tempDelivery = new Delivery(tempDeliverySite, new List<string>(tempOrderReferenceIDsList));
			AddToDeliveriesList(tempDelivery);
			tempDelivery.ClaimDelivery("Delivery Company", claimingDeliveringObjectReferenceID);
		}
		return tempDelivery;
	}

	/// <summary>
	/// Tries each claimed delivery whose vehicle can still be found. The order must keep the
	/// vehicle within capacity, go to the same site and use an allowed container. A vehicle at 8 of
	/// 10 rejects an order of 3, because 11 exceeds 10, but takes an order of 2. The order goes
	/// into the first delivery that fits.
	/// </summary>
	private void AttemptIntegrateOrderIntoExistingDelivery(Order order)
	{
		foreach (KeyValuePair<string, Delivery> item in allDeliveriesList)
		{
			if (!item.Value.hasBeenClaimed || !((tempDeliveryVehicle = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<VehicleController>(item.Value.claimingDeliveringObjectReferenceID)) != null) || tempDeliveryVehicle.VehicleModel.currentQuantityDelivered + order.quantity > tempDeliveryVehicle.VehicleModel.maxDeliveryQuantityCapacity || !item.Value.deliverySiteReferenceID.Equals(order.deliverySiteReferenceID) || !tempDeliveryVehicle.VehicleModel.allowedDeliveryContainers.Contains(order.containerType))
			{
				continue;
			}
			order.hasBeenClaimed = true;
			order.claimingDeliveringObjectReferenceID = tempDeliveryVehicle.ReferenceID;
			item.Value.orderReferenceIDs.Add(order.referenceID);
			tempDeliveryVehicle.VehicleModel.currentQuantityDelivered += order.quantity;
			break;
		}
	}

	/// <summary>
	/// A null delivery is ignored. Success marks it for pruning, and failure releases it for
	/// another vehicle.
	/// </summary>
	public void ReportDeliveryCompletion(Delivery delivery, bool deliverySuccessfull)
	{
		if (delivery != null)
		{
			if (deliverySuccessfull)
			{
				SetDeliveryAsDelivered(delivery);
			}
			else
			{
				SetDeliveryAsUndelivered(delivery);
			}
		}
	}

	/// <summary>
	/// Only sets the flag; the polling loop removes the delivery and its orders on a later pass.
	/// </summary>
	public void SetDeliveryAsDelivered(Delivery delivery)
	{
		if (delivery != null)
		{
			delivery.hasBeenDelivered = true;
		}
	}

	/// <summary>
	/// The box-truck order scan skips orders with this flag.
	/// </summary>
	public void SetOrderAsDelivered(Order order)
	{
		if (order != null)
		{
			order.hasBeenDelivered = true;
		}
	}

	/// <summary>
	/// Drops the claim so GetExistingDelivery can hand the delivery out again. If its site no
	/// longer exists or is not built, the nearest delivery site is tried. The orders listed in it
	/// are not changed here.
	/// </summary>
	public void SetDeliveryAsUndelivered(Delivery delivery)
	{
		if (delivery != null)
		{
			delivery.hasBeenClaimed = false;
			delivery.claimingDeliveringObjectReferenceID = string.Empty;
			tempDeliverySite = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableStructure>(delivery.deliverySiteReferenceID);
			if (tempDeliverySite == null || !tempDeliverySite.isBuilt)
			{
				AttemptAssignDeliveryNewDeliverySite(delivery);
			}
		}
	}

	/// <summary>
	/// Searches from the stored site position. With no site found, the delivery is flagged lost,
	/// which GetExistingDelivery and the box-truck scan skip.
	/// </summary>
	private void AttemptAssignDeliveryNewDeliverySite(Delivery delivery)
	{
		tempDeliverySite = Singleton<BuildingController>.Instance.GetNearestStructure(Enums.StructureType.DeliverySite, delivery.deliverySitePosition);
		if (tempDeliverySite != null)
		{
			delivery.UpdateDeliverySite(tempDeliverySite);
			delivery.hasBeenLost = false;
		}
		else
		{
			delivery.hasBeenLost = true;
		}
	}

	/// <summary>
	/// Each lost delivery is run through AttemptAssignDeliveryNewDeliverySite again, and those that
	/// still have no site stay lost.
	/// </summary>
	public void AttemptRedirectLostDeliveries()
	{
		using Dictionary<string, Delivery>.Enumerator enumerator = allDeliveriesList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.hasBeenLost)
			{
				AttemptAssignDeliveryNewDeliverySite(enumerator.Current.Value);
			}
		}
	}

	/// <summary>
	/// Clears claims on every delivery, including delivered ones not pruned yet, and on each order
	/// they list. IDs no longer in the order dictionary are skipped. Orders not listed in any
	/// delivery keep their claims.
	/// </summary>
	public void ReleaseAllUndeliveredDeliveries()
	{
		using (Dictionary<string, Delivery>.Enumerator enumerator = allDeliveriesList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.claimingDeliveringObjectReferenceID = string.Empty;
				enumerator.Current.Value.hasBeenClaimed = false;
				using List<string>.Enumerator enumerator2 = enumerator.Current.Value.orderReferenceIDs.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					tempOrder = GetOrderByReferenceID<Order>(enumerator2.Current);
					if (tempOrder == null)
					{
						continue;
					}
					tempOrder.claimingDeliveringObjectReferenceID = string.Empty;
					tempOrder.hasBeenClaimed = false;
				}
			}
		}
	}

	/// <summary>
	/// Groups unclaimed orders of allowed types by site and ranks the groups by size. With site A
	/// holding 3 orders and site B holding 5, B comes first. Groups of equal size keep their
	/// first-seen order because OrderByDescending is stable.
	/// </summary>
	private DeliverySiteValidationData GetPrioritizedDeliverySite(List<Enums.DeliveryContainerType> allowedContainerTypes)
	{
		tempOrderList.Clear();
		tempDeliverySiteValidationData = new DeliverySiteValidationData();
		foreach (KeyValuePair<string, Order> item in allOrdersList)
		{
			if (!item.Value.hasBeenClaimed && allowedContainerTypes.Contains(item.Value.containerType))
			{
				tempOrderList.Add(item.Value);
			}
		}
		// This replaces the shared tempOrderList with a new list.
		tempOrderList = tempOrderList.GroupBy((Order order) => order.deliverySiteReferenceID).OrderByDescending((IGrouping<string, Order> order) => order.Count()).SelectMany((IGrouping<string, Order> order) => order)
			.ToList();
		if (tempOrderList.Count > 0)
		{
			tempDeliverySiteValidationData.initialDeliverySiteReferenceID = tempOrderList[0].deliverySiteReferenceID;
			tempDeliverySite = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableStructure>(tempDeliverySiteValidationData.initialDeliverySiteReferenceID);
			if (tempDeliverySite == null)
			{
				// If the stored site cannot be found, the nearest delivery site to that order's
				// recorded position is used. Its different ID is what lets GetNewDelivery redirect
				// orders.
				tempDeliverySite = Singleton<BuildingController>.Instance.GetNearestStructure(Enums.StructureType.DeliverySite, tempOrderList[0].deliverySitePosition);
			}
			if (tempDeliverySite != null)
			{
				tempDeliverySiteValidationData.actualDeliverySiteReferenceID = tempDeliverySite.GetReferenceID();
			}
		}
		return tempDeliverySiteValidationData;
	}

	/// <summary>
	/// Returns null for an unknown ID, or when the order is not of type T.
	/// </summary>
	public T GetOrderByReferenceID<T>(string referenceID) where T : Order
	{
		tempOrder = null;
		allOrdersList.TryGetValue(referenceID, out tempOrder);
		return tempOrder as T;
	}

	/// <summary>
	/// Only the DeliveryBox and ConstructionMaterial pair fetches a pooled Goods object. That
	/// object is then initialized, given the content type and registered with AirportController.
	/// </summary>
	public GameObject GetOrderObjectByContainerAndContentType(Enums.DeliveryContainerType container, Enums.DeliveryContentType content)
	{
		if (container == Enums.DeliveryContainerType.DeliveryBox)
		{
			if (content == Enums.DeliveryContentType.ConstructionMaterial)
			{
				tempOrderObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Goods, true);
			}
			else
			{
				MonoBehaviour.print(content + " does not exists");
			}
		}
		else
		{
			MonoBehaviour.print(container + " does not exists");
		}
		GoodsController component = tempOrderObject.GetComponent<GoodsController>();
		component.Initialize();
		component.SetValues(content);
		Singleton<AirportController>.Instance.AddAssetToList(component);
		return tempOrderObject;
	}

	/// <summary>
	/// Returns the shared tempOrderList. The next call to this method, GetOrdersByContainerType or
	/// GetPrioritizedDeliverySite changes it, so callers that keep the result must copy it.
	/// </summary>
	public List<Order> GetOrdersByContentType(Enums.DeliveryContentType contentType)
	{
		tempOrderList.Clear();
		foreach (KeyValuePair<string, Order> item in allOrdersList)
		{
			if (item.Value.contentType == contentType)
			{
				tempOrderList.Add(item.Value);
			}
		}
		return tempOrderList;
	}

	/// <summary>
	/// Shares the same reused list as GetOrdersByContentType.
	/// </summary>
	public List<Order> GetOrdersByContainerType(Enums.DeliveryContainerType containerType)
	{
		tempOrderList.Clear();
		foreach (KeyValuePair<string, Order> item in allOrdersList)
		{
			if (item.Value.containerType == containerType)
			{
				tempOrderList.Add(item.Value);
			}
		}
		return tempOrderList;
	}

	public int GetNbrOfOrdersByContentType(Enums.DeliveryContentType contentType)
	{
		int nbrOfOrders = 0;
		foreach (KeyValuePair<string, Order> item in allOrdersList)
		{
			if (item.Value.contentType == contentType)
			{
				nbrOfOrders++;
			}
		}
		return nbrOfOrders;
	}

	public T GetDeliveryByReferenceID<T>(string referenceID) where T : Delivery
	{
		tempDelivery = null;
		allDeliveriesList.TryGetValue(referenceID, out tempDelivery);
		return tempDelivery as T;
	}

	/// <summary>
	/// A duplicate ID is ignored, and the first order stored under it is kept.
	/// </summary>
	public void AddToOrdersList(Order order)
	{
		if (!allOrdersList.ContainsKey(order.referenceID))
		{
			allOrdersList.Add(order.referenceID, order);
		}
	}

	/// <summary>
	/// Returns a new list each time, so changing it does not change the dictionary.
	/// </summary>
	public List<Order> GetAllOrders()
	{
		return allOrdersList.Values.ToList();
	}

	/// <summary>
	/// The parameter hides the field of the same name, and the loop reads the parameter. Delivered
	/// orders are not restored, and existing IDs are not replaced.
	/// </summary>
	public void SetAllOrders(List<Order> allOrdersList)
	{
		foreach (Order order in allOrdersList)
		{
			if (!order.hasBeenDelivered)
			{
				AddToOrdersList(order);
			}
		}
	}

	/// <summary>
	/// A duplicate ID is ignored, and the first delivery is kept.
	/// </summary>
	public void AddToDeliveriesList(Delivery delivery)
	{
		if (!allDeliveriesList.ContainsKey(delivery.referenceID))
		{
			allDeliveriesList.Add(delivery.referenceID, delivery);
		}
	}

	public List<Delivery> GetAllDeliveries()
	{
		return allDeliveriesList.Values.ToList();
	}

	/// <summary>
	/// Restores only undelivered deliveries, without replacing existing IDs. As in SetAllOrders,
	/// the parameter hides the field.
	/// </summary>
	public void SetAllDeliveries(List<Delivery> allDeliveriesList)
	{
		foreach (Delivery delivery in allDeliveriesList)
		{
			if (!delivery.hasBeenDelivered)
			{
				AddToDeliveriesList(delivery);
			}
		}
	}
}

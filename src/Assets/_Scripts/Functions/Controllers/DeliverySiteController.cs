/*
 * Delivery site that asks for lost deliveries to be redirected when it is the first one placed in
 * play, and refuses demolition of the last remaining site.
 */
using UnityEngine;

public class DeliverySiteController : TransitStructureController, IObserverOnPlaced {
    bool attemptReorderOrders;

    public void Awake() {
        base.Awake();
        SubscribeToPlaced(this);
    }

    public override void ChangeToPlaced(bool setFolder) {
        attemptReorderOrders = false;

        // Checked before the base call, and only for sites placed in play rather than loaded from
        // save data.
        if (!spawnFromSerializable && structureType == Enums.StructureType.DeliverySite) {
            if (!Singleton<BuildingController>.Instance.CheckIfStructureTypeExistInWorld(Enums.StructureType.DeliverySite)) {
                attemptReorderOrders = true;
            }
        }

        base.ChangeToPlaced(setFolder);
    }

    public void NotifyOnPlaced() {
        if (attemptReorderOrders) {
            Singleton<AirportDeliveryController>.Instance.AttemptRedirectLostDeliveries();
        }
    }

    public override bool CanDemolish() {
        // Example: with exactly one site the count is 1, so a message is shown and demolition is
        // refused.
        if (Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.DeliverySite).Count > 1) {
            return base.CanDemolish();
        }
        DialogPanel.Instance.ShowMessagePanel("At least 1 reachable Delivery Site is required in the world!");
        return false;
    }
}

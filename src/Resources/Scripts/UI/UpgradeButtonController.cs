/*
 * Shows or hides build-menu buttons by whether the airport has unlocked the upgrade behind them,
 * and answers whether a given button may appear in a search. Both public methods first call
 * VerifyUpgrades on the airport data, then map each button transform to an upgrade category
 * checked with HasUpgrade. Some buttons share a category: the cargo destroyer follows the tier-one
 * secure belt system, baggage claim follows the conveyor belt system, and the fuel button needs
 * either fuel service upgrade.
 */
using UnityEngine;

public class UpgradeButtonController : Singleton<UpgradeButtonController>
{
    public Transform conveyorBeltSystemButtonTransform = null;
    public Transform tierOneSecureConveyorBeltSystemButtonTransform = null;
    public Transform tierTwoSecureConveyorBeltSystemButtonTransform = null;
    public Transform tierThreeSecureConveyorBeltSystemButtonTransform = null;
    public Transform conveyorBeltCargoDestoyerTransform = null;
    public Transform baggageClaimAreaTransform = null;
    public Transform[] shopButtonTransforms = null;
    public Transform[] foodButtonTransforms = null;
    public Transform fuelButtonTransform = null;

    /// <summary>
    /// Forwards to the Singleton base Awake.
    /// </summary>
    private void Awake() => base.Awake();

    /// <summary>
    /// Every referenced transform and both arrays must be assigned, since each one is dereferenced
    /// here.
    /// </summary>
    public void SetUpgrades()
    {
        AirportController.Instance.AirportData.VerifyUpgrades();

        conveyorBeltSystemButtonTransform.gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem));
        tierOneSecureConveyorBeltSystemButtonTransform.gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierOneSecureConveyorBeltSystem));
        tierTwoSecureConveyorBeltSystemButtonTransform.gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierTwoSecureConveyorBeltSystem));
        tierThreeSecureConveyorBeltSystemButtonTransform.gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierThreeSecureConveyorBeltSystem));
        conveyorBeltCargoDestoyerTransform.gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierOneSecureConveyorBeltSystem));
        baggageClaimAreaTransform.gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem));

        for (int i = 0; i < shopButtonTransforms.Length; i++)
            shopButtonTransforms[i].gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade));

        for (int i = 0; i < foodButtonTransforms.Length; i++)
            foodButtonTransforms[i].gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade));

        fuelButtonTransform.gameObject.SetActive(AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade) ||
            AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade));
    }

    /// <summary>
    /// Transform.IsChildOf is also true for the transform itself, so a button and anything under it
    /// both match. Checks run in order and the first match decides; for example, a child of the
    /// fuel button with only the JetA1 upgrade returns true. A transform under none of the listed
    /// buttons returns true, so such buttons stay searchable.
    /// </summary>
    public bool IsButtonSearcheable(Transform buttonTransform)
    {
        AirportController.Instance.AirportData.VerifyUpgrades();

        if (buttonTransform.IsChildOf(conveyorBeltSystemButtonTransform))
            return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem);
        else if (buttonTransform.IsChildOf(tierOneSecureConveyorBeltSystemButtonTransform))
            return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierOneSecureConveyorBeltSystem);
        else if (buttonTransform.IsChildOf(tierTwoSecureConveyorBeltSystemButtonTransform))
            return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierTwoSecureConveyorBeltSystem);
        else if (buttonTransform.IsChildOf(tierThreeSecureConveyorBeltSystemButtonTransform))
            return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierThreeSecureConveyorBeltSystem);
        else if (buttonTransform.IsChildOf(conveyorBeltCargoDestoyerTransform))
            return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.TierOneSecureConveyorBeltSystem);
        else if (buttonTransform.IsChildOf(baggageClaimAreaTransform))
            return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem);
        else
        {
            // Food buttons are checked before shop buttons.
            for (int i = 0; i < foodButtonTransforms.Length; i++)
                if (buttonTransform.IsChildOf(foodButtonTransforms[i]))
                    return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade);

            for (int i = 0; i < shopButtonTransforms.Length; i++)
                if (buttonTransform.IsChildOf(shopButtonTransforms[i]))
                    return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade);

            if (buttonTransform.IsChildOf(fuelButtonTransform))
                return AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade) || AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade);

            return true;
        }
    }
}

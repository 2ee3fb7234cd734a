/*
 * Defines the static description of a product that can be procured, with its costs, delivery time
 * and prerequisite checks, plus a small class that pairs a prerequisite check with a display name.
 */
using UnityEngine;

public class ProcureableProduct 
{
    public string title;
    public Enums.ProcureableProductType type;
    public Enums.ProcureableProductCategory category;
    public Enums.ProcureableProductSubCategory subCategory;
    public string description;
    public string requirements;
    [Header("To display prerequisites that will not hinder the procurement of a product but said product will not be unlocked until the prerequisites are met.")]
    public PrerequisiteContainer[] prerequisite;
    public ProcurementController.Prerequisite[] prerequisiteForDisplay;

    public float fixedCost;
    public float operatingCost;
    public System.TimeSpan deliveryTime;

    [Header("Specify whether can order more than once")]
    public bool isQuantifiable;

    [Header("If it is just to buy, and not a tangible product")]
    public bool isPhysicalProduct;

    /// <summary>
    /// Returns true only if every display prerequisite returns true, and stops at the first false;
    /// a null or empty array counts as met. With three checks where the second returns false, the
    /// third is never invoked.
    /// </summary>
    public bool HasPrerequisiteForDisplay()
    {
        if (prerequisiteForDisplay != null)
        {
            for (int i = 0; i < prerequisiteForDisplay.Length; i++)
            {
                if (!prerequisiteForDisplay[i].Invoke())
                {
                    return false;
                }
            }
        }

        return true;
    }
}




/// <summary>
/// Holds a prerequisite check together with the name shown for it.
/// </summary>
public class PrerequisiteContainer
{
    public ProcurementController.Prerequisite prerequisite;
    public string name;

    public PrerequisiteContainer(ProcurementController.Prerequisite prerequisite, string name)
    {
        this.prerequisite = prerequisite;
        this.name = name;
    }
}

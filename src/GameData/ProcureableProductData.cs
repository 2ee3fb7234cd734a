/*
 * Serializable saved state for one product type: procured and ordered flags, quantity, and order
 * and arrival times kept as strings.
 */
using System;
using UnityEngine;


[Serializable]
public class ProcureableProductData
{
    public Enums.ProcureableProductType type;

    public bool isProcured;

    public bool isOrdered;
    public int orderedQuantity;
    public string orderDateTimeString;
    public string arrivalDateTimeString;


    public ProcureableProductData(Enums.ProcureableProductType type)
    {
        this.type = type;
    }
}

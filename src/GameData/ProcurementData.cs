/*
 * Serializable procurement state that holds one saved entry per product type.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class ProcurementData
{
    public List<ProcureableProductData> allProducts;

    public ProcurementData()
    {
        allProducts = new List<ProcureableProductData>();

        // Enum.GetValues yields values in ascending numeric order, so the list follows that order
        // and each enum member gets an entry on construction.
        List<Enums.ProcureableProductType> allTypes = Enum.GetValues(typeof(Enums.ProcureableProductType)).Cast<Enums.ProcureableProductType>().ToList();

        for (int i = 0; i < allTypes.Count; i++)
        {
            allProducts.Add(new ProcureableProductData(allTypes[i]));
        }
    }
}

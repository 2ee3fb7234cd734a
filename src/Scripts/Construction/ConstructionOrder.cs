/*
 * Holds one construction job as serializable data: which object it concerns, where that object is
 * and where it should go, and which operation to perform. It also tracks who claimed the job,
 * whether it is done, and whether it needs building material. The constructor gives each order a
 * new GUID and empty reference strings, and AssignConstructionMaterial sets the material id
 * together with its flag.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class ConstructionOrder
{
    #region Variables

    public string constructionOrderReferenceID;
    [Space] public string constructionObjectReferenceID;
    public Vector3 constructionObjectLocation;
    public Vector3 constructionLocation;
    [Space] public Enums.ConstructionOperation operationType;
    public bool isClaimed;
    public string claimingContractorReferenceID;
    [Space] public bool isCompleted;
    [Space] public bool shouldHaveConstructionMaterialAssigned;
    /// <summary>
    /// Records whether the requirement in the field above has actually been met.
    /// </summary>
    public bool hasConstructionMaterialAssigned;
    public string constructionMaterialReferenceID;

    #endregion
    
    #region Functions

    public ConstructionOrder(string constructionObjectReferenceID, Vector3 constructionObjectLocation, Vector3 constructionLocation, Enums.ConstructionOperation operationType, bool shouldHaveConstructionMaterialAssigned)
    {
        // A fresh GUID per order keeps two orders for the same object distinguishable.
        constructionOrderReferenceID = Guid.NewGuid().ToString();
        this.constructionObjectReferenceID = constructionObjectReferenceID;
        this.constructionObjectLocation = constructionObjectLocation;
        this.constructionLocation = constructionLocation;
        this.operationType = operationType;

        // Empty rather than null, so an unclaimed order still holds a usable string.
        claimingContractorReferenceID = string.Empty;
        
        this.shouldHaveConstructionMaterialAssigned = shouldHaveConstructionMaterialAssigned;
        constructionMaterialReferenceID = string.Empty;
    }
    
    public void AssignConstructionMaterial(string constructionMaterialReferenceID)
    {
        this.constructionMaterialReferenceID = constructionMaterialReferenceID;
        hasConstructionMaterialAssigned = true;
    }

    #endregion
}

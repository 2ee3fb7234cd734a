/*
 * Builds a contractor offer: on creation it rolls a cap on hirable contractors and an hourly rate
 * per contractor from ranges set by business class. Larger classes allow more contractors at a
 * lower rate.
 */
using System;
using UnityEngine;

[Serializable]
public class ContractorModel : BusinessModel
{
    public int maxContractors;
    public float hourlyCostPerContractor;

    public ContractorModel(Business contractor) : base(contractor)
    {
        this.businessType = Enums.BusinessType.Contractor;
        this.businessClass = contractor.businessClass;
        // Exclusive and any other class not listed leave both the cap and the rate at zero.
        switch(businessClass)
        {
            case Enums.BusinessClass.Cheap:
                maxContractors = Utils.RandomRangeI(30, 50);
                hourlyCostPerContractor = Utils.RandomRangeF(8, 12);
                break;

            case Enums.BusinessClass.Small:
                maxContractors = Utils.RandomRangeI(50, 75);
                hourlyCostPerContractor = Utils.RandomRangeF(7, 10);
                break;

            case Enums.BusinessClass.Medium:
                maxContractors = Utils.RandomRangeI(75, 100);
                hourlyCostPerContractor = Utils.RandomRangeF(5, 7);
                break;

            case Enums.BusinessClass.Large:
                maxContractors = Utils.RandomRangeI(100, 150);
                hourlyCostPerContractor = Utils.RandomRangeF(3, 5);
                break;
        }
    }

    public int GetNbrOfDeployableContractors
    {
        get
        {
            // The deployed count comes from ConstructionController's shared simulation data, so
            // the result is what remains under this cap. It turns negative if more contractors are
            // deployed than the cap allows.
            return (maxContractors - ConstructionController.Instance.constructionSimulationData.nbrOfDeployedContractors);
        }
    }
}

/*
 * Serializable simulation state holding the construction order queue and the deployed-contractor
 * count. The constructor starts the queue empty, and the write-only property passes counts through
 * Utils.ClampInfMax with 0.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConstructionSimulationData
{
	[Space]
	[Header("Order Queue")]
	public List<ConstructionOrder> orderQueue;
	
	[Space]
	[Header("Contractor Variables")]
	public int nbrOfDeployedContractors;
	
	public ConstructionSimulationData() { orderQueue = new List<ConstructionOrder>(); }

	public int NbrOfDeployedContractors
	{
		set
		{
			nbrOfDeployedContractors = Utils.ClampInfMax<int>(value, 0);
		}
	}
}

using UnityEngine;
using System;

[Serializable]
public class InteractionItemAndPointPackage  {

//This file is one of the many holder files i make.
//It only holds data
	public InteractionItemModel interactionItem;
	public Transform interactionPoint;
	/// <summary>
	/// Stays false until SetPackageContent runs, which sets it true even when given null values.
	/// </summary>
	public bool retrievalSuccessful;
	
	public InteractionItemAndPointPackage()
	{
		this.retrievalSuccessful =false;
		interactionItem = null;
		interactionPoint = null;
	}
	public void SetPackageContent(InteractionItemModel interactionItem, Transform interactionPoint)
	{
		this.interactionItem = interactionItem;
		this.interactionPoint = interactionPoint;
		this.retrievalSuccessful = true;

	}
	
	
}

/*
 * Serializable snapshot of an interaction item: the base placeable data plus a copy of its
 * interaction-point occupant list.
 */
using System.Collections.Generic;

[System.Serializable]
public class InteractionItemSerializable : PlaceableItemSerializable
{
	public List<string> interactionPointOccupants = new List<string>();

	public void SetObjectForSerializer(InteractionItemModel iim)
	{
		base.SetObjectForSerializer(iim);
		interactionPointOccupants = new List<string>(iim.interactionPointOccupants);
	}
}

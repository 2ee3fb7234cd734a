/*
 * Holds the data for one grid cell. It stores the category and reference-ID pairs recorded at a
 * position, a person node created at that position, and a passenger counter. A pair is added only
 * if no existing entry has the same reference ID, whatever its category. HasParkedVehicle reports
 * whether any entry has category "V".
 */
using System.Collections.Generic;
using Nodes;
using UnityEngine;

public class GridReference
{

	/// <summary>
	/// Each entry is a two-element array: index 0 is the category and index 1 is the reference ID.
	/// </summary>
	public List<string[]> information;
	public Vector3 position;
	public PersonNode personNode;

	public int paxCounter;

	public GridReference(Vector3 position)
	{
		information = new List<string[]>();
		personNode = new PersonNode(position, 0, true, Enums.GenericZoneType.GlobalZone, Enums.SpecificZoneType.None);
		this.position = position;
	}

	public void AddToInformation(string category, string referenceID)
	{
		bool existingInformation = false;
		for (int i = 0; i < information.Count; i++)
		{
			if (information[i][1].Equals(referenceID))
			{
				existingInformation = true;
				break;
			}
		}
		if (!existingInformation)
		{
			information.Add(new string[] { category, referenceID });
		}
	}

	public void RemoveFromInformation(string category, string referenceID)
	{
		for (int i = 0; i < information.Count; i++)
		{
			if (information[i][0].Equals(category) && information[i][1].Equals(referenceID))
			{
				information.RemoveAt(i);
			}
		}
	}

	public bool HasParkedVehicle()
	{
		for (int i = 0; i < information.Count; i++)
		{
			if (information[i][0].Equals("V"))
			{
				return true;
			}
		}
		return false;
	}

	public void AddPaxCounter()
	{
		paxCounter++;
	}
}

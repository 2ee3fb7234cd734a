/*
 * Serializable record of one zone area: its number, the set of tile positions it covers, and lists
 * of security checkpoint and exit references. The add methods keep each collection free of
 * duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ZoneArea
{
    public int nbr;
    public HashSet<Vector3> zoneTiles;
	public List<string> securityCheckpoints;
	public List<string> securityExits;

	public ZoneArea(int currentCount)
	{
		// The number is one more than the count passed in; passing 0 existing areas gives area 1.
		nbr = currentCount + 1;
		zoneTiles = new HashSet<Vector3>();
		securityCheckpoints = new List<string>();
		securityExits = new List<string>();
	}

	public void AddZoneTile(Vector3 position)
	{
		if (!zoneTiles.Contains(position))
		{
			zoneTiles.Add(position);
		}
	}

	public void RemoveZoneTile(Vector3 position)
	{
		if (ContainsPosition(position))
		{
			zoneTiles.Remove(position);
		}
	}

	public bool ContainsPosition(Vector3 position)
	{
		return zoneTiles.Contains(position);
	}

	public void AddSecurityCheckpoint(string reference)
	{
		if (!securityCheckpoints.Contains(reference))
		{
			securityCheckpoints.Add(reference);
		}
	}

	public void AddSecurityExit(string reference)
	{
		if (!securityExits.Contains(reference))
		{
			securityExits.Add(reference);
		}
	}
}
